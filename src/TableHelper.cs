using DataShared;
using Helper;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;

namespace FarPointHelper
{
    /// <summary>
    /// Turns workbook sheets into DataTables and JSON, and drives a sheet as a calculator by
    /// writing input cells and reading the computed output cells.
    /// </summary>
    public class TableHelper
    {
        /// <summary>
        /// Get Output table
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="tagDicInput"></param>
        /// <param name="stOutputTagList"></param>
        /// <returns></returns>
        public static Dictionary<string, List<string>> getTagOutputValue(FarPoint.Win.Spread.SheetView sv, Dictionary<string, List<string>> tagDicInput, List<string> stOutputTagList)
        {
            //get input tag
            Dictionary<string, Point> tagInputPointDic = FarPointHelper.SheetViewHelper.FindCellTagPoint(sv, tagDicInput.Keys.ToList());
            //get row count
            int rowCount = tagDicInput.Values.First().Count();
            //find output tag
            Dictionary<string, Point> outputTagPointDic = FarPointHelper.SheetViewHelper.FindCellTagPoint(sv, stOutputTagList);
            Dictionary<string, List<string>> rtoutputDic = new Dictionary<string, List<string>>();
            foreach (string outputTag in outputTagPointDic.Keys)
            {
                rtoutputDic.Add(outputTag, new List<string>());
            }
            for (int i = 0; i < rowCount; i++)
            {
                //assign all values all column input to null.
                FarPointHelper.SheetViewHelper.ClearValue(sv, tagInputPointDic.Values.ToList());
                Dictionary<Point, string> strValueDic = new Dictionary<Point, string>();
                //Get value of all input
                foreach (string inputTag in tagInputPointDic.Keys)
                {
                    Point p = tagInputPointDic[inputTag];
                    string v = tagDicInput[inputTag][i];
                    // Two tags on the same cell keep the value of the first tag enumerated; later
                    // ones are dropped.
                    if (!strValueDic.ContainsKey(p))
                        strValueDic.Add(p, v);
                }
                //set value of input
                FarPointHelper.SheetViewHelper.ValueAssignment(sv, strValueDic);
                //extract output
                foreach (string outputTag in outputTagPointDic.Keys)
                {
                    // Outputs are read after the assignment, so they reflect the values the sheet
                    // computed for row i.
                    string OutputValue = FarPointHelper.SheetViewHelper.ExtractOutput(sv, outputTagPointDic[outputTag]);
                    rtoutputDic[outputTag].Add(OutputValue);
                }
            }
            return rtoutputDic;
        }
        /// <summary>
        /// Get output values of the component table for each component index
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="compIndexList"></param>
        /// <returns></returns>
        public static Dictionary<string, List<string>> getValueTable(FarPoint.Win.Spread.SheetView sv, List<int> compIndexList)
        {
            // The sheet is driven through the single input cell tagged with this name, one run per
            // component index.
            string INPUT_COMP_INDEX = "comp_index";

            Dictionary<string, List<string>> tagDicInput = new Dictionary<string, List<string>>();
            tagDicInput.Add(INPUT_COMP_INDEX, new List<string>());
            // For example, compIndexList {3, 7} gives two runs and a two-entry list under each
            // output tag.
            for (int i = 0; i < compIndexList.Count; i++)
            {
                tagDicInput[INPUT_COMP_INDEX].Add(compIndexList[i].ToString());
            }
            List<string> stOutputTagList = new List<string> { "comp_table1", "comp_table2", "comp_table3", "comp_cfrom1", "comp_cto1", "comp_cfrom2", "comp_cto2", "comp_cfrom3", "comp_cto3" };
            Dictionary<string, List<string>> dicOutput = getTagOutputValue(sv, tagDicInput, stOutputTagList);
            return dicOutput;
        }


        /// <summary>
        /// Convert xml file to json file and update the json entry in the zip file
        /// </summary>
        /// <param name="zipEntryFileName">name of the xml entry in the zip file</param>
        /// <param name="zipFilePath">zip file path</param>
        /// <param name="filePath">extracted xml file path</param>
        /// <param name="zipCode">zip password</param>
        /// <param name="refDic">list of sheets per file</param>
        public static void ConvertJsonFile(string zipEntryFileName, string zipFilePath, string filePath, string zipCode, ref Dictionary<string, List<string>> refDic)
        {
            string zipEntryFileName_json = Path.ChangeExtension(zipEntryFileName, "json");
            // The zip is only updated when it already holds a JSON entry beside the XML entry.
            // Otherwise nothing is converted.
            ZipEntry zipEntryJson = ZipHelper.FileExist(zipEntryFileName_json, zipFilePath);
            if (zipEntryJson != null)
            { 
                // The map is loaded only on first use and handed back through ref, so later calls
                // can reuse it.
                if (refDic == null)
                    refDic = ConverterData.GetRefDic();
                string fileNameOnly = Path.GetFileName(zipEntryFileName);
                if (refDic.ContainsKey(fileNameOnly))
                {
                    string directory = Path.GetDirectoryName(filePath);
                    // The overload below removes the names it finds from the list, so it gets a
                    // copy and the map entry stays whole for later calls.
                    bool flag = ConvertJsonFile(filePath, new List<string>(refDic[fileNameOnly]), directory);
                    if (flag == true)
                    {
                        string updatedFilePath = Path.ChangeExtension(filePath, "json");
                        // The zip entry is replaced only when every listed sheet was converted, so
                        // a partial JSON never reaches the archive.
                        ZipHelper.updateZipFileEntry(zipFilePath, zipEntryJson.FileName, updatedFilePath, zipCode, true);
                    }
                }
            }

        }

        /// <summary>
        /// Convert xml file, return json file make sure the input sheet follow template
        /// </summary>
        /// <param name="XMLfilePath">input file path</param>
        /// <param name="svList">list of sheet</param>
        /// <param name="outputDirectory">directory where output file(json) is stored</param>
        public static bool ConvertJsonFile(string XMLfilePath, List<string> svList, string outputDirectory)
        {
            DataSet dsMessageBox = new DataSet();
            FarPoint.Win.Spread.FpSpread track_spread = new FarPoint.Win.Spread.FpSpread();
            if (File.Exists(XMLfilePath))
            {
                if (track_spread.Open(XMLfilePath))
                {
                    foreach (FarPoint.Win.Spread.SheetView sv in track_spread.Sheets)
                    {
                        if (svList.Contains(sv.SheetName))
                        {
                            DataTable dt = GetDataTable(sv);
                            if (dt != null)
                            {
                                // If a sheet name repeats, the later sheet's table replaces the
                                // earlier one.
                                if (dsMessageBox.Tables.Contains(sv.SheetName))
                                {
                                    dsMessageBox.Tables.Remove(sv.SheetName);
                                }
                                dsMessageBox.Tables.Add(dt);
                            }                      
                        }
                    }
                }
            }
            track_spread.Dispose();
            //remove sheet that has sucessufly retreive.
            foreach (DataTable dt in dsMessageBox.Tables)
            {
                if (svList.Contains(dt.TableName))
                {
                    svList.Remove(dt.TableName);
                }
            }
            // An empty svList on entry also gives true and writes a JSON file with no tables.
            bool flag = svList.Count == 0;
            //create output file base on dataset if all sheets are retrieved
            if (flag == true)
            {
                string outputFilePath = Path.ChangeExtension(XMLfilePath, "json");
                string fileName = Path.GetFileName(outputFilePath);
                // The JSON takes the XML file's name with a .json extension, written to
                // outputDirectory rather than beside the source.
                string filePath = Path.Combine(outputDirectory, fileName);
                JsonSerializeDeserialize.Serialize(filePath, dsMessageBox);
            }
            return flag;
        }

        /// <summary>
        /// Get DataTable Message Box from xml stream
        /// </summary>
        /// <param name="contentStream"> xml stream</param>
        /// <returns>Dataset Message Box</returns>
        public static DataTable GetDTMessageBox(Stream contentStream)
        {
            DataTable dtMessageBox = new DataTable();
            FarPoint.Win.Spread.FpSpread track_spread = new FarPoint.Win.Spread.FpSpread();
            if (track_spread.Open(contentStream))
            {
                // The message table always comes from the sheet named "errors", whatever other
                // sheets the workbook holds.
                FarPoint.Win.Spread.SheetView sv = track_spread.Sheets["errors"];
                dtMessageBox = GetDTMessageBox(sv);
            }
            // If Open fails, an empty table with no columns is returned.
            track_spread.Dispose();
            return dtMessageBox;
        }

        /// <summary>
        /// Get DataTable Message Box from xml file
        /// </summary>
        /// <param name="filePath"> xml file path</param>
        /// <returns>Dataset Message Box</returns>
        public static DataTable GetDTMessageBox(string filePath)
        {
            DataTable dtMessageBox = new DataTable();
            FarPoint.Win.Spread.FpSpread track_spread = new FarPoint.Win.Spread.FpSpread();
            if (track_spread.Open(filePath))
            {
                FarPoint.Win.Spread.SheetView sv = track_spread.Sheets["errors"];
                dtMessageBox = GetDTMessageBox(sv);
            }
            track_spread.Dispose();
            return dtMessageBox;
        }


        /// <summary>
        /// Get DataTable Message Box from sheetview error
        /// </summary>
        /// <param name="sv">sheetview error</param>
        /// <returns>Dataset Message Box</returns>
        public static DataTable GetDTMessageBox(FarPoint.Win.Spread.SheetView sv)
        {
            DataTable dt = new DataTable(sv.SheetName);
            // Row 0 holds the column headers. Each header's Point carries its column index in Y.
            Dictionary<string, Point> columnHeaderDic = FarPointHelper.SheetViewHelper.
                                    FindColumnHeaderTagDic(sv, 0);
            List<int> lstIntRow = FarPointHelper.SheetViewHelper.GetValidRows(sv, 0, -1, -1);
            foreach (string columnName in columnHeaderDic.Keys)
            {
                dt.Columns.Add(columnName);
            }
            foreach (int r in lstIntRow)
            {
                DataRow dr = dt.NewRow();
                foreach (string columnName in columnHeaderDic.Keys)
                {
                    Point p = columnHeaderDic[columnName];
                    int column = p.Y;                  
                    string columnValue = "";
                    FarPoint.Win.Spread.Cell c = sv.Cells[r, column];
                    // Empty cells become "" so every column of every row holds a string.
                    if (c.Value != null)
                        columnValue = c.Value.ToString();
                    // Message values are kept untrimmed, unlike the language table.
                    dr[columnName] = columnValue;
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Get DataTable Language from language sheetview, values trimmed
        /// </summary>
        /// <param name="sv">sheetview language</param>
        /// <returns>DataTable Language</returns>
        public static DataTable GetDTLanguage(FarPoint.Win.Spread.SheetView sv)
        {
            DataTable dt = new DataTable(sv.SheetName);
            Dictionary<string, Point> columnHeaderDic = FarPointHelper.SheetViewHelper.
                                    FindColumnHeaderTagDic(sv, 0);
            List<int> lstIntRow = FarPointHelper.SheetViewHelper.GetValidRows(sv, 0, -1, -1);
            foreach (string columnName in columnHeaderDic.Keys)
            {
                dt.Columns.Add(columnName);
            }
            foreach (int r in lstIntRow)
            {
                DataRow dr = dt.NewRow();
                foreach (string columnName in columnHeaderDic.Keys)
                {
                    Point p = columnHeaderDic[columnName];
                    int column = p.Y;
                    string columnValue = "";
                    FarPoint.Win.Spread.Cell c = sv.Cells[r, column];
                    if (c.Value != null)
                        columnValue = c.Value.ToString();
                    // Language values are trimmed, so surrounding spaces in the sheet never reach
                    // the output.
                    dr[columnName] = columnValue.Trim();
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Picks the table builder by sheet name. Any other name gives null, which ConvertJsonFile
        /// treats as a sheet not retrieved.
        /// </summary>
        public static DataTable GetDataTable(FarPoint.Win.Spread.SheetView sv)
        {
            DataTable dt = null;
            switch (sv.SheetName)
            {
                case "errors":
                    dt = GetDTMessageBox(sv);
                    break;
                case "interface":
                case "spread":
                    dt = GetDTLanguage(sv);
                    break;
            }
            return dt;
        }
    }
}
