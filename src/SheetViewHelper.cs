/*
 * Static helpers for FarPoint Spread sheets: they find cells by Tag, by column-header tag or by
 * text, read values out into dictionaries, lists or a DataTable, write strings back with number
 * conversion, and reshape sheets by sizing, hiding, copying and repeating header rows at page
 * breaks. Positions travel as Point with X as the row and Y as the column, so the result of a
 * finder (FindTagDic, getFormulaCell, getCellType) can go straight into a reader or writer
 * (FindTagValueDic, clearFormula, assignCellText). One group keeps checkbox "select" sections and
 * category/selection sections of a sheet in step with string lists. ExportExcel chains several of
 * these helpers on the live sheet, saves it, and then puts a clone taken beforehand back in its
 * place.
 */
using DataShared;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using Utilities.Diagnostic;

namespace FarPointHelper
{
    /// <summary>
    /// Holds no state: every member is static and works only on the sheet, cells, spread or file
    /// path it is handed.
    /// </summary>
    public class SheetViewHelper
    {
        #region GetValue

        /// <summary>
        /// key : column index , value : column title
        /// </summary>
        /// <param name="sv"></param>
        /// <returns></returns>
        public static Dictionary<int, string> getColumnHeaderTitle(SheetView sv)
        {
            Dictionary<int, string> retList = new Dictionary<int, string>();
            for (int idx = 0; idx < sv.ColumnHeader.Columns.Count; idx++)
            {
                // Titles come from the bottom header row only, so in a multi-row header the upper
                // rows are ignored; columns whose bottom cell is null or "" get no key, leaving
                // gaps in the indexes.
                int idxRow = sv.ColumnHeader.Rows.Count - 1;

                Cell cell = sv.ColumnHeader.Cells[idxRow, idx];
                if (cell.Value != null)
                {
                    string columnTitle = cell.Value.ToString();
                    if (columnTitle != "")
                    {
                        retList.Add(idx, columnTitle);
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Drops the row part of each position and keeps only Y, the column, so the result maps a
        /// header tag to its column index; GetDataTable relies on this.
        /// </summary>
        public static Dictionary<string, int> FindColumnHeaderTagDicEx(SheetView sv, int colIdx = 0)
        {
            Dictionary<string, Point> dicTagPoint = FindColumnHeaderTagDic(sv, colIdx);
            Dictionary<string, int> retDic = new Dictionary<string, int>();
            foreach (string tag in dicTagPoint.Keys)
            {
                retDic.Add(tag, dicTagPoint[tag].Y);
            }
            return retDic;
        }

        /// <summary>
        /// key : tag / value : Point in Sheet
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="colIdx"></param>
        /// <returns></returns>
        public static Dictionary<string, Point> FindColumnHeaderTagDic(SheetView sv, int colIdx = 0)
        {
            Dictionary<string, Point> retDic = new Dictionary<string, Point>();
            // Scans header rows top to bottom and, within each row, the columns from colIdx
            // rightward, so the first occurrence in that order wins. For example, tag "qty" at
            // header (0,2) and again at (1,4) keeps (0,2) and passes the second to ErrorLogger.
            // Tags are trimmed first, so " qty" and "qty" count as the same tag.
            for (int idxRow = 0; idxRow < sv.ColumnHeader.RowCount; idxRow++)
            {
                for (int idxCol = colIdx; idxCol < sv.ColumnHeader.Columns.Count; idxCol++)
                {
                    if (sv.ColumnHeader.Cells[idxRow, idxCol].Tag != null)
                    {
                        string tag = sv.ColumnHeader.Cells[idxRow, idxCol].Tag.ToString().Trim();
                        if (tag != "")
                        {
                            // X holds the row and Y holds the column, the convention every Point
                            // in this class follows.
                            Point cellPt = new Point(idxRow, idxCol);
                            if (retDic.ContainsKey(tag))
                            {
                                string txt = "Duplicate column header tag : " + sv.SheetName + "_" + tag + "_" + retDic[tag].ToString() + "_" + cellPt.ToString();
                                new ErrorLogger(txt);
                            }
                            else
                                retDic.Add(tag, cellPt);
                        }
                    }
                }
            }
            return retDic;
        }

        #region DataTable

        public static DataTable GetDataTable(SheetView sv)
        {
            // The DataTable gets one column per header tag, named by the tag and sized to the
            // sheet's data row count, including rows that are entirely empty.
            Dictionary<string, int> dic = FindColumnHeaderTagDicEx(sv);
            DataTable dt = new DataTable();
            foreach (string tag in dic.Keys)
            {
                int idxCol = dic[tag];
                // Only checkbox columns become bool; a null cell type and every other type become
                // string columns.
                if (sv.Columns[idxCol].CellType == null)
                    dt.Columns.Add(tag, typeof(string));
                else if (sv.Columns[idxCol].CellType is CheckBoxCellType)
                    dt.Columns.Add(tag, typeof(bool));
                else
                    dt.Columns.Add(tag, typeof(string));
            }
            for (int idxRow = 0; idxRow < sv.RowCount; idxRow++)
            {
                DataRow dr = dt.NewRow();
                foreach (string tag in dic.Keys)
                {
                    int idxCol = dic[tag];
                    Cell cell = sv.Cells[idxRow, idxCol];
                    // Empty cells are stored as DBNull, so readers of the table must test for
                    // DBNull rather than null or "".
                    if (cell.Value == null)
                        dr[tag] = DBNull.Value;
                    else
                    {
                        // Bool columns are filled through IsAvailable, so only bool true or the
                        // exact string "True" becomes true; any other non-null value, such as 1 or
                        // "true", becomes false.
                        if (dt.Columns[tag].DataType == typeof(bool))
                            dr[tag] = IsAvailable(cell);
                        else
                            dr[tag] = cell.Value;
                    }
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        #endregion DataTable

        /// <summary>
        /// 한개의 tag
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static Point FindCellTagPoint(SheetView sv, string tag)
        {
            // The list overload always stores an entry for the tag, (0,0) when the tag isn't
            // found, so an unknown tag comes back as (0,0), the same as Point.Empty and the same
            // as a tag on the first cell.
            List<string> tags = new List<string>() { tag };
            Dictionary<string, Point> dic = FindCellTagPoint(sv, tags);
            if (dic.Keys.Count == 0)
                return Point.Empty;
            return dic[dic.Keys.First()];
        }

        public static Point FindCellTextPoint(SheetView sv, string cellText)
        {
            // Row-major scan that compares each Value's ToString exactly, with no trimming or case
            // folding, and returns the first hit; with no match the result is Point.Empty, which
            // is indistinguishable from a match at row 0, column 0.
            for (int idxRow = 0; idxRow < sv.RowCount; idxRow++)
            {
                for (int idxCol = 0; idxCol < sv.ColumnCount; idxCol++)
                {
                    Cell cell = sv.Cells[idxRow, idxCol];
                    if (cell.Value != null)
                    {
                        string tmp = cell.Value.ToString();
                        if (tmp == cellText)
                        {
                            return new Point(idxRow, idxCol);
                        }
                    }
                }
            }
            return Point.Empty;
        }

        /// <summary>
        /// 한개의 cell
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="tag"></param>
        /// <param name="rowStart"></param>
        /// <param name="rowEnd"></param>
        /// <param name="colStart"></param>
        /// <param name="colEnd"></param>
        /// <returns></returns>
        public static Cell FindCellTag(SheetView sv, string tag, int rowStart = 0, int rowEnd = -1, int colStart = 0, int colEnd = -1)
        {
            // An end of -1 means "to the end of the sheet", and ends are exclusive. When start
            // equals end the end is pushed one further so that a single row or column is searched:
            // rowStart 5 and rowEnd 5 scan row 5 only, instead of nothing.
            if (rowEnd == -1)
                rowEnd = sv.RowCount;
            if (rowStart == rowEnd)
                rowEnd++;
            
            if (colEnd == -1)
                colEnd = sv.ColumnCount;
            if (colStart == colEnd)
                colEnd++;

            for (int rowIndex = rowStart; rowIndex < rowEnd; rowIndex++)
            {
                for (int colIndex = colStart; colIndex < colEnd; colIndex++)
                {
                    // Tags are compared exactly, with no trimming, and the first cell in row-major
                    // order whose Tag text matches is returned; null means no cell in the range
                    // has the tag.
                    if (sv.Cells[rowIndex, colIndex].Tag != null)
                    {
                        string stTemp = sv.Cells[rowIndex, colIndex].Tag.ToString();

                        if (stTemp == tag)
                        {
                            return sv.Cells[rowIndex, colIndex];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// key : tag / value : Point in Sheet
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="tags"></param>
        /// <returns></returns>
        public static Dictionary<string, Point> FindCellTagPoint(SheetView sv, List<string> tags)
        {
            Dictionary<string, Point> retDic = new Dictionary<string, Point>();
            foreach (string tag in tags)
            {
                // Each tag is resolved through the string indexer of Cells; when that gives null
                // the tag still gets an entry of (0,0). A tag listed twice makes the second Add
                // throw.
                Cell cell = sv.Cells[tag];
                Point pt = new Point(0, 0);
                if (cell != null)
                    pt = new Point(cell.Row.Index, cell.Column.Index);
                retDic.Add(tag, pt);
            }
            return retDic;
        }

        public static Dictionary<string, Point> FindTagDic(SheetView sv, int rowStart = 0, int rowEnd = -1, int colStart = 0, int colEnd = -1)
        {
            // Uses the same range rules as FindCellTag: -1 means the sheet's count, equal bounds
            // widen to one row or column, and ends are exclusive.
            if (rowEnd == -1)
                rowEnd = sv.RowCount;
            if (rowStart == rowEnd)
                rowEnd++;
            if (colEnd == -1)
                colEnd = sv.ColumnCount;
            if (colStart == colEnd)
                colEnd++;

            Dictionary<string, Point> retDic = new Dictionary<string, Point>();
            for (int idxRow = rowStart; idxRow < rowEnd; idxRow++)
            {
                for (int idxCol = colStart; idxCol < colEnd; idxCol++)
                {
                    if (sv.Cells[idxRow, idxCol].Tag != null)
                    {
                        // Unlike the header-tag scan, tags here are not trimmed, so "a" and "a "
                        // are different keys.
                        string tag = sv.Cells[idxRow, idxCol].Tag.ToString();
                        if (tag != "")
                        {
                            Point pt = new Point(idxRow, idxCol);
                            // The first position in row-major order is kept, and later cells
                            // carrying the same tag are dropped without any log.
                            if (retDic.ContainsKey(tag))
                            {
                                //duplicate tag
                            }
                            else
                                retDic.Add(tag, pt);
                        }
                    }
                }
            }
            return retDic;
        }

        public static Dictionary<string, int> FindTagColDic(SheetView sv, int rowStart = 0, int rowEnd = -1, int colStart = 0, int colEnd = -1)
        {
            // Keeps only the column (Y) of each tag's position, using the same range rules as
            // FindTagDic.
            Dictionary<string, Point> dicTmp = FindTagDic(sv, rowStart, rowEnd, colStart, colEnd);
            Dictionary<string, int> retDict = new Dictionary<string, int>();
            foreach (string tag in dicTmp.Keys)
                retDict.Add(tag, dicTmp[tag].Y);
            return retDict;
        }

        /// <summary>
        /// key : tag / value : Cell in Sheet
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static Dictionary<string, Cell> FindTagCellDic(SheetView sv, Dictionary<string, Point> dic)
        {
            // Turns each stored position into the cell at that row and column; the tag keys pass
            // through unchanged.
            Dictionary<string, Cell> retDic = new Dictionary<string, Cell>();
            foreach (string tag in dic.Keys)
            {
                Point pt = dic[tag];
                retDic.Add(tag, sv.Cells[pt.X, pt.Y]);
            }
            return retDic;
        }
        
        /// <summary>
        /// key : tag / value : Cell in Sheet
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="rowStart"></param>
        /// <param name="rowEnd"></param>
        /// <param name="colStart"></param>
        /// <param name="colEnd"></param>
        /// <returns></returns>
        public static Dictionary<string, Cell> FindTagCellDic(SheetView sv, int rowStart = 0, int rowEnd = -1, int colStart = 0, int colEnd = -1)
        {
            // Runs FindTagDic over the range, then swaps each position for its Cell, so each tag
            // maps to the first cell carrying it.
            Dictionary<string, Point> dicTagPoint = FindTagDic(sv, rowStart, rowEnd, colStart, colEnd);
            Dictionary<string, Cell> dicTagCell = new Dictionary<string, Cell>();
            foreach (string tag in dicTagPoint.Keys)
            {
                Point pt = dicTagPoint[tag];
                dicTagCell.Add(tag, sv.Cells[pt.X, pt.Y]);
            }
            return dicTagCell;
        }

        public static Dictionary<Color, Dictionary<string, Point>> FindTagDic(SheetView sv, List<Color> colorList, int rowStart = 0, int rowEnd = -1, int colStart = 0, int colEnd = -1)
        {
            // Every color in colorList gets a key up front, even if no tagged cell has it, so the
            // single-color overload can index its color without a missing-key error.
            Dictionary<Color, Dictionary<string, Point>> retDic = new Dictionary<Color, Dictionary<string, Point>>();
            Dictionary<string, Point> dicTagPoint = FindTagDic(sv, rowStart, rowEnd, colStart, colEnd);
            foreach (Color color in colorList)
                if (!retDic.ContainsKey(color))
                    retDic.Add(color, new Dictionary<string, Point>());
            foreach (string tag in dicTagPoint.Keys)
            {
                Point pt = dicTagPoint[tag];
                Cell cell = sv.Cells[pt.X, pt.Y];
                foreach (Color color in colorList)
                {
                    // Uses Color equality, which compares the color's known-name state as well as
                    // its ARGB value, so a cell set to Color.Red doesn't match Color.FromArgb(255,
                    // 0, 0) and the reverse; a tag is filed under every listed color that matches.
                    if (cell.BackColor == color)
                        retDic[color].Add(tag, pt);
                }
            }
            return retDic;
        }

        public static Dictionary<string, Point> FindTagDic(SheetView sv, Color color, int rowStart = 0, int rowEnd = -1, int colStart = 0, int colEnd = -1)
        {
            List<Color> colorList = new List<Color>() { color };
            // Wraps the color in a one-item list and returns that color's bucket, which exists
            // even when empty.
            Dictionary<Color,Dictionary<string,Point>> colorDic = FindTagDic(sv, colorList, rowStart, rowEnd, colStart, colEnd);
            return colorDic[color];
        }

        public static Dictionary<string, string> FindTagValueDic(SheetView sv, int rowStart = 0, int rowEnd = -1, int colStart = 0, int colEnd = -1)
        {
            Dictionary<string, string> retDic = new Dictionary<string, string>();
            // Each tag's value is read through ExtractOutput, so a tagged cell with no value maps
            // to null rather than being left out.
            Dictionary<string, Point> dic = FindTagDic(sv, rowStart, rowEnd, colStart, colEnd);
            foreach (string tag in dic.Keys)
            {
                retDic.Add(tag, ExtractOutput(sv, dic[tag]));
            }
            return retDic;
        }

        public static Dictionary<string, string> FindTagValueDic(SheetView sv, Color color, int rowStart = 0, int rowEnd = -1, int colStart = 0, int colEnd = -1)
        {
            Dictionary<string, string> retDic = new Dictionary<string, string>();
            // Same as the overload above, but limited to tagged cells whose BackColor equals color
            // under Color equality.
            Dictionary<string, Point> dic = FindTagDic(sv, color, rowStart, rowEnd, colStart, colEnd);
            foreach (string tag in dic.Keys)
            {
                retDic.Add(tag, ExtractOutput(sv, dic[tag]));
            }
            return retDic;
        }
        
        #endregion GetValue

        #region Set Value
        /// <summary>
        /// Each position is read as (row = X, column = Y) and cleared by the single-cell overload
        /// under the same rules.
        /// </summary>
        public static void ClearValue(SheetView sv, List<Point> ptList)
        {
            foreach (Point pt in ptList)
            {
                Cell cellTemp = sv.Cells[pt.X, pt.Y];
                ClearValue(cellTemp);
            }
        }

        public static void ClearValue(Cell cellTemp)
        {
            try
            {
                // Null values are left alone, and cells with a formula are skipped so their
                // formula keeps producing the value.
                if (cellTemp.Value != null)
                {
                    // Cells whose value already reads as "" are not touched, and the others are
                    // set to null directly rather than through ResetValue.
                    if (cellTemp.Formula == "")
                    {
                        /* 2015-07-04 : 빈문자열로 바깥라인이 보이지 않는 현상 해결 */
                        if (cellTemp.Value.ToString() != "")
                            cellTemp.Value = null;     // do not invoke ResetValue
                    }
                }
            }
            catch (Exception ex)
            {
                // When reading or writing the cell throws, the exception is logged and ResetValue
                // is used as the fallback clear.
                new ErrorLogger(ex);
                cellTemp.ResetValue();
            }
            finally
            {
            }
        }

        /// <summary>
        /// Applies the single-cell rules to each cell in order; the list itself is not changed.
        /// </summary>
        public static void ClearValue(List<Cell> cellList)
        {
            foreach (Cell cell in cellList)
            {
                ClearValue(cell);
            }
        }

        public static void ClearTag(Cell cellTemp)
        {
            // Null cells are ignored; the Tag is set to null directly rather than through
            // ResetTag.
            if (cellTemp != null)
                cellTemp.Tag = null;     // do not invoke ResetTag
        }

        public static void ClearTag(List<Cell> cellList)
        {
            foreach (Cell cell in cellList)
            {
                ClearTag(cell);
            }
        }

        /// <summary>
        /// Writes each dictionary entry at (row = X, column = Y) through the string rules below.
        /// </summary>
        public static void ValueAssignment(SheetView sv, Dictionary<Point, string> dic)
        {
            foreach (Point pt in dic.Keys)
            {
                ValueAssignment(sv, pt, dic[pt]);
            }
        }

        /// <summary>
        /// Resolves the position to a Cell and defers to the string overload, so the same number
        /// and boolean conversions apply.
        /// </summary>
        public static void ValueAssignment(SheetView sv, Point pt, string stValue)
        {
            Cell cellTemp = sv.Cells[pt.X, pt.Y];
            ValueAssignment(cellTemp, stValue);
        }

        /// <summary>
        /// Same as the point-based overload, but keyed by Cell objects already resolved by the
        /// caller.
        /// </summary>
        public static void ValueAssignment(Dictionary<Cell, string> dicValue)
        {
            foreach (Cell cell in dicValue.Keys)
            {
                ValueAssignment(cell, dicValue[cell]);
            }
        }

        public static void ValueAssignment(Cell cellTemp, string stValue)
        {
            // A null string leaves the cell untouched, so callers that need an empty cell must
            // clear it first, as assignCellText does.
            if (stValue == null)
                return;

            // A cell that holds a value and has a formula is never overwritten; a formula cell
            // whose value is null falls through and is written.
            if (cellTemp.Value != null)
            {
                if (cellTemp.Formula != "")
                    return;
            }

            #region PrefixZero
            //if prefix zero, string value
            int intValue = 0;
            // Conversion rules, by example: "42" becomes int 42; "007" stays the string "007" so
            // leading zeros survive; "0" is one character and becomes int 0; "-05" starts with '-'
            // and becomes int -5; "3.5" becomes double 3.5 under the current culture; "1,000"
            // contains a comma, skips both parses, and is stored as text, which keeps
            // double.TryParse from reading the comma as a thousands separator.
            if (!stValue.Contains(",") && int.TryParse(stValue, out intValue))
            {
                if (stValue.Length > 1 && stValue[0] == '0')
                    cellTemp.Value = stValue;
                else
                    cellTemp.Value = intValue;
            }
            else if (!stValue.Contains(",") && double.TryParse(stValue, out double dblValue))
                cellTemp.Value = dblValue;

            else
            {
                // Only text and general cell types turn the exact strings "True" and "False" into
                // 1 and 0; other cell types, and strings like "true", receive the raw string.
                if ((cellTemp.CellType is TextCellType) || (cellTemp.CellType is GeneralCellType))
                {
                    if (stValue == "True")
                        cellTemp.Value = 1;
                    else if (stValue == "False")
                        cellTemp.Value = 0;
                    else
                        cellTemp.Value = stValue;
                }
                else
                    cellTemp.Value = stValue;
            }
            #endregion PrefixZero
        }

        /// <summary>
        /// Non-DBNull objects are written as their ToString text, and DBNull becomes "". Unlike the
        /// string overload there is no number or boolean conversion here, and formula cells are not
        /// skipped.
        /// </summary>
        public static void ValueAssignment(Cell cellTemp, Object obj)
        {
            string stTemp = "";
            if (!(obj is DBNull))
                stTemp = obj.ToString();

            // Date-time cells go through DataHelper.GetDateTime; a DBNull leaves a date-time
            // cell's current value in place instead of blanking it.
            if (cellTemp.CellType is DateTimeCellType)
            {
                if (!(obj is DBNull))
                {
                    cellTemp.Value = DataHelper.GetDateTime(stTemp);
                }
            }
            else
                cellTemp.Value = stTemp;
        }

        #endregion Set Value

        #region DataTable, List

        /// <summary>
        /// bool일 때 사용
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="ptPosition"></param>
        /// <returns></returns>
        public static bool IsAvailable(SheetView sv, Point ptPosition)
        {
            // Reads the cell at (row = X, column = Y) and applies the checked-state rules of the
            // Cell overload.
            Cell cell = sv.Cells[ptPosition.X, ptPosition.Y];
            return IsAvailable(cell);
        }

        /// <summary>
        /// A cell counts as checked only if its value is bool true or the exact string "True";
        /// null, "true", 1 and "1" all give false.
        /// </summary>
        public static bool IsAvailable(Cell cell)
        {
            if (cell.Value == null)
                return false;

            if ((cell.Value.GetType() == typeof(string)) && (cell.Value.ToString() == "True"))
                return true;
            else if ((cell.Value.GetType() == typeof(bool)) && (bool)cell.Value)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the indexes of every data row whose cell in column colIdx is checked by the
        /// IsAvailable rules, in ascending order.
        /// </summary>
        public static List<int> GetSelected(SheetView sv, int colIdx)
        {
            List<int> retList = new List<int>();
            for (int idxRow = 0; idxRow < sv.RowCount; idxRow++)
            {
                if (IsAvailable(sv.Cells[idxRow, colIdx]))
                    retList.Add(idxRow);
            }
            return retList;
        }

        /// <summary>
        /// Selected sheet row indexes are used directly as indexes into dataRows, so the list must
        /// line up one-to-one with sheet rows from row 0.
        /// </summary>
        public static List<DataRow> GetSelected(SheetView sv, int colIdx, List<DataRow> dataRows)
        {
            List<DataRow> retList = new List<DataRow>();
            List<int> temp = GetSelected(sv, colIdx);
            foreach (int idx in temp)
            {
                retList.Add(dataRows[idx]);
            }            
            return retList;
        }

        #region Values

        /// <summary>
        /// Returns only the values of the tag-keyed dictionary, losing which tag each came from.
        /// </summary>
        public static List<string> ExtractOutputEx(List<Cell> cells)
        {
            return ExtractOutput(cells).Values.ToList();
        }

        /// <summary>
        /// key : Tag / value : text
        /// </summary>
        /// <param name="cells"></param>
        /// <returns></returns>
        public static Dictionary<string, string> ExtractOutput(List<Cell> cells)
        {
            // Only cells with a non-empty Tag and a non-null value are included; a second cell
            // with the same tag makes Add throw.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (Cell cell in cells)
            {
                if (cell.Tag != null)
                {
                    var temp = cell.Tag.ToString();
                    if (temp != "")
                    {
                        if (cell.Value != null)
                            dic.Add(temp, cell.Value.ToString());
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// The result keeps the order and the length of ptList, with null wherever a cell is empty.
        /// </summary>
        public static List<string> ExtractOutput(SheetView sv, List<Point> ptList)
        {
            List<string> retList = new List<string>();
            for (int ptIndex = 0; ptIndex < ptList.Count; ptIndex++)
            {
                Point pt = ptList[ptIndex];
                retList.Add(ExtractOutput(sv, pt));
            }
            return retList;
        }

        public static string ExtractOutput(SheetView sv, Point pt)
        {
            // Returns the value's ToString text, or null when the cell has no value, so callers
            // can tell an empty cell from "".
            Cell cell = sv.Cells[pt.X, pt.Y];
            if (cell.Value != null)
            {
                return cell.Value.ToString();
            }
            else
                return null;
        }

        /// <summary>
        /// The result keeps the order and the length of ptList, one BackColor per position.
        /// </summary>
        public static List<Color> ExtractBackColor(SheetView sv, List<Point> ptList)
        {
            List<Color> retList = new List<Color>();
            for (int ptIndex = 0; ptIndex < ptList.Count; ptIndex++)
            {
                Point pt = ptList[ptIndex];
                retList.Add(ExtractBackColor(sv, pt));
            }
            return retList;
        }

        /// <summary>
        /// Reads the cell at (row = X, column = Y) and returns its BackColor as set on the cell.
        /// </summary>
        public static Color ExtractBackColor(SheetView sv, Point pt)
        {
            Cell cell = sv.Cells[pt.X, pt.Y];
            return cell.BackColor;
        }

        public static string FindCellText(SheetView sv, string tag)
        {
            string retValue = null;
            // The tag is resolved through the string indexer of Cells; when that gives null the
            // result is null.
            Cell cell = sv.Cells[tag];
            if (cell != null)
            {
                // Checkbox cells are reported as "1" or "0"; every other cell type returns its
                // value's ToString text.
                if (cell.CellType is CheckBoxCellType)
                {
                    if ((bool)cell.Value)
                        retValue = "1";
                    else
                        retValue = "0";
                }
                else
                    retValue = cell.Value.ToString();
            }
            return retValue;
        }

        #endregion Values

        public static void FillUpOutput(SheetView sv, List<string> output)
        {
            // Reset puts the whole sheet back to its defaults first, so everything previously on
            // it is gone before the strings are written down column 0.
            sv.Reset();
            for (int index = 0; index < output.Count; index++)
            {
                string value = output[index];
                sv.Cells[index, 0].Value = value;
            }
            for (int index = 0; index < sv.ColumnCount; index++)
            {
                // Widths only ever grow, to at least the preferred width of the new content.
                sv.Columns[index].Width = Math.Max(sv.Columns[index].Width, sv.Columns[index].GetPreferredWidth());
            }
        }

        public static void FillUpOutput(SheetView sv, Dictionary<string, List<string>> output)
        {
            // Each key becomes one column: the key goes into header row 0 and its strings fill the
            // data rows from row 0 down.
            sv.Reset();
            int index = 0;
            foreach (string key in output.Keys)
            {
                sv.ColumnHeader.Cells[0, index].Value = key;
                for (int row = 0; row < output[key].Count; row++)
                {
                    sv.Cells[row, index].Value = output[key][row];
                }
                index++;
            }
            for (int colIndex = 0; colIndex < sv.ColumnHeader.Columns.Count; colIndex++)
            {
                // Header and data column widths only grow, each to at least its preferred width.
                sv.ColumnHeader.Columns[colIndex].Width = Math.Max(sv.ColumnHeader.Columns[colIndex].Width, sv.ColumnHeader.Columns[colIndex].GetPreferredWidth());
            }

            for (int colIndex = 0; colIndex < sv.ColumnCount; colIndex++)
            {
                sv.Columns[colIndex].Width = Math.Max(sv.Columns[colIndex].Width, sv.Columns[colIndex].GetPreferredWidth());
            }
        }

        /// <summary>
        /// rows between the first and the last tag
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="tagList"></param>
        /// <param name="RowIdxes"></param>
        /// <returns></returns>
        public static List<List<string>> GetValues(SheetView sv, List<String> tagList, out List<int> RowIdxes)
        {
            // Reads the rows strictly between the first and the last tag's rows, from the columns
            // of every tag except the last, which only marks the end row. For example, tags at
            // (2,1), (2,3) and (6,0) give rows 3, 4 and 5 from columns 1 and 3, and RowIdxes
            // becomes [3,4,5]. A tag that isn't found counts as (0,0).
            List<List<string>> retOutput = new List<List<string>>();
            RowIdxes = new List<int>();

            Dictionary<string, Point> temp = FindCellTagPoint(sv, tagList);

            List<Point> pts = new List<Point>();
            foreach (string key in tagList)
            {
                pts.Add(temp[key]);
            }

            Point start = pts[0];
            Point end = pts.Last();
            for (int rowIndex = start.X + 1; rowIndex < end.X; rowIndex++)
            {
                List<string> outputTemp = new List<string>();
                for (int i = 0; i < pts.Count - 1; i++)
                {
                    string cellText = "";
                    Cell cell = sv.Cells[rowIndex, pts[i].Y];
                    if (cell.Value != null)
                    {
                        // Text is trimmed and empty cells give "", so each inner list holds
                        // exactly one string per column read.
                        cellText = cell.Value.ToString().Trim();
                    }
                    outputTemp.Add(cellText);
                }
                RowIdxes.Add(rowIndex);
                retOutput.Add(outputTemp);
            }
            return retOutput;
        }

        /// <summary>
        /// Scans the rows after ptSelect.X, up to rowEnd (exclusive, -1 meaning the sheet's row
        /// count), in column ptSelect.Y, returning the rows whose cell is checked.
        /// </summary>
        public static List<int> GetCheckBoxValues(SheetView sv, Point ptSelect, int rowEnd = -1)
        {
            List<int> retValue = new List<int>();
            if (rowEnd == -1)
                rowEnd = sv.RowCount;
            for (int rowIndex = ptSelect.X + 1; rowIndex < rowEnd; rowIndex++)
            {
                Cell cell = sv.Cells[rowIndex, ptSelect.Y];
                if (IsAvailable(cell))
                    retValue.Add(rowIndex);
            }
            return retValue;
        }

        public static List<int> GetCheckBoxValues(SheetView sv, int colIdx, int rowEnd = -1)
        {
            // A start row of -1 makes the scan begin at row 0, since the other overload starts one
            // row below the given row.
            Point ptSelect = new Point(-1, colIdx);
            return GetCheckBoxValues(sv, ptSelect, rowEnd);
        }

        /// <summary>
        /// 0,0,0,0인 row index 가져오기
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="colIdx"></param>
        /// <param name="rowStart"></param>
        /// <param name="rowEnd"></param>
        /// <returns></returns>
        public static List<int> GetValidRows(SheetView sv, int colIdx, int rowStart = -1, int rowEnd = -1)
        {
            List<int> retValue = new List<int>();
            // Start -1 means row 0 and end -1 means the row count; the end is exclusive.
            if (rowStart == -1)
                rowStart = 0;
            if (rowEnd == -1)
                rowEnd = sv.RowCount;
            Color nullColor = Color.FromArgb(0, 0, 0, 0);
            for (int rowIndex = rowStart; rowIndex < rowEnd; rowIndex++)
            {
                Cell cell = sv.Cells[rowIndex, colIdx];
                // Compares colors by Name, not by ARGB value, and skips any row whose cell color
                // name differs from that of the constructed color.
                if (cell.BackColor.Name != nullColor.Name)
                    continue;

                // Among the rows that pass the color test, only those with a non-null value whose
                // text is not "" are returned.
                if (cell.Value != null)
                {
                    if (cell.Value.ToString() != "")
                        retValue.Add(rowIndex);
                }
            }
            return retValue;
        }
        #endregion DataTable, List


        public static void TrimXMLFile(string stFilePath)
        {
            if (File.Exists(stFilePath))
            {
                string fileExtension = Path.GetExtension(stFilePath);
                // The extension test is case-sensitive, so ".XML" files are left alone; a missing
                // path is ignored without error.
                if (fileExtension != ".xml")
                    return;

                string oldText = File.ReadAllText(stFilePath);

                // The whole file is read, passed through TextHelper.TrimXMLFile, and overwritten
                // in place with the result.
                string newText = TextHelper.TrimXMLFile(oldText);

                File.WriteAllText(stFilePath, newText);
            }
        }

        public static List<Cell> returnCells(SheetView sv, int rowIdx, int colStartIdx, int Count)
        {
            List<Cell> retList = new List<Cell>();
            // Collects Count consecutive cells from row rowIdx, starting at colStartIdx; a Count
            // of 0 gives an empty list.
            for (int colIdx = colStartIdx; colIdx < colStartIdx + Count; colIdx++)
            {
                Cell cell = sv.Cells[rowIdx, colIdx];
                retList.Add(cell);
            }
            return retList;
        }

        public static List<CBData> getDataList(Cell cell, out int selectedIdx)
        {
            // This overload never sets selectedIdx beyond -1, and a cell that isn't a combo box
            // gives an empty list.
            selectedIdx = -1;
            List<CBData> dataList = new List<CBData>();
            if (cell.CellType is ComboBoxCellType)
            {
                ComboBoxCellType cb = cell.CellType as ComboBoxCellType;
                List<string> items = new List<string>();
                List<string> values = new List<string>();
                for (int i = 0; i < cb.Items.Length; i++)
                {
                    string cbText = cb.Items[i];
                    // Item text is cut after the first ')' and trimmed, so "3) Red" displays as
                    // "Red"; items without ')' are only trimmed.
                    if (cbText.Contains(')'))
                        items.Add(cbText.Substring(cbText.IndexOf(')') + 1).Trim());
                    else
                        items.Add(cb.Items[i].Trim());
                }
                for (int i = 0; i < cb.ItemData.Length; i++)
                {
                    values.Add(cb.ItemData[i]);
                }

                // Display texts and ItemData values are paired by position; the loop runs over the
                // items, so ItemData needs at least as many entries as Items.
                for (int i = 0; i < items.Count; i++)
                {
                    dataList.Add(new CBData(items[i], values[i]));
                }
            }
            return dataList;
        }

        public static List<CBData> getDataList(Cell cell)
        {
            return getDataList(cell, out _);
        }

        public static List<CBData> getDataList(string stValue, out int selectedIdx, bool updateCell = false)
        {
            // Parses "value) display" pieces separated by commas; a null input gives an empty list
            // and selectedIdx stays -1.
            selectedIdx = -1;
            List<CBData> retList = new List<CBData>();
            if (stValue == null)
                return retList;

            List<string> texts = stValue.Split(',').ToList();
            for (int i = 0; i < texts.Count; i++)
            {
                string text = texts[i].Trim();
                string searchText = text;
                // A '*' anywhere in a piece marks it as selected: selectedIdx becomes the index
                // the piece is about to take, and every '*' is removed. "1) Apple, *2) Pear" gives
                // selectedIdx 1.
                if (searchText.Contains('*'))
                {
                    selectedIdx = retList.Count;
                    searchText = searchText.Replace("*", "");
                }

                if (searchText.Contains(')'))
                {
                    // The value is the text before the first ')', trimmed; with updateCell the
                    // whole "value) display" text is kept as the display, otherwise only the part
                    // after ')'.
                    string value = searchText.Split(')')[0].Trim();

                    if (!updateCell)
                    {
                        string display = searchText.Substring(searchText.IndexOf(')') + 1).Trim();
                        retList.Add(new CBData(display, value));
                    }
                    else
                    {
                        retList.Add(new CBData(searchText, value));
                    }
                }
                else
                {
                    // A piece with no ')' is taken as a comma that was inside the previous
                    // display, so "1) A, B" gives one entry with Display "A, B", using the
                    // untrimmed piece.
                    CBData cb = retList.Last();
                    cb.Display += "," + texts[i];
                }
            }
            return retList;
        }


        #region Lock ARDB 

        public static Dictionary<Point, string> getFormulaCell(SheetView sv, CellRange cr = null)
        {
            Dictionary<Point, string> rtnData = new Dictionary<Point, string>();

            // The enumerator visits only cells that hold a formula, starting from -1 and stopping
            // when it returns -1, so cells without formulas are never touched.
            DefaultSheetDataModel.DefaultSheetDataModelEnumerator enumFormulas = ((DefaultSheetDataModel)sv.Models.Data).EnumFormulas;

            for (int r = enumFormulas.NextNonEmptyRow(-1); r != -1; r = enumFormulas.NextNonEmptyRow(r))
            {
                for (int c = enumFormulas.NextNonEmptyColumnInRow(r, -1); c != -1; c = enumFormulas.NextNonEmptyColumnInRow(r, c))
                {
                    string sFormula = sv.GetFormula(r, c);
                    if (sFormula != "")
                    {
                        Cell cTemp = sv.Cells[r, c];
                        string stValue = "";
                        // The text recorded is the first non-blank of the cell type's formatted
                        // value, the cell's Text, and the value's ToString, each trimmed before
                        // the test.
                        if (cTemp.CellType != null)
                        {
                            stValue = ((IFormatter)cTemp.CellType).Format(cTemp.Value);
                        }
                        stValue = stValue.Trim();
                        if (stValue == "")
                            stValue = cTemp.Text;
                        stValue = stValue.Trim();
                        if (stValue == "" && cTemp.Value != null)
                            stValue = cTemp.Value.ToString();

                        #region cellRange
                        // When a range is given, only cells inside it are kept: rows from cr.Row
                        // up to but not including cr.Row + cr.RowCount, and the same for columns.
                        if (cr != null)
                        {
                            if (r >= cr.Row + cr.RowCount)
                                continue;
                            if (c >= cr.Column + cr.ColumnCount)
                                continue;
                            if (r < cr.Row)
                                continue;
                            if (c < cr.Column)
                                continue;
                        }
                        #endregion cellRange
                        // Keys are (row, column) positions, which clearFormula consumes directly.
                        Point ptTemp = new Point(r, c);
                        rtnData.Add(ptTemp, stValue);
                    }
                }
            }
            return rtnData;
        }

        public static void clearFormula(SheetView sv, Dictionary<Point, string> dicValue)
        {
            foreach (Point pt in dicValue.Keys)
            {
                Cell cellTemp = sv.Cells[pt.X, pt.Y];
                // The formula has to go first, because ClearValue and ValueAssignment both skip a
                // cell that still has a formula.
                cellTemp.Formula = null;
                ClearValue(cellTemp);
                // The displayed text captured earlier is written back through the string
                // conversion, so "12" becomes int 12 and "0012" stays text.
                ValueAssignment(cellTemp, dicValue[pt]);
            }
        }

        public static Dictionary<Point, string> getCellType(SheetView sv)
        {
            Dictionary<Point, string> rtnData = new Dictionary<Point, string>();

            // Visits every data cell, which costs RowCount × ColumnCount reads on large sheets.
            for (int row = 0; row < sv.RowCount; row++)
            {
                for (int col = 0; col < sv.ColumnCount; col++)
                {
                    Cell cellTemp = sv.Cells[row, col];

                    // Only cells with an explicit cell type and no formula are recorded, each with
                    // its current display Text.
                    if (cellTemp.CellType != null)
                    {
                        string sFormula = sv.GetFormula(row, col);
                        if (sFormula == "")
                        {
                            string stValue = cellTemp.Text;
                            Point ptTemp = new Point(row, col);
                            rtnData.Add(ptTemp, stValue);
                        }
                    }
                }
            }
            return rtnData;
        }
        /// <summary>
        ///  celltype인 cell만 가져 감
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="dicValue"></param>
        public static void assignCellText(SheetView sv, Dictionary<Point, string> dicValue)
        {
            // Resolves each (row = X, column = Y) position to its Cell and defers to the
            // Cell-keyed overload.
            Dictionary<Cell, string> dic = new Dictionary<Cell, string>();
            foreach (Point pt in dicValue.Keys)
            {
                Cell cellTemp = sv.Cells[pt.X, pt.Y];
                dic.Add(cellTemp, dicValue[pt]);
            }
            assignCellText(dic);
        }

        public static void assignCellText(Dictionary<Cell, string> dicValue)
        {
            // Each cell is cleared and rewritten in dictionary order with its own text.
            foreach (Cell cellTemp in dicValue.Keys)
            {
                string stTemp = dicValue[cellTemp];
                assignCellText(cellTemp, stTemp);
            }
        }

        public static void assignCellText(Cell cell, string stValue)
        {
            // Clearing first means that a null text still leaves the cell emptied, since
            // ValueAssignment ignores null.
            ClearValue(cell);
            ValueAssignment(cell, stValue);
        }

        #endregion Lock ARDB

        #region Sheet Setting

        public static void AdjustSheetRowHeight(SheetView sv)
        {
            // Header rows grow to their preferred height, and data rows grow to 105% of theirs:
            // preferred 20 and current 18 give 21. Neither kind ever shrinks.
            for (int i = 0; i < sv.ColumnHeader.RowCount; i++)
                sv.ColumnHeader.Rows[i].Height = Math.Max(sv.ColumnHeader.Rows[i].Height, sv.ColumnHeader.Rows[i].GetPreferredHeight());

            for (int i = 0; i < sv.RowCount; i++)
                sv.Rows[i].Height = Math.Max(sv.Rows[i].Height, (float)(1.05 * sv.Rows[i].GetPreferredHeight()));
        }

        /// <summary>
        /// preferred hight로 돌리기
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="multiply"></param>
        public static void AdjustSheetRowHeight(SheetView sv, double multiply)
        {
            for (int i = 0; i < sv.RowCount; i++)
            {
                // multiply 1 sets the exact preferred height and may shrink; below 1 the height
                // can only shrink, to multiply × preferred; above 1 it can only grow. With 0.9 and
                // preferred 20, a row of 25 becomes 18 and a row of 15 stays 15.
                if (epsilon.AreEqual(multiply, 1))
                    sv.Rows[i].Height = sv.Rows[i].GetPreferredHeight();
                else if (multiply < 1)
                    sv.Rows[i].Height = Math.Min(sv.Rows[i].Height, (float)(multiply * sv.Rows[i].GetPreferredHeight()));
                else
                    sv.Rows[i].Height = Math.Max(sv.Rows[i].Height, (float)(multiply * sv.Rows[i].GetPreferredHeight()));
            }
        }

        public static void AdjustSheetRowHeight(SheetView sv, double multiply, int rowStart, int rowEnd)
        {
            // Same rules as the overload above, limited to rows from rowStart up to but not
            // including rowEnd.
            for (int i = rowStart; i < rowEnd; i++)
            {
                if (epsilon.AreEqual(multiply, 1))
                    sv.Rows[i].Height = sv.Rows[i].GetPreferredHeight();
                else if (multiply < 1)
                    sv.Rows[i].Height = Math.Min(sv.Rows[i].Height, (float)(multiply * sv.Rows[i].GetPreferredHeight()));
                else
                    sv.Rows[i].Height = Math.Max(sv.Rows[i].Height, (float)(multiply * sv.Rows[i].GetPreferredHeight()));
            }
        }

        public static void AdjustSheet(SheetView sv, int colIdx = 0)
        {
            // Header rows grow to their preferred height, then header and data columns from colIdx
            // on grow to their preferred width.
            for (int i = 0; i < sv.ColumnHeader.RowCount; i++)
                sv.ColumnHeader.Rows[i].Height = Math.Max(sv.ColumnHeader.Rows[i].Height, sv.ColumnHeader.Rows[i].GetPreferredHeight());

            for (int i = colIdx; i < sv.ColumnHeader.Columns.Count; i++) //2016-01-22 update
                sv.ColumnHeader.Columns[i].Width = Math.Max(sv.ColumnHeader.Columns[i].Width, sv.ColumnHeader.Columns[i].GetPreferredWidth());

            for (int i = colIdx; i < sv.ColumnCount; i++) //2016-01-22 update
            {
                FarPoint.Win.Spread.Column column = sv.Columns[i];
                column.Width = Math.Max(column.Width, sv.Columns[i].GetPreferredWidth());
                // Data columns also get a floor of 110, so a preferred width of 60 still ends at
                // 110.
                column.Width = Math.Max(column.Width, 110);
            }
            // Finishes with the same 105%-of-preferred growth for data rows.
            AdjustSheetRow(sv);
        }

        public static void AdjustSheetRow(SheetView sv)
        {
            // Data rows only grow, to 105% of their preferred height; header rows are untouched.
            for (int i = 0; i < sv.RowCount; i++)
                sv.Rows[i].Height = Math.Max(sv.Rows[i].Height, (float)(1.05 * sv.Rows[i].GetPreferredHeight()));
        }

        public static void AssignBackColor(SheetView sv)
        {
            // Only columns whose Label is exactly "Status" are colored: "Pass" turns green and any
            // other non-null value pink, while null cells keep their color.
            for (int i = 0; i < sv.Columns.Count; i++)
                if (sv.Columns[i].Label == "Status")
                    for (int k = 0; k < sv.RowCount; k++)
                        if (sv.Cells[k, i].Value != null)
                        {
                            if (sv.Cells[k, i].Value.ToString() == "Pass")
                                sv.Cells[k, i].BackColor = Color.LightGreen;
                            else
                                sv.Cells[k, i].BackColor = Color.Pink;
                        }
        }

        public static void DeleteRow(SheetView sv)
        {
            // Uses the first selection range only; when there is one, its rows are removed
            // starting at its top row.
            CellRange range = sv.GetSelection(0);
            if (range != null)
            {
                sv.RemoveRows(range.Row, range.RowCount);
            }
        }

        public static void InsertRow(SheetView sv)
        {
            // Inserts as many rows as the first selection range covers, at its top row, pushing
            // the selected rows down.
            CellRange range = sv.GetSelection(0);
            if (range != null)
            {
                sv.AddRows(range.Row, range.RowCount);
            }
        }

        public static void ShowHeader(FpSpread spread, SheetView sv, int rowHeaderCount = -1)
        {
            // A sheet that doesn't belong to this spread is left untouched.
            int sheetIndex = spread.Sheets.IndexOf(sv);

            if (sheetIndex == -1)
                return;

            if (rowHeaderCount == -1)
            {
                // By default the frozen rows are the ones repeated after each page break.
                rowHeaderCount = sv.FrozenRowCount;
            }

            //add the printing header
            bool done = false;
            int index = 0;
            //list of breaks
            List<int> breaks = null;
            // Works one break at a time: the header rows are inserted just above the break, the
            // breaks are fetched again because the inserted rows move them, and the loop ends when
            // no break is left, a break lies past the last row, or a fresh fetch matches the
            // previous list.
            do
            {
                //get the breaks
                if (breaks == null)
                    breaks = spread.GetRowPageBreaks(sheetIndex).ToList();

                if (breaks.Count <= index)
                {
                    done = true;
                }
                else
                {
                    //get the row where we are going to insert the rows to repeat
                    int breakStart = breaks[index];

                    // Breaks beyond the current row count mean no more pages need a header, which
                    // ends the loop.
                    if (sv.RowCount >= breakStart)
                    {
                        List<int> newBreaks;

                        //check the border of the to be destroyed row
                        for (int col = 0; col < sv.ColumnCount; col++)
                        {
                            // Rebuilds the border of the row just above the insertion point from a
                            // clone, passing its top side in the fourth position.
                            Cell c = sv.Cells[breakStart - 2, col];
                            if (c.Border is ComplexBorder)
                            {
                                ComplexBorder b = (c.Border as ComplexBorder).Clone() as ComplexBorder;

                                c.Border = new ComplexBorder(b.Left, b.Top, b.Right, b.Top);
                            }
                        }

                        // Inserts rowHeaderCount empty rows, then copies rows 0 onward across all
                        // columns into them; the false flag copies formatting as well as data.
                        sv.Rows.Add(breakStart - 1, rowHeaderCount);
                        sv.CopyRange(0, 0, breakStart - 1, 0, rowHeaderCount, sv.ColumnCount, false);//copy header


                        // Inserted rows take the heights of the rows they copy, so the repeated
                        // header looks the same as the original.
                        for (int i = 0; i < rowHeaderCount; i++)
                        {
                            //adjust the height
                            sv.Rows[breakStart - 1 + i].Height = sv.Rows[i].Height;
                        }

                        newBreaks = spread.GetRowPageBreaks(sheetIndex).ToList();
                        //check if the new breaks are we're done
                        if (breaks.Count == newBreaks.Count)
                        {
                            // done turns true only when the loop reaches the last pair with every
                            // pair matching; it stops at the first mismatch.
                            for (int j = 0; j < breaks.Count; j++)
                            {
                                if (breaks[j] != newBreaks[j])
                                    break;

                                done = j == breaks.Count - 1;
                            }
                        }

                        //if we're not done then retry again using the new breaks
                        if (!done)
                        {
                            // The next pass uses the re-fetched breaks and moves to the next
                            // index, so the break just handled is not visited again.
                            breaks = newBreaks;
                            index++;
                        }
                    }
                    else
                    {
                        done = true;
                    }
                }
            }
            while (!done);
        }

        public static void UnprotectSpread(FpSpread spread)
        {
            // Clears the Protect flag on every sheet in the spread.
            foreach (SheetView sv in spread.Sheets)
            {
                sv.Protect = false;
            }
        }

        public static void copyCellToCell(SheetView svFrom, int fromRowIndex, int fromColIndex, SheetView svTo, int toRowIndex, int toColIndex)
        {
            // Each property is copied one by one from the source cell to the target cell; the two
            // cells may lie on different sheets.
            svTo.Cells[toRowIndex, toColIndex].StyleName = svFrom.Cells[fromRowIndex, fromColIndex].StyleName;
            svTo.Cells[toRowIndex, toColIndex].BackColor = svFrom.Cells[fromRowIndex, fromColIndex].BackColor;
            svTo.Cells[toRowIndex, toColIndex].Border = svFrom.Cells[fromRowIndex, fromColIndex].Border;
            svTo.Cells[toRowIndex, toColIndex].CanFocus = svFrom.Cells[fromRowIndex, fromColIndex].CanFocus;
            svTo.Cells[toRowIndex, toColIndex].Editor = svFrom.Cells[fromRowIndex, fromColIndex].Editor;
            svTo.Cells[toRowIndex, toColIndex].Font = svFrom.Cells[fromRowIndex, fromColIndex].Font;
            svTo.Cells[toRowIndex, toColIndex].ForeColor = svFrom.Cells[fromRowIndex, fromColIndex].ForeColor;
            svTo.Cells[toRowIndex, toColIndex].Formatter = svFrom.Cells[fromRowIndex, fromColIndex].Formatter;
            svTo.Cells[toRowIndex, toColIndex].Text = svFrom.Cells[fromRowIndex, fromColIndex].Text;
            svTo.Cells[toRowIndex, toColIndex].Locked = svFrom.Cells[fromRowIndex, fromColIndex].Locked;
            svTo.Cells[toRowIndex, toColIndex].Note = svFrom.Cells[fromRowIndex, fromColIndex].Note;
            svTo.Cells[toRowIndex, toColIndex].ParentStyleName = svFrom.Cells[fromRowIndex, fromColIndex].ParentStyleName;
            svTo.Cells[toRowIndex, toColIndex].Renderer = svFrom.Cells[fromRowIndex, fromColIndex].Renderer;
            svTo.Cells[toRowIndex, toColIndex].TabStop = svFrom.Cells[fromRowIndex, fromColIndex].TabStop;
            svTo.Cells[toRowIndex, toColIndex].ColumnSpan = svFrom.Cells[fromRowIndex, fromColIndex].ColumnSpan;
            svTo.Cells[toRowIndex, toColIndex].RowSpan = svFrom.Cells[fromRowIndex, fromColIndex].RowSpan;
            svTo.Cells[toRowIndex, toColIndex].Tag = svFrom.Cells[fromRowIndex, fromColIndex].Tag;
            svTo.Cells[toRowIndex, toColIndex].HorizontalAlignment = svFrom.Cells[fromRowIndex, fromColIndex].HorizontalAlignment;
            svTo.Cells[toRowIndex, toColIndex].VerticalAlignment = svFrom.Cells[fromRowIndex, fromColIndex].VerticalAlignment;

            #region CellType

            // Only text and date-time cell types are cloned onto the target; for other non-null
            // types the target keeps its own cell type, and a null source cell type sets null.
            if (svFrom.Cells[fromRowIndex, fromColIndex].CellType != null)
            {
                if (svFrom.Cells[fromRowIndex, fromColIndex].CellType is TextCellType)
                {
                    TextCellType tct = (svFrom.Cells[fromRowIndex, fromColIndex].CellType as TextCellType).Clone() as TextCellType;
                    svTo.Cells[toRowIndex, toColIndex].CellType = tct;
                }
                else if (svFrom.Cells[fromRowIndex, fromColIndex].CellType is DateTimeCellType)
                {
                    DateTimeCellType tct = (svFrom.Cells[fromRowIndex, fromColIndex].CellType as DateTimeCellType).Clone() as DateTimeCellType;
                    svTo.Cells[toRowIndex, toColIndex].CellType = tct;
                }
            }
            else
                svTo.Cells[toRowIndex, toColIndex].CellType = svFrom.Cells[fromRowIndex, fromColIndex].CellType;
            #endregion CellType    
        }

        public static void copyCells(SheetView svFrom, int fromRowIndex, int fromColIndex, SheetView svTo, int toRowIndex, int toColIndex)
        {
            int toColIndexCount = 0;
            // First pass: each source column from fromColIndex whose row-0 cell is checked gets a
            // target column, packed left from toColIndex, with the target's column count grown one
            // at a time as needed and widths copied.
            for (int i = fromColIndex; i < svFrom.ColumnCount; i++)
            {
                if (!IsAvailable(svFrom.Cells[0, i]))
                    continue;
                if (svTo.Columns.Count == toColIndex + toColIndexCount)
                    svTo.Columns.Count += 1;

                svTo.Columns[toColIndex + toColIndexCount].Width = svFrom.Columns[i].Width;
                toColIndexCount++;
            }

            toColIndexCount = 0;
            for (int i = fromColIndex; i < svFrom.ColumnCount; i++)
            {
                if (!IsAvailable(svFrom.Cells[0, i]))
                    continue;
                // Second pass walks the same checked columns and copies every row from
                // fromRowIndex to the end, so checked columns 2 and 5 land side by side in the
                // target.
                int toRowIndexCount = 0;
                for (int j = fromRowIndex; j < svFrom.RowCount; j++)
                {
                    copyCellToCell(svFrom, j, i, svTo, toRowIndex + toRowIndexCount, toColIndex + toColIndexCount);
                    toRowIndexCount++;
                }
                toColIndexCount++;
            }

        }

        public static void copyRow(SheetView svFrom, int fromRowIndex, int fromColIndex, SheetView svTo, int toRowIndex, int toColIndex)
        {
            // Copies every cell from fromColIndex to the end of the source row into the target
            // row.
            for (int i = fromColIndex; i < svFrom.ColumnCount; i++)
            {
                // Column fromColIndex lands on toColIndex, and the columns after it follow.
                copyCellToCell(svFrom, fromRowIndex, i, svTo, toRowIndex, toColIndex + (i - fromColIndex));
            }
        }

        public static void LockResizeableEx(SheetView sv)
        {
            for (int rIdx = 0; rIdx < sv.RowCount; rIdx++)
            {
                // Visible rows stay resizable and hidden rows are locked; columns are not touched.
                sv.Rows[rIdx].Resizable = sv.Rows[rIdx].Visible;
            }
        }

        public static void LockResizeable(SheetView sv)
        {
            // Locks sizing of every data row and every column.
            for (int rIdx = 0; rIdx < sv.RowCount; rIdx++)
                sv.Rows[rIdx].Resizable = false;
            for (int cIdx = 0; cIdx < sv.Columns.Count; cIdx++)
                sv.Columns[cIdx].Resizable = false;
        }

        public static void LockResizeable(FpSpread spread)
        {
            // Applies the row and column lock to each sheet of the spread.
            foreach (SheetView sv in spread.Sheets)
            {
                SheetViewHelper.LockResizeable(sv);
            }
        }

        /// <summary>
        /// apply the font to every cell of the sheet
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="font"></param>
        public static void ChangeFont(SheetView sv, Font font)
        {
            // Data cells only; header cells keep their fonts.
            for (int r = 0; r < sv.RowCount; r++)
            {
                for (int c = 0; c < sv.ColumnCount; c++)
                    sv.Cells[r, c].Font = font;
            }
        }

        /// <summary>
        /// stColTagList  
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="stColTagList"></param>
        public static void removeSheetCol(SheetView sv, List<string> stColTagList)
        {
            // Resolves each tag through the string indexer of Cells and gathers the distinct
            // column indexes of the cells found.
            List<int> delColList = new List<int>();
            if (stColTagList != null)
            {
                foreach (string stValue in stColTagList)
                {
                    Cell colTag = sv.Cells[stValue];
                    if (colTag != null)
                    {
                        if (!delColList.Contains(colTag.Column.Index))
                            delColList.Add(colTag.Column.Index);
                    }
                }
            }
            // Removing from the highest index down keeps the remaining indexes valid: columns 2
            // and 5 are removed as 5, then 2.
            delColList.Sort();
            delColList.Reverse();
            foreach (int item in delColList)
                sv.Columns.Remove(item, 1);
        }

        public static void removeSheetRowCol(SheetView sv, List<int> colIdxList = null, List<string> stColTagList = null)
        {
            //append date 2011.3.8
            for (int i = sv.RowCount - 1; i >= 0; i--)
            {
                // Each row is shown only when its column-0 cell is checked by the IsAvailable
                // rules; rows are hidden, not removed.
                Cell cell = sv.Cells[i, 0];
                sv.Rows[i].Visible = IsAvailable(cell);
            }
            List<int> delColList = new List<int>();
            if (colIdxList != null)
                delColList.AddRange(colIdxList);
            if (stColTagList != null)
            {
                foreach (string stValue in stColTagList)
                {
                    Cell colTag = sv.Cells[stValue];
                    if (colTag != null)
                    {
                        if (!delColList.Contains(colTag.Column.Index))
                            delColList.Add(colTag.Column.Index);
                    }
                }
            }
            // Columns from colIdxList and from the tag lookup are hidden, not removed, so the
            // indexes stay stable.
            foreach (int item in delColList)
                sv.Columns[item].Visible = false;
        }
        #endregion Sheet Setting

        public static void addComboBoxDic(FpSpread spread, string sheetName, Dictionary<string, List<CBData>> dic)
        {
            SheetView sv = spread.Sheets[sheetName];
            if (sv != null)
            {
                for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
                {
                    // Only column 3 is scanned for tagged combo-box cells.
                    Cell cell = sv.Cells[rowIndex, 3];
                    if (cell.Tag != null)
                    {
                        string tag = cell.Tag.ToString();
                        if (tag != "")
                        {
                            if (cell.CellType is ComboBoxCellType)
                            {
                                List<CBData> dataList = SheetViewHelper.getDataList(cell);
                                // A list holding only the value "-1" is skipped; otherwise the
                                // tag's entry in dic is set or replaced with the combo box's
                                // items.
                                if (dataList.Count == 1 && dataList[0].Value == "-1")
                                    continue;
                                if (dic.ContainsKey(tag))
                                    dic[tag] = dataList;
                                else
                                    dic.Add(tag, dataList);
                            }
                        }
                    }
                }
            }
        }

        public static void setReadOnlyMode(SheetView sv)
        {
            // Read-only mode with a transparent selection color and no selection style, so nothing
            // in the sheet can be edited or shown as selected.
            sv.OperationMode = OperationMode.ReadOnly;
            sv.SelectionBackColor = Color.Transparent;
            sv.SelectionStyle = SelectionStyles.None;
        }

        public static void setReadOnlyMode(FpSpread spread)
        {
            // Applies the read-only settings to each sheet of the spread.
            foreach (SheetView sv in spread.Sheets)
            {
                setReadOnlyMode(sv);
            }
        }

        public static Dictionary<string, Dictionary<string, Cell>> getSelectTagSheet(SheetView sv)
        {
            // Same result as the two-output overload, with the default-cell dictionary discarded.
            return getSelectTagSheet(sv, out _);
        }

        public static Dictionary<string, Dictionary<string, Cell>> getSelectTagSheet(SheetView sv, out Dictionary<string, Cell> dicOutDefault)
        {
            Dictionary<string, Dictionary<string, Cell>> dicSelect = new Dictionary<string, Dictionary<string, Cell>>();
            dicOutDefault = new Dictionary<string, Cell>();
            Dictionary<string, Cell> dic = SheetViewHelper.FindTagCellDic(sv);
            // Any tag containing "select_" anywhere opens a section; sections are built from every
            // tagged cell on the sheet.
            List<string> selectTags = dic.Keys.ToList().FindAll(obj => obj.Contains("select_"));
            foreach (string selectTag in selectTags)
            {
                Cell cellSelect = dic[selectTag];
                Cell cellOutDefault = null;
                int lastIdx = getLastRowIdx(cellSelect, sv);
                // A section takes tagged cells from any column whose row lies below the select
                // cell and no lower than the row before the next select tag in the select cell's
                // column.
                var cellFilters = dic.Values.ToList().FindAll(obj => obj.Row.Index > cellSelect.Row.Index && obj.Row.Index <= lastIdx);
                Dictionary<string, Cell> dicSelectCell = new Dictionary<string, Cell>();
                foreach (Cell fCell in cellFilters)
                {
                    string tag = fCell.Tag.ToString();
                    // A tag containing "=" marks the section's default output cell, and the last
                    // such cell found wins; every other tag becomes a member keyed by its tag.
                    if (tag.Contains("="))
                    {
                        cellOutDefault = fCell;
                    }
                    else
                        dicSelectCell.Add(fCell.Tag.ToString(), fCell);
                }
                dicSelect.Add(selectTag, dicSelectCell);
                // Sections without any "=" tag get a null default cell.
                dicOutDefault.Add(selectTag, cellOutDefault);
            }
            return dicSelect;
        }

        #region select All 3 CellTags return bull

        public static void SheetViewCellClick(Cell cell, SheetView sv, Dictionary<string, Dictionary<string, Cell>> dicTagCell)
        {
            // A null checkbox is treated as unchecked, so the first click sets it to true.
            if (cell.CellType is CheckBoxCellType)
            {
                if (cell.Value == null)
                    cell.Value = true;
                else
                    cell.Value = !(bool)cell.Value;

                if (cell.Tag != null)
                {
                    string tag = cell.Tag.ToString();
                    // A tag containing "select" makes the cell a group header, and its new state
                    // is pushed to the group's cells; the tag must be a key of dicTagCell.
                    if (tag.Contains("select"))
                    {
                        bool value = (bool)cell.Value;
                        int lastIdx = getLastRowIdx(cell, sv);
                        Dictionary<string, Cell> cells = dicTagCell[tag];

                        foreach (string key in cells.Keys)
                        {
                            if (key.Contains("select"))
                                continue;
                            Cell temp = cells[key];
                            // Cells below the group's last row or above the header are skipped, as
                            // are member tags containing "select".
                            if (temp.Row.Index > lastIdx)
                                continue;
                            if (cell.Row.Index > temp.Row.Index)
                                continue;
                            // Gray text marks a cell that is left out of group toggling; the check
                            // uses Color equality, so a gray built with FromArgb doesn't match.
                            if (temp.ForeColor == System.Drawing.Color.Gray)
                                continue;
                            temp.Value = value;
                        }
                    }
                }
            }
        }

        public static int getLastRowIdx(Cell cellSelect, SheetView sv)
        {
            // Finds the next cell in the same column whose tag contains "select" and returns the
            // row before it: a select at row 2 and the next at row 9 give 8. With no later select,
            // the sheet's last row is returned.
            int lastIdx = sv.RowCount - 1;
            for (int rIdx = cellSelect.Row.Index + 1; rIdx < sv.RowCount; rIdx++)
            {
                Cell cell = sv.Cells[rIdx, cellSelect.Column.Index];
                if (cell.Tag != null)
                {
                    if (cell.Tag.ToString().Contains("select"))
                    {
                        return rIdx - 1;
                    }
                }
            }
            return lastIdx;
        }

        public static Dictionary<string, List<CBData>> getSelectDic(SheetView sv, Dictionary<string, Dictionary<string, Cell>> dic = null)
        {
            Dictionary<string, List<CBData>> dicReturn = new Dictionary<string, List<CBData>>();
            // Builds the sections from the sheet when none are passed in.
            if (dic == null)
                dic = getSelectTagSheet(sv);
            foreach (string selectTag in dic.Keys)
            {
                List<CBData> cbData = new List<CBData>();
                Dictionary<string, Cell> dicTags = dic[selectTag];
                foreach (string tag in dicTags.Keys)
                {
                    Cell cell = dicTags[tag];
                    // Cells on hidden rows are ignored even if checked.
                    if (!sv.Rows[cell.Row.Index].Visible)
                        continue;
                    if (cell.CellType is CheckBoxCellType)
                    {
                        if (SheetViewHelper.IsAvailable(cell))
                        {
                            CheckBoxCellType cb = cell.CellType as CheckBoxCellType;
                            // Each checked checkbox contributes its caption as the display and its
                            // tag as the value, which getReturnSysDic later splits on '_'.
                            CBData data = new CBData(cb.Caption, tag);
                            cbData.Add(data);
                        }
                    }
                }
                dicReturn.Add(selectTag, cbData);
            }
            return dicReturn;
        }

        public static List<CBData> getSelectDicList(SheetView sv, Dictionary<string, Dictionary<string, Cell>> dic = null)
        {
            List<CBData> retList = new List<CBData>();
            // Concatenates the checked entries of all sections, section by section.
            Dictionary<string, List<CBData>> dicReturn = getSelectDic(sv, dic);
            foreach (string selectTag in dicReturn.Keys)
            {
                retList.AddRange(dicReturn[selectTag]);
            }
            return retList;
        }

        public static Dictionary<string, string> getReturnSysDic(SheetView sv, Dictionary<string, Dictionary<string, Cell>> dic = null)
        {
            Dictionary<string, string> retCode = new Dictionary<string, string>();
            List<CBData> dataSelectList = getSelectDicList(sv, dic);
            Dictionary<string, List<CBData>> dicReturn = new Dictionary<string, List<CBData>>();
            foreach (CBData cb in dataSelectList) //split with "_"
            {
                string tag = cb.Value;
                // The text after the last '_' is the code and the text before it is the group key,
                // for example "color_3" gives key "color" and code "3". Codes and
                // captions are joined with commas under "key_list" and "key_list_des".
                string idx = tag.Split('_').Last();
                string key = tag.Contains('_') ? tag.Substring(0, tag.LastIndexOf('_')) : tag;

                if (!dicReturn.ContainsKey(key))
                    dicReturn.Add(key, new List<CBData>());
                CBData tmpData = new CBData(cb.Display, idx);
                dicReturn[key].Add(tmpData);
            }

            // For each key the codes and displays are joined by commas in the order they were
            // found, so "color_1" and "color_3" give "color_list" = "1,3".
            foreach (string key in dicReturn.Keys)
            {
                List<CBData> cbDatas = dicReturn[key];
                string display = "";
                string code = "";
                for (int i = 0; i < cbDatas.Count; i++)
                {
                    CBData cbData = cbDatas[i];
                    display += cbData.Display;
                    code += cbData.Value;
                    if (i != cbDatas.Count - 1)
                    {
                        display += ",";
                        code += ",";
                    }
                }
                retCode.Add(key + "_list", code);
                retCode.Add(key + "_list_des", display);
            }
            return retCode;
        }

        #endregion select All 3 CellTags return bull

        #region Category & Selection SelectionTag = SelEx_

        public static void ActivateSelectionMode(SheetView sv, int selectedRowIdx, Color? color = null)
        {
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                // The chosen row gets the given color, or SystemColors.GradientActiveCaption when
                // none is given; a row index outside the sheet clears every row.
                if (selectedRowIdx == rowIndex)
                {
                    sv.Rows[rowIndex].BackColor = color ?? SystemColors.GradientActiveCaption;
                }
                else
                {
                    // Other rows are only written when they carry a color, which resets them to
                    // Color.Empty.
                    if (sv.Rows[rowIndex].BackColor != System.Drawing.Color.Empty)
                        sv.Rows[rowIndex].BackColor = System.Drawing.Color.Empty;
                }
            }
        }

        public static void HideColumns(int idxCol, SheetView sv)
        {
            // Hides every column from idxCol through the last one; nothing is removed.
            for (int i = idxCol; i < sv.ColumnCount; i++)
                sv.Columns[i].Visible = false;
        }

        public static List<string> getCategorySelectionEx1(SheetView sv)
        {
            List<string> categoryList = new List<string>();
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                // Hidden rows are skipped; a row counts when column 1 is a button whose value is a
                // Bitmap, and its column-2 text is collected.
                if (!sv.Rows[rowIndex].Visible)
                    continue;
                Cell cellButton = sv.Cells[rowIndex, 1];
                if (cellButton.CellType is ButtonCellType)
                {
                    if (cellButton.Value != null && cellButton.Value is System.Drawing.Bitmap)
                    {
                        Cell cellText = sv.Cells[rowIndex, 2];
                        if (cellText.Value != null && cellText.Value.ToString() != "")
                            categoryList.Add(cellText.Value.ToString());
                    }
                }
            }
            return categoryList;
        }

        public static List<string> getCategorySelectionEx2(SheetView sv)
        {
            List<string> selectionList = new List<string>();
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                if (!sv.Rows[rowIndex].Visible)
                    continue;

                // Collects the tags of checked checkboxes in column 1 of visible rows, ignoring
                // empty tags.
                Cell cellCheckBox = sv.Cells[rowIndex, 1];
                if (cellCheckBox.CellType is CheckBoxCellType && SheetViewHelper.IsAvailable(cellCheckBox))
                {
                    if (cellCheckBox.Tag != null && cellCheckBox.Tag.ToString() != "")
                        selectionList.Add(cellCheckBox.Tag.ToString());
                }
            }
            return selectionList;
        }

        /// <summary>
        /// return fill index of category 
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="removeInvisible"></param>
        /// <returns></returns>
        public static Dictionary<string, Tuple<int, int>> getCategorySelection(SheetView sv, bool removeInvisible)
        {
            Dictionary<string, Tuple<int, int>> categoryRows = new Dictionary<string, Tuple<int, int>>();

            int startCategoryIndex = -1;
            string categoryText = "";
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                // A category starts at a row whose column 1 is a button and whose column 2 has
                // text; rows before the first such row belong to no category.
                if (sv.Cells[rowIndex, 1].CellType is ButtonCellType)
                {
                    Cell cellText = sv.Cells[rowIndex, 2];
                    if (cellText.Value != null && cellText.Value.ToString() != "")
                    {
                        // A new marker closes the previous category at the row above: markers at
                        // rows 0 and 4 with 8 rows give A = (1,3) and B = (5,7).
                        if (categoryText != "")
                            categoryRows.Add(categoryText, new Tuple<int, int>(startCategoryIndex, rowIndex - 1));
                        categoryText = cellText.Value.ToString();
                        startCategoryIndex = rowIndex + 1;
                    }
                }
                if (rowIndex == sv.RowCount - 1) //category mark 없어도 auto 카테고리 생성
                {
                    if (categoryText != "")
                        categoryRows.Add(categoryText, new Tuple<int, int>(startCategoryIndex, rowIndex));
                }
            }
            if (removeInvisible)
            {
                List<string> keys = categoryRows.Keys.ToList();
                for (int i = keys.Count - 1; i >= 0; i--)
                {
                    string key = keys[i];
                    Tuple<int, int> tuple = categoryRows[key];
                    // A category whose first item row is hidden is dropped. A marker on the last
                    // row has no item rows, so Item1 is past the end and the category stays.
                    if (tuple.Item1 < sv.RowCount && !sv.Rows[tuple.Item1].Visible)
                        categoryRows.Remove(key);
                }
            }
            return categoryRows;
        }

        public static Dictionary<string, List<string>> getSelectionDic(SheetView sv)
        {
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            // Only categories whose first item row is visible are read.
            Dictionary<string, Tuple<int, int>> categoryRows = getCategorySelection(sv, true);

            foreach (string key in categoryRows.Keys)
            {
                Tuple<int, int> tuple = categoryRows[key];
                for (int rowIndex = tuple.Item1; rowIndex <= tuple.Item2; rowIndex++)
                {
                    // An item counts when column 2 holds a checked checkbox and column 3 has text;
                    // categories with no checked items get no key.
                    Cell cellCheckBox = sv.Cells[rowIndex, 2];
                    if (cellCheckBox.CellType is CheckBoxCellType && SheetViewHelper.IsAvailable(cellCheckBox))
                    {
                        Cell cellText = sv.Cells[rowIndex, 3];
                        if (cellText.Value != null && cellText.Value.ToString() != "")
                        {
                            if (!dic.ContainsKey(key))
                                dic.Add(key, new List<string>());

                            string selectionText = cellText.Value.ToString();
                            dic[key].Add(selectionText);
                        }
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// return fill index of category 
        /// </summary>
        /// <param name="sv"></param>
        /// <param name="removeInvisible"></param>
        /// <returns></returns>
        public static Dictionary<string, Tuple<int, int>> getCategorySelectionEx(SheetView sv, bool removeInvisible)
        {
            // Same range rules as getCategorySelection, but a category marker here is a column-1
            // checkbox with a non-empty tag, and the tag is the category name.
            Dictionary<string, Tuple<int, int>> categoryRows = new Dictionary<string, Tuple<int, int>>();

            int startCategoryIndex = -1;
            string categoryText = "";
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                Cell cellCheckBox = sv.Cells[rowIndex, 1];
                if (cellCheckBox.CellType is CheckBoxCellType)
                {
                    if (cellCheckBox.Tag != null && cellCheckBox.Tag.ToString() != "")
                    {
                        if (categoryText != "")
                            categoryRows.Add(categoryText, new Tuple<int, int>(startCategoryIndex, rowIndex - 1));
                        categoryText = cellCheckBox.Tag.ToString();
                        startCategoryIndex = rowIndex + 1;
                    }
                }
                if (rowIndex == sv.RowCount - 1) //category mark 없어도 auto 카테고리 생성
                {
                    if (categoryText != "")
                        categoryRows.Add(categoryText, new Tuple<int, int>(startCategoryIndex, rowIndex));
                }
            }
            if (removeInvisible)
            {
                List<string> keys = categoryRows.Keys.ToList();
                for (int i = keys.Count - 1; i >= 0; i--)
                {
                    string key = keys[i];
                    Tuple<int, int> tuple = categoryRows[key];
                    if (tuple.Item1 < sv.RowCount && !sv.Rows[tuple.Item1].Visible)
                        categoryRows.Remove(key);
                }
            }
            return categoryRows;
        }

        public static Dictionary<string, List<string>> getSelectionDicEx(SheetView sv)
        {
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            // Only categories whose first item row is visible are read.
            Dictionary<string, Tuple<int, int>> categoryRows = getCategorySelectionEx(sv, true);

            foreach (string key in categoryRows.Keys)
            {
                Tuple<int, int> tuple = categoryRows[key];
                for (int rowIndex = tuple.Item1; rowIndex <= tuple.Item2; rowIndex++)
                {
                    // Any column of a category's rows may hold an item: a checked checkbox with a
                    // non-empty tag adds that tag under the category.
                    for (int colIndex = 0; colIndex < sv.ColumnCount; colIndex++)
                    {
                        Cell cellCheckBox = sv.Cells[rowIndex, colIndex];
                        if (cellCheckBox.CellType is CheckBoxCellType && SheetViewHelper.IsAvailable(cellCheckBox))
                        {
                            if (cellCheckBox.Tag != null && cellCheckBox.Tag.ToString() != "")
                            {
                                if (!dic.ContainsKey(key))
                                    dic.Add(key, new List<string>());

                                string selectionTag = cellCheckBox.Tag.ToString();
                                dic[key].Add(selectionTag);
                            }
                        }
                    }
                }
            }
            return dic;
        }

        public static List<string> getSelectionListEx(SheetView sv)
        {
            List<string> retList = new List<string>();

            // Flattens the tags of every category into one list, category by category.
            Dictionary<string, List<string>> dic = getSelectionDicEx(sv);
            foreach (string key in dic.Keys)
                retList.AddRange(dic[key]);

            return retList;
        }

        public static void fillUpCategoryList(SheetView sv, List<string> categoryList, Image image)
        {
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                // Column-1 buttons with text in column 2 get the image when that text is in
                // categoryList and no picture otherwise.
                Cell cellButton = sv.Cells[rowIndex, 1];
                if (cellButton.CellType is ButtonCellType)
                {
                    Cell cellText = sv.Cells[rowIndex, 2];
                    ButtonCellType buttonCellType = cellButton.CellType as ButtonCellType;
                    if (cellText.Value != null && cellText.Value.ToString() != "")
                    {
                        string categoryText = cellText.Value.ToString();
                        if (!categoryList.Contains(categoryText))
                            buttonCellType.Picture = null;
                        else
                            buttonCellType.Picture = image;
                    }
                }
            }
        }

        public static void fillUpSelectionList(SheetView sv, List<string> selectionList)
        {
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                // Every column-2 checkbox with text in column 3 is set to whether that text
                // appears in selectionList, so texts not listed become unchecked.
                Cell cellCheckBox = sv.Cells[rowIndex, 2];
                if (cellCheckBox.CellType is CheckBoxCellType)
                {
                    Cell cellText = sv.Cells[rowIndex, 3];
                    if (cellText.Value != null && cellText.Value.ToString() != "")
                    {
                        string selectionText = cellText.Value.ToString();
                        cellCheckBox.Value = selectionList.Contains(selectionText);
                    }
                }
            }
        }

        public static void fillUpCategoryListEx(SheetView sv, List<string> categoryList)
        {
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                // Each tagged column-1 checkbox is checked exactly when its tag is in
                // categoryList.
                Cell cellCheckBox = sv.Cells[rowIndex, 1];
                if (cellCheckBox.CellType is CheckBoxCellType)
                {
                    if (cellCheckBox.Tag != null && cellCheckBox.Tag.ToString() != "")
                    {
                        string categoryText = cellCheckBox.Tag.ToString();
                        cellCheckBox.Value = categoryList.Contains(categoryText);
                    }
                }
            }
        }

        /// <summary>
        /// Each tagged checkbox anywhere on the sheet is checked exactly when its tag is in
        /// selectionList.
        /// </summary>
        public static void fillUpSelectionListEx(SheetView sv, List<string> selectionList)
        {
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                for (int colIndex = 0; colIndex < sv.ColumnCount; colIndex++)
                {
                    Cell cellCheckBox = sv.Cells[rowIndex, colIndex];
                    if (cellCheckBox.CellType is CheckBoxCellType)
                    {
                        if (cellCheckBox.Tag != null && cellCheckBox.Tag.ToString() != "")
                        {
                            string selectionText = cellCheckBox.Tag.ToString();
                            cellCheckBox.Value = selectionList.Contains(selectionText);
                        }
                    }
                }
            }
        }

        public static void refreshVisibility(SheetView sv, List<string> categoryList)
        {
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                Cell cellCheckBox = sv.Cells[rowIndex, 1];
                if (cellCheckBox.CellType is CheckBoxCellType)
                {
                    if (cellCheckBox.Tag != null)
                    {
                        // Every "select_" is removed from the tag before the lookup, so
                        // "select_fruit" is matched against "fruit" in categoryList.
                        string categoryText = cellCheckBox.Tag.ToString();
                        categoryText = categoryText.Replace("select_", "");
                        bool visible = categoryList.Contains(categoryText);

                        sv.Rows[rowIndex].Visible = visible;
                        // The header row and each row after it, up to the next column-1 checkbox,
                        // take the header's visibility.
                        for (int subRowIdx = cellCheckBox.Row.Index + 1; subRowIdx < sv.RowCount; subRowIdx++)
                        {
                            if (sv.Cells[subRowIdx, 1].CellType is CheckBoxCellType)
                            {
                                // rowIndex is moved so the outer loop resumes at the next header
                                // (or ends), and rows already handled are not visited again.
                                rowIndex = subRowIdx - 1;
                                break;
                            }
                            sv.Rows[subRowIdx].Visible = visible;

                            if (subRowIdx == sv.RowCount - 1)
                            {
                                rowIndex = subRowIdx;
                                break;
                            }
                        }
                    }
                }
            }
        }

        public static void updateAll(SheetView sv, Dictionary<string, List<string>> dic, System.Drawing.Color color)
        {
            // Finds the category and item checkboxes named in dic, unchecks every other tagged
            // checkbox, then recolors text.
            getCellList(sv, dic, out List<Cell> categoryList, out List<Cell> selectionList);

            updateCheckBox(sv, categoryList.Concat(selectionList).ToList());
            List<Cell> clist = new List<Cell>();
            clist.AddRange(categoryList);
            // The cell to the right of each category checkbox also keeps its default text color.
            foreach (Cell item in categoryList)
                clist.Add(sv.Cells[item.Row.Index, item.Column.Index + 1]);
            clist.AddRange(selectionList);

            setForeColor(sv, clist, color);
        }

        public static void updateAll(SheetView sv, Dictionary<string, List<string>> dic, System.Drawing.Color color, out List<Cell> categoryList, out List<Cell> itemList)
        {
            // Unlike the other overload, the cells to the right of category checkboxes are not
            // spared, so they receive color.
            getCellList(sv, dic, out categoryList, out itemList);
            List<Cell> clist = new List<Cell>();
            clist.AddRange(categoryList);
            clist.AddRange(itemList);

            updateCheckBox(sv, clist);
            setForeColor(sv, clist, color);
        }

        public static void getCellList(SheetView sv, Dictionary<string, List<string>> dic, out List<Cell> categoryList, out List<Cell> itemList)
        {
            categoryList = new List<Cell>();
            itemList = new List<Cell>();
            // Each key is the category and is looked up first; its list holds item tags. Tags with
            // no cell or with a non-checkbox cell are skipped.
            foreach (string key in dic.Keys)
            {
                List<string> valueTemp = new List<string>();
                valueTemp.AddRange(dic[key]);
                valueTemp.Insert(0, key);
                for (int i = 0; i < valueTemp.Count; i++)
                {
                    string value = valueTemp[i];
                    Cell cell = sv.Cells[value];
                    if (cell != null && cell.CellType is CheckBoxCellType)
                    {
                        if (i == 0)
                            categoryList.Add(cell);
                        else
                            itemList.Add(cell);
                    }
                }
            }
        }

        public static void updateCheckBox(SheetView sv, List<Cell> cellList)
        {
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                for (int colIndex = 0; colIndex < sv.ColumnCount; colIndex++)
                {
                    Cell cell = sv.Cells[rowIndex, colIndex];
                    // Tagged checkboxes not in cellList are set to false; cells in the list keep
                    // whatever value they have.
                    if (!cellList.Contains(cell))
                    {
                        if (cell.Tag != null && cell.Tag.ToString() != "" && cell.CellType is CheckBoxCellType)
                            cell.Value = false;
                    }
                }
            }
        }

        public static void setForeColor(SheetView sv, List<Cell> cellList, System.Drawing.Color color)
        {
            for (int rowIndex = 0; rowIndex < sv.RowCount; rowIndex++)
            {
                // Hidden rows and hidden columns are skipped entirely, so their colors stay as
                // they are.
                if (!sv.Rows[rowIndex].Visible)
                    continue;

                for (int colIndex = 0; colIndex < sv.ColumnCount; colIndex++)
                {
                    if (!sv.Columns[colIndex].Visible)
                        continue;
                    Cell cell = sv.Cells[rowIndex, colIndex];
                    // Listed cells go back to the default text color and every other visible cell
                    // gets color.
                    if (cellList.Contains(cell))
                        cell.ResetForeColor();
                    else
                        cell.ForeColor = color;
                }
            }
        }

        #endregion Category & Selection

        #region update Spread

        public static void updateSpread(FpSpread spread)
        {
            // Shows the spread with tabs always shown and scroll bars only as needed, and makes
            // every sheet read-only with no selection style.
            spread.Visible = true;
            spread.TabStripPolicy = TabStripPolicy.Always;
            spread.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            spread.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            foreach (SheetView sv in spread.Sheets)
            {
                sv.OperationMode = OperationMode.ReadOnly;
                sv.SelectionStyle = SelectionStyles.None;
            }
        }

        /// <summary>
        /// Export Excel를 하는 함수,
        /// 지정한 Sheet에 대해서만 Export가 수행된다.
        /// </summary>
        /// <param name="fileName">Export 하고자 하는 파일이름</param>
        /// <param name="spread">FpSpread 컨트롤</param>
        /// <param name="svIdx">Export 하고자 하는 SheetView의 Index</param>
        /// <param name="dicColumnTag">Tag cell 을 key 로, value 는 columnIndex</param>
        /// <returns>성공 실패여부</returns>
        public static bool ExportExcel(string fileName, FpSpread spread, int svIdx, Dictionary<string,int> dicColumnTag)
        {
            bool result = false;
            // The sheet at svIdx is edited in place; the clone taken before any edit is put back
            // into that slot in finally, so after the call the spread holds svOld, not the sv
            // object that was exported.
            SheetView sv = spread.Sheets[svIdx];
            SheetView svOld = sv.Clone();
            try
            {
                #region reset sheetView to be excelized

                sv.ZoomFactor = 1;
                sv.ColumnHeader.Visible = true;
                sv.RowHeader.Visible = true;
                sv.Protect = false;
                // Rows from the frozen rows downward are grown to 105% of their preferred height;
                // the print range covers every row.
                SheetViewHelper.AdjustSheetRowHeight(sv, 1.05, sv.FrozenRowCount, sv.RowCount);
                sv.PrintInfo.RowStart = 0;
                sv.PrintInfo.RowEnd = sv.RowCount - 1;

                #endregion reset sheetView to be excelized

                #region Pre Save Excel

                // Formulas are replaced by the text they currently display, written back through
                // ValueAssignment.
                Dictionary<Point, string> dic = SheetViewHelper.getFormulaCell(sv, null);
                SheetViewHelper.clearFormula(sv, dic);

                // Cells with a cell type are rewritten from their display text, so the saved file
                // holds what the sheet shows.
                Dictionary<Point, string> dicCellType = SheetViewHelper.getCellType(sv);
                SheetViewHelper.assignCellText(sv, dicCellType);

                // Titles are read before any rows or columns are removed, so the column indexes
                // match those of the sheet as it was.
                Dictionary<int, string> dicColumnTitle = SheetViewHelper.getColumnHeaderTitle(sv);

                // Removing from the bottom up keeps the indexes of rows not yet visited valid.
                for (int rowIdx = sv.RowCount - 1; rowIdx >= 0; rowIdx--)
                {
                    if (!sv.Rows[rowIdx].Visible)
                        sv.Rows.Remove(rowIdx, 1);
                }

                // A new first row holds the header titles, with alignment taken from header row 0.
                sv.AddRows(0, 1);

                foreach (int colIdx in dicColumnTitle.Keys)
                {
                    sv.Cells[0, colIdx].Value = dicColumnTitle[colIdx];
                    //나머지 column header format 을 copy 해서 줌.
                    sv.Cells[0, colIdx].VerticalAlignment = sv.ColumnHeader.Cells[0, colIdx].VerticalAlignment;
                    sv.Cells[0, colIdx].HorizontalAlignment = sv.ColumnHeader.Cells[0, colIdx].HorizontalAlignment;
                }
                
                
                // Walking from the right means a removed column never shifts one still to be
                // checked, so colIdx still matches the indexes used in dicColumnTag and the
                // titles.
                for (int colIdx = sv.ColumnCount - 1; colIdx >= 0; colIdx--)
                {
                    if (!sv.Columns[colIdx].Visible)
                        sv.Columns.Remove(colIdx, 1);
                    else
                    {
                        // When dicColumnTag is given, visible columns whose index isn't one of its
                        // values are dropped as well; a null dictionary keeps all visible columns.
                        if(dicColumnTag != null)
                            if(!dicColumnTag.ContainsValue(colIdx))
                            {
                                sv.Columns.Remove(colIdx, 1);
                            }
                    }
                }

                #endregion Pre Save Excel

                #region Save Excel

                // Saves the whole spread without formulas; the result is SaveExcel's return value.
                result = spread.SaveExcel(fileName, FarPoint.Excel.ExcelSaveFlags.NoFormulas);

                #endregion Save Excel
            }
            catch (Exception ex)
            {
                // Any exception is logged and the result stays false; the clone is still put back.
                new ErrorLogger(ex);
            }
            finally
            {
                // recover
                spread.Sheets[svIdx] = svOld;
            }
            return result;
        }

        #endregion
    } // the end of SheetViewHelper
} // the end of FarPointHelper
