// Stand-in for DevExpress.XtraCharts.ChartControl, written from this program's callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>
    /// A chart on a form: its diagram, legend, titles and chart-area look. The stand-in holds these
    /// settings and paints plainly: the background, the visible titles, and the empty-chart text when it
    /// is set visible.
    /// </summary>
    public class ChartControl : Control
    {
        public ChartControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>The diagram the series are drawn in; an XY diagram (the charts here are line charts).</summary>
        public Diagram Diagram { get; } = new XYDiagram();
        public Legend Legend { get; } = new Legend();
        public ChartTitleCollection Titles { get; } = new ChartTitleCollection();
        public EmptyChartText EmptyChartText { get; } = new EmptyChartText();
        public SmallChartText SmallChartText { get; } = new SmallChartText();

        public bool AutoLayout { get; set; } = true;
        public RectangleFillStyle FillStyle { get; } = new RectangleFillStyle();
        public BorderBase BorderOptions { get; } = new BorderBase();
        /// <summary>Space between the control's edge and the chart, on each side (replaces Control.Padding).</summary>
        public new RectangleIndents Padding { get; } = new RectangleIndents();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            var area = new Rectangle(Padding.Left, Padding.Top,
                                     ClientSize.Width - Padding.Left - Padding.Right,
                                     ClientSize.Height - Padding.Top - Padding.Bottom);
            if (area.Width <= 0 || area.Height <= 0)
                return;

            int y = area.Top;
            foreach (ChartTitle title in Titles)
            {
                if (title.Visibility == DefaultBoolean.False || string.IsNullOrEmpty(title.Text))
                    continue;
                Font font = title.Font ?? Font;
                using (var format = new StringFormat { Alignment = title.Alignment, Trimming = StringTrimming.EllipsisCharacter })
                using (var brush = new SolidBrush(title.TextColor.IsEmpty ? ForeColor : title.TextColor))
                {
                    if (!title.WordWrap)
                        format.FormatFlags |= StringFormatFlags.NoWrap;
                    int height = (int)g.MeasureString(title.Text, font, area.Width, format).Height + 1;
                    g.DrawString(title.Text, font, brush, new RectangleF(area.Left, y, area.Width, height), format);
                    y += height + title.Indent;
                }
            }

            if (EmptyChartText.Visible && !string.IsNullOrEmpty(EmptyChartText.Text))
            {
                using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                using (var brush = new SolidBrush(EmptyChartText.TextColor.IsEmpty ? ForeColor : EmptyChartText.TextColor))
                    g.DrawString(EmptyChartText.Text, EmptyChartText.Font ?? Font, brush,
                                 new RectangleF(area.Left, y, area.Width, area.Bottom - y), format);
            }
        }
    }
}
