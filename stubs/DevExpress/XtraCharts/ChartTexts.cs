// Stand-in for DevExpress.XtraCharts EmptyChartText and SmallChartText, written from this program's callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>Text a chart shows when it has no data.</summary>
    public class EmptyChartText
    {
        public string Text { get; set; } = string.Empty;
        public Color TextColor { get; set; } = Color.Empty;
        public Font Font { get; set; } = Control.DefaultFont;
        public DefaultBoolean EnableAntialiasing { get; set; } = DefaultBoolean.Default;
        public bool Visible { get; set; }
    }

    /// <summary>Text a chart shows when it is too small to draw its layout.</summary>
    public class SmallChartText
    {
        public string Text { get; set; } = string.Empty;
        public Color TextColor { get; set; } = Color.Empty;
        public Font Font { get; set; } = Control.DefaultFont;
        public DefaultBoolean EnableAntialiasing { get; set; } = DefaultBoolean.Default;
        public bool Visible { get; set; }
    }
}
