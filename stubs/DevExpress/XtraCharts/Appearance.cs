// Stand-in for DevExpress.XtraCharts Shadow, BorderBase, LineStyle, RectangleIndents, RectangleFillStyle, FillOptionsBase,
// RectangleGradientFillOptions and HatchFillOptions, written from this program's callers.
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>Shadow drawn under a chart element.</summary>
    public class Shadow
    {
        public bool Visible { get; set; }
        public Color Color { get; set; } = Color.Empty;
        public int Size { get; set; } = 2;
    }

    /// <summary>Border of a chart element.</summary>
    public class BorderBase
    {
        public DefaultBoolean Visibility { get; set; } = DefaultBoolean.Default;
        public Color Color { get; set; } = Color.Empty;
        public int Thickness { get; set; } = 1;
    }

    /// <summary>How a line (grid line, border) is drawn.</summary>
    public class LineStyle
    {
        public DashStyle DashStyle { get; set; } = DashStyle.Solid;
        public LineJoin LineJoin { get; set; } = LineJoin.Round;
        public int Thickness { get; set; } = 1;
    }

    /// <summary>
    /// Margins or padding on the four sides of a rectangle. All sets every side at once; read, it gives
    /// the common value when the four sides are equal and -1 when they differ.
    /// </summary>
    public class RectangleIndents
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }

        public int All
        {
            get { return Left == Right && Left == Top && Left == Bottom ? Left : -1; }
            set { Left = Right = Top = Bottom = value; }
        }
    }

    /// <summary>
    /// How a rectangle is filled. Setting FillMode to another mode replaces Options with the settings
    /// object for that mode (RectangleGradientFillOptions for Gradient, HatchFillOptions for Hatch, none
    /// for Solid), so callers set the mode first and then cast Options.
    /// </summary>
    public class RectangleFillStyle
    {
        private FillMode _fillMode = FillMode.Solid;

        public FillMode FillMode
        {
            get { return _fillMode; }
            set
            {
                if (value == _fillMode && (Options != null || value == FillMode.Solid))
                    return;
                _fillMode = value;
                switch (value)
                {
                    case FillMode.Gradient:
                        Options = new RectangleGradientFillOptions();
                        break;
                    case FillMode.Hatch:
                        Options = new HatchFillOptions();
                        break;
                    default:
                        Options = null;
                        break;
                }
            }
        }

        /// <summary>Settings of the current fill mode; null for Solid.</summary>
        public FillOptionsBase Options { get; private set; }
    }

    /// <summary>Settings of a fill mode (base of the per-mode settings).</summary>
    public abstract class FillOptionsBase
    {
    }

    /// <summary>Settings of a gradient fill: the second colour and the direction.</summary>
    public class RectangleGradientFillOptions : FillOptionsBase
    {
        public Color Color2 { get; set; } = Color.Empty;
        public RectangleGradientMode GradientMode { get; set; } = RectangleGradientMode.TopToBottom;
    }

    /// <summary>Settings of a hatch fill: the second colour and the pattern.</summary>
    public class HatchFillOptions : FillOptionsBase
    {
        public Color Color2 { get; set; } = Color.Empty;
        public HatchStyle HatchStyle { get; set; } = HatchStyle.BackwardDiagonal;
    }
}
