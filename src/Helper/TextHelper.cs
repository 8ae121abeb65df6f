using System.Xml.Linq;

namespace Helper
{
    public class TextHelper
    {
        /// <summary>
        /// The same XML document without the whitespace between its elements.
        /// </summary>
        public static string TrimXMLFile(string xmlText)
        {
            XDocument document = XDocument.Parse(xmlText);
            return document.Declaration + document.ToString(SaveOptions.DisableFormatting);
        }
    }
}
