// Stand-in for DevExpress.XtraCharts NumericScaleOptions and DateTimeScaleOptions, written from this program's callers.
namespace DevExpress.XtraCharts
{
    /// <summary>Scale settings of an axis showing numbers.</summary>
    public class NumericScaleOptions
    {
        public ScaleMode ScaleMode { get; set; } = ScaleMode.Continuous;
        public AggregateFunction AggregateFunction { get; set; }
        public NumericMeasureUnit MeasureUnit { get; set; }
        /// <summary>Size of the measure unit when MeasureUnit is Custom.</summary>
        public double CustomMeasureUnit { get; set; }
        /// <summary>Whether the chart chooses the grid spacing itself.</summary>
        public bool AutoGrid { get; set; } = true;
        public double GridSpacing { get; set; } = 1;
        public double GridOffset { get; set; }
        public NumericGridAlignment GridAlignment { get; set; }
        public double CustomGridAlignment { get; set; }
    }

    /// <summary>Scale settings of an axis showing dates and times.</summary>
    public class DateTimeScaleOptions
    {
        public ScaleMode ScaleMode { get; set; } = ScaleMode.Continuous;
        public AggregateFunction AggregateFunction { get; set; }
        public DateTimeMeasureUnit MeasureUnit { get; set; }
        /// <summary>Whether the chart chooses the grid spacing itself.</summary>
        public bool AutoGrid { get; set; } = true;
        public double GridSpacing { get; set; } = 1;
        public double GridOffset { get; set; }
        public DateTimeGridAlignment GridAlignment { get; set; }
        /// <summary>Whether only working days are shown on the scale.</summary>
        public bool WorkdaysOnly { get; set; }
    }
}
