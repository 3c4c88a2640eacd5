// Stand-in for DevExpress.XtraCharts series views (SeriesViewBase, XYDiagramSeriesViewBase, LineSeriesView,
// SplineSeriesView, PointSeriesView, AreaSeriesView, RangeAreaSeriesView, BarSeriesView, SideBySideBarSeriesView, the
// marker options), the draw options of CustomDrawSeriesPoint and its event arguments, written from this program's callers.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>How a series is drawn; Color empty means the chart's palette colour.</summary>
    public abstract class SeriesViewBase : ISupportInitialize
    {
        public Color Color { get; set; } = Color.Empty;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal static SeriesViewBase Create(ViewType viewType)
        {
            switch (viewType)
            {
                case ViewType.Line: return new LineSeriesView();
                case ViewType.Spline: return new SplineSeriesView();
                case ViewType.Point: return new PointSeriesView();
                default: return new SideBySideBarSeriesView();
            }
        }
    }

    /// <summary>A view on an XY diagram: the pane and axes it is drawn against (null: the default pane and primary axes).</summary>
    public abstract class XYDiagramSeriesViewBase : SeriesViewBase
    {
        public XYDiagramPaneBase Pane { get; set; }
        public AxisXBase AxisX { get; set; }
        public AxisYBase AxisY { get; set; }
    }

    /// <summary>Size, shape and colour of the markers at a series' points.</summary>
    public class MarkerOptions
    {
        public MarkerKind Kind { get; set; } = MarkerKind.Circle;
        public int Size { get; set; } = 6;
        public Color Color { get; set; } = Color.Empty;
    }

    /// <summary>Points as markers, not joined.</summary>
    public class PointSeriesView : XYDiagramSeriesViewBase
    {
        public MarkerOptions PointMarkerOptions { get; } = new MarkerOptions();
    }

    /// <summary>Points joined by straight lines, with markers when MarkerVisibility is True.</summary>
    public class LineSeriesView : XYDiagramSeriesViewBase
    {
        public LineStyle LineStyle { get; } = new LineStyle { Thickness = 2 };
        public DefaultBoolean MarkerVisibility { get; set; } = DefaultBoolean.Default;
        public MarkerOptions LineMarkerOptions { get; } = new MarkerOptions();
    }

    /// <summary>Points joined by a smooth curve.</summary>
    public class SplineSeriesView : LineSeriesView
    {
    }

    /// <summary>The area between the points and zero, filled.</summary>
    public class AreaSeriesView : XYDiagramSeriesViewBase
    {
    }

    /// <summary>The area between each point's two values, filled.</summary>
    public class RangeAreaSeriesView : AreaSeriesView
    {
    }

    /// <summary>A bar for each point, from zero to its value.</summary>
    public abstract class BarSeriesView : XYDiagramSeriesViewBase
    {
        /// <summary>Width of a bar group as a share of the gap between two arguments.</summary>
        public double BarWidth { get; set; } = 0.6;
    }

    /// <summary>Bars of several series at one argument, side by side.</summary>
    public class SideBySideBarSeriesView : BarSeriesView
    {
        /// <summary>Gap between two bars of a group, in pixels.</summary>
        public int BarDistanceFixed { get; set; } = 1;
    }

    /// <summary>How one point is drawn; CustomDrawSeriesPoint may change it.</summary>
    public class SeriesDrawOptions
    {
        internal SeriesDrawOptions(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    /// <summary>How one bar is drawn.</summary>
    public class BarDrawOptions : SeriesDrawOptions
    {
        internal BarDrawOptions(Color color) : base(color)
        {
        }
    }

    /// <summary>How one point of a line, spline, area or point series is drawn (its marker).</summary>
    public class PointDrawOptions : SeriesDrawOptions
    {
        internal PointDrawOptions(Color color) : base(color)
        {
        }
    }

    public class CustomDrawSeriesPointEventArgs : EventArgs
    {
        internal CustomDrawSeriesPointEventArgs(Series series, SeriesPoint point, SeriesDrawOptions options)
        {
            Series = series;
            SeriesPoint = point;
            SeriesDrawOptions = options;
        }

        public Series Series { get; }
        public SeriesPoint SeriesPoint { get; }
        public SeriesDrawOptions SeriesDrawOptions { get; }
    }

    public delegate void CustomDrawSeriesPointEventHandler(object sender, CustomDrawSeriesPointEventArgs e);
}
