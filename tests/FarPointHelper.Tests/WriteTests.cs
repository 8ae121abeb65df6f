/*
 * xUnit tests for SheetViewHelper's cell-writing and row-selection helpers on FarPoint sheets:
 * clearing values and tags, assigning strings or objects with type conversion, reading checked
 * rows, and finding usable rows. Cells are addressed either by Point, with X as the row and Y as
 * the column, or by Cell objects, and both overloads are checked against the same expectations.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Xunit;

namespace FarPointHelper.Tests
{
    public class WriteTests
    {
        [Fact]
        public void ClearValueKeepsFormulasAndClearTagDropsTags()
        {
            SheetView sv = ReadTests.Sheet(3, 3);
            sv.Cells[0, 0].Value = "x";
            sv.Cells[0, 1].Value = 4;
            sv.Cells[0, 2].Formula = "B1*2";
            sv.Cells[1, 0].Value = "y";
            sv.Cells[1, 0].Tag = "t";

            // Point(0, 2) is C1, which holds a formula. Clearing it leaves the formula in place,
            // so it still evaluates B1 = 4 doubled to 8.0.
            SheetViewHelper.ClearValue(sv, new List<Point> { new Point(0, 0), new Point(0, 2) });
            Assert.Null(sv.Cells[0, 0].Value);
            Assert.Equal(8.0, sv.Cells[0, 2].Value);
            // The Cell-list overload empties both a numeric value and a tagged cell's value.
            SheetViewHelper.ClearValue(new List<Cell> { sv.Cells[0, 1], sv.Cells[1, 0] });
            Assert.Null(sv.Cells[0, 1].Value);
            Assert.Null(sv.Cells[1, 0].Value);

            SheetViewHelper.ClearTag(new List<Cell> { sv.Cells[1, 0] });
            // A null cell is accepted without an exception.
            SheetViewHelper.ClearTag((Cell)null);
            Assert.Null(sv.Cells[1, 0].Tag);
        }

        [Fact]
        public void ValueAssignmentTypesText()
        {
            SheetView sv = ReadTests.Sheet(2, 10);
            Cell[] row = new Cell[10];
            for (int i = 0; i < 10; i++)
                row[i] = sv.Cells[0, i];
            row[5].CellType = new TextCellType();
            row[6].CellType = new GeneralCellType();
            row[7].CellType = new CheckBoxCellType();
            row[8].Formula = "1+1";
            row[9].Value = "old";

            // The final assertion fixes each conversion. "7" becomes int 7 and "2.5" becomes a
            // double, while "007", "1,000" and "True" stay text in default cells.
            SheetViewHelper.ValueAssignment(sv, new Dictionary<Point, string> { { new Point(0, 0), "7" }, { new Point(0, 1), "007" } });
            SheetViewHelper.ValueAssignment(new Dictionary<Cell, string> { { row[2], "1,000" }, { row[3], "2.5" }, { row[4], "True" } });
            // Per the final assertion, "True" in the text cell is expected as 1 and "False" in the
            // general cell as 0, while the check box cell keeps the string.
            SheetViewHelper.ValueAssignment(row[5], "True");
            SheetViewHelper.ValueAssignment(row[6], "False");
            SheetViewHelper.ValueAssignment(row[7], "True");
            // The formula cell keeps its formula, so it still evaluates to 2.0. A null string
            // leaves "old" untouched.
            SheetViewHelper.ValueAssignment(row[8], "5");
            SheetViewHelper.ValueAssignment(row[9], (string)null);

            Assert.Equal(new object[] { 7, "007", "1,000", 2.5, "True", 1, 0, "True", 2.0, "old" }, Array.ConvertAll(row, cell => cell.Value));
        }

        [Fact]
        public void ValueAssignmentOfObjectsKeepsDatesOnDBNull()
        {
            SheetView sv = ReadTests.Sheet(1, 3);
            Cell date = sv.Cells[0, 0];
            date.CellType = new DateTimeCellType();
            sv.Cells[0, 1].Value = "old";

            // The date cell parses the string into a DateTime, and a later DBNull leaves that date
            // unchanged. In plain cells, DBNull becomes an empty string and an int is stored as
            // its string form.
            SheetViewHelper.ValueAssignment(date, (object)"2026-12-14");
            Assert.Equal(new DateTime(2026, 12, 14), date.Value);
            SheetViewHelper.ValueAssignment(date, (object)DBNull.Value);
            Assert.Equal(new DateTime(2026, 12, 14), date.Value);
            SheetViewHelper.ValueAssignment(sv.Cells[0, 1], (object)DBNull.Value);
            Assert.Equal("", sv.Cells[0, 1].Value);
            SheetViewHelper.ValueAssignment(sv.Cells[0, 2], (object)12);
            Assert.Equal("12", sv.Cells[0, 2].Value);
        }

        [Fact]
        public void CheckedRows()
        {
            SheetView sv = ReadTests.Sheet(5, 2);
            // Rows 0 to 4 get bool true, "True", lowercase "true", int 1 and true. Only rows 0, 1
            // and 4 count as checked, so lowercase text and the integer 1 do not.
            object[] values = { true, "True", "true", 1, true };
            for (int i = 0; i < values.Length; i++)
                sv.Cells[i, 0].Value = values[i];

            // Point(1, 0) is row 1, column 0, holding "True", so it counts as available; the unset
            // cell in column 1 does not.
            Assert.True(SheetViewHelper.IsAvailable(sv, new Point(1, 0)));
            Assert.False(SheetViewHelper.IsAvailable(sv.Cells[0, 1]));
            Assert.Equal(new[] { 0, 1, 4 }, SheetViewHelper.GetSelected(sv, 0));
            DataTable dt = new DataTable();
            for (int i = 0; i < 5; i++)
                dt.Rows.Add(dt.NewRow());
            // The DataRow overload returns the list's rows at the checked indices.
            Assert.Equal(new[] { dt.Rows[0], dt.Rows[1], dt.Rows[4] }, SheetViewHelper.GetSelected(sv, 0, new List<DataRow>(dt.Rows.Cast<DataRow>())));
            // Starting at Point(0, 0) with the argument 4, only index 1 is expected, unlike the
            // whole-column overload below.
            Assert.Equal(new[] { 1 }, SheetViewHelper.GetCheckBoxValues(sv, new Point(0, 0), 4));
            Assert.Equal(new[] { 0, 1, 4 }, SheetViewHelper.GetCheckBoxValues(sv, 0));
        }

        [Fact]
        public void GetValidRowsSkipsColoredAndEmptyCells()
        {
            // Row 1 is Gray, row 2 holds an empty string and row 3 is never set, so only rows 0
            // and 4 are valid over the whole column.
            SheetView sv = ReadTests.Sheet(5, 1);
            sv.Cells[0, 0].Value = "a";
            sv.Cells[1, 0].Value = "b";
            sv.Cells[1, 0].BackColor = Color.Gray;
            sv.Cells[2, 0].Value = "";
            sv.Cells[4, 0].Value = "c";

            Assert.Equal(new[] { 0, 4 }, SheetViewHelper.GetValidRows(sv, 0));
            // With the extra arguments 0 and 4, row 4 falls outside the range, leaving only row 0.
            Assert.Equal(new[] { 0 }, SheetViewHelper.GetValidRows(sv, 0, 0, 4));
        }
    }
}
