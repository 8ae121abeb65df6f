// Stand-in for FarPoint Spread, a commercial grid control that no registry serves (see the README).
using System;
using System.Drawing;

namespace FarPoint.Win
{
    public interface IBorder
    {
    }

    public class ComplexBorderSide
    {
        public ComplexBorderSide(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public class ComplexBorder : IBorder, ICloneable
    {
        public ComplexBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public ComplexBorderSide Left { get; }
        public ComplexBorderSide Top { get; }
        public ComplexBorderSide Right { get; }
        public ComplexBorderSide Bottom { get; }

        public object Clone() => MemberwiseClone();
    }
}
