using System;
using System.Collections.Generic;

namespace VenUtils
{
    /// <summary>
    /// Numeric helpers.
    /// </summary>
    public static class MathUtils
    {
        /// <summary>
        /// Whether two values are equal within the tolerance: an absolute difference, or with
        /// isPercent a percentage of the larger magnitude. Two NaNs count as equal, NaN and a
        /// number do not.
        /// </summary>
        public static bool IsApprox(double value1, double value2, double tolerance, bool isPercent)
        {
            if (double.IsNaN(value1) || double.IsNaN(value2))
                return double.IsNaN(value1) && double.IsNaN(value2);
            if (value1 == value2)
                return true;
            double allowed = isPercent ? Math.Max(Math.Abs(value1), Math.Abs(value2)) * tolerance / 100.0 : tolerance;
            return Math.Abs(value1 - value2) <= allowed;
        }

        /// <summary>
        /// Cells of a grid (x, y >= 0) in square rings of growing distance from the origin, up to
        /// maxDistance cells out.
        /// </summary>
        public static IEnumerable<(int X, int Y)> SpaceTraversalCoords(int maxDistance = 50)
        {
            for (int d = 0; d <= maxDistance; d++)
                for (int i = 0; i <= d; i++)
                {
                    yield return (i, d);
                    if (i != d) yield return (d, i);
                }
        }
    }

    /// <summary>
    /// Memory helpers.
    /// </summary>
    public static class MemoryUtils
    {
        /// <summary>
        /// Collects the garbage of finished runs, waits for pending finalizers, and collects again.
        /// </summary>
        public static void ClearMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }

    /// <summary>
    /// Thrown when a run that is part of an analysis (sensitivity or optimization) fails, to end
    /// the analysis with the failure's message.
    /// </summary>
    public class RuntimeOptimizationException : RuntimeExceptionBase
    {
        public RuntimeOptimizationException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Base of the exceptions a run throws to end itself; the main window leaves them alone.
    /// </summary>
    public class RuntimeExceptionBase : Exception
    {
        public RuntimeExceptionBase(string message)
            : base(message)
        {
        }
    }
}
