// Stand-in for FarPoint Spread, a commercial grid control that no registry serves (see the README).
using FarPoint.Win.Spread.CellType;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace FarPoint.Win.Spread
{
    public enum CellHorizontalAlignment { General, Left, Center, Right }

    public enum CellVerticalAlignment { General, Top, Center, Bottom }

    /// <summary>
    /// One cell. A formula cell's Value is computed from the sheet each time it is read.
    /// </summary>
    public class Cell
    {
        object value;
        string formula = "";

        internal Cell(Row row, Column column)
        {
            Row = row;
            Column = column;
        }

        public Row Row { get; private set; }
        public Column Column { get; private set; }

        public object Value
        {
            get { return formula == "" ? value : Row.owner.sheet.Evaluate(this); }
            set { this.value = value; }
        }

        /// <summary>
        /// An A1-style formula, with or without a leading "="; "" when the cell has none.
        /// </summary>
        public string Formula
        {
            get { return formula; }
            set { formula = (value ?? "").TrimStart('='); }
        }

        /// <summary>
        /// What the cell shows: its type's format of the value, else the value's text.
        /// </summary>
        public string Text
        {
            get { return CellType != null ? CellType.Format(Value) : Convert.ToString(Value); }
            set { Value = value; }
        }

        public object Tag { get; set; }
        public BaseCellType CellType { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public IBorder Border { get; set; }
        public string StyleName { get; set; }
        public string ParentStyleName { get; set; }
        public bool CanFocus { get; set; } = true;
        public object Editor { get; set; }
        public IFormatter Formatter { get; set; }
        public bool Locked { get; set; }
        public string Note { get; set; }
        public object Renderer { get; set; }
        public bool TabStop { get; set; } = true;
        public int ColumnSpan { get; set; } = 1;
        public int RowSpan { get; set; } = 1;
        public CellHorizontalAlignment HorizontalAlignment { get; set; }
        public CellVerticalAlignment VerticalAlignment { get; set; }

        public void ResetValue() => value = null;

        public void ResetForeColor() => ForeColor = Color.Empty;

        internal Cell CopyTo(Row row, Column column)
        {
            Cell copy = (Cell)MemberwiseClone();
            copy.Row = row;
            copy.Column = column;
            copy.CellType = (BaseCellType)CellType?.Clone();
            return copy;
        }

        /// <summary>
        /// Takes the source's value and formula, and unless dataOnly all its other settings.
        /// </summary>
        internal void CopyFrom(Cell source, bool dataOnly)
        {
            value = source.value;
            formula = source.formula;
            if (dataOnly)
                return;
            foreach (FieldInfo field in typeof(Cell).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (field.FieldType != typeof(Row) && field.FieldType != typeof(Column))
                    field.SetValue(this, field.GetValue(source));
        }
    }

    public class Cells
    {
        readonly Rows rows;

        internal Cells(Rows rows)
        {
            this.rows = rows;
        }

        /// <summary>
        /// The cell at that place, the same object each time.
        /// </summary>
        public Cell this[int row, int column]
        {
            get
            {
                Row owner = rows[row];
                Column key = rows.sheet.Columns[column];
                if (!owner.cells.TryGetValue(key, out Cell cell))
                    owner.cells.Add(key, cell = new Cell(owner, key));
                return cell;
            }
        }

        /// <summary>
        /// The first cell, rows top down and then columns left to right, whose tag text equals
        /// tag; null when there is none.
        /// </summary>
        public Cell this[string tag] => rows.list.SelectMany(row => row.cells.Values.OrderBy(cell => cell.Column.Index))
            .FirstOrDefault(cell => cell.Tag != null && cell.Tag.ToString() == tag);
    }
}
