using Newtonsoft.Json;
using System.Data;
using System.IO;

namespace DataShared
{
    public class JsonSerializeDeserialize
    {
        /// <summary>
        /// Writes the DataSet to the file as JSON: one array of rows per table, under its name.
        /// </summary>
        public static void Serialize(string filePath, DataSet dataSet)
        {
            File.WriteAllText(filePath, JsonConvert.SerializeObject(dataSet, Formatting.Indented));
        }
    }
}
