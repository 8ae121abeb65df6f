/*
 * Exercises formula evaluation and formula-to-text conversion on small detached sheets built by
 * ReadTests.Sheet. The first test feeds tagged input cells one row of values at a time and reads a
 * tagged formula result. The second looks up a table by index through VLOOKUP formulas. The last
 * captures formula results, replaces the formulas with those values, and then reads and writes
 * typed cells.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace FarPointHelper.Tests
{
    public class FormulaTests
    {
        [Fact]
        public void GetTagOutputValueComputesEachInputRow()
        {
            // Tags name the inputs a and b in A1 and B1 and the output sum in C2, which adds them.
            // Each position in the input lists is one evaluation, so 2+10 gives 12 and 3+20 gives
            // 23.
            SheetView sv = ReadTests.Sheet(2, 3);
            sv.Cells[0, 0].Tag = "a";
            sv.Cells[0, 1].Tag = "b";
            sv.Cells[1, 2].Tag = "sum";
            sv.Cells[1, 2].Formula = "=A1+B1";
            Dictionary<string, List<string>> inputs = new Dictionary<string, List<string>>
            {
                { "a", new List<string> { "2", "3" } },
                { "b", new List<string> { "10", "20" } }
            };

            Dictionary<string, List<string>> outputs = TableHelper.getTagOutputValue(sv, inputs, new List<string> { "sum" });

            Assert.Equal(new[] { "12", "23" }, outputs["sum"]);
        }

        [Fact]
        public void GetValueTableLooksUpEachIndex()
        {
            // Each tag gets a column in row 1 whose VLOOKUP fetches column k+2 of the rows A3:J4
            // matching the value in A1. The array order is also the expected key order of the
            // result.
            string[] tags = { "comp_table1", "comp_table2", "comp_table3", "comp_cfrom1", "comp_cto1", "comp_cfrom2", "comp_cto2", "comp_cfrom3", "comp_cto3" };
            SheetView sv = ReadTests.Sheet(4, 10);
            sv.Cells[0, 0].Tag = "comp_index";
            for (int k = 0; k < tags.Length; k++)
            {
                sv.Cells[1, k].Tag = tags[k];
                sv.Cells[1, k].Formula = "VLOOKUP($A$1,$A$3:$J$4," + (k + 2) + ",FALSE)";
                // Row 2 is keyed 3 and row 3 is keyed 7, so tag k reads 30+k or 70+k. comp_cto3 is
                // k=8, which gives 38 and 78.
                sv.Cells[2, k + 1].Value = 30 + k;
                sv.Cells[3, k + 1].Value = 70 + k;
            }
            sv.Cells[2, 0].Value = 3;
            sv.Cells[3, 0].Value = 7;

            // The expected values only hold if each listed index is placed in the comp_index cell
            // at A1 before that tag's formulas are read.
            Dictionary<string, List<string>> table = TableHelper.getValueTable(sv, new List<int> { 3, 7 });

            Assert.Equal(tags, table.Keys);
            Assert.Equal(new[] { "30", "70" }, table["comp_table1"]);
            Assert.Equal(new[] { "38", "78" }, table["comp_cto3"]);
        }

        [Fact]
        public void FormulasFrozenIntoTheirText()
        {
            SheetView sv = ReadTests.Sheet(3, 3);
            sv.Cells[0, 0].Value = 4;
            // This formula has no leading equals sign and is still expected to evaluate to 4*3 =
            // 12. The text-typed cell concatenates to 4x, and the date cell has no formula, so it
            // is absent from the first result.
            sv.Cells[0, 1].Formula = "A1*3";
            sv.Cells[1, 2].Formula = "=A1&\"x\"";
            sv.Cells[1, 2].CellType = new TextCellType();
            sv.Cells[2, 0].CellType = new DateTimeCellType();
            sv.Cells[2, 0].Value = new DateTime(2026, 1, 2);

            Dictionary<Point, string> formulas = SheetViewHelper.getFormulaCell(sv);
            Assert.Equal(new Dictionary<Point, string> { { new Point(0, 1), "12" }, { new Point(1, 2), "4x" } }, formulas);
            // Keys hold the row in X and the column in Y. The range starts at row 1, column 1 and
            // spans two rows and two columns, so it keeps only (1, 2).
            Assert.Equal(new[] { new Point(1, 2) }, SheetViewHelper.getFormulaCell(sv, new CellRange(1, 1, 2, 2)).Keys);

            // After clearFormula the captured results stay as plain values, so changing A1 to 5 no
            // longer recomputes. The formula text reads empty and (0, 1) keeps the number 12.
            SheetViewHelper.clearFormula(sv, formulas);
            sv.Cells[0, 0].Value = 5;
            Assert.Equal(new object[] { "", 12, "", "4x" }, new[] { sv.GetFormula(0, 1), sv.Cells[0, 1].Value, sv.GetFormula(1, 2), sv.Cells[1, 2].Value });

            // Only cells with an explicit cell type are collected: the text cell, and the date
            // cell as its short date string. The untyped cell at (0, 1) is skipped.
            Dictionary<Point, string> typed = SheetViewHelper.getCellType(sv);
            Assert.Equal(new Dictionary<Point, string> { { new Point(1, 2), "4x" }, { new Point(2, 0), new DateTime(2026, 1, 2).ToShortDateString() } }, typed);
            // Text written into the date-typed cell is expected to be stored as the number 7.
            SheetViewHelper.assignCellText(sv, new Dictionary<Point, string> { { new Point(2, 0), "7" } });
            Assert.Equal(7, sv.Cells[2, 0].Value);
        }
    }
}
