/*
 * Tests reading column header titles, tag positions, cell values and a DataTable from small
 * sheets, and provides the Sheet factory the other test classes share. HeaderLookups deletes and
 * then reads the shared error log file. Test parallelization is disabled for the whole assembly,
 * so tests run one at a time.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using Utilities.Diagnostic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FarPointHelper.Tests
{
    public class ReadTests
    {
        /// <summary>
        /// Returns a sheet with the given row and column counts that belongs to no spread. Tests
        /// add it to an FpSpread themselves when a helper works on the spread.
        /// </summary>
        internal static SheetView Sheet(int rows, int columns)
        {
            return new SheetView { RowCount = rows, ColumnCount = columns };
        }

        [Fact]
        public void HeaderLookups()
        {
            // Two header rows: titles are in row 1, and tags are spread over both rows. Empty
            // title cells at columns 1 and 3 are expected to be absent from the title dictionary.
            SheetView sv = Sheet(2, 4);
            sv.ColumnHeader.RowCount = 2;
            sv.ColumnHeader.Cells[1, 0].Value = "Name";
            sv.ColumnHeader.Cells[1, 2].Value = "Qty";
            sv.ColumnHeader.Cells[0, 1].Tag = "name";
            sv.ColumnHeader.Cells[1, 1].Tag = " name ";
            sv.ColumnHeader.Cells[1, 3].Tag = "qty";

            // The log is deleted first, so the later Contains check can only match an entry
            // written by this test.
            File.Delete(ErrorLogger.LogFilePath);
            Assert.Equal(new Dictionary<int, string> { { 0, "Name" }, { 2, "Qty" } }, SheetViewHelper.getColumnHeaderTitle(sv));
            // Points hold the header row in X and the column in Y. Tags are trimmed, so " name "
            // at (1, 1) collides with "name" at (0, 1); the first is kept and the duplicate is
            // logged with the sheet name.
            Assert.Equal(new Dictionary<string, Point> { { "name", new Point(0, 1) }, { "qty", new Point(1, 3) } }, SheetViewHelper.FindColumnHeaderTagDic(sv));
            Assert.Contains("Duplicate column header tag : Sheet1_name_", File.ReadAllText(ErrorLogger.LogFilePath));
            // With the argument 2, only the tag in column 3 is returned, mapped to its column. The
            // name tags in column 1 are left out.
            Assert.Equal(new Dictionary<string, int> { { "qty", 3 } }, SheetViewHelper.FindColumnHeaderTagDicEx(sv, 2));
        }

        [Fact]
        public void TagLookups()
        {
            SheetView sv = Sheet(6, 4);
            sv.Cells[1, 1].Tag = "a";
            sv.Cells[1, 1].Value = "x";
            sv.Cells[3, 2].Tag = "b";
            sv.Cells[3, 2].Value = 5;
            sv.Cells[3, 2].BackColor = Color.Yellow;
            sv.Cells[4, 0].Tag = "a";

            // Points hold the row in X and the column in Y. An unknown tag yields Point.Empty,
            // which is (0, 0) and indistinguishable from a tag at A1.
            Assert.Equal(new Point(3, 2), SheetViewHelper.FindCellTagPoint(sv, "b"));
            Assert.Equal(Point.Empty, SheetViewHelper.FindCellTagPoint(sv, "none"));
            // The first match in row order wins, so "a" maps to (1, 1) rather than (4, 0). The
            // absent tag still gets an entry at (0, 0).
            Assert.Equal(new Dictionary<string, Point> { { "a", new Point(1, 1) }, { "none", new Point(0, 0) } }, SheetViewHelper.FindCellTagPoint(sv, new List<string> { "a", "none" }));
            Assert.Equal(new Point(3, 2), SheetViewHelper.FindCellTextPoint(sv, "5"));
            Assert.Same(sv.Cells[3, 2], SheetViewHelper.FindCellTag(sv, "b"));
            // These four bounds leave (3, 2) outside the searched area, so no cell is returned.
            Assert.Null(SheetViewHelper.FindCellTag(sv, "b", 0, -1, 0, 2));

            Dictionary<string, Point> all = SheetViewHelper.FindTagDic(sv);
            Assert.Equal(new Dictionary<string, Point> { { "a", new Point(1, 1) }, { "b", new Point(3, 2) } }, all);
            // The arguments 2 and 4 restrict the scan so that only b at row 3 is found.
            Assert.Equal(new[] { "b" }, SheetViewHelper.FindTagDic(sv, 2, 4).Keys);
            Assert.Equal(new[] { "b" }, SheetViewHelper.FindTagDic(sv, Color.Yellow).Keys);
            // A colour with no matching cells still gets a key, holding an empty dictionary.
            Assert.Empty(SheetViewHelper.FindTagDic(sv, new List<Color> { Color.Red, Color.Yellow })[Color.Red]);
            Assert.Empty(SheetViewHelper.FindTagDic(sv, Color.Red, 5));
            // Each tag maps to its column; "a" keeps the column of its first occurrence, 1.
            Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, SheetViewHelper.FindTagColDic(sv));
            Assert.Same(sv.Cells[1, 1], SheetViewHelper.FindTagCellDic(sv)["a"]);
            Assert.Same(sv.Cells[3, 2], SheetViewHelper.FindTagCellDic(sv, all)["b"]);
            Assert.Equal(new Dictionary<string, string> { { "a", "x" }, { "b", "5" } }, SheetViewHelper.FindTagValueDic(sv));
            Assert.Equal(new[] { "b" }, SheetViewHelper.FindTagValueDic(sv, Color.Yellow).Keys);
            // Returns the cells of row 3 from column 1 through column 2, inclusive.
            Assert.Equal(new[] { sv.Cells[3, 1], sv.Cells[3, 2] }, SheetViewHelper.returnCells(sv, 3, 1, 2));
        }

        [Fact]
        public void ReadingValues()
        {
            SheetView sv = Sheet(4, 3);
            sv.Cells[0, 0].Tag = "t1";
            sv.Cells[0, 2].Tag = "t2";
            sv.Cells[3, 1].Tag = "end";
            sv.Cells[1, 0].Value = " a ";
            sv.Cells[2, 2].Value = 2.5;
            sv.Cells[1, 1].Value = "skipped";
            sv.Cells[0, 1].CellType = new CheckBoxCellType();
            sv.Cells[0, 1].Tag = "check";
            sv.Cells[0, 1].Value = true;
            sv.Cells[0, 1].BackColor = Color.Red;

            // Only the tagged check box with a value survives. The untagged cell and the tagged
            // but empty cell at (3, 1) are skipped, and the boolean comes out as the text True.
            List<Cell> cells = new List<Cell> { sv.Cells[1, 0], sv.Cells[0, 1], sv.Cells[3, 1] };
            Assert.Equal(new Dictionary<string, string> { { "check", "True" } }, SheetViewHelper.ExtractOutput(cells));
            Assert.Equal(new[] { "True" }, SheetViewHelper.ExtractOutputEx(cells));
            // The point overload returns raw text per point: " a " stays untrimmed, and an empty
            // cell gives null.
            Assert.Equal(new[] { " a ", null }, SheetViewHelper.ExtractOutput(sv, new List<Point> { new Point(1, 0), new Point(3, 1) }));
            Assert.Equal(new[] { Color.Red, Color.Empty }, SheetViewHelper.ExtractBackColor(sv, new List<Point> { new Point(0, 1), new Point(1, 0) }));
            // Check boxes read as "1" or "0" here, unlike the "True" text above. Other cells give
            // their text, and an unknown tag gives null.
            Assert.Equal("1", SheetViewHelper.FindCellText(sv, "check"));
            sv.Cells[0, 1].Value = false;
            Assert.Equal("0", SheetViewHelper.FindCellText(sv, "check"));
            sv.Cells[0, 0].Value = 7;
            Assert.Equal("7", SheetViewHelper.FindCellText(sv, "t1"));
            Assert.Null(SheetViewHelper.FindCellText(sv, "none"));

            // Reads the columns of t1 and t2 from the rows between the tag row 0 and the "end" row
            // 3, giving rows 1 and 2. Values are trimmed, empty cells become "", and column 1 is
            // ignored.
            List<List<string>> values = SheetViewHelper.GetValues(sv, new List<string> { "t1", "t2", "end" }, out List<int> rows);
            Assert.Equal(new[] { 1, 2 }, rows);
            Assert.Equal(new[] { "a", "" }, values[0]);
            Assert.Equal(new[] { "", "2.5" }, values[1]);
        }

        [Fact]
        public void GetDataTableTypesCheckBoxColumnsAsBool()
        {
            SheetView sv = Sheet(2, 2);
            sv.ColumnHeader.Cells[0, 0].Tag = "name";
            sv.ColumnHeader.Cells[0, 1].Tag = "done";
            sv.Columns[1].CellType = new CheckBoxCellType();
            sv.Cells[0, 0].Value = "a";
            sv.Cells[0, 1].Value = true;
            sv.Cells[1, 1].Value = "no";

            // Column names come from header tags, and a check-box column is typed bool. The text
            // "no" is expected as false, and the empty text cell as DBNull.
            DataTable dt = SheetViewHelper.GetDataTable(sv);

            Assert.Equal(typeof(string), dt.Columns["name"].DataType);
            Assert.Equal(typeof(bool), dt.Columns["done"].DataType);
            Assert.Equal(new object[] { "a", true }, dt.Rows[0].ItemArray);
            Assert.Equal(new object[] { DBNull.Value, false }, dt.Rows[1].ItemArray);
        }
    }
}
