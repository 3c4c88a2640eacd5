/*
 * Checks how a run configuration becomes a time grid: the count of slices, their time stamps or
 * dates, and which slices are saved. Config sets the unit, step and save step; each test then sets
 * its final or calendar times. Grids are made either with TimeControl or through
 * RuntimeContext.GetActiveTimeControl, and the last test reuses one context for two runs to show
 * that a changed save step takes effect.
 */
using System;
using System.Linq;
using SynoLio;
using Xunit;

namespace Tests.SynoLio
{
    public class TimeGridTests
    {
        private static ModelRunConfig Config(string unit, double step, double saveStep)
        {
            return new ModelRunConfig { UnitOfTime = unit, Timestep = step, SaveTimeStep = saveStep };
        }

        [Fact]
        public void RelativeRunGivesTimeStampsAndSaveSlices()
        {
            var config = Config("Day", 1, 2);
            config.FinalTime = 10;
            config.FinalSaveTime = 10;

            var tc = new RuntimeContext().GetActiveTimeControl(config);

            // Times 0 to 10 in steps of 1 give 11 slices.
            Assert.Equal(11, tc.NumberOfTimeSlices);
            // Saving every 2 from 0 to 10 gives 6 save times.
            Assert.Equal(new double[] { 0, 2, 4, 6, 8, 10 }, tc.SaveTimeStamps);
            Assert.Equal(3.0, tc.TimeStamps[3]);
            // HasSaveTimes holds 1 on slices that are saved and 0 on the others.
            Assert.Equal(new[] { 1, 0, 1, 0, 1 }, tc.HasSaveTimes.Take(5).ToArray());

            // a tenth added up ten times is not exactly 1
            var tenths = Config("Day", 0.1, 0.5);
            tenths.FinalTime = 3;
            tenths.FinalSaveTime = 3;
            var fine = new RuntimeContext().GetActiveTimeControl(tenths);
            // From 0 to 3 in saves of 0.5 there are 7 save slices, and exactly that many must be
            // flagged even though the tenths do not add up exactly.
            Assert.Equal(fine.NumberOfSaveTimeSlices, fine.HasSaveTimes.Sum());
        }

        [Fact]
        public void PartialLastStepIsRoundedUp()
        {
            var config = Config("Day", 1, 1);
            config.FinalTime = 10.5;
            config.FinalSaveTime = 10.5;

            // Slices at 0 through 10 plus one for the half step up to 10.5 make 12.
            Assert.Equal(12, new TimeControl(config).NumberOfTimeSlices);
        }

        [Fact]
        public void WholeMonthsStepByCalendarMonth()
        {
            var tc = new TimeControl("Month", new DateTime(2021, 1, 31), new DateTime(2021, 4, 30), 1);

            // Monthly slices from 31 January to 30 April make 4.
            Assert.Equal(4, tc.NumberOfTimeSlices);
            // February 2021 has no 31st, so the second slice falls on its last day, the 28th.
            Assert.Equal(new DateTime(2021, 2, 28), tc.TimeSliceDates[1]);
        }

        [Fact]
        public void FractionalMonthsKeepToTheMonthAcrossShortMonths()
        {
            var tc = new TimeControl("Month", new DateTime(2020, 1, 31), new DateTime(2020, 4, 30), 0.5);

            // Half-month steps over three months make 6 steps, so 7 slices.
            Assert.Equal(7, tc.NumberOfTimeSlices);
            // 2020 is a leap year, so a month after 31 January falls on 29 February.
            Assert.Equal(new DateTime(2020, 2, 29), tc.TimeSliceDates[2]);
            // Two months on, the date is back on the 31st and does not stay at the 29th.
            Assert.Equal(new DateTime(2020, 3, 31), tc.TimeSliceDates[4]);
        }

        [Fact]
        public void SaveSlicesFollowTheSaveStep()
        {
            var config = Config("Month", 1.0 / 3, 0.5);
            config.UsingCalendarTime = true;
            config.InitialCalendarTime = config.InitialSaveCalendarTime = new DateTime(2021, 1, 10);
            config.FinalCalendarTime = config.FinalSaveCalendarTime = new DateTime(2021, 4, 10);

            var tc = new TimeControl(config);

            // Three months in thirds of a month make 9 steps, so 10 slices.
            Assert.Equal(10, tc.NumberOfTimeSlices);
            // Three months saved every half month make 6 steps, so 7 save slices.
            Assert.Equal(7, tc.NumberOfSaveTimeSlices);

            // the next run of the same model saves every second day
            var days = Config("Day", 1, 1);
            days.UsingCalendarTime = true;
            days.InitialCalendarTime = days.InitialSaveCalendarTime = new DateTime(2021, 1, 1);
            days.FinalCalendarTime = days.FinalSaveCalendarTime = new DateTime(2021, 1, 5);
            var context = new RuntimeContext();
            // Daily saves from the 1st to the 5th give 5 save slices.
            Assert.Equal(5, context.GetActiveTimeControl(days).NumberOfSaveTimeSlices);
            days.SaveTimeStep = 2;
            // The same context with a save step of 2 gives saves on days 1, 3 and 5, so the grid
            // follows the changed configuration.
            Assert.Equal(new[] { 1, 3, 5 }, context.GetActiveTimeControl(days).SaveTimeSliceDates.Select(d => d.Day));
        }
    }
}
