/*
 * Exercises sheet- and spread-wide settings. These cover read-only mode and tab and scroll-bar
 * policies, unprotecting, resize locks and font changes, and removing or hiding tagged columns and
 * marked rows. They also cover status colouring, deleting and inserting rows at the selection, and
 * copying cells, blocks and rows between sheets. The Spread factory wraps sheets in a hidden
 * FpSpread, so updateSpread's effect on Visible can be seen.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

namespace FarPointHelper.Tests
{
    public class SettingTests
    {
        /// <summary>
        /// Starts hidden so a test can observe updateSpread turning Visible on.
        /// </summary>
        static FpSpread Spread(params SheetView[] sheets)
        {
            FpSpread spread = new FpSpread { Visible = false };
            foreach (SheetView sv in sheets)
                spread.Sheets.Add(sv);
            return spread;
        }

        [Fact]
        public void ReadOnlyUnprotectedSpread()
        {
            SheetView first = ReadTests.Sheet(2, 2), second = ReadTests.Sheet(2, 2);
            FpSpread spread = Spread(first, second);

            // The sheet overload makes the selection colour transparent. The spread overload sets
            // read-only mode and no selection style on every sheet.
            SheetViewHelper.setReadOnlyMode(first);
            Assert.Equal(Color.Transparent, first.SelectionBackColor);
            SheetViewHelper.setReadOnlyMode(spread);
            Assert.All(spread.Sheets, sv => Assert.Equal(OperationMode.ReadOnly, sv.OperationMode));
            Assert.Equal(SelectionStyles.None, second.SelectionStyle);

            SheetView third = ReadTests.Sheet(2, 2);
            spread.Sheets.Add(third);
            // A sheet added after setReadOnlyMode also ends up read-only with no selection style.
            // The spread becomes visible, with tabs always shown and scroll bars as needed.
            SheetViewHelper.updateSpread(spread);
            Assert.True(spread.Visible);
            Assert.Equal(TabStripPolicy.Always, spread.TabStripPolicy);
            Assert.Equal(ScrollBarPolicy.AsNeeded, spread.HorizontalScrollBarPolicy);
            Assert.Equal(ScrollBarPolicy.AsNeeded, spread.VerticalScrollBarPolicy);
            Assert.Equal(OperationMode.ReadOnly, third.OperationMode);
            Assert.Equal(SelectionStyles.None, third.SelectionStyle);

            SheetViewHelper.UnprotectSpread(spread);
            Assert.DoesNotContain(spread.Sheets, sv => sv.Protect);
        }

        [Fact]
        public void LockResizeableAndChangeFont()
        {
            SheetView first = ReadTests.Sheet(2, 2), second = ReadTests.Sheet(3, 1);
            SheetViewHelper.LockResizeable(Spread(first, second));
            // Every row and column of every sheet in the spread becomes non-resizable.
            Assert.False(first.Rows[1].Resizable || first.Columns[1].Resizable || second.Rows[2].Resizable);

            second.Rows[1].Visible = false;
            // Visible rows, locked just before, become resizable again, and the hidden row 1 stays
            // locked.
            SheetViewHelper.LockResizeableEx(second);
            Assert.Equal(new[] { true, false, true }, Enumerable.Range(0, 3).Select(r => second.Rows[r].Resizable));

            Font font = new Font(FontFamily.GenericMonospace, 12f);
            SheetViewHelper.ChangeFont(first, font);
            // The same Font instance is assigned to the cells, not a copy.
            Assert.Same(font, first.Cells[1, 1].Font);
        }

        [Fact]
        public void RemoveAndHideColumns()
        {
            SheetView sv = ReadTests.Sheet(3, 5);
            for (int c = 0; c < 5; c++)
                sv.Cells[2, c].Value = c;
            sv.Cells[0, 1].Tag = "one";
            sv.Cells[1, 3].Tag = "three";
            sv.Cells[2, 1].Tag = "one";

            // Columns holding any listed tag are removed, not hidden. "one" at column 1 (twice)
            // and "three" at column 3 go, leaving values 0, 2, 4, and the missing tag is ignored.
            SheetViewHelper.removeSheetCol(sv, new List<string> { "one", "three", "missing" });
            Assert.Equal(new object[] { 0, 2, 4 }, Enumerable.Range(0, sv.ColumnCount).Select(c => sv.Cells[2, c].Value));

            sv.Cells[0, 0].Value = true;
            sv.Cells[1, 2].Tag = "last";
            // With column 0 and tag "last", only row 0, whose cell in column 0 is true, stays
            // visible. Columns 0 and 2, the one tagged "last", are hidden.
            SheetViewHelper.removeSheetRowCol(sv, new List<int> { 0 }, new List<string> { "last" });
            Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(r => sv.Rows[r].Visible));
            Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(c => sv.Columns[c].Visible));
        }

        [Fact]
        public void AssignBackColorMarksStatusColumn()
        {
            SheetView sv = ReadTests.Sheet(3, 2);
            // Only the column labelled Status is coloured: Pass becomes light green and Fail pink,
            // and an empty cell is left alone.
            sv.Columns[1].Label = "Status";
            sv.Cells[0, 1].Value = "Pass";
            sv.Cells[1, 1].Value = "Fail";
            sv.Cells[0, 0].Value = "Pass";

            SheetViewHelper.AssignBackColor(sv);

            Assert.Equal(new[] { Color.LightGreen, Color.Pink, Color.Empty }, Enumerable.Range(0, 3).Select(r => sv.Cells[r, 1].BackColor));
            Assert.Equal(Color.Empty, sv.Cells[0, 0].BackColor);
        }

        [Fact]
        public void DeleteAndInsertRowsOnTheSelection()
        {
            SheetView sv = ReadTests.Sheet(4, 1);
            for (int r = 0; r < 4; r++)
                sv.Cells[r, 0].Value = r;
            // With no selection, nothing is deleted.
            SheetViewHelper.DeleteRow(sv);
            Assert.Equal(4, sv.RowCount);

            // Selects rows 1-2, so deleting leaves the values 0 and 3. InsertRow then puts two
            // empty rows back at row 1.
            sv.AddSelection(1, 0, 2, 1);
            SheetViewHelper.DeleteRow(sv);
            Assert.Equal(new object[] { 0, 3 }, Enumerable.Range(0, sv.RowCount).Select(r => sv.Cells[r, 0].Value));
            SheetViewHelper.InsertRow(sv);
            Assert.Equal(new object[] { 0, null, null, 3 }, Enumerable.Range(0, sv.RowCount).Select(r => sv.Cells[r, 0].Value));
        }

        [Fact]
        public void CopyCellToCellClonesTextAndDateTypesOnly()
        {
            SheetView from = ReadTests.Sheet(1, 3), to = ReadTests.Sheet(1, 3);
            TextCellType text = new TextCellType();
            from.Cells[0, 0].CellType = text;
            from.Cells[0, 0].Value = "v";
            from.Cells[0, 0].Tag = "t";
            from.Cells[0, 0].BackColor = Color.Red;
            from.Cells[0, 1].CellType = new DateTimeCellType();
            from.Cells[0, 2].CellType = new CheckBoxCellType();
            to.Cells[0, 2].CellType = new TextCellType();

            // Value, tag and back colour are copied, and text and date types are cloned rather
            // than shared. The check-box type is not carried over, so the target keeps its text
            // type.
            for (int c = 0; c < 3; c++)
                SheetViewHelper.copyCellToCell(from, 0, c, to, 0, c);

            Cell copy = to.Cells[0, 0];
            Assert.Equal(new object[] { "v", "t", Color.Red }, new object[] { copy.Value, copy.Tag, copy.BackColor });
            Assert.IsType<TextCellType>(copy.CellType);
            Assert.NotSame(text, copy.CellType);
            Assert.IsType<DateTimeCellType>(to.Cells[0, 1].CellType);
            Assert.IsType<TextCellType>(to.Cells[0, 2].CellType);
        }

        [Fact]
        public void CopyCellsAndRows()
        {
            SheetView from = ReadTests.Sheet(3, 4);
            for (int c = 0; c < 4; c++)
            {
                from.Cells[0, c].Value = c % 2 == 1;
                from.Cells[2, c].Value = "v" + c;
                from.Columns[c].Width = 10 * (c + 1);
            }
            SheetView to = ReadTests.Sheet(3, 1);

            // Only source columns whose row-0 value is true, 1 and 3, are copied, with widths 20
            // and 40. Source rows from 1 land from target row 0, so source row 2 fills target row
            // 1.
            SheetViewHelper.copyCells(from, 1, 0, to, 0, 0);
            Assert.Equal(new[] { 20f, 40f }, Enumerable.Range(0, to.ColumnCount).Select(c => to.Columns[c].Width));
            Assert.Equal(new object[] { "v1", "v3" }, new[] { to.Cells[1, 0].Value, to.Cells[1, 1].Value });

            SheetView row = ReadTests.Sheet(1, 4);
            // Source row 2, from column 2 on, lands in target row 0 from column 1, giving v2 and
            // v3. Columns 0 and 3 stay empty.
            SheetViewHelper.copyRow(from, 2, 2, row, 0, 1);
            Assert.Equal(new object[] { null, "v2", "v3", null }, Enumerable.Range(0, 4).Select(c => row.Cells[0, c].Value));
        }
    }
}
