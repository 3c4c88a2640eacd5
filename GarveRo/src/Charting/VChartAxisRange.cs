/*
 * Stores an axis range as an auto flag with optional minimum and maximum values, plus the
 * side-margin settings. The bounds are kept only when the range is manual, and the side margin
 * value only when the margins are manual, so an automatic range leaves Min and Max null. SetRange
 * and SetVisualRange write the same fields to a DevExpress Range or VisualRange.
 */
using DevExpress.XtraCharts;
using System;
using System.Xml.Serialization;
using GarveRo.Serial;

namespace GarveRo.Charting
{
    [Serializable]
    public class VChartAxisRange
    {
        [XmlAttribute]
        public bool Auto { get; set; }
        public VChartAxisValue Min { get; set; }
        public VChartAxisValue Max { get; set; }

        [XmlAttribute]
        public bool AutoSideMargins { get; set; }
        [XmlAttribute]
        public double SideMarginsValue { get; set; }


        /// <summary>
        /// Min and Max stay null and SideMarginsValue stays 0 until a manual range is read.
        /// </summary>
        public VChartAxisRange()
        {
            Auto = true;
            AutoSideMargins = true;
        }

        public VChartAxisRange(Range range)
        {
            Auto = range.Auto;
            if (!Auto)
            {
                Min = new VChartAxisValue(range.MinValue);
                Max = new VChartAxisValue(range.MaxValue);
            }

            AutoSideMargins = range.AutoSideMargins;   
            if (!AutoSideMargins)
            {
                SideMarginsValue = range.SideMarginsValue;
            }
        }

        public VChartAxisRange(VChartAxisRange range)
        {
            Auto = range.Auto;
            // Both here and in Copy, the bounds come across only for a manual range. For an
            // automatic one they stay null even if the source holds values, and SideMarginsValue
            // likewise drops to 0 when the margins are automatic.
            if (!Auto)
            {
                Min = range.Min;
                Max = range.Max;
            }

            AutoSideMargins = range.AutoSideMargins;
            if (!AutoSideMargins)
            {
                SideMarginsValue = range.SideMarginsValue;
            }
        }

        public VChartAxisRange Copy()
        {
            return new VChartAxisRange()
            {
                Auto = Auto,
                Min = Auto ? null : Min,
                Max = Auto ? null : Max,

                AutoSideMargins = AutoSideMargins,
                SideMarginsValue = AutoSideMargins ? 0 : SideMarginsValue
            };
        }
        public void SetRange(Range range)
        {
            range.Auto = Auto;
            // For a manual range, a null bound leaves the target's existing value alone. For
            // example, Auto false with Min set and Max null writes only MinValue.
            if (!Auto)
            {
                if (Min != null)
                {
                    range.MinValue = Min.Value;
                }
                if (Max != null)
                {
                    range.MaxValue = Max.Value;
                }
            }

            range.AutoSideMargins = AutoSideMargins;
            if (!AutoSideMargins)
            {
                range.SideMarginsValue = SideMarginsValue;
            }
        }
        public void SetVisualRange(VisualRange range)
        {
            range.Auto = Auto;
            // The same rules as SetRange apply here, but the target is the axis's VisualRange.
            if (!Auto)
            {
                if (Min != null)
                {
                    range.MinValue = Min.Value;
                }
                if (Max != null)
                {
                    range.MaxValue = Max.Value;
                }
            }

            range.AutoSideMargins = AutoSideMargins;
            if (!AutoSideMargins)
            {
                range.SideMarginsValue = SideMarginsValue;
            }
        }

    }
}
