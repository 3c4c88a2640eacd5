using System;

using System.Linq;

namespace SynoLio
{
    /// <summary>
    /// //  In C# or C++ where performance is not an issue, the number of ticks that will be executed may be computed a-priori, for
    /// example by using a floating point division { (F.StopTime – F.DefinedSimulationStartTime) / F.TimeStep } to determine a value rounded up to the nearest integer, and F.FinishTime will be up to
    /// F.TimeStep after F.StopTime.This results in pre-define{ ndSimulation period equal to (F.FinishTime – F.DefinedSimulationStartT i m e)/ F.TimeStep.
    ///     const double DefinedSimulationStartTime,                //The time the simulation clock begins
    /// const double StopTime,                //The current simulation stop time
    /// const double FinishTime,              //The (ideally) time the simulation calculator should terminate
    /// const double TimeStep,                //the delta-t, increment per update of the simulation clock
    /// </summary>
    public class VMetronomeFast
    {
        public int IntegralPeriodCount { get; set; }
        public TimeSpan TimeSpanInterval { get; set; }
        public double CustomPeriodCount { get; set; }
        public CustomPeriod MyCustomPeriod { get; set; }
        public int StartingDay { get; set; }
        private readonly DateTime _startAt;
        private int _periods;

        public int CycleLength { get; set; }
        public int CycleCounter { get; set; }
        public DateTime FinishAt { get; set; }
        public TimeControl VTimeControl { get; set; }




        /// <summary>
        /// Fixed-step metronome. CycleLength stays 0 and CycleCounter is incremented before it is
        /// compared, so the day snapping in GetTimeOfNextTick never fires for this constructor.
        /// </summary>
        public VMetronomeFast(DateTime startAt, DateTime finishAfter, TimeSpan period)
        {
            this.TimeSpanInterval = period;
            this.FinishAt = finishAfter;
        }

        public VMetronomeFast(DateTime startAt, DateTime finishAfter, CustomPeriod period, double customPeriodCount, TimeSpan interval)
        {
            this.MyCustomPeriod = period;
            this.CustomPeriodCount = customPeriodCount; //i.e., one month, three weeks, etc.
            this.TimeSpanInterval = interval;
            this.StartingDay = startAt.Day;
            this._startAt = startAt;
            this.FinishAt = finishAfter;

            // The small offset stops a count such as 2.9999999 from truncating to 2.
            this.IntegralPeriodCount = (int) (customPeriodCount + 0.00001);
            // A fractional count like 0.25 truncates to 0 and fails this test, which switches to
            // cycle mode with CycleLength = (int)(1 / 0.25) = 4.
            if (Math.Abs(this.IntegralPeriodCount - customPeriodCount) > 0.0001)
            {//it isn't equal, must have something other thather months functionality, weeks, etc, turn on cycle counter.
                this.IntegralPeriodCount = 0;
                CycleCounter = 0;
                CycleLength = (int)(1.0 / customPeriodCount);
            }
        }

        /// <summary>
        /// I hate this silly, unwieldy method
        /// </summary>
        /// <param name="currentsimDateTime"></param>
        /// <returns></returns>
        public DateTime GetTimeOfNextTick(DateTime currentsimDateTime)
        {
            DateTime nextTickTime = currentsimDateTime;


            switch (this.MyCustomPeriod)
            {
                //The else presumes that we're going weeks.  Weeks are the current multiplier to increment, but with the Start time now being on a Tuesday, it can't advance
                //by week beyond 2 weeks as the seven week cycle indicates the need for another step of 5 days to get them in lockstep.   
                //can't understand the code without understanding the simluation clock, which governs the use of CustomPeriod
                //daily complicates it, because the simulation clock creates a step and updates sim time and we should be using identical
                //steps for the simulation clock.   if we can't, the metronome should know if its daily, live in some relationship of day to week
                //which nails down days as indendent, or we don't and we start with some date and add dt until the end is reached.
                case CustomPeriod.Monthly:
                    // A whole count uses calendar months. AddMonths clamps the day, so 31 January
                    // plus one month lands on the last day of February.
                    if (IntegralPeriodCount > 0)
                    {
                        return currentsimDateTime.AddMonths(IntegralPeriodCount);
                    }
                    else goto default;

                case CustomPeriod.Annual:
                    if (IntegralPeriodCount > 0)
                    {
                        // AddYears moves 29 February to 28 February in a non-leap year.
                        return currentsimDateTime.AddYears(IntegralPeriodCount);

                    }
                    else
                    {
                        goto default;
                    }

                case CustomPeriod.None:
                default: 
                     // Fixed-interval step. It is taken for None, for any other period, and for a
                     // Monthly or Annual metronome with a fractional count.
                     nextTickTime = currentsimDateTime + TimeSpanInterval;
                    CycleCounter++;
                    // Every CycleLength-th tick the date moves to StartingDay of the next calendar
                    // month or year after the start; AddMonths gives the last day of a shorter month.
                    if (CycleCounter == CycleLength)
                    {
                        CycleCounter = 0;
                        _periods++;
                        nextTickTime = MyCustomPeriod == CustomPeriod.Annual ? _startAt.AddYears(_periods) : _startAt.AddMonths(_periods);
                    }
                    return nextTickTime;
            }
            
        }

        public bool ApproximatelyEqual(double a, double b)
        {
            // Absolute tolerance of 0.000001.
            return Math.Abs(a - b) < 0.000001;
        }

        /// <summary>
        /// Builds a metronome from a TimeControl
        /// </summary>
        /// <param name="timeControl"></param>
        /// <returns></returns>
        public static VMetronomeFast GetMetronomeFromTimeControl(TimeControl timeControl)
        {
            // Monthly and Annual pass the relative step count together with the calendar step.
            // Every other period gets a fixed-step metronome whose finish is pushed one
            // CalendarTimeStep past CalendarEndTime.
            if (timeControl.CustomPeriod == CustomPeriod.Annual || timeControl.CustomPeriod == CustomPeriod.Monthly)
            {
                return new VMetronomeFast(timeControl.CalendarStartTime, timeControl.CalendarEndTime, timeControl.CustomPeriod, timeControl.RelativeTimeStep, timeControl.CalendarTimeStep);
            }
            return new VMetronomeFast(timeControl.CalendarStartTime, timeControl.CalendarEndTime + timeControl.CalendarTimeStep, timeControl.CalendarTimeStep);
        }
        public static VMetronomeFast GetSavePerMetronomeFromTimeControl(TimeControl timeControl)
        {
            // Same choice as above, built from the save window and save step.
            if (timeControl.CustomPeriod == CustomPeriod.Annual || timeControl.CustomPeriod == CustomPeriod.Monthly)
            {
                return new VMetronomeFast(timeControl.CalendarSaveStartTime, timeControl.CalendarSaveEndTime, timeControl.CustomPeriod, timeControl.RelativeSaveTimeStep, timeControl.CalendarSaveTimeStep);
            }
            return new VMetronomeFast(timeControl.CalendarSaveStartTime, timeControl.CalendarSaveEndTime + timeControl.CalendarSaveTimeStep, timeControl.CalendarSaveTimeStep);
        }


    }
}
