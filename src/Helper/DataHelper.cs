using System;

namespace Helper
{
    public class DataHelper
    {
        /// <summary>
        /// The date the text names, DateTime.MinValue when it names none.
        /// </summary>
        public static DateTime GetDateTime(string stValue)
        {
            DateTime.TryParse(stValue, out DateTime dateTime);
            return dateTime;
        }
    }
}
