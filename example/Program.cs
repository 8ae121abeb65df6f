/*
 * Builds a one-row sheet whose three columns carry tags and whose third cell multiplies the first
 * two, then calls the helpers in order: tag lookup, setting and reading single values, evaluating
 * lists of inputs, conversion to a DataTable, and export. Tags must be set before FindTagDic runs,
 * because the later calls locate cells only through the points it returns.
 */
using FarPoint.Win.Spread;
using FarPointHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;

namespace Example
{
    /// <summary>
    /// Makes a small price sheet through the FarPoint stand-in and calls the library as a program
    /// would. The .xlsx goes to the folder named on the command line, or the current one.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            SheetView sv = new SheetView { SheetName = "Prices", RowCount = 2, ColumnCount = 3 };
            string[] titles = { "Quantity", "Unit price", "Total" };
            string[] tags = { "qty", "price", "total" };
            for (int col = 0; col < 3; col++)
            {
                sv.ColumnHeader.Cells[0, col].Value = titles[col];
                sv.ColumnHeader.Cells[0, col].Tag = tags[col];
                sv.Cells[0, col].Tag = tags[col];
            }
            sv.Cells[0, 2].Formula = "A1*B1";
            FpSpread spread = new FpSpread();
            spread.Sheets.Add(sv);

            Dictionary<string, Point> tagPoints = SheetViewHelper.FindTagDic(sv);
            foreach (KeyValuePair<string, Point> pair in tagPoints)
                Console.WriteLine("FindTagDic: " + pair.Key + " at row " + pair.Value.X + ", column " + pair.Value.Y);

            // Indexing the dictionary throws KeyNotFoundException if FindTagDic did not report the
            // tag.
            SheetViewHelper.ValueAssignment(sv, tagPoints["qty"], "3");
            SheetViewHelper.ValueAssignment(sv, tagPoints["price"], "2.5");
            Console.WriteLine("ValueAssignment 3 x 2.5: total = " + SheetViewHelper.ExtractOutput(sv, tagPoints["total"]));

            // The lists pair up by position, giving three input rows: 1 and 9.99, 4 and 2, 10 and
            // 0.5.
            Dictionary<string, List<string>> inputs = new Dictionary<string, List<string>>
            {
                { "qty", new List<string> { "1", "4", "10" } },
                { "price", new List<string> { "9.99", "2", "0.5" } }
            };
            Dictionary<string, List<string>> outputs = TableHelper.getTagOutputValue(sv, inputs, new List<string> { "total" });
            Console.WriteLine("getTagOutputValue: total = " + string.Join(", ", outputs["total"]));

            DataTable dt = SheetViewHelper.GetDataTable(sv);
            foreach (DataRow row in dt.Rows)
                Console.WriteLine("GetDataTable: " + string.Join(" | ", row.ItemArray));

            // CreateDirectory does nothing when the folder already exists.
            string folder = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
            Directory.CreateDirectory(folder);
            string file = Path.Combine(Path.GetFullPath(folder), "Prices.xlsx");
            // Sheet index 0 is sv, the only sheet added to spread.
            bool saved = SheetViewHelper.ExportExcel(file, spread, 0, SheetViewHelper.FindColumnHeaderTagDicEx(sv));
            Console.WriteLine("ExportExcel: " + (saved ? "wrote " + file : "failed, see the error log"));
        }
    }
}
