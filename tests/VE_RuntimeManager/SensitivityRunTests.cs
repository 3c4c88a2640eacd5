/*
 * Runs a one-town growth model through a sensitivity analysis with each of four sampling schemes
 * and checks every recorded sample against a closed-form growth curve. The same run config is run
 * twice with one App, first writing a binary .vsrp file and then tidy CSV, so both outputs land in
 * one temporary storage folder. The binary file is loaded back and compared with the in-memory
 * report, while the CSV rows are grouped by run number and compared with each record. The folder
 * is deleted at the end.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using Xunit;

namespace Tests.VE_RuntimeManager
{
    /// <summary>
    /// xUnit runs tests of one collection one after another, so sharing "Runs" with SimulationTests
    /// keeps these model runs from overlapping.
    /// </summary>
    [Collection("Runs")]
    public class SensitivityRunTests
    {
        /// <summary>
        /// A minimal host whose callbacks do nothing; it only supplies the storage folder and
        /// always allows results to be overwritten, so the loop's second run may write over the
        /// first one's output.
        /// </summary>
        private class App : IRuntimeAccessibleApp
        {
            /// <summary>
            /// A new GUID per App instance gives each test instance a folder of its own under the
            /// temp path.
            /// </summary>
            public readonly string StorageDirPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            public void RuntimeTaskCreated(object task) { }
            public void RuntimeTaskFinished(object task, object result) { }
            public void IterationStarted() { }
            public string GetModelStorageDirPath() => StorageDirPath;
            public bool ShouldOverWriteResults() => true;
        }

        /// <summary>
        /// Growth is drawn from [0, 0.2] (uniform, or the factorial grid 0, 0.1, 0.2), Shrink from a
        /// normal distribution cut to [0, 0.1]; MaxSamples is 4. Random and LHS run MaxSamples
        /// iterations, stratified every pair of the parameters' samples, factorial each parameter's
        /// samples in turn with the other one unset. Each run is written once as a .vsrp file and
        /// once as tidy CSV files.
        /// </summary>
        [Theory]
        [InlineData(SensitivitySamplingType.Random, SensitivityDistributionType.Uniform, 4)]
        [InlineData(SensitivitySamplingType.LHS, SensitivityDistributionType.Uniform, 4)]
        [InlineData(SensitivitySamplingType.Stratified, SensitivityDistributionType.Uniform, 4 * 4)]
        [InlineData(SensitivitySamplingType.Factorial, SensitivityDistributionType.Factorial, 3 + 4)]
        public void ASensitivityRunRecordsEachSampleWithItsSeriesInItsFilesAndItsFileLoadsBack(SensitivitySamplingType samplingType, SensitivityDistributionType growthType, int iterations)
        {
            var model = new Model { Name = "Town" };
            model.AddSingularModelEntityType();
            var town = new EntityType("Town") { IsSingular = true };
            model.AddEntityType(town);
            // With no sampled values, Births grows Population at 0.1 - 0.05 = 0.05 per step; the
            // assertions fall back to these equation values when a parameter is NaN.
            town.AddItem(new AuxiliaryVariable("Growth") { EquationText = "0.1" });
            town.AddItem(new AuxiliaryVariable("Shrink") { EquationText = "0.05" });
            town.AddItem(new StockVariable("Population") { EquationText = "100" });
            town.AddItem(new FlowVariable("Births") { EquationText = "Population * (Growth - Shrink)", ToStock = "Population" });
            var saveList = new ModelSaveList();
            // Only Population is saved, so Values[0] of every record is the Population series.
            saveList.Items.Add(new ModelSaveListItem(saveList) { EntityName = "Town", FieldName = "Population", Enabled = true });
            // A fixed seed makes the random and LHS draws repeatable from run to run.
            var sensitivity = new ModelSensitivityConfig("Spread") { Settings = new global::GarveRo.SensitivitySettings { Seed = 7, MaxSamples = 4, SamplingType = samplingType } };
            var growth = SensitivityDistributionBase.GetDistribution(growthType);
            growth.Params = new[] { 0, 0.2, 0.1, 0, 0, 0 }; // min, max, and the factorial grid's step
            var shrink = SensitivityDistributionBase.GetDistribution(SensitivityDistributionType.Normal);
            shrink.Params = new[] { 0, 0.1, 0.05, 0.03, 0, 0 }; // min, max, mean, standard deviation
            sensitivity.Parameters.Items.Add(new SensitivityParameter { EntityType = "Town", Variable = "Growth", Distribution = growth });
            sensitivity.Parameters.Items.Add(new SensitivityParameter { EntityType = "Town", Variable = "Shrink", Distribution = shrink });
            // FinalTime 10 with steps of 1 saves times 0 through 10, which gives 11 values per
            // series.
            var runConfig = new ModelRunConfig { Name = "Base", FinalTime = 10, Timestep = 1, FinalSaveTime = 10, SaveTimeStep = 1, SaveList = saveList, Analysis = sensitivity, SensitivityFilePath = "Results" };
            model.RunConfigs.Add(runConfig);

            var app = new App();
            foreach (var format in new[] { "Binary (.vsrp)", "Tidy (.csv)" })
            {
                runConfig.SensitivityFileFormat = format;
                var report = ModelRuns.Run(model, app).SensitivityReport;
                // Iterations are numbered from 0 with no gaps; the stratified case expects 0 to
                // 15.
                Assert.Equal(Enumerable.Range(0, iterations), report.Records.Select(r => r.Iteration));
                // LHS and stratified draw Growth once in each of MaxSamples equal slots of [0, 0.2] and
                // Shrink once in each of MaxSamples bands of its sorted draws; factorial steps through
                // the grid, then leaves Growth unset while Shrink varies.
                if (samplingType == SensitivitySamplingType.Factorial)
                {
                    // The first three records take the grid values 0, 0.1 and 0.2, and the next
                    // four are NaN. double.Equals treats NaN as equal to NaN, so the NaN tail
                    // compares as equal.
                    Assert.Equal(new[] { 0, 0.1, 0.2 }.Concat(Enumerable.Repeat(double.NaN, 4)), report.Records.Select(r => r.Parameters[0]));
                }
                else if (samplingType != SensitivitySamplingType.Random)
                {
                    // Dividing Growth by the slot width 0.05 and truncating gives its slot; for
                    // example, 0.13 / 0.05 = 2.6 falls in slot 2. All four slots must be hit.
                    Assert.Equal(new[] { 0, 1, 2, 3 }, report.Records.Select(r => (int)(r.Parameters[0] / 0.05)).Distinct().OrderBy(i => i));
                    Assert.Equal(4, report.Records.Select(r => r.Parameters[1]).Distinct().Count());
                }
                foreach (var record in report.Records)
                {
                    // An unset parameter (NaN) keeps its equation's value.
                    double g = record.Parameters[0], s = record.Parameters[1];
                    Assert.True(double.IsNaN(g) || g >= 0 && g <= 0.2, $"Growth {g}");
                    Assert.True(double.IsNaN(s) || s >= 0 && s <= 0.1, $"Shrink {s}");
                    // Example: the factorial record with Growth 0.2 and Shrink unset gives 0.2 -
                    // 0.05 = 0.15, and Growth unset with Shrink 0.03 gives 0.1 - 0.03 = 0.07.
                    var rate = (double.IsNaN(g) ? 0.1 : g) - (double.IsNaN(s) ? 0.05 : s);
                    Assert.Equal(11, record.Values[0].Length);
                    // Births adds rate × Population each unit step, so Population at time t is 100
                    // × (1 + rate)^t, checked to 6 decimal places.
                    Assert.All(Enumerable.Range(0, 11), t => Assert.Equal(100 * Math.Pow(1 + rate, t), record.Values[0][t], 6));
                }

                if (format.StartsWith("Binary"))
                {
                    // The report gives the path of the file that was written; parameters, series
                    // and both seeds must survive the round trip.
                    var read = RuntimeTaskReportSensitivity.Load(report.BinaryFilePath);
                    Assert.Equal(report.Records.Select(r => r.Parameters), read.Records.Select(r => r.Parameters));
                    Assert.Equal(report.Records.Select(r => r.Values[0]), read.Records.Select(r => r.Values[0]));
                    Assert.Equal(report.Records.Select(r => (r.NoiseSeed, r.SensitivitySeed)), read.Records.Select(r => (r.NoiseSeed, r.SensitivitySeed)));
                }
                else
                {
                    // One file for the town: Run, Time, Entity ID, Growth, Shrink, Population.
                    var rows = File.ReadLines(Directory.GetFiles(Path.GetDirectoryName(report.BinaryFilePath), "Base_*.csv").Single()).Skip(1).Select(l => l.Split(',')).ToList();
                    // The single file named Base_*.csv sits beside the binary path. Its header row
                    // is skipped, and there is one row per iteration per saved time; the factorial
                    // case expects 7 × 11 = 77 rows.
                    Assert.Equal(iterations * 11, rows.Count);
                    // An empty cell stands for an unset parameter and is read as NaN, so it can
                    // match the NaN held in record.Parameters.
                    Func<string, double> number = text => text == "" ? double.NaN : double.Parse(text, CultureInfo.InvariantCulture);
                    foreach (var record in report.Records)
                    {
                        // Column 0 holds the run number, compared with the invariant-culture text
                        // of Iteration.
                        var mine = rows.Where(c => c[0] == record.Iteration.ToString(CultureInfo.InvariantCulture)).ToList();
                        // Growth and Shrink, in columns 3 and 4, repeat unchanged on every row of
                        // a run.
                        Assert.All(mine, c => Assert.Equal(record.Parameters, new[] { number(c[3]), number(c[4]) }));
                        // Column 5 holds Population, and the rows are expected in time order.
                        Assert.Equal(record.Values[0], mine.Select(c => number(c[5])));
                    }
                }
            }
            // The folder is removed recursively, but only when every assertion above has passed.
            Directory.Delete(app.StorageDirPath, true);
        }
    }
}
