/*
 * Formats any value as a compact number string: each argument is converted to double and rendered
 * with the installed UI culture. Large magnitudes are shortened with T, B or M suffixes, and very
 * small ones use exponent notation. Returning itself from GetFormat makes string formatting calls
 * given this provider send each placeholder to Format.
 */
using System;
using System.Globalization;
using static VentityGlobals.ConsolePaneWriter;
using VentityGlobals;

namespace GalraTia.DataVisualization
{
    public class CustomDoubleFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type format)
        {
            return this;
        }

        /// <summary>
        /// The format string and provider passed in are ignored, so every placeholder is formatted
        /// the same way.
        /// </summary>
        public string Format(string format, object arg, IFormatProvider provider)
        {
            // Stays NaN when arg is null or cannot be converted, after a warning is logged.
            double argDouble = double.NaN;

            if (arg != null)
            {
                try
                {
                    argDouble = Convert.ToDouble(arg);
                }
                catch (FormatException)
                {
                    string msg = string.Format("The {0} value {1} is not recognized as a valid Double value. The value {1} is replaced by NaN.", arg.GetType().Name, arg);
                    AppGlobals.ConsoleWriter.AppendWithTimestamp(Channel.Warning, msg);
                }
                catch (InvalidCastException)
                {
                    string msg = string.Format("Conversion of the {0} value {1} to a Double is not supported. The value {1} is replaced by NaN.", arg.GetType().Name, arg);
                    AppGlobals.ConsoleWriter.AppendWithTimestamp(Channel.Warning, msg);
                }
            }

            return FormatNumber(argDouble);
        }

        private static string FormatNumber(double number)
        {
            double positiveVal = Math.Abs(number);

            if (double.IsInfinity(positiveVal))
            {
                string inf = double.IsNegativeInfinity(number) ? "-Infinity" : "Infinity";
                return string.Format(CultureInfo.InstalledUICulture, inf);
            }

            //other than the largest two magnitudes, number sug will only take 3 characters. The Data Grid View hugs the numbers in Center mode, 
            //so this gets around having hugged numbers for large and small values.

            if (positiveVal >= Math.Pow(10, 12))
            {
                // For example, 2,500,000,000,000 becomes "2.5T"; "0.###" keeps at most three
                // decimals.
                return (number / Math.Pow(10, 12)).ToString("0.###", CultureInfo.InstalledUICulture) + "T";
            }
            if (positiveVal >= Math.Pow(10, 9))
            {
                return (number / Math.Pow(10, 9)).ToString("0.###", CultureInfo.InstalledUICulture) + "B";
            }
            if (positiveVal >= Math.Pow(10, 6))
            {
                return (number / Math.Pow(10, 6)).ToString("0.###", CultureInfo.InstalledUICulture) + "M";
            }
            if (positiveVal >= 1)
            {
                // Tells whole numbers from fractions, e.g. 7 gives "7" while 7.25 gives "7.250".
                bool isReal = (positiveVal % 1f) > double.Epsilon;
                return string.Format(CultureInfo.InstalledUICulture, isReal ? "{0:N3}" : "{0:N0}", number);
            }
            if (positiveVal >= Math.Pow(10, -5))
            {
                // Values from 0.00001 up to below 1 get five decimals, e.g. 0.5 gives "0.50000".
                return string.Format(CultureInfo.InstalledUICulture, "{0:N5}", number);
            }
            if (!number.Equals(0) && positiveVal < Math.Pow(10, -5))
            {
                // Nonzero values below 0.00001 use exponent notation with five decimals.
                return string.Format(CultureInfo.InstalledUICulture, "{0:E5}", number);
            }

            // Reached by zero, which gives "0", and by NaN, because every comparison above is
            // false for NaN.
            return number.ToString("#,0", CultureInfo.InstalledUICulture);

        }//def format_number
    }//class CustomDoubleFormatter
}
