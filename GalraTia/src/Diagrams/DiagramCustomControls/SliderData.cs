/*
 * Packages a named value for a slider. It holds the value as an integer step count scaled by
 * 10^precision, the bounds and the raw value as strings, and optional time stamps. The two static
 * methods convert between input units and slider units. For example, 3.14159 at precision 2 gives
 * 314, and 314 converts back to 3.14.
 */
using System;

namespace GalraTia.Diagrams.DiagramCustomControls
{
    public class SliderData {
        public string Entity { get; set; }
        public int    Slider { get; set; }
        public string Min { get; set; }
        public string Max { get; set; }
        public string Value { get; set; }
        public double? Time { get; set; }
        public DateTime? CalendarTime { get; set; }

        public SliderData ( string name, double input, int precision, double min, double max,
            double? time = null, DateTime? calendarTime = null) {
            Entity = name;
            Slider = InputToSliderVal (input, precision);
            // ToString() uses the current culture, so the decimal separator in these strings
            // depends on it.
            Min = min.ToString ();
            Max = max.ToString ();
            Value = input.ToString ();
            Time = time;
            CalendarTime = calendarTime;
        }

        public static int InputToSliderVal(double inputVal, int precision) {
            // The int cast truncates toward zero, so 2.79 at precision 1 scales to 27.9 and
            // becomes 27.
            double scaled = inputVal * Math.Pow (10, precision);
            // Decimal drops the binary error (1.15 * 100 is 114.999...); NaN and values outside
            // the int range keep the plain cast.
            return Math.Abs (scaled) < int.MaxValue ? (int) (decimal) scaled : (int) scaled;
        }

        public static double SliderToInputVal(int sliderVal, int precision) {
            // This is the inverse of InputToSliderVal only up to that truncation: 27 at precision
            // 1 returns 2.7, not 2.79.
            return sliderVal / Math.Pow (10, precision);
        }
    }
}
