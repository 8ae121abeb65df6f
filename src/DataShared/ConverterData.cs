using System.Collections.Generic;

namespace DataShared
{
    public class ConverterData
    {
        /// <summary>
        /// key : workbook xml file name / value : the sheets of it that are turned into json
        /// </summary>
        public static Dictionary<string, List<string>> GetRefDic()
        {
            return new Dictionary<string, List<string>>
            {
                { "Message.xml", new List<string> { "errors" } },
                { "Language.xml", new List<string> { "interface", "spread" } }
            };
        }
    }
}
