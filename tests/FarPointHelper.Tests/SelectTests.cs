/*
 * Covers combo box item parsing, check-box selection groups, category sheets headed by buttons or
 * check boxes, and row selection marking. Pairs flattens CBData lists into "Display=Value" strings
 * so they compare as arrays. CheckBox places tagged check boxes, and ButtonCategories and
 * CheckBoxCategories build the two category layouts. Several tests first fill or click cells
 * through one helper and then read the result back through another.
 */
using DataShared;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

namespace FarPointHelper.Tests
{
    public class SelectTests
    {
        /// <summary>
        /// Joins display and value with "=" so a whole list compares as one string array.
        /// </summary>
        static string[] Pairs(IEnumerable<CBData> list) => list.Select(cb => cb.Display + "=" + cb.Value).ToArray();

        /// <summary>
        /// Sets a check-box type with an optional caption and a tag, then returns the cell so
        /// callers can chain colour, value or visibility changes.
        /// </summary>
        static Cell CheckBox(SheetView sv, int row, int column, string tag, string caption = null)
        {
            Cell cell = sv.Cells[row, column];
            cell.CellType = new CheckBoxCellType { Caption = caption };
            cell.Tag = tag;
            return cell;
        }

        [Fact]
        public void ComboData()
        {
            FpSpread spread = new FpSpread();
            SheetView sv = ReadTests.Sheet(3, 4);
            sv.SheetName = "combo";
            spread.Sheets.Add(sv);
            sv.Cells[0, 3].Tag = "fruit";
            // Display text drops a leading "number)" prefix and surrounding spaces, while ItemData
            // supplies the values. "(L)" inside "Size (L)" survives because it is not a leading
            // prefix.
            sv.Cells[0, 3].CellType = new ComboBoxCellType { Items = new[] { "01) Apple", "Pear ", "3) Size (L)" }, ItemData = new[] { "1", "2", "3" } };
            sv.Cells[1, 3].Tag = "none";
            sv.Cells[1, 3].CellType = new ComboBoxCellType { Items = new[] { "-" }, ItemData = new[] { "-1" } };

            Assert.Equal(new[] { "Apple=1", "Pear=2", "Size (L)=3" }, Pairs(SheetViewHelper.getDataList(sv.Cells[0, 3])));
            // A cell that is not a combo box yields an empty list.
            Assert.Empty(SheetViewHelper.getDataList(sv.Cells[0, 0]));
            // Items are split only at a comma followed by a "number)" prefix, so "B,C" and "Green,
            // Blue" stay whole. The number becomes the value, and the index of the "*" item comes
            // back in selected: 1 here, 2 in the next call.
            Assert.Equal(new[] { "A=1", "B,C=2" }, Pairs(SheetViewHelper.getDataList("1)A,*2)B,C", out int selected)));
            Assert.Equal(1, selected);
            Assert.Equal(new[] { "Red=10", "Green, Blue=20", "Size (L)=30" }, Pairs(SheetViewHelper.getDataList("10)Red,20)Green, Blue,*30)Size (L)", out selected)));
            Assert.Equal(2, selected);
            // Passing true keeps the prefix in the display text.
            Assert.Equal(new[] { "1)A=1", "2)B,C=2" }, Pairs(SheetViewHelper.getDataList("1)A,*2)B,C", out _, true)));

            Dictionary<string, List<CBData>> dic = new Dictionary<string, List<CBData>> { { "fruit", null } };
            // Only keys already in the dictionary are filled, from the combo cells of the named
            // sheet. A sheet name absent from the spread adds no keys.
            SheetViewHelper.addComboBoxDic(spread, "combo", dic);
            SheetViewHelper.addComboBoxDic(spread, "missing", dic);
            Assert.Equal(new[] { "fruit" }, dic.Keys);
            Assert.Equal(new[] { "Apple=1", "Pear=2", "Size (L)=3" }, Pairs(dic["fruit"]));
        }

        [Fact]
        public void SelectGroups()
        {
            // Rows 1-3 are members of select_color, with Green greyed. The cell tagged "color=3"
            // marks that group's default. The size group's only member is checked but its row is
            // hidden.
            SheetView sv = ReadTests.Sheet(7, 2);
            Cell select = CheckBox(sv, 0, 0, "select_color");
            CheckBox(sv, 1, 0, "color_1", "Red");
            CheckBox(sv, 2, 0, "color_2", "Green").ForeColor = Color.Gray;
            CheckBox(sv, 3, 0, "color_3", "Blue");
            Cell byDefault = CheckBox(sv, 3, 1, "color=3");
            CheckBox(sv, 4, 0, "select_size");
            CheckBox(sv, 5, 0, "size_L", "Large").Value = true;
            sv.Rows[5].Visible = false;

            // Groups are keyed by header tag and hold member cells by tag. Defaults map each group
            // to its "=" cell, or to null when it has none.
            Dictionary<string, Dictionary<string, Cell>> groups = SheetViewHelper.getSelectTagSheet(sv, out Dictionary<string, Cell> defaults);
            Assert.Equal(new[] { "color_1", "color_2", "color_3" }, groups["select_color"].Keys);
            Assert.Equal(new[] { "size_L" }, groups["select_size"].Keys);
            Assert.Same(byDefault, defaults["select_color"]);
            Assert.Null(defaults["select_size"]);
            // Returns the last row of the group started by the header: 3 for colours, because the
            // next header sits at row 4, and the sheet's last row, 6, for sizes.
            Assert.Equal(3, SheetViewHelper.getLastRowIdx(select, sv));
            Assert.Equal(6, SheetViewHelper.getLastRowIdx(sv.Cells[4, 0], sv));

            // Clicking the header checks it and each member except the grey Green, whose value
            // stays null. The second click below clears the same cells to false.
            SheetViewHelper.SheetViewCellClick(select, sv, groups);
            Assert.Equal(new object[] { true, true, null, true }, Enumerable.Range(0, 4).Select(r => sv.Cells[r, 0].Value));

            // Lists checked, visible members as caption and tag. The hidden but checked size_L is
            // left out, so select_size is empty.
            Dictionary<string, List<CBData>> selected = SheetViewHelper.getSelectDic(sv);
            Assert.Equal(new[] { "Red=color_1", "Blue=color_3" }, Pairs(selected["select_color"]));
            Assert.Empty(selected["select_size"]);
            Assert.Equal(new[] { "Red=color_1", "Blue=color_3" }, Pairs(SheetViewHelper.getSelectDicList(sv, groups)));
            // For the colour group, the tag suffixes after the underscore are joined into
            // color_list, and the captions into color_list_des.
            Assert.Equal(new Dictionary<string, string> { { "color_list", "1,3" }, { "color_list_des", "Red,Blue" } }, SheetViewHelper.getReturnSysDic(sv));

            SheetViewHelper.SheetViewCellClick(select, sv, groups);
            Assert.Equal(new object[] { false, false, null, false }, Enumerable.Range(0, 4).Select(r => sv.Cells[r, 0].Value));
        }

        /// <summary>
        /// Rows: 0 category "fruit" (button, name in column 2), 1-2 its items (check box in column
        /// 2, text in column 3), 3 category "veg", 4 its item.
        /// </summary>
        static SheetView ButtonCategories()
        {
            SheetView sv = ReadTests.Sheet(5, 4);
            foreach (int row in new[] { 0, 3 })
            {
                sv.Cells[row, 1].CellType = new ButtonCellType();
                sv.Cells[row, 2].Value = row == 0 ? "fruit" : "veg";
            }
            string[] items = { null, "apple", "pear", null, "leek" };
            foreach (int row in new[] { 1, 2, 4 })
            {
                sv.Cells[row, 2].CellType = new CheckBoxCellType();
                sv.Cells[row, 3].Value = items[row];
            }
            return sv;
        }

        [Fact]
        public void ButtonCategorySheet()
        {
            SheetView sv = ButtonCategories();
            Bitmap image = new Bitmap(1, 1);

            // With false, each button row maps to the first and last rows of the items below it:
            // fruit 1-2, veg 4-4.
            Assert.Equal(new[] { "fruit:1-2", "veg:4-4" }, SheetViewHelper.getCategorySelection(sv, false).Select(p => p.Key + ":" + p.Value.Item1 + "-" + p.Value.Item2));
            // Only the buttons of listed categories get the picture; fruit's button keeps none.
            SheetViewHelper.fillUpCategoryList(sv, new List<string> { "veg" }, image);
            Assert.Null(((ButtonCellType)sv.Cells[0, 1].CellType).Picture);
            Assert.Same(image, ((ButtonCellType)sv.Cells[3, 1].CellType).Picture);
            sv.Cells[3, 1].Value = image;
            // Once veg's button cell holds the image as its value, veg is expected as the only
            // selected category.
            Assert.Equal(new[] { "veg" }, SheetViewHelper.getCategorySelectionEx1(sv));

            // A check box is set true when its text in column 3 is listed, and false otherwise.
            SheetViewHelper.fillUpSelectionList(sv, new List<string> { "pear", "leek" });
            Assert.Equal(new object[] { false, true, true }, new[] { 1, 2, 4 }.Select(r => sv.Cells[r, 2].Value));
            sv.Rows[4].Visible = false;
            // With row 4 hidden, veg has no visible checked item and drops out, leaving fruit with
            // pear.
            Dictionary<string, List<string>> dic = SheetViewHelper.getSelectionDic(sv);
            Assert.Equal(new[] { "fruit" }, dic.Keys);
            Assert.Equal(new[] { "pear" }, dic["fruit"]);

            sv.Cells[4, 1].CellType = new ButtonCellType();
            sv.Cells[4, 2].Value = "herb";
            // A button on row 4 now starts herb. veg, followed directly by another button, is no
            // longer expected among the keys.
            Assert.Equal(new[] { "fruit", "herb" }, SheetViewHelper.getCategorySelection(sv, true).Keys);
        }

        /// <summary>
        /// Rows: 0 category check box "cat_a" in column 1, 1-2 its items, 3 category "select_cat_b",
        /// 4 its item; items are tagged check boxes in column 2.
        /// </summary>
        static SheetView CheckBoxCategories()
        {
            SheetView sv = ReadTests.Sheet(5, 3);
            CheckBox(sv, 0, 1, "cat_a");
            CheckBox(sv, 1, 2, "a1");
            CheckBox(sv, 2, 2, "a2");
            CheckBox(sv, 3, 1, "select_cat_b");
            CheckBox(sv, 4, 2, "b1");
            return sv;
        }

        [Fact]
        public void CheckBoxCategorySheet()
        {
            SheetView sv = CheckBoxCategories();

            // Category check boxes are in column 1 and items in column 2. Keys keep their select_
            // prefix as written.
            Assert.Equal(new[] { "cat_a:1-2", "select_cat_b:4-4" }, SheetViewHelper.getCategorySelectionEx(sv, false).Select(p => p.Key + ":" + p.Value.Item1 + "-" + p.Value.Item2));
            // Listed categories are checked, and the rest are set false.
            SheetViewHelper.fillUpCategoryListEx(sv, new List<string> { "cat_a" });
            Assert.Equal(new object[] { true, false }, new[] { 0, 3 }.Select(r => sv.Cells[r, 1].Value));
            SheetViewHelper.fillUpSelectionListEx(sv, new List<string> { "a2", "b1", "cat_a" });
            // The name cat_a has no item cell of its own. a2 and b1 end up checked, while only
            // cat_a reads as a checked category.
            Assert.Equal(new[] { "cat_a" }, SheetViewHelper.getCategorySelectionEx2(sv));
            Assert.Equal(new[] { "a2" }, SheetViewHelper.getSelectionDicEx(sv)["cat_a"]);
            Assert.Equal(new[] { "a2", "b1" }, SheetViewHelper.getSelectionListEx(sv));

            // A category stays visible only if its name, ignoring the select_ prefix, is listed.
            // cat_b matches select_cat_b, so rows 3-4 stay visible and rows 0-2 are hidden.
            SheetViewHelper.refreshVisibility(sv, new List<string> { "cat_b" });
            Assert.Equal(new[] { false, false, false, true, true }, Enumerable.Range(0, 5).Select(r => sv.Rows[r].Visible));
            // With true only visible categories count, and the flat item list shrinks to b1.
            Assert.Equal(new[] { "select_cat_b" }, SheetViewHelper.getCategorySelectionEx(sv, true).Keys);
            Assert.Equal(new[] { "b1" }, SheetViewHelper.getSelectionListEx(sv));

            CheckBox(sv, 4, 1, "cat_c");
            // A check box in column 1 of row 4 becomes an extra category, cat_c, listed after
            // select_cat_b.
            Assert.Equal(new[] { "select_cat_b", "cat_c" }, SheetViewHelper.getCategorySelectionEx(sv, true).Keys);
        }

        [Fact]
        public void UpdateAllChecksListedCellsAndGraysTheRest()
        {
            SheetView sv = CheckBoxCategories();
            // Every cell in columns 1-2 starts true. Column 0 is hidden and blue, which shows
            // updateAll leaves it untouched.
            for (int r = 0; r < 5; r++)
                for (int c = 1; c < 3; c++)
                    sv.Cells[r, c].Value = true;
            sv.Columns[0].Visible = false;
            sv.Cells[0, 0].ForeColor = Color.Blue;
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>> { { "cat_a", new List<string> { "a2", "none" } } };

            // Collects the category cell of each key and the item cells whose tags are listed; the
            // unknown "none" adds nothing.
            SheetViewHelper.getCellList(sv, dic, out List<Cell> categories, out List<Cell> items);
            Assert.Equal(new[] { sv.Cells[0, 1] }, categories);
            Assert.Equal(new[] { sv.Cells[2, 2] }, items);

            // Only listed cells stay checked; other check boxes become false and take the grey
            // colour. Listed cells and the plain cell (0, 2) keep Color.Empty.
            SheetViewHelper.updateAll(sv, dic, Color.Gray);
            Assert.Equal(new object[] { true, false, true, false, false }, new[] { sv.Cells[0, 1], sv.Cells[1, 2], sv.Cells[2, 2], sv.Cells[3, 1], sv.Cells[4, 2] }.Select(c => c.Value));
            Assert.Equal(new[] { Color.Empty, Color.Empty, Color.Gray, Color.Empty, Color.Gray }, new[] { sv.Cells[0, 1], sv.Cells[0, 2], sv.Cells[1, 2], sv.Cells[2, 2], sv.Cells[3, 1] }.Select(c => c.ForeColor));
            Assert.Equal(Color.Blue, sv.Cells[0, 0].ForeColor);

            // The overload with outputs uses Silver. Here (0, 2) is expected silver and the listed
            // item (2, 2) stays uncoloured.
            SheetViewHelper.updateAll(sv, dic, Color.Silver, out categories, out items);
            Assert.Equal(Color.Silver, sv.Cells[0, 2].ForeColor);
            Assert.Equal(Color.Empty, sv.Cells[2, 2].ForeColor);
        }

        [Fact]
        public void ActivateSelectionModeAndHideColumns()
        {
            SheetView sv = ReadTests.Sheet(3, 4);
            // Without a colour the row gets SystemColors.GradientActiveCaption. The next call
            // clears the earlier row and marks only the new one.
            SheetViewHelper.ActivateSelectionMode(sv, 1);
            Assert.Equal(SystemColors.GradientActiveCaption, sv.Rows[1].BackColor);
            SheetViewHelper.ActivateSelectionMode(sv, 2, Color.Red);
            Assert.Equal(new[] { Color.Empty, Color.Empty, Color.Red }, Enumerable.Range(0, 3).Select(r => sv.Rows[r].BackColor));

            // The first two columns stay visible, and every column from index 2 on is hidden.
            SheetViewHelper.HideColumns(2, sv);
            Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(0, 4).Select(c => sv.Columns[c].Visible));
        }
    }
}
