using System;
using System.ComponentModel;

namespace GalraTia.DataVisualization.GeoCities
{
    /// <summary>
    /// How a layer sizes its bubbles: one fixed size, or sizes from ItemMinSize to ItemMaxSize over
    /// the size values, cut at range stops spread over the values' own span (Auto) or over MinValue
    /// to MaxValue in RangeStops steps.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SizeSettings
    {
        public bool Fixed { get; set; }

        [DisplayName("Fixed Size")]
        public double FixedSize { get; set; } = 20;

        public bool Auto { get; set; } = true;

        [DisplayName("Min Value")]
        public double MinValue { get; set; }

        [DisplayName("Max Value")]
        public double MaxValue { get; set; } = 100;

        [DisplayName("Range Stops")]
        public double RangeStops { get; set; } = 5;

        [DisplayName("Item Min Size")]
        public double ItemMinSize { get; set; } = 10;

        [DisplayName("Item Max Size")]
        public double ItemMaxSize { get; set; } = 50;

        public override string ToString() => Fixed ? "Fixed" : Auto ? "Auto" : $"{MinValue} to {MaxValue}";
    }
}
