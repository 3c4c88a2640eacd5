using System;
using SynoLio;

namespace VentityRuntimeFunctions
{
    /// <summary>
    /// Numeric functions beyond the System.Math ones FunctionImportManager registers itself
    /// (Abs, Exp, LN, Log, Sqrt, Sin, ...; those names win over any library function).
    /// ZIDZ is used by the TRND, FORECAST and TREND macro templates; the others are the common
    /// functions of equations imported from .mdl files, whose function names are passed through.
    /// </summary>
    public static class MathFunctions
    {
        [VentityFuncSpec("ZIDZ", "Zero if division by zero: returns a / b, or 0 when b is 0.", "ZIDZ(a, b)", ObjectIdentifierType.Numerical, 2, 2)]
        public static double ZIDZ(double a, double b)
        {
            return b == 0 ? 0.0 : a / b;
        }

        [VentityFuncSpec("XIDZ", "X if division by zero: returns a / b, or x when b is 0.", "XIDZ(a, b, x)", ObjectIdentifierType.Numerical, 3, 3)]
        public static double XIDZ(double a, double b, double x)
        {
            return b == 0 ? x : a / b;
        }

        [VentityFuncSpec("Min", "Returns the smaller of two numbers.", "Min(a, b)", ObjectIdentifierType.Comparison, 2, 2)]
        public static double Min(double a, double b)
        {
            return Math.Min(a, b);
        }

        [VentityFuncSpec("Max", "Returns the larger of two numbers.", "Max(a, b)", ObjectIdentifierType.Comparison, 2, 2)]
        public static double Max(double a, double b)
        {
            return Math.Max(a, b);
        }

        [VentityFuncSpec("Integer", "Returns the integer part of a number (rounded toward zero).", "Integer(value)", ObjectIdentifierType.Numerical, 1, 1)]
        public static double Integer(double value)
        {
            return Math.Truncate(value);
        }

        [VentityFuncSpec("Modulo", "Returns the remainder of a divided by b, with the sign of b (a - b * floor(a / b)); NaN when b is 0.", "Modulo(a, b)", ObjectIdentifierType.Numerical, 2, 2)]
        public static double Modulo(double a, double b)
        {
            if (b == 0)
                return double.NaN;
            return a - b * Math.Floor(a / b);
        }
    }
}
