/*
 * Checks how SheetViewHelper sizes columns and rows and how it repeats frozen header rows at page
 * ends. Column tests fill a sheet through both FillUpOutput overloads or AdjustSheet and compare
 * widths against fixed values or the preferred width. Row tests apply AdjustSheetRowHeight with
 * several factors and ranges. The paging test expects ShowHeader to insert copies of the frozen
 * rows after each page end, but only once the sheet belongs to the spread.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

namespace FarPointHelper.Tests
{
    public class LayoutTests
    {
        /// <summary>
        /// Long enough that a column fitted to it grows past 200 width units.
        /// </summary>
        const string Long = "a text far wider than a column of the default width";

        [Fact]
        public void FillUpOutputResetsAndWidensColumns()
        {
            SheetView sv = ReadTests.Sheet(3, 3);
            sv.Cells[2, 2].Value = "old";
            // The list overload writes one value per row in column 0, sets 500 rows, and clears
            // earlier content such as "old". It also widens column 0 to at least the preferred
            // width of the long text.
            SheetViewHelper.FillUpOutput(sv, new List<string> { "x", Long });
            Assert.Equal(new object[] { 500, "x", Long, null }, new[] { sv.RowCount, sv.Cells[0, 0].Value, sv.Cells[1, 0].Value, sv.Cells[2, 2].Value });
            Assert.True(sv.Columns[0].Width > 200 && sv.Columns[0].Width >= sv.Columns[0].GetPreferredWidth());

            // The dictionary overload puts keys in header row 0 and each list down its column. A
            // column with short text gets 60, while the column headed by the long key takes its
            // preferred width.
            SheetViewHelper.FillUpOutput(sv, new Dictionary<string, List<string>> { { "k", new List<string> { "v" } }, { Long, new List<string> { "w" } } });
            Assert.Equal(new object[] { "k", Long, "v", "w", null }, new[] { sv.ColumnHeader.Cells[0, 0].Value, sv.ColumnHeader.Cells[0, 1].Value, sv.Cells[0, 0].Value, sv.Cells[0, 1].Value, sv.Cells[1, 0].Value });
            Assert.Equal(new[] { 60f, sv.Columns[1].GetPreferredWidth() }, new[] { sv.Columns[0].Width, sv.Columns[1].Width });
            Assert.True(sv.Columns[1].Width > 200);
        }

        [Fact]
        public void AdjustRowHeightsByFactor()
        {
            SheetView sv = ReadTests.Sheet(2, 1);
            sv.Cells[0, 0].Value = "Big";
            sv.Cells[0, 0].Font = new Font(FontFamily.GenericSansSerif, 40f);
            // A 40-point font pushes row 0's preferred height above 40, which keeps it distinct
            // from the empty row's base height.
            float preferred = sv.Rows[0].GetPreferredHeight();
            Assert.True(preferred > 40);
            sv.Rows[1].Height = 50;

            // With factor 1 the text row takes its preferred height, and the empty row drops from
            // 50 to 20. So an empty row's base is 20, not its current height.
            SheetViewHelper.AdjustSheetRowHeight(sv, 1);
            Assert.Equal(new[] { preferred, 20f }, new[] { sv.Rows[0].Height, sv.Rows[1].Height });
            // After these two calls both rows are expected at twice their base: 2*preferred for
            // row 0 and 20*2 = 40 for row 1.
            SheetViewHelper.AdjustSheetRowHeight(sv, 2);
            SheetViewHelper.AdjustSheetRowHeight(sv, 1.5);
            Assert.Equal(new[] { 2 * preferred, 40f }, new[] { sv.Rows[0].Height, sv.Rows[1].Height });
            // The extra arguments 0 and 1 confine factor 0.5 to row 0, so row 1 keeps 40.
            SheetViewHelper.AdjustSheetRowHeight(sv, 0.5, 0, 1);
            Assert.Equal(new[] { preferred / 2, 40f }, new[] { sv.Rows[0].Height, sv.Rows[1].Height });
            // Without a range, 0.25 applies to every row: preferred/4 for row 0 and 20*0.25 = 5
            // for row 1.
            SheetViewHelper.AdjustSheetRowHeight(sv, 0.25);
            Assert.Equal(new[] { preferred / 4, 5f }, new[] { sv.Rows[0].Height, sv.Rows[1].Height });

            sv.ColumnHeader.Cells[0, 0].Value = "Head";
            sv.ColumnHeader.Cells[0, 0].Font = sv.Cells[0, 0].Font;
            // With no factor, the header row gets its preferred height unscaled, while data rows
            // get 1.05 times their base, for example 20*1.05 = 21.
            SheetViewHelper.AdjustSheetRowHeight(sv);
            Assert.Equal(new[] { preferred, (float)(1.05 * preferred), 20 * 1.05f }, new[] { sv.ColumnHeader.Rows[0].Height, sv.Rows[0].Height, sv.Rows[1].Height });
        }

        [Fact]
        public void AdjustSheetWidensColumnsFromColIdx()
        {
            SheetView sv = ReadTests.Sheet(2, 3);
            sv.Cells[0, 2].Value = Long;
            sv.ColumnHeader.Cells[0, 0].Value = "Head";
            sv.ColumnHeader.Cells[0, 0].Font = new Font(FontFamily.GenericSansSerif, 40f);
            sv.Rows[1].Height = 5;

            // With 1, columns 0 and 1 are expected at 60 and 110, and column 2 fits the long text.
            // The header row fits its 40-point font, and the shrunken data row returns to 20*1.05.
            SheetViewHelper.AdjustSheet(sv, 1);

            Assert.Equal(new[] { 60f, 110f }, new[] { sv.Columns[0].Width, sv.Columns[1].Width });
            Assert.True(sv.Columns[2].Width > 200 && sv.Columns[2].Width >= sv.Columns[2].GetPreferredWidth());
            Assert.Equal(new[] { sv.ColumnHeader.Rows[0].GetPreferredHeight(), 20 * 1.05f }, new[] { sv.ColumnHeader.Rows[0].Height, sv.Rows[1].Height });
            Assert.True(sv.ColumnHeader.Rows[0].Height > 40);
        }

        [Fact]
        public void ShowHeaderRepeatsHeaderRowsOnEveryPage()
        {
            // Thirty numbered rows with page ends after rows 9 and 19 and two frozen rows. Each
            // row has a four-colour border, so bottom edges can be told apart after the
            // insertions.
            SheetView sv = ReadTests.Sheet(30, 2);
            ComplexBorderSide[] sides = { new ComplexBorderSide(Color.Red), new ComplexBorderSide(Color.Green), new ComplexBorderSide(Color.Blue), new ComplexBorderSide(Color.Black) };
            for (int r = 0; r < 30; r++)
            {
                sv.Cells[r, 0].Value = r;
                sv.Cells[r, 1].Border = new ComplexBorder(sides[0], sides[1], sides[2], sides[3]);
            }
            sv.FrozenRowCount = 2;
            sv.Rows[0].Height = 30;
            sv.Rows[9].EndsPage = true;
            sv.Rows[19].EndsPage = true;
            FpSpread spread = new FpSpread();
            // The sheet is not yet in the spread, and the row count stays 30, so this call inserts
            // nothing.
            SheetViewHelper.ShowHeader(spread, sv);
            Assert.Equal(30, sv.RowCount);
            spread.Sheets.Add(sv);

            SheetViewHelper.ShowHeader(spread, sv);

            // Each page end gets copies of the two frozen rows, giving 30 + 2*2 = 34 rows. After
            // row 9 the copies sit at 10-11 and old row 10 moves to 12. Old row 19 is now at 21,
            // so its copies sit at 22-23.
            Assert.Equal(34, sv.RowCount);
            Assert.Equal(new object[] { 9, 0, 1, 10, 19, 0, 1, 20 }, new[] { 9, 10, 11, 12, 21, 22, 23, 24 }.Select(r => sv.Cells[r, 0].Value));
            // Copies keep their source heights: 30 for the copy of row 0 and 20 for the copy of
            // row 1.
            Assert.Equal(new[] { 30f, 20f, 30f }, new[] { 10, 11, 22 }.Select(r => sv.Rows[r].Height));
            // The rows ending each page (9 and 21) have their bottom side replaced by their top
            // side, sides[1]. Neighbouring rows keep sides[3].
            Assert.Equal(new[] { sides[1], sides[3], sides[1], sides[3] }, new[] { 9, 8, 21, 22 }.Select(r => ((ComplexBorder)sv.Cells[r, 1].Border).Bottom));
            // Page breaks are reported at rows 11 and 23, the last header copy inserted on each
            // page.
            Assert.Equal(new[] { 11, 23 }, spread.GetRowPageBreaks(0));
        }
    }
}
