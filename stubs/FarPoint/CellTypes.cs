// Stand-in for FarPoint Spread, a commercial grid control that no registry serves (see the README).
using System;
using System.Drawing;

namespace FarPoint.Win.Spread.CellType
{
    public interface IFormatter
    {
        string Format(object obj);
    }

    /// <summary>
    /// A cell type formats the value that its cells show.
    /// </summary>
    public abstract class BaseCellType : IFormatter, ICloneable
    {
        public virtual string Format(object obj) => Convert.ToString(obj);

        public object Clone() => MemberwiseClone();
    }

    public class TextCellType : BaseCellType
    {
    }

    public class GeneralCellType : BaseCellType
    {
    }

    public class DateTimeCellType : BaseCellType
    {
        public override string Format(object obj) => obj is DateTime date ? date.ToShortDateString() : base.Format(obj);
    }

    public class CheckBoxCellType : BaseCellType
    {
        public string Caption { get; set; }
    }

    public class ButtonCellType : BaseCellType
    {
        public Image Picture { get; set; }
    }

    public class ComboBoxCellType : BaseCellType
    {
        public string[] Items { get; set; } = new string[0];
        public string[] ItemData { get; set; } = new string[0];
    }
}
