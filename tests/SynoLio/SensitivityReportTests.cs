/*
 * Writes sensitivity reports to disk and reads them back. This covers a binary report with its
 * metadata and one record per iteration, and tidy CSV files with a row per iteration, entity and
 * save time. It also covers the time stamps, slices and save flags derived from relative or
 * calendar settings. Each test runs in its own temporary directory, made in the constructor and
 * deleted with its contents in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarveRo;
using SynoLio.Results;
using SynoLio.SensitivityExport;
using Xunit;

namespace Tests.SynoLio
{
    public class SensitivityReportTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps tests apart, since xUnit makes a new class instance for
        /// each test.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "sens-" + Guid.NewGuid().ToString("N"));

        public SensitivityReportTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A report set up as the sensitivity task sets it up: one parameter on Person "Ann", the
        /// variable Size saved for Ann and Bob.
        /// </summary>
        private static RuntimeTaskReportSensitivity NewReport()
        {
            var parameter = new SensitivityParameter { EntityType = "Person", EntityID = "Ann", Variable = "Growth" };
            var info = new SensitivityParameterInfo(parameter, new ModelSensitivityConfig("Sweep")) { DisplayName = "Ann" };
            var report = new RuntimeTaskReportSensitivity { Name = "run" };
            // The parameter becomes ParamInfos and the two save-list entries become FieldInfos,
            // with the entity type kept as the lowercase person given here.
            report.InitParams(new[] { info }, new[]
            {
                new SensitivitySaveListInfo("person", "Ann", "Ann", "Size", false),
                new SensitivitySaveListInfo("person", "Bob", "Bob", "Size", false),
            });
            return report;
        }

        /// <summary>
        /// Two fields, Ann's Size then Bob's, each with values at two save times; for iteration 3
        /// this gives {3, 3.5} and {-3, 2.25}.
        /// </summary>
        private static double[][] Series(int iteration) =>
            new[] { new[] { iteration, iteration + 0.5 }, new[] { -iteration, 2.25 } };

        [Fact]
        public void ReportReadsBackFromItsFile()
        {
            var report = NewReport();
            report.BinaryFilePath = Path.Combine(_dir, "run.vsrp");
            // The file is created before the metadata and records are written, and closed before
            // Load reads it.
            report.CreateOutputFile(report.BinaryFilePath);
            report.IsRelativeTime = true;
            report.StartTime = 0; report.EndTime = 3; report.Timestep = 1;
            report.TimeStamp = new[] { 0.0, 1, 2, 3 };
            report.SaveStartTime = 0; report.SaveEndTime = 2; report.SaveTimestep = 2;
            report.SaveTimeStamps = new[] { 0.0, 2 };
            // Slices 0 and 2 of the four are save times, matching save step 2.
            report.HasSaveTimes = new[] { 1, 0, 1, 0 };
            report.AddReportMetaDataToBinaryFile(report.Name, report.Filepath, report.UniqueID, report.FieldInfos,
                report.ParamInfos, report.StartTime, report.EndTime, report.Timestep, report.IsRelativeTime,
                report.TimeStamp, report.TimeSlices, report.TimeSliceStrings, report.CalendarStartTime,
                report.CalendarEndTime, report.CalendarTimestep, report.SaveStartTime, report.SaveEndTime,
                report.SaveTimestep, report.SaveTimeStamps, report.SaveCalendarStartTime, report.SaveCalendarEndTime,
                report.SaveCalendarTimestep, report.SaveTimeSlices, report.HasSaveTimes);
            for (var i = 1; i <= 3; i++)
            {
                // Iteration i stores parameter i/10, except iteration 2, which stores NaN to show
                // that NaN survives the file.
                report.AddRecordToBinaryFile(i, new[] { i == 2 ? double.NaN : i / 10.0 }, Series(i), 100 + i, i);
            }
            report.CloseOutputFile();

            var read = RuntimeTaskReportSensitivity.Load(report.BinaryFilePath);

            Assert.Equal("run", read.Name);
            Assert.Equal(report.UniqueID, read.UniqueID);
            // Filepath on the loaded report is the path it was loaded from.
            Assert.Equal(report.BinaryFilePath, read.Filepath);
            Assert.Equal(new[] { "person|Ann|Growth" }, read.ParamInfos.Select(f => f.EntityType + "|" + f.EntityName + "|" + f.VariableName));
            Assert.Equal(new[] { "person|Ann|Size", "person|Bob|Size" }, read.FieldInfos.Select(f => f.EntityType + "|" + f.EntityName + "|" + f.VariableName));
            Assert.True(read.IsRelativeTime);
            Assert.Equal(report.TimeStamp, read.TimeStamp);
            Assert.Equal(report.SaveTimeStamps, read.SaveTimeStamps);
            Assert.Equal(report.HasSaveTimes, read.HasSaveTimes);
            Assert.Equal(2, read.SaveTimestep);
            // A relative-time report has no calendar time slices.
            Assert.Null(read.TimeSlices);
            Assert.Equal(new[] { 1, 2, 3 }, read.Records.Select(r => r.Iteration));
            // Records keep iteration order, so index 1 is iteration 2 and index 2 is iteration 3
            // with parameter 0.3.
            Assert.True(double.IsNaN(read.Records[1].Parameters[0]));
            Assert.Equal(0.3, read.Records[2].Parameters[0]);
            Assert.Equal(Series(3), read.Records[2].Values);
        }

        [Fact]
        public void TidyCsvHoldsARowPerIterationEntityAndTime()
        {
            var report = NewReport();
            report.IsRelativeTime = true;
            report.SaveTimeStamps = new[] { 0.0, 2 };
            var template = new SensitivityEntityType("person");
            template.Parameters.Add("Growth");
            template.Fields.Add("Size");
            template.Entities.Add("Ann", new SensitivityEntity("Ann"));
            // The comma in Bob, Jr checks that the entity ID is quoted in the CSV.
            template.Entities.Add("Bob, Jr", new SensitivityEntity("Bob, Jr"));
            var csv = Path.Combine(_dir, "run.csv");

            for (var i = 1; i <= 2; i++)
            {
                // Each iteration fills a clone, so the template keeps its empty entities, as the
                // assertion after the loop shows.
                var run = (SensitivityEntityType)template.Clone();
                run.Entities["Ann"].Parameters.Add("Growth", i / 10.0);
                run.Entities["Ann"].Fields.Add("Size", Series(i)[0]);
                run.Entities["Bob, Jr"].Fields.Add("Size", Series(i)[1]);
                // The path run.csv yields one file per entity type, run_person.csv, with columns
                // Run, Time, Entity ID, then parameters, then fields.
                report.AddDataToTidyCsvFiles(new Dictionary<string, SensitivityEntityType> { { "person", run } }, csv, i);
            }
            // The writers stay open across iterations and are closed before the file is read.
            report.CloseTidyCsvWriters();

            Assert.Empty(template.Entities["Ann"].Parameters);
            // Time comes from SaveTimeStamps 0 and 2, and Bob has no Growth, so its cell is empty.
            // Row 1,2,Ann,0.1,1.5 is run 1, time 2, Growth 0.1 and Series(1)[0][1].
            Assert.Equal(new[]
            {
                "Run,Time,Entity ID,Growth,Size",
                "1,0,Ann,0.1,1", "1,2,Ann,0.1,1.5", "1,0,\"Bob, Jr\",,-1", "1,2,\"Bob, Jr\",,2.25",
                "2,0,Ann,0.2,2", "2,2,Ann,0.2,2.5", "2,0,\"Bob, Jr\",,-2", "2,2,\"Bob, Jr\",,2.25",
            }, File.ReadAllLines(Path.Combine(_dir, "run_person.csv")));
        }

        [Fact]
        public void TimeSlicesAreFilledFromTheTimeSettings()
        {
            var relative = new RuntimeTaskReportSensitivity
            {
                IsRelativeTime = true, StartTime = 0, EndTime = 4, Timestep = 1, SaveStartTime = 0, SaveEndTime = 4, SaveTimestep = 2,
            };
            // From 0 to 4 by 1 there are five stamps. Save step 2 keeps 0, 2 and 4, marks them 1
            // in HasSaveTimes, and gives their labels as the slice strings.
            RuntimeTaskReportSensitivity.SetTimeSlices(relative);

            Assert.Equal(new[] { 0.0, 1, 2, 3, 4 }, relative.TimeStamp);
            Assert.Equal(new[] { 0.0, 2, 4 }, relative.SaveTimeStamps);
            Assert.Equal(new[] { 1, 0, 1, 0, 1 }, relative.HasSaveTimes);
            Assert.Equal(5, relative.TimeCount);
            Assert.Equal(new[] { "0", "2", "4" }, relative.TimeSliceStrings);

            // Monthly: one month is 31 days of CalendarTimestep per unit of Timestep.
            var monthly = new RuntimeTaskReportSensitivity
            {
                Timestep = 1, CalendarTimestep = TimeSpan.FromDays(31), SaveCalendarTimestep = TimeSpan.FromDays(62),
                CalendarStartTime = new DateTime(2020, 1, 15), CalendarEndTime = new DateTime(2020, 6, 15),
                SaveCalendarStartTime = new DateTime(2020, 1, 15), SaveCalendarEndTime = new DateTime(2020, 6, 15),
            };
            // Six monthly slices run from 15 January to 15 June. The 62-day save step keeps every
            // second one (January, March, May), written as date and time strings, and TimeStamp
            // stays null in calendar mode.
            RuntimeTaskReportSensitivity.SetTimeSlices(monthly);

            Assert.Equal(Enumerable.Range(0, 6).Select(m => new DateTime(2020, 1, 15).AddMonths(m)), monthly.TimeSlices);
            Assert.Equal(new[] { 1, 0, 1, 0, 1, 0 }, monthly.HasSaveTimes);
            Assert.Equal(new[] { "2020-01-15 00:00:00", "2020-03-15 00:00:00", "2020-05-15 00:00:00" }, monthly.TimeSliceStrings);
            Assert.Null(monthly.TimeStamp);
        }
    }
}
