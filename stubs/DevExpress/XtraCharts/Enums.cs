// Stand-in for the DevExpress.XtraCharts enumerations (DashStyle, MarkerKind, ViewType, ScaleMode, AggregateFunction,
// NumericMeasureUnit, NumericGridAlignment, DateTimeMeasureUnit, DateTimeGridAlignment, PaneSizeMode, PaneLayoutDirection,
// RectangleGradientMode, LegendAlignmentHorizontal, LegendAlignmentVertical, LegendDirection, AxisAlignment, FillMode,
// ChartTitleDockStyle, ScrollBarAlignment, ScaleType, ChartElementVisibility, DateTimeFormat), written from this program's callers.
//
// Members are those the callers name. The chart settings are written with XmlSerializer as attributes, which needs the
// value of every such property to be a named member; the four enums that no caller names a member of therefore hold one
// placeholder member "None" for their default (zero) value.
namespace DevExpress.XtraCharts
{
    /// <summary>Dash pattern of a line; Empty means "not set".</summary>
    public enum DashStyle { Empty = 0, Solid = 1 }

    /// <summary>Shape of a series point marker.</summary>
    public enum MarkerKind { Circle = 0 }

    /// <summary>Kind of series view a chart shows.</summary>
    public enum ViewType { Line = 0, Bar = 1, Point = 2, Spline = 3 }

    /// <summary>Kind of a series' arguments; Auto takes it from the first point.</summary>
    public enum ScaleType { Auto = 0, Numerical = 1, DateTime = 2, Qualitative = 3 }

    /// <summary>Whether a chart element (a pane) is shown.</summary>
    public enum ChartElementVisibility { Visible = 0, Hidden = 1 }

    /// <summary>How axis values are laid out on the scale.</summary>
    public enum ScaleMode { Automatic = 0, Continuous = 1, Manual = 2 }

    /// <summary>How values falling into one scale interval are aggregated (placeholder member only).</summary>
    public enum AggregateFunction { None = 0 }

    /// <summary>Unit of a numeric scale; Custom uses the options' CustomMeasureUnit.</summary>
    public enum NumericMeasureUnit { Custom = 0 }

    /// <summary>Alignment of the grid of a numeric scale (placeholder member only).</summary>
    public enum NumericGridAlignment { None = 0 }

    /// <summary>Unit of a date-time scale (placeholder member only).</summary>
    public enum DateTimeMeasureUnit { None = 0 }

    /// <summary>Alignment of the grid of a date-time scale (placeholder member only).</summary>
    public enum DateTimeGridAlignment { None = 0 }

    /// <summary>How a pane's size is given: by weight among the panes (or in pixels).</summary>
    public enum PaneSizeMode { UseWeight = 0 }

    /// <summary>Direction in which the panes of a diagram are stacked.</summary>
    public enum PaneLayoutDirection { Vertical = 0 }

    /// <summary>Direction of a rectangle's gradient fill.</summary>
    public enum RectangleGradientMode { TopToBottom = 0 }

    /// <summary>Horizontal place of the legend.</summary>
    public enum LegendAlignmentHorizontal { Center = 0, RightOutside = 1 }

    /// <summary>Vertical place of the legend.</summary>
    public enum LegendAlignmentVertical { Top = 0, BottomOutside = 1 }

    /// <summary>Order in which legend items are laid out.</summary>
    public enum LegendDirection { TopToBottom = 0 }

    /// <summary>Side of the diagram an axis is drawn on.</summary>
    public enum AxisAlignment { Near = 0, Zero = 1 }

    /// <summary>How a rectangle is filled; Gradient and Hatch take their settings from the fill style's Options.</summary>
    public enum FillMode { Solid = 0, Gradient = 1, Hatch = 2 }

    /// <summary>Side of the chart a title is docked to.</summary>
    public enum ChartTitleDockStyle { Top = 0 }

    /// <summary>Side of the pane a scroll bar is drawn on.</summary>
    public enum ScrollBarAlignment { Near = 0 }

    /// <summary>Preset formats of date-time values.</summary>
    public enum DateTimeFormat { General, LongDate, LongTime, MonthDay, YearMonth, QuarterAndYear, ShortDate, ShortTime, FullLongTime }
}
