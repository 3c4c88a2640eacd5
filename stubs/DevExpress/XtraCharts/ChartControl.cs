// Stand-in for DevExpress.XtraCharts.ChartControl, written from this program's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>
    /// A chart on a form: its series drawn with GDI+ in the panes of an XY diagram (lines, splines, points, bars side by
    /// side, areas, range areas) against their axes (ranges, grid lines, interlacing, labels, titles, constant lines),
    /// with titles, legend, text annotations and a crosshair that follows the mouse; the axes the diagram allows zoom
    /// with the mouse wheel and scroll by dragging. Uncoloured series take the palette's colours in turn. Changes
    /// between BeginInit and EndInit are painted once, at EndInit.
    /// </summary>
    public class ChartControl : Control, ISupportInitialize
    {
        internal static readonly Color[] PaletteColors =
        {
            Color.FromArgb(79, 129, 189), Color.FromArgb(192, 80, 77), Color.FromArgb(155, 187, 89), Color.FromArgb(128, 100, 162),
            Color.FromArgb(75, 172, 198), Color.FromArgb(247, 150, 70), Color.FromArgb(44, 77, 117), Color.FromArgb(119, 44, 42),
            Color.FromArgb(95, 117, 48), Color.FromArgb(77, 59, 98), Color.FromArgb(39, 106, 124), Color.FromArgb(182, 87, 8),
        };

        private int _initLevel;
        private Point? _mouse;
        private Point? _dragFrom;
        private ChartPainter _lastPainter;

        /// <summary>The ranges the user zoomed or scrolled axes to (mouse wheel, dragging); a double click goes back.</summary>
        internal readonly Dictionary<Axis, (double Min, double Max)> ZoomRanges = new Dictionary<Axis, (double Min, double Max)>();

        public ChartControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
            Series = new SeriesCollection(this);
        }

        /// <summary>The diagram the series are drawn in; an XY diagram unless set otherwise.</summary>
        public Diagram Diagram { get; set; } = new XYDiagram();
        public SeriesCollection Series { get; }
        /// <summary>Replaces the chart's series (as the designer writes them).</summary>
        public Series[] SeriesSerializable
        {
            get { return Series.ToArray(); }
            set { Series.Clear(); Series.AddRange(value); }
        }
        /// <summary>Settings for series made from a data source; kept, not used (no data binding).</summary>
        public SeriesBase SeriesTemplate { get; } = new SeriesBase();
        /// <summary>
        /// Setting a data source binds nothing in this stub, and no series are made from it.
        /// DevExpress, by contrast, builds series from the data source and SeriesTemplate.
        /// </summary>
        public object DataSource { get; set; }
        public Legend Legend { get; } = new Legend();
        public ChartTitleCollection Titles { get; } = new ChartTitleCollection();
        public AnnotationCollection Annotations { get; } = new AnnotationCollection();
        public EmptyChartText EmptyChartText { get; } = new EmptyChartText();
        public SmallChartText SmallChartText { get; } = new SmallChartText();
        /// <summary>
        /// The name is kept but never read: uncoloured series always take PaletteColors. In
        /// DevExpress this name picks the palette.
        /// </summary>
        public string PaletteName { get; set; } = "Default";
        /// <summary>Gap between the bars of one argument, in pixels.</summary>
        public int SideBySideBarDistanceFixed { get; set; } = 1;

        /// <summary>
        /// Kept but never read: nothing is hidden or shrunk when the chart is small. In DevExpress,
        /// adaptive layout does that.
        /// </summary>
        public bool AutoLayout { get; set; } = true;
        public RectangleFillStyle FillStyle { get; } = new RectangleFillStyle();
        public BorderBase BorderOptions { get; } = new BorderBase();
        /// <summary>Space between the control's edge and the chart, on each side (replaces Control.Padding).</summary>
        public new RectangleIndents Padding { get; } = new RectangleIndents();

        public event CustomDrawSeriesPointEventHandler CustomDrawSeriesPoint;
        public event CustomDrawCrosshairEventHandler CustomDrawCrosshair;

        public void BeginInit() => _initLevel++;

        public void EndInit()
        {
            if (_initLevel > 0) _initLevel--;
            RequestRepaint();
        }

        internal void RequestRepaint()
        {
            if (_initLevel == 0 && IsHandleCreated && !IsDisposed)
                Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragFrom.HasValue && Diagram is XYDiagram2D d)
                _lastPainter?.Scroll(_dragFrom.Value, e.Location, d.EnableAxisXScrolling, d.EnableAxisYScrolling);
            _dragFrom = _dragFrom.HasValue ? e.Location : (Point?)null;
            _mouse = e.Location;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
                _dragFrom = e.Location;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragFrom = null;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Diagram is XYDiagram2D d)
                _lastPainter?.Zoom(e.Location, e.Delta > 0 ? 0.8 : 1.25, d.EnableAxisXZooming, d.EnableAxisYZooming);
            Invalidate();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            ZoomRanges.Clear();
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _mouse = null;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var area = new Rectangle(Padding.Left, Padding.Top,
                                     ClientSize.Width - Padding.Left - Padding.Right,
                                     ClientSize.Height - Padding.Top - Padding.Bottom);
            if (area.Width <= 0 || area.Height <= 0)
                return;
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            ChartPainter.Fill(g, area, BackColor, FillStyle);
            if (BorderOptions.Visibility == DefaultBoolean.True)
                using (var pen = new Pen(BorderOptions.Color.IsEmpty ? Color.Gray : BorderOptions.Color, BorderOptions.Thickness))
                    g.DrawRectangle(pen, area.Left, area.Top, area.Width - 1, area.Height - 1);
            area.Inflate(-4, -4);

            int y = area.Top;
            // All titles are stacked at the top, whatever their docking. In DevExpress a chart
            // title can be docked to any side.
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
            area = Rectangle.FromLTRB(area.Left, y, area.Right, area.Bottom);

            var painter = new ChartPainter(this, g);
            area = painter.DrawLegend(area);
            bool drawn = Diagram is XYDiagram2D xy && area.Width > 40 && area.Height > 40 && painter.DrawDiagram(xy, area);
            if (!drawn && area.Width > 40 && area.Height > 40 && EmptyChartText.Visible && !string.IsNullOrEmpty(EmptyChartText.Text))
                ChartPainter.DrawText(g, EmptyChartText.Text, EmptyChartText.Font ?? Font, EmptyChartText.TextColor.IsEmpty ? ForeColor : EmptyChartText.TextColor, area);
            if ((area.Width <= 40 || area.Height <= 40) && SmallChartText.Visible && !string.IsNullOrEmpty(SmallChartText.Text))
                ChartPainter.DrawText(g, SmallChartText.Text, SmallChartText.Font ?? Font, SmallChartText.TextColor.IsEmpty ? ForeColor : SmallChartText.TextColor, area);

            int ay = area.Top + 4;
            // Only text annotations are drawn, one under another at the top left of the diagram
            // area. DevExpress places each annotation by its anchor point and draws other
            // annotation kinds too.
            foreach (var note in Annotations.OfType<TextAnnotation>().Where(a => a.Visible && !string.IsNullOrEmpty(a.Text)))
            {
                var size = g.MeasureString(note.Text, Font);
                var box = new RectangleF(area.Left + 4, ay, size.Width + 8, size.Height + 6);
                g.FillRectangle(Brushes.LightYellow, box);
                g.DrawRectangle(Pens.Gray, box.X, box.Y, box.Width, box.Height);
                g.DrawString(note.Text, Font, Brushes.Black, box.X + 4, box.Y + 3);
                ay += (int)box.Height + 4;
            }

            _lastPainter = drawn ? painter : null;
            if (drawn && _mouse.HasValue && !_dragFrom.HasValue)
                painter.DrawCrosshair(_mouse.Value);
        }

        internal bool HasCustomDrawSeriesPoint => CustomDrawSeriesPoint != null;

        /// <summary>
        /// Raised only for bar points and drawn markers, and only the options' colour is read back.
        /// DevExpress raises this event for the points of every series view.
        /// </summary>
        internal Color CustomDrawPoint(Series series, SeriesPoint point, SeriesDrawOptions options)
        {
            CustomDrawSeriesPoint?.Invoke(this, new CustomDrawSeriesPointEventArgs(series, point, options));
            return options.Color;
        }

        internal void CustomDrawCrosshairElements(IList<CrosshairElement> elements) =>
            CustomDrawCrosshair?.Invoke(this, new CustomDrawCrosshairEventArgs(elements));
    }
}
