// Stand-in for DevExpress.XtraCharts CustomAxisLabel and CustomAxisLabelCollection, written from this program's callers.
using System.Collections.Generic;

namespace DevExpress.XtraCharts
{
    /// <summary>A label placed by the user at one axis value.</summary>
    public class CustomAxisLabel
    {
        public string Name { get; set; } = string.Empty;
        /// <summary>The axis value the label stands at (a number, a date or their text).</summary>
        public object AxisValue { get; set; }
    }

    /// <summary>The custom labels of an axis, in order.</summary>
    public class CustomAxisLabelCollection : List<CustomAxisLabel>
    {
    }
}
