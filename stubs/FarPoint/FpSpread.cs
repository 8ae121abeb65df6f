// Stand-in for FarPoint Spread, a commercial grid control that no registry serves (see the README).
// A plain class, not a Windows Forms control. Open reads the stand-in's own workbook layout:
//
//   <Workbook>
//     <Sheet Name="errors" RowCount="10" ColumnCount="3" HeaderRowCount="1">
//       <HeaderCell Row="0" Column="0" Value="Code" Tag="code" />
//       <Cell Row="0" Column="0" Value="E001" Tag="id" Formula="B1*2" BackColor="Red" CellType="Text" />
//     </Sheet>
//   </Workbook>
//
// Row and Column are 0-based; every other attribute may be left out (sizes default to a new
// sheet's). Values are read as text. BackColor takes a color name or "#RRGGBB"; CellType names a
// cell type without its "CellType" ending: Text, General, DateTime, CheckBox, Button, ComboBox.
using ClosedXML.Excel;
using FarPoint.Excel;
using FarPoint.Win.Spread.CellType;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FarPoint.Excel
{
    [Flags]
    public enum ExcelSaveFlags { NoFlagsSet = 0, NoFormulas = 1 }
}

namespace FarPoint.Win.Spread
{
    public enum TabStripPolicy { AsNeeded, Always }

    public enum ScrollBarPolicy { Always, AsNeeded }

    public class FpSpread : IDisposable
    {
        public SheetViewCollection Sheets { get; } = new SheetViewCollection();
        public bool Visible { get; set; } = true;
        public TabStripPolicy TabStripPolicy { get; set; }
        public ScrollBarPolicy HorizontalScrollBarPolicy { get; set; }
        public ScrollBarPolicy VerticalScrollBarPolicy { get; set; }

        /// <summary>
        /// Loads the workbook file; false, with the sheets left as they were, when it is missing
        /// or unreadable.
        /// </summary>
        public bool Open(string fileName)
        {
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                    return Open(stream);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Open(Stream stream)
        {
            List<SheetView> sheets;
            try
            {
                sheets = XDocument.Load(stream).Root.Elements("Sheet").Select(ReadSheet).ToList();
            }
            catch (Exception)
            {
                return false;
            }
            Sheets.list.Clear();
            Sheets.list.AddRange(sheets);
            return true;
        }

        static SheetView ReadSheet(XElement element)
        {
            SheetView sheet = new SheetView();
            sheet.SheetName = (string)element.Attribute("Name") ?? sheet.SheetName;
            sheet.RowCount = (int?)element.Attribute("RowCount") ?? sheet.RowCount;
            sheet.ColumnCount = (int?)element.Attribute("ColumnCount") ?? sheet.ColumnCount;
            sheet.ColumnHeader.RowCount = (int?)element.Attribute("HeaderRowCount") ?? sheet.ColumnHeader.RowCount;
            foreach (XElement item in element.Elements())
            {
                Cells cells = item.Name == "HeaderCell" ? sheet.ColumnHeader.Cells : sheet.Cells;
                Cell cell = cells[(int)item.Attribute("Row"), (int)item.Attribute("Column")];
                cell.Value = (string)item.Attribute("Value");
                cell.Tag = (string)item.Attribute("Tag");
                cell.Formula = (string)item.Attribute("Formula");
                string color = (string)item.Attribute("BackColor");
                if (color != null)
                    cell.BackColor = ColorTranslator.FromHtml(color);
                string type = (string)item.Attribute("CellType");
                if (type != null)
                    cell.CellType = (BaseCellType)Activator.CreateInstance(Type.GetType(typeof(BaseCellType).Namespace + "." + type + "CellType", true));
            }
            return sheet;
        }

        /// <summary>
        /// Writes each sheet to a worksheet of that name in an .xlsx file; with NoFormulas a
        /// formula cell is written as its computed value.
        /// </summary>
        public bool SaveExcel(string fileName, ExcelSaveFlags flags)
        {
            using (XLWorkbook workbook = new XLWorkbook())
            {
                foreach (SheetView sheet in Sheets)
                {
                    IXLWorksheet worksheet = workbook.AddWorksheet(sheet.SheetName);
                    sheet.WriteTo(worksheet);
                    if (flags.HasFlag(ExcelSaveFlags.NoFormulas))
                        foreach (IXLCell cell in worksheet.CellsUsed(cell => cell.HasFormula))
                            cell.Value = cell.Value;
                }
                workbook.SaveAs(fileName);
            }
            return true;
        }

        /// <summary>
        /// Top down, the 1-based number of the row that starts each page after the first; the
        /// print layout is not rebuilt, so a page ends at each row marked EndsPage.
        /// </summary>
        public int[] GetRowPageBreaks(int sheetIndex)
        {
            SheetView sheet = Sheets[sheetIndex];
            return Enumerable.Range(0, sheet.RowCount).Where(row => sheet.Rows[row].EndsPage).Select(row => row + 2).ToArray();
        }

        public void Dispose()
        {
        }
    }

    public class SheetViewCollection : IEnumerable<SheetView>
    {
        internal readonly List<SheetView> list = new List<SheetView>();

        public SheetView this[int index]
        {
            get { return list[index]; }
            set { list[index] = value; }
        }

        /// <summary>
        /// The sheet of that name, or null.
        /// </summary>
        public SheetView this[string name] => list.FirstOrDefault(sheet => sheet.SheetName == name);

        public int Count => list.Count;

        public int IndexOf(SheetView sheet) => list.IndexOf(sheet);

        public void Add(SheetView sheet) => list.Add(sheet);

        public IEnumerator<SheetView> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
