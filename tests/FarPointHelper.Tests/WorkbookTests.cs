/*
 * xUnit tests for TableHelper and SheetViewHelper workbook operations: reading spreadsheet XML
 * sheets into DataTables, converting listed sheets to JSON on disk or inside a password-protected
 * zip, exporting a sheet to xlsx, and trimming XML whitespace. xUnit builds a new instance for
 * each test, so the dir field gives every test its own temporary directory, and Write puts fixture
 * files there. Most tests read the shared Workbook XML, whose errors sheet has a grayed row and an
 * empty cell so the expected rows show what the readers skip or blank.
 */
using ClosedXML.Excel;
using FarPoint.Win.Spread;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Utilities.Diagnostic;
using Xunit;

namespace FarPointHelper.Tests
{
    public class WorkbookTests
    {
        /// <summary>
        /// The errors sheet has three rows: row 1 is Gray, and row 2 has E2 in column 0 with
        /// nothing in column 1. The interface sheet holds one space-padded value. Expected results
        /// in every test rely on these exact values, so any edit here must be matched in the
        /// assertions.
        /// </summary>
        const string Workbook = @"<Workbook>
  <Sheet Name='errors' RowCount='3' ColumnCount='2'>
    <HeaderCell Row='0' Column='0' Tag='code' />
    <HeaderCell Row='0' Column='1' Tag='text' />
    <Cell Row='0' Column='0' Value='E1' />
    <Cell Row='0' Column='1' Value=' Bad input ' />
    <Cell Row='1' Column='0' Value='X' BackColor='Gray' />
    <Cell Row='2' Column='0' Value='E2' CellType='Text' />
  </Sheet>
  <Sheet Name='interface' RowCount='1' ColumnCount='1'>
    <HeaderCell Row='0' Column='0' Tag='en' />
    <Cell Row='0' Column='0' Value=' Open ' />
  </Sheet>
</Workbook>";

        /// <summary>
        /// Evaluated once per test instance with a fresh Guid name under the temp path, so files
        /// written by one test never collide with another's.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// Overwrites any file of the same name in the per-test directory and returns its full
        /// path.
        /// </summary>
        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Flattens a DataTable into one string array per row so rows compare as sequences.
        /// Cast&lt;string&gt; throws InvalidCastException on any non-string cell such as DBNull, so
        /// passing tests also show the readers fill cells with strings.
        /// </summary>
        static string[][] Rows(DataTable dt) => dt.Rows.Cast<DataRow>().Select(r => r.ItemArray.Cast<string>().ToArray()).ToArray();

        [Fact]
        public void MessageTableFromPathStreamAndSheet()
        {
            string path = Write("Message.xml", Workbook);
            // The Gray row 1 is absent, row 2's missing text comes back as an empty string, and
            // the spaces around " Bad input " are kept.
            string[][] expected = { new[] { "E1", " Bad input " }, new[] { "E2", "" } };

            // The first sheet becomes the table: the table name is the sheet name and the column
            // names come from the header cell tags.
            DataTable fromPath = TableHelper.GetDTMessageBox(path);
            Assert.Equal("errors", fromPath.TableName);
            Assert.Equal(new[] { "code", "text" }, fromPath.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(expected, Rows(fromPath));
            using (Stream stream = File.OpenRead(path))
                Assert.Equal(expected, Rows(TableHelper.GetDTMessageBox(stream)));

            // A missing file and malformed XML both yield a table with no columns rather than an
            // exception.
            Assert.Empty(TableHelper.GetDTMessageBox(Path.Combine(dir, "missing.xml")).Columns);
            Assert.Empty(TableHelper.GetDTMessageBox(new MemoryStream(Encoding.UTF8.GetBytes("<Workbook>"))).Columns);
        }

        [Fact]
        public void TablesBySheetName()
        {
            FpSpread spread = new FpSpread();
            Assert.True(spread.Open(Write("Language.xml", Workbook)));

            // Unlike the message reader, these readers return "Open" with its surrounding spaces
            // removed.
            Assert.Equal(new[] { new[] { "Open" } }, Rows(TableHelper.GetDTLanguage(spread.Sheets["interface"])));
            Assert.Equal(new[] { new[] { "Open" } }, Rows(TableHelper.GetDataTable(spread.Sheets["interface"])));
            // The errors sheet again gives two rows, so GetDataTable also drops the Gray row.
            Assert.Equal(2, TableHelper.GetDataTable(spread.Sheets["errors"]).Rows.Count);
            // After renaming, GetDataTable is expected to return null for the sheet named "other",
            // even though its content is unchanged.
            spread.Sheets["interface"].SheetName = "other";
            Assert.Null(TableHelper.GetDataTable(spread.Sheets["other"]));
        }

        [Fact]
        public void ConvertJsonFileNeedsEveryListedSheet()
        {
            string xml = Write("Language.xml", Workbook);
            string output = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
            string json = Path.Combine(output, "Language.json");

            // The list names a sheet, spread, that the workbook lacks, so the conversion fails and
            // no JSON file is written.
            Assert.False(TableHelper.ConvertJsonFile(xml, new List<string> { "errors", "spread" }, output));
            Assert.False(File.Exists(json));
            // The JSON file takes the XML file's name with a .json extension and holds one table
            // per listed sheet, in list order.
            Assert.True(TableHelper.ConvertJsonFile(xml, new List<string> { "errors", "interface" }, output));
            DataSet ds = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(File.ReadAllText(json));
            Assert.Equal(new[] { "errors", "interface" }, ds.Tables.Cast<DataTable>().Select(t => t.TableName));
            Assert.Equal("Open", ds.Tables["interface"].Rows[0]["en"]);
        }

        /// <summary>
        /// Extracts one entry of the zip with the password into memory and decodes it as UTF-8.
        /// </summary>
        string ZipEntryText(string zipPath, string entry)
        {
            using (ZipFile zip = ZipFile.Read(zipPath))
            using (MemoryStream stream = new MemoryStream())
            {
                zip[entry].ExtractWithPassword(stream, "pw");
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        [Fact]
        public void ConvertJsonFileUpdatesTheZipEveryTime()
        {
            string zipPath = Path.Combine(dir, "data.zip"), bare = Path.Combine(dir, "bare.zip");
            // bare ends up with only the XML entry; zipPath also holds a stale JSON entry whose
            // content is "old".
            using (ZipFile zip = new ZipFile { Password = "pw" })
            {
                zip.AddEntry("data/Message.xml", Workbook);
                zip.Save(bare);
                zip.AddEntry("data/Message.json", "old");
                zip.Save(zipPath);
            }
            string xml = Write("Message.xml", Workbook);
            byte[] bareBytes = File.ReadAllBytes(bare);
            Dictionary<string, List<string>> map = null;

            // The bare zip has no JSON entry, so the call leaves map null and the zip
            // byte-for-byte unchanged.
            TableHelper.ConvertJsonFile("data/Message.xml", bare, xml, "pw", ref map);
            Assert.Null(map);
            Assert.Equal(bareBytes, File.ReadAllBytes(bare));

            // Each pass resets the JSON entry to "old" first. This checks that the entry is
            // rewritten on every call and that the map filled on the first pass is reused on the
            // second.
            for (int i = 0; i < 2; i++)
            {
                using (ZipFile zip = ZipFile.Read(zipPath))
                {
                    zip.UpdateEntry("data/Message.json", "old");
                    zip.Save();
                }
                TableHelper.ConvertJsonFile("data/Message.xml", zipPath, xml, "pw", ref map);
                // The map is keyed by the XML file name without its folder and lists the converted
                // sheets, here only errors.
                Assert.Equal(new[] { "errors" }, map["Message.xml"]);
                // The entry now holds indented JSON that includes E2 from the errors sheet, so the
                // stale content was replaced.
                Assert.Contains("\"code\": \"E2\"", ZipEntryText(zipPath, "data/Message.json"));
            }
        }

        [Fact]
        public void ExportExcelSavesWhatTheSheetShowsAndRestoresIt()
        {
            SheetView sv = ReadTests.Sheet(3, 3);
            for (int c = 0; c < 3; c++)
            {
                sv.ColumnHeader.Cells[0, c].Value = "T" + c;
                sv.Cells[0, c].Value = "a" + c;
                sv.Cells[1, c].Value = "hidden";
            }
            // A1 holds "a0", two characters long, so C3 evaluates to 4.
            sv.Cells[2, 2].Formula = "LEN(A1)*2";
            // The hidden row 1 and the dictionary, which maps x and y to columns 0 and 2, decide
            // which cells get exported.
            sv.Rows[1].Visible = false;
            sv.ZoomFactor = 2;
            FpSpread spread = new FpSpread();
            spread.Sheets.Add(sv);
            string file = Path.Combine(dir, "out.xlsx");

            // Export writes only visible rows and the listed columns. Row 1 gets headers T0 and
            // T2, row 2 gets a0 and a2, and row 3 gets a blank and 4, because the formula is saved
            // as its computed value.
            Assert.True(SheetViewHelper.ExportExcel(file, spread, 0, new Dictionary<string, int> { { "x", 0 }, { "y", 2 } }));

            using (XLWorkbook workbook = new XLWorkbook(file))
            {
                IXLWorksheet ws = workbook.Worksheet("Sheet1");
                Assert.Equal(new[] { "T0", "T2", "a0", "a2", "", "4" }, new[] { 1, 2, 3 }.SelectMany(r => new[] { 1, 2 }.Select(c => ws.Cell(r, c).Value.ToString())));
                Assert.False(ws.Cell(3, 2).HasFormula);
                // Row 4 is blank because only the header and two visible rows are written.
                Assert.True(ws.Cell(4, 1).Value.IsBlank);
            }
            // After export the sheet is expected back at its original size, formula, hidden row
            // and zoom, with Protect set to true.
            SheetView restored = spread.Sheets[0];
            Assert.Equal(new object[] { 3, 3, "LEN(A1)*2", false, true, 2f }, new object[] { restored.RowCount, restored.ColumnCount, restored.GetFormula(2, 2), restored.Rows[1].Visible, restored.Protect, restored.ZoomFactor });

            // Deleting the log first ensures the check below sees only entries from this failing
            // export.
            File.Delete(ErrorLogger.LogFilePath);
            // The target is a directory, not a file, so export returns false and logs an entry
            // that mentions SaveExcel.
            Assert.False(SheetViewHelper.ExportExcel(dir, spread, 0, null));
            Assert.Contains("SaveExcel", File.ReadAllText(ErrorLogger.LogFilePath));
        }

        [Fact]
        public void TrimXMLFileDropsWhitespaceBetweenElements()
        {
            // Only the .xml file is expected to change. The .txt copy and the missing path are
            // left alone without an exception.
            string path = Write("book.xml", "<?xml version=\"1.0\"?>\n" + Workbook);
            string other = Write("book.txt", Workbook);

            SheetViewHelper.TrimXMLFile(path);
            SheetViewHelper.TrimXMLFile(other);
            SheetViewHelper.TrimXMLFile(Path.Combine(dir, "missing.xml"));

            string text = File.ReadAllText(path);
            // The declaration is kept and the whitespace between elements is removed, while the
            // document stays content-equal to the fixture, padded attribute values included.
            Assert.StartsWith("<?xml version=\"1.0\"?><Workbook><Sheet", text);
            Assert.True(XNode.DeepEquals(XDocument.Parse(Workbook), XDocument.Parse(text)));
            Assert.Equal(Workbook, File.ReadAllText(other));
        }
    }
}
