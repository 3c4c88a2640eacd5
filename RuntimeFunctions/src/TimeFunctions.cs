using System;
using SynoLio;

namespace VentityRuntimeFunctions
{
    /// <summary>
    /// Functions of simulated time. CodeGenerator.VisitFunction puts the model clock in front of
    /// the user's arguments, so each method starts with those hidden parameters:
    /// Step, Pulse and Ramp get MyRuntimeModel.RTModel_CurrentTimeStamp; PulseTrain gets the time
    /// stamp and MyRuntimeModel.RTModel_RelativeTimeStep; CurrentTimeSlice gets
    /// RTModel_CurrentTimeSlice; SimDate and SimulationYear/Month/Day get RTModel_CurrentSimDateTime.
    /// The prototypes show only the arguments the user writes. KeywordStep marks an equation that
    /// calls them as dynamic (ParseResults), so it is not folded into a run-time constant.
    /// </summary>
    public static class TimeFunctions
    {
        /// <summary>
        /// Tolerance for comparing the accumulated clock with a given time, so a clock of
        /// 9.9999999999 counts as having reached 10.
        /// </summary>
        private static double Tolerance(double t)
        {
            return 1e-9 * Math.Max(1.0, Math.Abs(t));
        }

        private static bool Reached(double time, double t)
        {
            return time >= t - Tolerance(t);
        }

        [VentityFuncSpec("Step", "Returns 0 before stepTime and height from stepTime on.", "Step(height, stepTime)", ObjectIdentifierType.KeywordStep, 2, 2)]
        public static double Step(double time, double height, double stepTime)
        {
            return Reached(time, stepTime) ? height : 0.0;
        }

        [VentityFuncSpec("Pulse", "Returns 1 from start until start + width (not included), 0 otherwise. A width of 0 gives 1 only at time start.", "Pulse(start, width)", ObjectIdentifierType.KeywordStep, 2, 2)]
        public static double Pulse(double time, double start, double width)
        {
            if (width <= 0)
                return Math.Abs(time - start) <= Tolerance(start) ? 1.0 : 0.0;
            return Reached(time, start) && !Reached(time, start + width) ? 1.0 : 0.0;
        }

        [VentityFuncSpec("Ramp", "Returns 0 until start, then rises by slope per unit of time; from end on (if given) it stays at slope * (end - start).", "Ramp(slope, start, end)", ObjectIdentifierType.KeywordStep, 2, 3)]
        public static double Ramp(double time, double slope, double start, double end = double.PositiveInfinity)
        {
            if (time <= start)
                return 0.0;
            return slope * (Math.Min(time, end) - start);
        }

        [VentityFuncSpec("PulseTrain", "Returns 1 for width time units starting at start and again every interval, until end; 0 otherwise. A width of 0 means one time step.", "PulseTrain(start, width, interval, end)", ObjectIdentifierType.KeywordStep, 4, 4)]
        public static double PulseTrain(double time, double timeStep, double start, double width, double interval, double end)
        {
            if (!Reached(time, start) || time > end + Tolerance(end))
                return 0.0;
            if (width <= 0)
                width = timeStep;
            double eps = Tolerance(time);
            double offset = time - start;
            if (interval > 0)
                offset -= interval * Math.Floor((offset + eps) / interval);
            return offset < width - eps ? 1.0 : 0.0;
        }

        [VentityFuncSpec("CurrentTimeSlice", "Returns the number of the current time slice (0 at the initial time).", "CurrentTimeSlice()", ObjectIdentifierType.KeywordStep, 0, 0)]
        public static double CurrentTimeSlice(double currentTimeSlice)
        {
            return currentTimeSlice;
        }

        [VentityFuncSpec("SimDate", "Returns the current simulated calendar date as a serial day number (OLE Automation date: days since 30 December 1899).", "SimDate()", ObjectIdentifierType.KeywordStep, 0, 0)]
        public static double SimDate(DateTime currentSimDateTime)
        {
            return currentSimDateTime.ToOADate();
        }

        [VentityFuncSpec("SimulationYear", "Returns the year of the current simulated calendar date.", "SimulationYear()", ObjectIdentifierType.KeywordStep, 0, 0)]
        public static double SimulationYear(DateTime currentSimDateTime)
        {
            return currentSimDateTime.Year;
        }

        [VentityFuncSpec("SimulationMonth", "Returns the month (1 to 12) of the current simulated calendar date.", "SimulationMonth()", ObjectIdentifierType.KeywordStep, 0, 0)]
        public static double SimulationMonth(DateTime currentSimDateTime)
        {
            return currentSimDateTime.Month;
        }

        [VentityFuncSpec("SimulationDay", "Returns the day of the month (1 to 31) of the current simulated calendar date.", "SimulationDay()", ObjectIdentifierType.KeywordStep, 0, 0)]
        public static double SimulationDay(DateTime currentSimDateTime)
        {
            return currentSimDateTime.Day;
        }
    }
}
