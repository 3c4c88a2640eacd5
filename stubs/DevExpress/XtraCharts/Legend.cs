// Stand-in for DevExpress.XtraCharts.Legend, written from this program's callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>The legend of a chart: where it sits, how it looks, and how its items are drawn.</summary>
    public class Legend
    {
        public string Name { get; set; } = "Default Legend";
        public DefaultBoolean Visibility { get; set; } = DefaultBoolean.Default;
        public LegendAlignmentHorizontal AlignmentHorizontal { get; set; } = LegendAlignmentHorizontal.RightOutside;
        public LegendAlignmentVertical AlignmentVertical { get; set; } = LegendAlignmentVertical.Top;
        public LegendDirection Direction { get; set; } = LegendDirection.TopToBottom;
        public bool EquallySpacedItems { get; set; } = true;
        public bool UseCheckBoxes { get; set; }
        /// <summary>Largest share of the chart's width the legend may take, in percent.</summary>
        public double MaxHorizontalPercentage { get; set; } = 100;
        /// <summary>Largest share of the chart's height the legend may take, in percent.</summary>
        public double MaxVerticalPercentage { get; set; } = 100;
        public RectangleIndents Margins { get; } = new RectangleIndents();

        public Color BackColor { get; set; } = Color.Empty;
        public RectangleFillStyle FillStyle { get; } = new RectangleFillStyle();
        public BorderBase Border { get; } = new BorderBase();
        public Shadow Shadow { get; } = new Shadow();

        public bool TextVisible { get; set; } = true;
        public Color TextColor { get; set; } = Color.Empty;
        /// <summary>Gap between an item's marker and its text, in pixels.</summary>
        public int TextOffset { get; set; }
        public Font Font { get; set; } = Control.DefaultFont;
        public DefaultBoolean EnableAntialiasing { get; set; } = DefaultBoolean.Default;

        /// <summary>Gap between two items, across and down, in pixels.</summary>
        public int HorizontalIndent { get; set; }
        public int VerticalIndent { get; set; }
        public RectangleIndents Padding { get; } = new RectangleIndents();

        public bool MarkerVisible { get; set; } = true;
        public Size MarkerSize { get; set; } = new Size(10, 10);
    }
}
