// Stand-in for DevExpress.XtraCharts ChartTitle and ChartTitleCollection, written from this program's callers.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>A title shown on a side of the chart.</summary>
    public class ChartTitle
    {
        public string Text { get; set; } = string.Empty;
        public DefaultBoolean Visibility { get; set; } = DefaultBoolean.Default;
        public Font Font { get; set; } = Control.DefaultFont;
        public Color TextColor { get; set; } = Color.Empty;
        public DefaultBoolean EnableAntialiasing { get; set; } = DefaultBoolean.Default;
        public StringAlignment Alignment { get; set; } = StringAlignment.Center;
        public ChartTitleDockStyle Dock { get; set; } = ChartTitleDockStyle.Top;
        public bool WordWrap { get; set; }
        /// <summary>Gap around the title, in pixels.</summary>
        public int Indent { get; set; }
        public int MaxLineCount { get; set; }
    }

    /// <summary>The titles of a chart, in order.</summary>
    public class ChartTitleCollection : List<ChartTitle>
    {
    }
}
