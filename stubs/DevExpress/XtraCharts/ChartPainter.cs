// Part of the stand-in for DevExpress.XtraCharts.ChartControl: lays out and paints the legend, the panes of an XY
// diagram with their axes and series, and the crosshair.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    internal class ChartPainter
    {
        private const int TickLength = 4;
        private readonly ChartControl _chart;
        private readonly Graphics _g;
        private readonly List<Series> _visible;
        private readonly List<PaneLayout> _panes = new List<PaneLayout>();
        private readonly Dictionary<AxisXBase, AxisScale> _xScales = new Dictionary<AxisXBase, AxisScale>();

        public ChartPainter(ChartControl chart, Graphics g)
        {
            _chart = chart;
            _g = g;
            _visible = chart.Series.Where(s => s.Visible && s.View is XYDiagramSeriesViewBase && s.Points.Count > 0).ToList();
        }

        private class PaneLayout
        {
            public XYDiagramPaneBase Pane;
            public Rectangle Rect;
            public List<Series> Series;
            public readonly Dictionary<AxisYBase, AxisScale> YScales = new Dictionary<AxisYBase, AxisScale>();
        }

        /// <summary>Where an axis' values fall in pixels, its ticks and how its labels are written.</summary>
        private class AxisScale
        {
            public Axis Axis;
            public ScaleType Kind = ScaleType.Numerical;
            public readonly List<string> Categories = new List<string>();
            public double Min = double.MaxValue, Max = double.MinValue, Step = 1, Unit = 1;
            public float From, To;
            public List<double> Ticks = new List<double>();

            public float ToPx(double v)
            {
                double f = Max > Min ? (v - Min) / (Max - Min) : 0.5;
                if (Axis.Reverse) f = 1 - f;
                return (float)(From + f * (To - From));
            }

            public double FromPx(float px)
            {
                double f = (px - From) / (To - From);
                if (Axis.Reverse) f = 1 - f;
                return Min + f * (Max - Min);
            }

            public double Value(object arg)
            {
                switch (Kind)
                {
                    case ScaleType.DateTime:
                        return arg is DateTime d ? d.ToOADate() : arg is string s && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.ToOADate() : Number(arg);
                    case ScaleType.Qualitative:
                        var text = Convert.ToString(arg, CultureInfo.InvariantCulture) ?? string.Empty;
                        int i = Categories.IndexOf(text);
                        if (i < 0) { Categories.Add(text); i = Categories.Count - 1; }
                        return i;
                    default:
                        return Number(arg);
                }
            }

            private static double Number(object arg)
            {
                if (arg is string s)
                    return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : double.NaN;
                try { return Convert.ToDouble(arg, CultureInfo.InvariantCulture); }
                catch (Exception) { return double.NaN; }
            }

            public void Include(double v)
            {
                if (double.IsNaN(v) || double.IsInfinity(v)) return;
                Min = Math.Min(Min, v);
                Max = Math.Max(Max, v);
            }

            public string Label(double v)
            {
                string pattern = Axis.Label.TextPattern;
                object value = Kind == ScaleType.DateTime ? DateTime.FromOADate(v)
                    : Kind == ScaleType.Qualitative ? (object)(v >= 0 && v < Categories.Count && Math.Abs(v - Math.Round(v)) < 1e-9 ? Categories[(int)Math.Round(v)] : string.Empty)
                    : Math.Round(v, Math.Max(0, Math.Min(10, 1 - (int)Math.Floor(Math.Log10(Step)))));
                if (!string.IsNullOrEmpty(pattern))
                    return ApplyPattern(pattern, value, value, null);
                if (value is DateTime d)
                    return d.ToString(Step >= 365 ? "yyyy" : Step >= 28 ? "MMM yyyy" : Step >= 1 ? "d" : Max - Min < 1 ? "t" : "g", CultureInfo.CurrentCulture);
                return value is double n ? n.ToString("#,0.##########", CultureInfo.CurrentCulture) : (string)value;
            }
        }

        /// <summary>Writes a pattern's {A} (argument), {V} (value) and {S} (series) fields, each with an optional format ({V:F2}).</summary>
        internal static string ApplyPattern(string pattern, object argument, object value, string series) =>
            Regex.Replace(pattern, @"\{([AVS])(?::([^}]*))?\}", m =>
            {
                object o = m.Groups[1].Value == "A" ? argument : m.Groups[1].Value == "V" ? value : series;
                return o is IFormattable f && m.Groups[2].Success ? f.ToString(m.Groups[2].Value, CultureInfo.CurrentCulture) : Convert.ToString(o, CultureInfo.CurrentCulture);
            });

        internal static void Fill(Graphics g, Rectangle rect, Color color, RectangleFillStyle style)
        {
            if (color.IsEmpty || rect.Width <= 0 || rect.Height <= 0)
                return;
            Brush brush = style.Options is RectangleGradientFillOptions gradient
                ? new LinearGradientBrush(rect, color, gradient.Color2.IsEmpty ? Color.White : gradient.Color2, LinearGradientMode.Vertical)
                : style.Options is HatchFillOptions hatch
                    ? new HatchBrush(hatch.HatchStyle, hatch.Color2.IsEmpty ? Color.Gray : hatch.Color2, color)
                    : (Brush)new SolidBrush(color);
            using (brush)
                g.FillRectangle(brush, rect);
        }

        internal static void DrawText(Graphics g, string text, Font font, Color color, RectangleF rect)
        {
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            using (var brush = new SolidBrush(color))
                g.DrawString(text, font, brush, rect, format);
        }

        private Color SeriesColor(Series s)
        {
            var color = s.View.Color;
            return color.IsEmpty ? ChartControl.PaletteColors[Math.Max(0, _chart.Series.IndexOf(s)) % ChartControl.PaletteColors.Length] : color;
        }

        private static string LegendText(Series s) => string.IsNullOrEmpty(s.LegendText) ? s.Name : s.LegendText;

        /// <summary>Draws the legend at the right (or below) and gives back the room left for the diagram.</summary>
        public Rectangle DrawLegend(Rectangle area)
        {
            var legend = _chart.Legend;
            var items = _visible.Where(s => s.ShowInLegend && !string.IsNullOrEmpty(LegendText(s))).ToList();
            if (legend.Visibility == DefaultBoolean.False || items.Count == 0)
                return area;
            Font font = legend.Font ?? _chart.Font;
            int rowHeight = Math.Max(font.Height, legend.MarkerVisible ? legend.MarkerSize.Height : 0) + Math.Max(2, legend.VerticalIndent);
            int marker = legend.MarkerVisible ? legend.MarkerSize.Width + Math.Max(4, legend.TextOffset) : 0;
            var widths = items.Select(s => marker + (legend.TextVisible ? (int)_g.MeasureString(LegendText(s), font).Width : 0) + 1).ToList();
            // Only BottomOutside is told apart: every other alignment puts the legend at the top
            // right, outside the diagram. DevExpress places the legend by both AlignmentHorizontal
            // and AlignmentVertical, inside or outside the diagram.
            bool bottom = legend.AlignmentVertical == LegendAlignmentVertical.BottomOutside;
            Rectangle box;
            if (bottom)
            {
                int perRow = Math.Max(1, (area.Width - 12) / (widths.Max() + 10));
                int rows = Math.Min((items.Count + perRow - 1) / perRow, Math.Max(1, (int)(area.Height * legend.MaxVerticalPercentage / 100 / 2 / rowHeight)));
                int width = Math.Min(area.Width, Math.Min(perRow, items.Count) * (widths.Max() + 10) + 8);
                box = new Rectangle(area.Left + (area.Width - width) / 2, area.Bottom - rows * rowHeight - 8, width, rows * rowHeight + 8);
                area = Rectangle.FromLTRB(area.Left, area.Top, area.Right, box.Top - 4);
            }
            else
            {
                int width = Math.Min(widths.Max() + 12, (int)(area.Width * Math.Min(legend.MaxHorizontalPercentage, 40) / 100));
                int height = Math.Min(area.Height, items.Count * rowHeight + 8);
                box = new Rectangle(area.Right - width, area.Top, width, height);
                area = Rectangle.FromLTRB(area.Left, area.Top, box.Left - 6, area.Bottom);
            }
            if (legend.Shadow.Visible)
                using (var shadow = new SolidBrush(legend.Shadow.Color.IsEmpty ? Color.FromArgb(60, Color.Black) : legend.Shadow.Color))
                    _g.FillRectangle(shadow, box.X + legend.Shadow.Size, box.Y + legend.Shadow.Size, box.Width, box.Height);
            Fill(_g, box, legend.BackColor.IsEmpty ? Color.White : legend.BackColor, legend.FillStyle);
            if (legend.Border.Visibility != DefaultBoolean.False)
                using (var pen = new Pen(legend.Border.Color.IsEmpty ? Color.Gray : legend.Border.Color, legend.Border.Thickness))
                    _g.DrawRectangle(pen, box.X, box.Y, box.Width - 1, box.Height - 1);
            var state = _g.Save();
            _g.SetClip(box);
            int cell = widths.Max() + 10, perLine = bottom ? Math.Max(1, (box.Width - 8) / cell) : 1;
            using (var textBrush = new SolidBrush(legend.TextColor.IsEmpty ? _chart.ForeColor : legend.TextColor))
                for (int i = 0; i < items.Count; i++)
                {
                    int x = box.Left + 4 + i % perLine * cell, y = box.Top + 4 + i / perLine * rowHeight;
                    if (legend.MarkerVisible)
                        using (var brush = new SolidBrush(SeriesColor(items[i])))
                            _g.FillRectangle(brush, x, y + (rowHeight - legend.MarkerSize.Height) / 2, legend.MarkerSize.Width, legend.MarkerSize.Height);
                    if (legend.TextVisible)
                        _g.DrawString(LegendText(items[i]), font, textBrush, x + marker, y + (rowHeight - font.Height) / 2);
                }
            _g.Restore(state);
            return area;
        }

        /// <summary>Lays out and paints the visible panes; false when no visible series has points (nothing drawn).</summary>
        public bool DrawDiagram(XYDiagram2D diagram2D, Rectangle area)
        {
            if (!(diagram2D is XYDiagram diagram) || _visible.Count == 0)
                return false;
            area = Rectangle.FromLTRB(area.Left + diagram.Margins.Left, area.Top + diagram.Margins.Top + 4,
                                      area.Right - diagram.Margins.Right - 12, area.Bottom - diagram.Margins.Bottom);
            var panes = new List<XYDiagramPaneBase>();
            if (diagram.DefaultPane.Visibility == ChartElementVisibility.Visible)
                panes.Add(diagram.DefaultPane);
            panes.AddRange(diagram.Panes.Where(p => p.Visibility == ChartElementVisibility.Visible));
            foreach (var pane in panes)
            {
                var series = _visible.Where(s => (View(s).Pane ?? diagram.DefaultPane) == pane).ToList();
                _panes.Add(new PaneLayout { Pane = pane, Series = series });
            }
            if (_panes.All(p => p.Series.Count == 0))
                return false;

            foreach (var s in _visible.Where(s => _panes.Any(p => p.Series.Contains(s))))
            {
                var axis = View(s).AxisX ?? diagram.AxisX;
                if (!_xScales.TryGetValue(axis, out var scale))
                {
                    scale = new AxisScale { Axis = axis };
                    scale.Kind = s.ArgumentScaleType != ScaleType.Auto ? s.ArgumentScaleType
                        : s.Points[0].Argument is DateTime ? ScaleType.DateTime
                        : s.Points[0].Argument is string ? ScaleType.Qualitative : ScaleType.Numerical;
                    _xScales.Add(axis, scale);
                }
                foreach (var p in s.Points)
                    scale.Include(scale.Value(p.Argument));
            }
            foreach (var scale in _xScales.Values)
                FinishXRange(scale, _visible.Where(s => s.View is BarSeriesView && (View(s).AxisX ?? diagram.AxisX) == scale.Axis).ToList());

            // Height of the X axes below the last pane.
            Font labelFont = diagram.AxisX.Label.Font ?? _chart.Font;
            int xBand = _xScales.Values.Sum(x => x.Axis.Visibility == DefaultBoolean.False ? 0
                : (x.Axis.Label.Visible ? (x.Axis.Label.Font ?? labelFont).Height + TickLength + 2 : 0) + (x.Axis.Title.Visibility == DefaultBoolean.True ? (x.Axis.Title.Font ?? labelFont).Height + 4 : 0));
            int gap = Math.Max(diagram.PaneDistance, 8);
            int available = area.Height - xBand - gap * (_panes.Count - 1);
            double weights = _panes.Sum(p => p.Pane.Weight > 0 ? p.Pane.Weight : 1);
            float top = area.Top;
            // Panes are always stacked top to bottom. In DevExpress, the diagram's
            // PaneLayoutDirection can lay them side by side.
            foreach (var pane in _panes)
            {
                int height = (int)(available * (pane.Pane.Weight > 0 ? pane.Pane.Weight : 1) / weights);
                pane.Rect = new Rectangle(area.Left, (int)top, area.Width, Math.Max(10, height));
                top += height + gap;
                foreach (var s in pane.Series)
                {
                    var axis = View(s).AxisY ?? diagram.AxisY;
                    if (!pane.YScales.TryGetValue(axis, out var scale))
                        pane.YScales.Add(axis, scale = new AxisScale { Axis = axis });
                    foreach (var p in s.Points)
                        foreach (var v in p.Values.Take(s.View is RangeAreaSeriesView ? 2 : 1))
                            scale.Include(v);
                    if (s.View is BarSeriesView || s.View is AreaSeriesView && !(s.View is RangeAreaSeriesView))
                        scale.Include(0);
                }
                foreach (var scale in pane.YScales.Values)
                    FinishYRange(scale, pane.Rect.Height);
            }
            int left = _panes.Max(p => p.YScales.Values.Sum(AxisWidth));
            foreach (var pane in _panes)
            {
                pane.Rect = Rectangle.FromLTRB(area.Left + left, pane.Rect.Top, area.Right, pane.Rect.Bottom);
                foreach (var scale in pane.YScales.Values)
                {
                    scale.From = pane.Rect.Bottom;
                    scale.To = pane.Rect.Top;
                }
            }
            foreach (var scale in _xScales.Values)
            {
                scale.From = area.Left + left;
                scale.To = area.Right;
                if (scale.Kind != ScaleType.Qualitative)
                    MakeTicks(scale, Math.Max(2, (int)(area.Width - left) / 90));
                else
                    scale.Ticks = Enumerable.Range(0, scale.Categories.Count).Select(i => (double)i).Where(v => v >= scale.Min && v <= scale.Max).ToList();
            }

            foreach (var pane in _panes)
                DrawPane(pane, diagram);
            // Every X axis is drawn below the last pane, one under another, whatever its
            // alignment. In DevExpress an axis' Alignment can place it at the top or at the zero
            // level.
            int y = _panes.Last().Rect.Bottom;
            foreach (var scale in _xScales.Values)
                y = DrawXAxis(scale, y);
            return true;
        }

        private static XYDiagramSeriesViewBase View(Series s) => (XYDiagramSeriesViewBase)s.View;

        private void FinishXRange(AxisScale scale, List<Series> bars)
        {
            if (scale.Min > scale.Max)
                scale.Min = scale.Max = 0;
            var xs = bars.SelectMany(s => s.Points.Select(p => scale.Value(p.Argument))).Distinct().OrderBy(v => v).ToList();
            var gaps = xs.Zip(xs.Skip(1), (a, b) => b - a).Where(d => d > 0).ToList();
            scale.Unit = scale.Kind == ScaleType.Qualitative || gaps.Count == 0 ? 1 : gaps.Min();
            if (bars.Count > 0 || scale.Kind == ScaleType.Qualitative)
            {
                scale.Min -= scale.Unit / 2;
                scale.Max += scale.Unit / 2;
            }
            else if (scale.Min == scale.Max)
            {
                scale.Min -= 1;
                scale.Max += 1;
            }
            ApplyRange(scale, scale.Axis.WholeRange);
            ApplyRange(scale, scale.Axis.VisualRange);
            ApplyZoom(scale);
        }

        private void ApplyZoom(AxisScale scale)
        {
            if (_chart.ZoomRanges.TryGetValue(scale.Axis, out var zoom) && zoom.Max > zoom.Min)
            {
                scale.Min = zoom.Min;
                scale.Max = zoom.Max;
                scale.Step = 0;
            }
        }

        /// <summary>Zooms the axes of the pane under the point around the point's values.</summary>
        public void Zoom(Point at, double factor, bool x, bool y)
        {
            foreach (var scale in ScalesAt(at, x, y))
            {
                double c = scale.FromPx(scale.Axis is AxisXBase ? at.X : at.Y);
                _chart.ZoomRanges[scale.Axis] = (c - (c - scale.Min) * factor, c + (scale.Max - c) * factor);
            }
        }

        /// <summary>Moves the axes of the pane under the point by the values the mouse moved over.</summary>
        public void Scroll(Point from, Point to, bool x, bool y)
        {
            foreach (var scale in ScalesAt(from, x, y))
            {
                double shift = scale.Axis is AxisXBase ? scale.FromPx(from.X) - scale.FromPx(to.X) : scale.FromPx(from.Y) - scale.FromPx(to.Y);
                _chart.ZoomRanges[scale.Axis] = (scale.Min + shift, scale.Max + shift);
            }
        }

        private IEnumerable<AxisScale> ScalesAt(Point at, bool x, bool y)
        {
            var pane = _panes.FirstOrDefault(p => p.Rect.Contains(at));
            if (pane == null)
                return Enumerable.Empty<AxisScale>();
            return (x ? _xScales.Values : Enumerable.Empty<AxisScale>()).Concat(y ? pane.YScales.Values : Enumerable.Empty<AxisScale>()).ToList();
        }

        private void FinishYRange(AxisScale scale, int height)
        {
            if (scale.Min > scale.Max)
                scale.Min = scale.Max = 0;
            if (scale.Axis.WholeRange.AlwaysShowZeroLevel && scale.Axis.WholeRange.Auto)
                scale.Include(0);
            if (scale.Min == scale.Max)
            {
                double d = scale.Min == 0 ? 1 : Math.Abs(scale.Min) * 0.1;
                scale.Min -= d;
                scale.Max += d;
            }
            int count = Math.Max(2, height / 40);
            scale.Step = NiceStep((scale.Max - scale.Min) / count);
            if (scale.Axis.WholeRange.Auto && scale.Axis.WholeRange.AutoSideMargins)
            {
                scale.Min = Math.Floor(scale.Min / scale.Step + 1e-9) * scale.Step;
                scale.Max = Math.Ceiling(scale.Max / scale.Step - 1e-9) * scale.Step;
            }
            ApplyRange(scale, scale.Axis.WholeRange);
            ApplyRange(scale, scale.Axis.VisualRange);
            ApplyZoom(scale);
            MakeTicks(scale, count);
        }

        /// <summary>A range that is not automatic replaces the bounds it gives (numbers, dates or their text).</summary>
        private static void ApplyRange(AxisScale scale, Range range)
        {
            if (range.Auto)
                return;
            double min = scale.Value(range.MinValue), max = scale.Value(range.MaxValue);
            if (!double.IsNaN(min) && !double.IsNaN(max) && max > min)
            {
                scale.Min = min;
                scale.Max = max;
            }
        }

        private static double NiceStep(double raw)
        {
            if (raw <= 0 || double.IsNaN(raw) || double.IsInfinity(raw))
                return 1;
            double mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double f = raw / mag;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 2.5 ? 2.5 : f <= 5 ? 5 : 10) * mag;
        }

        private static readonly double[] DateSteps =
        {
            1 / 86400.0, 5 / 86400.0, 15 / 86400.0, 30 / 86400.0, 1 / 1440.0, 5 / 1440.0, 15 / 1440.0, 30 / 1440.0,
            1 / 24.0, 3 / 24.0, 6 / 24.0, 12 / 24.0, 1, 2, 7, 14, 30.4375, 91.3125, 182.625, 365.25, 730.5, 1826.25, 3652.5
        };

        private static void MakeTicks(AxisScale scale, int count)
        {
            double span = scale.Max - scale.Min;
            if (scale.Kind == ScaleType.DateTime)
                scale.Step = DateSteps.Where(step => step >= span / count).DefaultIfEmpty(NiceStep(span / count)).First();
            else if (scale.Step <= 0 || span / scale.Step > count * 2 || scale.Axis is AxisXBase)
                scale.Step = NiceStep(span / count);
            scale.Ticks = new List<double>();
            double first = Math.Ceiling(scale.Min / scale.Step - 1e-9) * scale.Step;
            for (double v = first; v <= scale.Max + scale.Step * 1e-9 && scale.Ticks.Count < 200; v += scale.Step)
                scale.Ticks.Add(Math.Abs(v) < scale.Step * 1e-9 ? 0 : v);
        }

        private int AxisWidth(AxisScale scale)
        {
            var axis = scale.Axis;
            if (axis.Visibility == DefaultBoolean.False)
                return 0;
            Font font = axis.Label.Font ?? _chart.Font;
            int labels = axis.Label.Visible && scale.Ticks.Count > 0 ? (int)scale.Ticks.Max(t => _g.MeasureString(scale.Label(t), font).Width) + 2 : 0;
            return labels + TickLength + 4 + (axis.Title.Visibility == DefaultBoolean.True ? (axis.Title.Font ?? font).Height + 4 : 0);
        }

        private Pen AxisPen(Axis axis) => new Pen(axis.Color.IsEmpty ? Color.DarkGray : axis.Color, Math.Max(1, axis.Thickness));

        private static Pen LinePen(Color color, LineStyle style) => new Pen(color, Math.Max(1, style.Thickness));

        private void DrawPane(PaneLayout pane, XYDiagram diagram)
        {
            var rect = pane.Rect;
            if (pane.Pane.Shadow.Visible)
                using (var shadow = new SolidBrush(pane.Pane.Shadow.Color.IsEmpty ? Color.FromArgb(60, Color.Black) : pane.Pane.Shadow.Color))
                    _g.FillRectangle(shadow, rect.X + pane.Pane.Shadow.Size, rect.Y + pane.Pane.Shadow.Size, rect.Width, rect.Height);
            Fill(_g, rect, pane.Pane.BackColor.IsEmpty ? Color.White : pane.Pane.BackColor, pane.Pane.FillStyle);
            foreach (var y in pane.YScales.Values)
            {
                if (y.Axis.Interlaced)
                    using (var band = new SolidBrush(y.Axis.InterlacedColor.IsEmpty ? Color.FromArgb(245, 245, 245) : y.Axis.InterlacedColor))
                        for (int i = 0; i + 1 < y.Ticks.Count; i += 2)
                            _g.FillRectangle(band, RectangleF.FromLTRB(rect.Left, y.ToPx(y.Ticks[i + 1]), rect.Right, y.ToPx(y.Ticks[i])));
                if (y.Axis.GridLines.Visible)
                    using (var pen = LinePen(y.Axis.GridLines.Color.IsEmpty ? Color.Gainsboro : y.Axis.GridLines.Color, y.Axis.GridLines.LineStyle))
                        foreach (var t in y.Ticks)
                            _g.DrawLine(pen, rect.Left, y.ToPx(t), rect.Right, y.ToPx(t));
            }
            foreach (var x in _xScales.Values.Where(x => x.Axis.GridLines.Visible))
                using (var pen = LinePen(x.Axis.GridLines.Color.IsEmpty ? Color.Gainsboro : x.Axis.GridLines.Color, x.Axis.GridLines.LineStyle))
                    foreach (var t in x.Ticks)
                        _g.DrawLine(pen, x.ToPx(t), rect.Top, x.ToPx(t), rect.Bottom);

            var state = _g.Save();
            _g.SetClip(Rectangle.Inflate(rect, 1, 1));
            // The bars at one argument share its slot, side by side.
            var bars = new Dictionary<(AxisScale, double), List<Series>>();
            foreach (var s in pane.Series.Where(s => s.View is BarSeriesView))
            {
                var x = _xScales[View(s).AxisX ?? diagram.AxisX];
                foreach (var p in s.Points)
                {
                    var key = (x, x.Value(p.Argument));
                    if (!bars.TryGetValue(key, out var list))
                        bars.Add(key, list = new List<Series>());
                    if (!list.Contains(s))
                        list.Add(s);
                }
            }
            foreach (var s in pane.Series.Where(s => s.View is AreaSeriesView).Concat(pane.Series.Where(s => !(s.View is AreaSeriesView))))
                DrawSeries(s, _xScales[View(s).AxisX ?? diagram.AxisX], pane.YScales[View(s).AxisY ?? diagram.AxisY], bars);
            // Constant lines always take this fixed dashed grey pen, with the line's Name written
            // beside them. In DevExpress, the constant line's own Color, LineStyle and Title set
            // how it looks.
            using (var pen = new Pen(Color.FromArgb(160, 60, 60, 60)) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            using (var font = new Font(_chart.Font.FontFamily, _chart.Font.Size * 0.9f))
            {
                foreach (var y in pane.YScales.Values)
                    foreach (var line in y.Axis.ConstantLines)
                    {
                        float py = y.ToPx(y.Value(line.AxisValue));
                        _g.DrawLine(pen, rect.Left, py, rect.Right, py);
                        _g.DrawString(line.Name, font, Brushes.DimGray, rect.Left + 2, py - font.Height);
                    }
                foreach (var x in _xScales.Values)
                    foreach (var line in x.Axis.ConstantLines)
                    {
                        float px = x.ToPx(x.Value(line.AxisValue));
                        _g.DrawLine(pen, px, rect.Top, px, rect.Bottom);
                        _g.DrawString(line.Name, font, Brushes.DimGray, px + 2, rect.Top + 2);
                    }
            }
            _g.Restore(state);
            if (pane.Pane.BorderVisible)
                using (var pen = new Pen(pane.Pane.BorderColor.IsEmpty ? Color.DarkGray : pane.Pane.BorderColor))
                    _g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);

            int left = rect.Left;
            // Every Y axis of the pane is drawn at its left edge, each further one placed further
            // out. In DevExpress, an axis' Alignment, or its being a secondary axis, can put it on
            // the right.
            foreach (var y in pane.YScales.Values.Where(y => y.Axis.Visibility != DefaultBoolean.False))
            {
                var axis = y.Axis;
                Font font = axis.Label.Font ?? _chart.Font;
                using (var pen = AxisPen(axis))
                using (var brush = new SolidBrush(axis.Label.TextColor.IsEmpty ? _chart.ForeColor : axis.Label.TextColor))
                using (var format = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
                {
                    _g.DrawLine(pen, left, rect.Top, left, rect.Bottom);
                    foreach (var t in y.Ticks)
                    {
                        float py = y.ToPx(t);
                        if (axis.Tickmarks.Visible)
                            _g.DrawLine(pen, left - TickLength, py, left, py);
                        if (axis.Label.Visible)
                            _g.DrawString(y.Label(t), font, brush, new RectangleF(left - 400, py - font.Height, 400 - TickLength - 2, font.Height * 2), format);
                    }
                }
                if (axis.Title.Visibility == DefaultBoolean.True && !string.IsNullOrEmpty(axis.Title.Text))
                {
                    Font titleFont = axis.Title.Font ?? font;
                    var state2 = _g.Save();
                    _g.TranslateTransform(left - AxisWidth(y) + 1, rect.Top + rect.Height / 2f);
                    _g.RotateTransform(-90);
                    using (var brush = new SolidBrush(axis.Title.TextColor.IsEmpty ? _chart.ForeColor : axis.Title.TextColor))
                    using (var format = new StringFormat { Alignment = axis.Title.Alignment, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                        _g.DrawString(axis.Title.Text, titleFont, brush, new RectangleF(-rect.Height / 2f, 0, rect.Height, titleFont.Height + 2), format);
                    _g.Restore(state2);
                }
                left -= AxisWidth(y);
            }
        }

        private int DrawXAxis(AxisScale x, int y)
        {
            var axis = x.Axis;
            if (axis.Visibility == DefaultBoolean.False)
                return y;
            Font font = axis.Label.Font ?? _chart.Font;
            using (var pen = AxisPen(axis))
            using (var brush = new SolidBrush(axis.Label.TextColor.IsEmpty ? _chart.ForeColor : axis.Label.TextColor))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap })
            {
                _g.DrawLine(pen, x.From, y, x.To, y);
                float lastRight = float.MinValue;
                foreach (var t in x.Ticks)
                {
                    float px = x.ToPx(t);
                    if (axis.Tickmarks.Visible)
                        _g.DrawLine(pen, px, y, px, y + TickLength);
                    if (!axis.Label.Visible)
                        continue;
                    string text = x.Label(t);
                    float w = _g.MeasureString(text, font).Width;
                    if (px - w / 2 < lastRight + 4)
                        continue;
                    _g.DrawString(text, font, brush, new RectangleF(px - w / 2 - 2, y + TickLength + 1, w + 4, font.Height + 2), format);
                    lastRight = px + w / 2;
                }
            }
            if (axis.Label.Visible)
                y += font.Height + TickLength + 2;
            if (axis.Title.Visibility == DefaultBoolean.True && !string.IsNullOrEmpty(axis.Title.Text))
            {
                Font titleFont = axis.Title.Font ?? font;
                using (var brush = new SolidBrush(axis.Title.TextColor.IsEmpty ? _chart.ForeColor : axis.Title.TextColor))
                using (var format = new StringFormat { Alignment = axis.Title.Alignment, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                    _g.DrawString(axis.Title.Text, titleFont, brush, new RectangleF(x.From, y + 2, x.To - x.From, titleFont.Height + 2), format);
                y += titleFont.Height + 4;
            }
            return y;
        }

        private void DrawSeries(Series s, AxisScale x, AxisScale y, Dictionary<(AxisScale, double), List<Series>> bars)
        {
            var color = SeriesColor(s);
            var points = s.Points.Where(p => p.Values.Length > 0).Select(p => (p, x: x.ToPx(x.Value(p.Argument)), y: y.ToPx(p.Values[0]))).ToList();
            float zero = y.ToPx(Math.Max(y.Min, Math.Min(y.Max, 0)));
            switch (s.View)
            {
                case BarSeriesView bar:
                    float unit = Math.Abs(x.ToPx(x.Min + x.Unit) - x.ToPx(x.Min));
                    float group = (float)(unit * bar.BarWidth);
                    int gap = bar is SideBySideBarSeriesView sbs ? Math.Max(sbs.BarDistanceFixed, _chart.SideBySideBarDistanceFixed) : 0;
                    foreach (var (p, px, py) in points.Where(q => !float.IsNaN(q.y)))
                    {
                        var slot = bars[(x, x.Value(p.Argument))];
                        float width = Math.Max(1, group / slot.Count - (slot.Count > 1 ? gap : 0));
                        float offset = -group / 2 + slot.IndexOf(s) * group / slot.Count;
                        var fill = _chart.HasCustomDrawSeriesPoint ? _chart.CustomDrawPoint(s, p, new BarDrawOptions(color)) : color;
                        using (var brush = new SolidBrush(fill))
                            _g.FillRectangle(brush, RectangleF.FromLTRB(px + offset, Math.Min(py, zero), px + offset + width, Math.Max(py, zero) + (py == zero ? 1 : 0)));
                    }
                    break;
                case RangeAreaSeriesView _:
                    var valid = points.Where(q => q.p.Values.Length > 1 && !float.IsNaN(q.y) && !double.IsNaN(q.p.Values[1])).ToList();
                    if (valid.Count < 2)
                        break;
                    var low = valid.Select(q => new PointF(q.x, q.y)).ToArray();
                    var high = valid.Select(q => new PointF(q.x, y.ToPx(q.p.Values[1]))).ToArray();
                    // Range areas take a fixed alpha of 110 and areas (below) a fixed alpha of
                    // 135. In DevExpress, the view's Transparency sets this.
                    using (var brush = new SolidBrush(Color.FromArgb(110, color)))
                        _g.FillPolygon(brush, high.Concat(Enumerable.Reverse(low)).ToArray());
                    using (var pen = new Pen(color))
                    {
                        _g.DrawLines(pen, low);
                        _g.DrawLines(pen, high);
                    }
                    break;
                case AreaSeriesView _:
                    foreach (var run in Runs(points))
                        using (var brush = new SolidBrush(Color.FromArgb(135, color)))
                        using (var pen = new Pen(color))
                        {
                            _g.FillPolygon(brush, new[] { new PointF(run[0].X, zero) }.Concat(run).Concat(new[] { new PointF(run[run.Length - 1].X, zero) }).ToArray());
                            _g.DrawLines(pen, run);
                        }
                    break;
                case LineSeriesView line:
                    using (var pen = LinePen(color, line.LineStyle))
                        foreach (var run in Runs(points))
                        {
                            // Splines use a fixed tension of 0.5. In DevExpress, the spline view's
                            // LineTensionPercent sets the tension.
                            if (line is SplineSeriesView && run.Length > 2)
                                _g.DrawCurve(pen, run, 0.5f);
                            else
                                _g.DrawLines(pen, run);
                        }
                    if (line.MarkerVisibility == DefaultBoolean.True)
                        DrawMarkers(s, points, line.LineMarkerOptions, color);
                    break;
                case PointSeriesView point:
                    DrawMarkers(s, points, point.PointMarkerOptions, color);
                    break;
            }
            // Point labels always show the first value in G4 format, in black and the chart's
            // font, just above and right of the point. In DevExpress, the series' label settings,
            // such as TextPattern, position and appearance, decide this.
            if (s.LabelsVisibility == DefaultBoolean.True)
                foreach (var (p, px, py) in points.Where(q => !float.IsNaN(q.y)))
                    _g.DrawString(p.Values[0].ToString("G4", CultureInfo.CurrentCulture), _chart.Font, Brushes.Black, px + 2, py - _chart.Font.Height - 2);
        }

        /// <summary>The stretches of points without a gap (a value that is not a number breaks a line).</summary>
        private static IEnumerable<PointF[]> Runs(List<(SeriesPoint p, float x, float y)> points)
        {
            var run = new List<PointF>();
            foreach (var q in points.Append((null, 0f, float.NaN)))
            {
                if (!float.IsNaN(q.y) && !float.IsNaN(q.x))
                {
                    run.Add(new PointF(q.x, q.y));
                    continue;
                }
                if (run.Count == 1)
                    run.Add(new PointF(run[0].X + 1, run[0].Y));
                if (run.Count > 1)
                    yield return run.ToArray();
                run.Clear();
            }
        }

        private void DrawMarkers(Series s, List<(SeriesPoint p, float x, float y)> points, MarkerOptions marker, Color color)
        {
            var baseColor = marker.Color.IsEmpty ? color : marker.Color;
            // Markers are always filled circles of the marker's size. In DevExpress,
            // MarkerOptions.Kind picks the marker's shape.
            float r = Math.Max(2, marker.Size) / 2f;
            foreach (var (p, px, py) in points.Where(q => !float.IsNaN(q.y)))
            {
                var fill = _chart.HasCustomDrawSeriesPoint ? _chart.CustomDrawPoint(s, p, new PointDrawOptions(baseColor)) : baseColor;
                using (var brush = new SolidBrush(fill))
                    _g.FillEllipse(brush, px - r, py - r, 2 * r, 2 * r);
            }
        }

        /// <summary>
        /// A line at the argument nearest the mouse in the pane under it, and a label with each series' point there
        /// (at most 20), written by the series' CrosshairLabelPattern or "{S}: {V}"; CustomDrawCrosshair may change the texts.
        /// </summary>
        public void DrawCrosshair(Point mouse)
        {
            var pane = _panes.FirstOrDefault(p => p.Rect.Contains(mouse) && p.Series.Count > 0);
            if (pane == null)
                return;
            var diagram = (XYDiagram)_chart.Diagram;
            var nearest = pane.Series
                .Select(s => (s, x: _xScales[View(s).AxisX ?? diagram.AxisX]))
                .Select(t => (t.s, t.x, p: t.s.Points.Where(q => q.Values.Length > 0).OrderBy(q => Math.Abs(t.x.ToPx(t.x.Value(q.Argument)) - mouse.X)).FirstOrDefault()))
                .Where(t => t.p != null && !double.IsNaN(t.p.Values[0]))
                .ToList();
            if (nearest.Count == 0)
                return;
            float lineX = nearest.Select(t => t.x.ToPx(t.x.Value(t.p.Argument))).OrderBy(px => Math.Abs(px - mouse.X)).First();
            var hits = nearest.Where(t => Math.Abs(t.x.ToPx(t.x.Value(t.p.Argument)) - lineX) < 1.5f).OrderByDescending(t => t.p.Values[0]).Take(20).ToList();
            var elements = hits.Select(t =>
            {
                object value = t.p.Values.Length > 1 && t.s.View is RangeAreaSeriesView ? (object)$"{t.p.Values[0]:G6} - {t.p.Values[1]:G6}" : t.p.Values[0];
                string pattern = string.IsNullOrEmpty(t.s.CrosshairLabelPattern) ? (value is double ? "{S}: {V:G6}" : "{S}: {V}") : t.s.CrosshairLabelPattern;
                return new CrosshairElement(t.s, t.p, ApplyPattern(pattern, t.p.Argument, value, t.s.Name));
            }).ToList();
            _chart.CustomDrawCrosshairElements(elements);

            using (var pen = new Pen(Color.FromArgb(200, 220, 80, 80)))
                _g.DrawLine(pen, lineX, pane.Rect.Top, lineX, pane.Rect.Bottom);
            var scale = hits[0].x;
            string header = scale.Label(scale.Value(hits[0].p.Argument));
            // A text may hold several lines.
            var lines = new[] { header }.Concat(elements.Select(e => e.LabelElement.Text ?? string.Empty)).SelectMany(l => l.Split('\n')).ToList();
            Font font = _chart.Font;
            float width = lines.Max(l => _g.MeasureString(l, font).Width) + 20, height = lines.Count * (font.Height + 1) + 6;
            float bx = lineX + 10 + width > pane.Rect.Right ? lineX - 10 - width : lineX + 10;
            float by = Math.Max(pane.Rect.Top, Math.Min(mouse.Y - height / 2, pane.Rect.Bottom - height));
            using (var back = new SolidBrush(Color.FromArgb(235, 255, 255, 255)))
                _g.FillRectangle(back, bx, by, width, height);
            _g.DrawRectangle(Pens.Gray, bx, by, width, height);
            _g.DrawString(header, font, Brushes.Black, bx + 4, by + 3);
            float ly = by + 3 + font.Height + 1;
            for (int i = 0; i < elements.Count; i++)
            {
                string text = elements[i].LabelElement.Text ?? string.Empty;
                using (var brush = new SolidBrush(SeriesColor(elements[i].Series)))
                    _g.FillRectangle(brush, bx + 4, ly + 3, 8, font.Height - 6);
                _g.DrawString(text, font, Brushes.Black, bx + 16, ly);
                ly += text.Split('\n').Length * (font.Height + 1);
            }
        }
    }
}
