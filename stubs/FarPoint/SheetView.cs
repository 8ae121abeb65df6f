// Stand-in for FarPoint Spread, a commercial grid control that no registry serves (see the README).
// Plain classes that hold a sheet's cells, rows and columns; nothing is drawn.
// A new sheet, and a sheet after Reset(), has 500 rows, 26 columns and one column-header row;
// rows are 20 high and columns 60 wide.
using ClosedXML.Excel;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace FarPoint.Win.Spread
{
    public enum OperationMode { Normal, ReadOnly }

    public enum SelectionStyles { Both, None }

    /// <summary>
    /// One sheet of the grid: its cells, rows, columns, column header and settings.
    /// </summary>
    public class SheetView
    {
        internal const float DefaultRowHeight = 20, DefaultColumnWidth = 60, Margin = 4;
        static Font defaultFont;
        List<CellRange> selections = new List<CellRange>();

        public SheetView()
        {
            Rows = new Rows(this);
            Columns = new Columns(this);
            Cells = new Cells(Rows);
            ColumnHeader = new ColumnHeader(this);
            Models = new Models(new DefaultSheetDataModel(this));
            RowCount = 500;
            ColumnCount = 26;
        }

        public string SheetName { get; set; } = "Sheet1";
        public Rows Rows { get; }
        public Columns Columns { get; }
        public Cells Cells { get; }
        public ColumnHeader ColumnHeader { get; }
        public RowHeader RowHeader { get; } = new RowHeader();
        public PrintInfo PrintInfo { get; } = new PrintInfo();
        public Models Models { get; }
        public int FrozenRowCount { get; set; }
        public bool Protect { get; set; } = true;
        public OperationMode OperationMode { get; set; }
        public Color SelectionBackColor { get; set; }
        public SelectionStyles SelectionStyle { get; set; }
        public float ZoomFactor { get; set; } = 1;

        public int RowCount
        {
            get { return Rows.Count; }
            set { Rows.Count = value; }
        }

        public int ColumnCount
        {
            get { return Columns.Count; }
            set { Columns.Count = value; }
        }

        public void AddRows(int row, int count) => Rows.Add(row, count);

        public void RemoveRows(int row, int count) => Rows.Remove(row, count);

        public string GetFormula(int row, int column) => Cells[row, column].Formula;

        /// <summary>
        /// The selected range at that place in the selection, or null when there is none.
        /// </summary>
        public CellRange GetSelection(int index) => index < selections.Count ? selections[index] : null;

        public void AddSelection(int row, int column, int rowCount, int columnCount)
        {
            selections.Add(new CellRange(row, column, rowCount, columnCount));
        }

        /// <summary>
        /// Copies each cell of the range (all of it, or its value and formula only when dataOnly)
        /// to the range that starts at toRow, toColumn.
        /// </summary>
        public void CopyRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly)
        {
            List<Cell> sources = new List<Cell>();
            for (int r = 0; r < rowCount; r++)
                for (int c = 0; c < columnCount; c++)
                    sources.Add(Cells[fromRow + r, fromColumn + c].CopyTo(null, null));
            for (int r = 0; r < rowCount; r++)
                for (int c = 0; c < columnCount; c++)
                    Cells[toRow + r, toColumn + c].CopyFrom(sources[r * columnCount + c], dataOnly);
        }

        /// <summary>
        /// Gives back a new sheet's state; the sheet keeps its name.
        /// </summary>
        public void Reset()
        {
            string name = SheetName;
            Assign(new SheetView());
            SheetName = name;
        }

        /// <summary>
        /// A deep copy: later changes to either sheet leave the other as it is.
        /// </summary>
        public SheetView Clone()
        {
            SheetView copy = new SheetView();
            copy.Assign(this);
            return copy;
        }

        void Assign(SheetView source)
        {
            SheetName = source.SheetName;
            FrozenRowCount = source.FrozenRowCount;
            Protect = source.Protect;
            OperationMode = source.OperationMode;
            SelectionBackColor = source.SelectionBackColor;
            SelectionStyle = source.SelectionStyle;
            ZoomFactor = source.ZoomFactor;
            PrintInfo.RowStart = source.PrintInfo.RowStart;
            PrintInfo.RowEnd = source.PrintInfo.RowEnd;
            RowHeader.Visible = source.RowHeader.Visible;
            ColumnHeader.Visible = source.ColumnHeader.Visible;
            selections = new List<CellRange>(source.selections);
            Columns.list.Clear();
            foreach (Column column in source.Columns.list)
                Columns.list.Add(column.CopyTo(this));
            Rows.CopyFrom(source.Rows);
            ColumnHeader.Rows.CopyFrom(source.ColumnHeader.Rows);
        }

        /// <summary>
        /// The value of a formula cell, computed by ClosedXML from the sheet's current values.
        /// </summary>
        internal object Evaluate(Cell cell)
        {
            using (XLWorkbook workbook = new XLWorkbook())
            {
                IXLWorksheet worksheet = workbook.AddWorksheet();
                WriteTo(worksheet);
                XLCellValue value = worksheet.Cell(cell.Row.Index + 1, cell.Column.Index + 1).Value;
                switch (value.Type)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Boolean: return value.GetBoolean();
                    case XLDataType.Number: return value.GetNumber();
                    case XLDataType.DateTime: return value.GetDateTime();
                    default: return value.ToString();
                }
            }
        }

        /// <summary>
        /// Mirrors the sheet's values and formulas into a worksheet; A1 is row 0, column 0.
        /// </summary>
        internal void WriteTo(IXLWorksheet worksheet)
        {
            for (int row = 0; row < RowCount; row++)
            {
                foreach (Cell cell in Rows[row].cells.Values)
                {
                    IXLCell target = worksheet.Cell(row + 1, cell.Column.Index + 1);
                    if (cell.Formula != "")
                        target.FormulaA1 = cell.Formula;
                    else
                        target.Value = XLCellValue.FromObject(cell.Value);
                }
            }
        }

        /// <summary>
        /// The size that fits the largest text of the cells, measured in their fonts, plus a
        /// margin; the default size when none has text.
        /// </summary>
        internal static float PreferredSize(IEnumerable<Cell> cells, Func<SizeF, float> side, float defaultSize)
        {
            List<Cell> texts = cells.Where(cell => cell.Text != "").ToList();
            if (texts.Count == 0)
                return defaultSize;
            if (defaultFont == null)
                defaultFont = new Font(FontFamily.GenericSansSerif, 9f);
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
                return texts.Max(cell => side(graphics.MeasureString(cell.Text, cell.Font ?? defaultFont))) + Margin;
        }
    }

    /// <summary>
    /// The header rows above the sheet; its columns are the sheet's own.
    /// </summary>
    public class ColumnHeader
    {
        internal ColumnHeader(SheetView sheet)
        {
            Rows = new Rows(sheet);
            Rows.Count = 1;
            Columns = sheet.Columns;
            Cells = new Cells(Rows);
        }

        public Rows Rows { get; }
        public Columns Columns { get; }
        public Cells Cells { get; }
        public bool Visible { get; set; } = true;

        public int RowCount
        {
            get { return Rows.Count; }
            set { Rows.Count = value; }
        }
    }

    public class RowHeader
    {
        public bool Visible { get; set; } = true;
    }

    public class PrintInfo
    {
        public int RowStart { get; set; }
        public int RowEnd { get; set; }
    }

    public class Models
    {
        internal Models(DefaultSheetDataModel data)
        {
            Data = data;
        }

        public DefaultSheetDataModel Data { get; }
    }
}
