// Stand-in for FarPoint Spread, a commercial grid control that no registry serves (see the README).
// Rows and columns are objects that their cells point to, so cells move with them when rows or
// columns are added or removed before them.
using FarPoint.Win.Spread.CellType;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace FarPoint.Win.Spread
{
    public class Row
    {
        internal Rows owner;
        internal Dictionary<Column, Cell> cells = new Dictionary<Column, Cell>();

        internal Row(Rows owner)
        {
            this.owner = owner;
        }

        public int Index => owner.list.IndexOf(this);
        public float Height { get; set; } = SheetView.DefaultRowHeight;
        public bool Visible { get; set; } = true;
        public bool Resizable { get; set; } = true;
        public Color BackColor { get; set; }

        /// <summary>
        /// Marks the row as the last row of a printed page (the stand-in's print layout).
        /// </summary>
        public bool EndsPage { get; set; }

        public float GetPreferredHeight() => SheetView.PreferredSize(cells.Values, size => size.Height, SheetView.DefaultRowHeight);

        internal Row CopyTo(Rows rows)
        {
            Row copy = (Row)MemberwiseClone();
            copy.owner = rows;
            copy.cells = new Dictionary<Column, Cell>();
            foreach (Cell cell in cells.Values)
            {
                Column column = rows.sheet.Columns[cell.Column.Index];
                copy.cells.Add(column, cell.CopyTo(copy, column));
            }
            return copy;
        }
    }

    public class Rows
    {
        internal readonly SheetView sheet;
        internal readonly List<Row> list = new List<Row>();

        internal Rows(SheetView sheet)
        {
            this.sheet = sheet;
        }

        public Row this[int index] => list[index];

        public int Count
        {
            get { return list.Count; }
            set
            {
                if (value > list.Count)
                    Add(list.Count, value - list.Count);
                else
                    Remove(value, list.Count - value);
            }
        }

        public void Add(int index, int count)
        {
            for (int i = 0; i < count; i++)
                list.Insert(index, new Row(this));
        }

        public void Remove(int index, int count) => list.RemoveRange(index, count);

        internal void CopyFrom(Rows source)
        {
            list.Clear();
            foreach (Row row in source.list)
                list.Add(row.CopyTo(this));
        }
    }

    /// <summary>
    /// A column of the sheet and of its column header alike.
    /// </summary>
    public class Column
    {
        SheetView sheet;

        internal Column(SheetView sheet)
        {
            this.sheet = sheet;
        }

        public int Index => sheet.Columns.list.IndexOf(this);
        public float Width { get; set; } = SheetView.DefaultColumnWidth;
        public bool Visible { get; set; } = true;
        public bool Resizable { get; set; } = true;
        public BaseCellType CellType { get; set; }

        /// <summary>
        /// The text of the column's cell in the last column-header row.
        /// </summary>
        public string Label
        {
            get { return LabelCell.Text; }
            set { LabelCell.Value = value; }
        }

        Cell LabelCell => sheet.ColumnHeader.Cells[sheet.ColumnHeader.RowCount - 1, Index];

        /// <summary>
        /// Fits the text of the column's cells in the sheet and in the column header.
        /// </summary>
        public float GetPreferredWidth()
        {
            IEnumerable<Cell> cells = sheet.Rows.list.Concat(sheet.ColumnHeader.Rows.list)
                .Where(row => row.cells.ContainsKey(this)).Select(row => row.cells[this]);
            return SheetView.PreferredSize(cells, size => size.Width, SheetView.DefaultColumnWidth);
        }

        internal Column CopyTo(SheetView owner)
        {
            Column copy = (Column)MemberwiseClone();
            copy.sheet = owner;
            copy.CellType = (BaseCellType)CellType?.Clone();
            return copy;
        }
    }

    public class Columns
    {
        readonly SheetView sheet;
        internal readonly List<Column> list = new List<Column>();

        internal Columns(SheetView sheet)
        {
            this.sheet = sheet;
        }

        public Column this[int index] => list[index];

        public int Count
        {
            get { return list.Count; }
            set
            {
                while (list.Count < value)
                    list.Add(new Column(sheet));
                if (value < list.Count)
                    Remove(value, list.Count - value);
            }
        }

        public void Remove(int index, int count)
        {
            foreach (Column column in list.GetRange(index, count))
                foreach (Row row in sheet.Rows.list.Concat(sheet.ColumnHeader.Rows.list))
                    row.cells.Remove(column);
            list.RemoveRange(index, count);
        }
    }
}
