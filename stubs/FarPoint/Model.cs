// Stand-in for FarPoint Spread, a commercial grid control that no registry serves (see the README).
namespace FarPoint.Win.Spread.Model
{
    public class CellRange
    {
        public CellRange(int row, int column, int rowCount, int columnCount)
        {
            Row = row;
            Column = column;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public int Row { get; }
        public int Column { get; }
        public int RowCount { get; }
        public int ColumnCount { get; }
    }

    public class DefaultSheetDataModel
    {
        readonly SheetView sheet;

        internal DefaultSheetDataModel(SheetView sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Walks the cells that hold a formula.
        /// </summary>
        public DefaultSheetDataModelEnumerator EnumFormulas => new DefaultSheetDataModelEnumerator(sheet);

        public class DefaultSheetDataModelEnumerator
        {
            readonly SheetView sheet;

            internal DefaultSheetDataModelEnumerator(SheetView sheet)
            {
                this.sheet = sheet;
            }

            /// <summary>
            /// The next row after row holding a formula, -1 for none.
            /// </summary>
            public int NextNonEmptyRow(int row)
            {
                for (int r = row + 1; r < sheet.RowCount; r++)
                    if (NextNonEmptyColumnInRow(r, -1) != -1)
                        return r;
                return -1;
            }

            /// <summary>
            /// The next column after column in that row holding a formula, -1 for none.
            /// </summary>
            public int NextNonEmptyColumnInRow(int row, int column)
            {
                for (int c = column + 1; c < sheet.ColumnCount; c++)
                    if (sheet.Rows[row].cells.TryGetValue(sheet.Columns[c], out Cell cell) && cell.Formula != "")
                        return c;
                return -1;
            }
        }
    }
}
