// Stand-in for DevExpress.XtraCharts Range, VisualRange and WholeRange, written from this program's callers.
namespace DevExpress.XtraCharts
{
    /// <summary>
    /// A span of axis values. With Auto the chart takes the span from the data; the bounds are kept as
    /// given (numbers, dates or their text). An axis without data spans 0 to 1.
    /// </summary>
    public abstract class Range
    {
        public bool Auto { get; set; } = true;
        public object MinValue { get; set; } = 0d;
        public object MaxValue { get; set; } = 1d;
        /// <summary>Whether the chart chooses the empty margin at both ends itself.</summary>
        public bool AutoSideMargins { get; set; } = true;
        public double SideMarginsValue { get; set; }
    }

    /// <summary>The part of an axis that is currently shown (scrolled or zoomed to).</summary>
    public class VisualRange : Range
    {
    }

    /// <summary>The whole span an axis can show.</summary>
    public class WholeRange : Range
    {
        /// <summary>Whether an automatic range is widened to include zero.</summary>
        public bool AlwaysShowZeroLevel { get; set; } = true;

        public void SetMinMaxValues(object minValue, object maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }
}
