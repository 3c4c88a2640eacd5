// Stand-in for DevExpress.XtraCharts AxisTitle, AxisLabel (and its overlap options), Tickmarks and GridLines,
// written from this program's callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>Title of an axis.</summary>
    public class AxisTitle
    {
        public string Text { get; set; } = string.Empty;
        public DefaultBoolean Visibility { get; set; } = DefaultBoolean.Default;
        public Font Font { get; set; } = Control.DefaultFont;
        public Color TextColor { get; set; } = Color.Empty;
        public StringAlignment Alignment { get; set; } = StringAlignment.Center;
        public DefaultBoolean EnableAntialiasing { get; set; } = DefaultBoolean.Default;
    }

    /// <summary>The value labels along an axis.</summary>
    public class AxisLabel
    {
        public bool Visible { get; set; } = true;
        public bool Staggered { get; set; }
        public int Angle { get; set; }
        public DefaultBoolean EnableAntialiasing { get; set; } = DefaultBoolean.Default;
        public Color TextColor { get; set; } = Color.Empty;
        public Font Font { get; set; } = Control.DefaultFont;
        public StringAlignment TextAlignment { get; set; } = StringAlignment.Center;
        /// <summary>Maximum label width in pixels; 0 means no limit.</summary>
        public int MaxWidth { get; set; }
        public int MaxLineCount { get; set; }
        /// <summary>Format pattern of the label text; empty means the value as it is.</summary>
        public string TextPattern { get; set; } = string.Empty;
        public AxisLabelResolveOverlappingOptions ResolveOverlappingOptions { get; } = new AxisLabelResolveOverlappingOptions();
    }

    /// <summary>What the chart may do with axis labels that overlap.</summary>
    public class AxisLabelResolveOverlappingOptions
    {
        public bool AllowHide { get; set; } = true;
        public bool AllowRotate { get; set; } = true;
        public bool AllowStagger { get; set; } = true;
        /// <summary>Smallest gap in pixels kept between two labels.</summary>
        public int MinIndent { get; set; }
    }

    /// <summary>The major and minor tickmarks of an axis.</summary>
    public class Tickmarks
    {
        public bool Visible { get; set; } = true;
        public bool CrossAxis { get; set; }
        public int Thickness { get; set; } = 1;
        public int Length { get; set; }
        public bool MinorVisible { get; set; }
        public int MinorThickness { get; set; } = 1;
        public int MinorLength { get; set; }
    }

    /// <summary>The major and minor grid lines of an axis.</summary>
    public class GridLines
    {
        public bool Visible { get; set; }
        public Color Color { get; set; } = Color.Empty;
        public LineStyle LineStyle { get; } = new LineStyle();
        public bool MinorVisible { get; set; }
        public Color MinorColor { get; set; } = Color.Empty;
        public LineStyle MinorLineStyle { get; } = new LineStyle();
    }
}
