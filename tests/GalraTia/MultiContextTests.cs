/*
 * Tests MultiContextSessionManager, which loads and runs saved models in numbered sessions and
 * returns results by session ID. SaveTown writes a one-entity town model to disk. LoadAndRun opens
 * a session, loads the file, waits, runs and waits again. Each wait polls with Until, which also
 * gives up once the session reports a failure. Results are checked against compound growth worked
 * out in Population with a tolerant comparer, and also against the session's stored results and
 * exported files.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GalraTia;
using GalraTia.MultiContext;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class MultiContextTests
    {
        /// <summary>
        /// One manager holds every session this test opens; the second session's unchanged results
        /// show sessions don't share values.
        /// </summary>
        private readonly MultiContextSessionManager _manager = new MultiContextSessionManager();

        /// <summary>
        /// A saved model of a town whose population starts at population and grows by Growth
        /// (0.1) a step, from time 0 to 3; with sensitivity, its run draws Growth three times.
        /// </summary>
        private static string SaveTown(string name, double population, bool sensitivity = false)
        {
            // Each model is saved in its own new folder named after it.
            var doc = ModelDocument.MakeEmptyModelAtDir(name, AppDataFolder.NewModelDir(name));
            // Singular, so there is exactly one Town entity, read as Entities[0].
            var town = new EntityType("Town") { IsSingular = true };
            doc.ModelObj.AddEntityType(town);
            town.AddItem(new AuxiliaryVariable("Growth") { EquationText = "0.1" });
            // Invariant culture writes the number with a decimal point whatever the thread's
            // culture.
            town.AddItem(new StockVariable("Population") { EquationText = population.ToString(CultureInfo.InvariantCulture) });
            // Births feeds Population, so each step multiplies it by 1 + Growth: 100 becomes 110,
            // 121, 133.1.
            town.AddItem(new FlowVariable("Births") { EquationText = "Population * Growth", ToStock = "Population" });
            // Steps of 1 from time 0 to 3, all saved, give four slices per run.
            var run = new ModelRunConfig { Name = "Base", FinalTime = 3, Timestep = 1, FinalSaveTime = 3, SaveTimeStep = 1, SensitivityFilePath = "Results" };
            if (sensitivity)
            {
                // MaxSamples 3 gives three sampled runs, and the fixed Seed repeats the same draws
                // on every run.
                var config = new ModelSensitivityConfig("Spread") { Settings = new SensitivitySettings { Seed = 7, MaxSamples = 3 } };
                var growth = SensitivityDistributionBase.GetDistribution(SensitivityDistributionType.Uniform);
                growth.Params = new[] { 0, 0.2, 0, 0, 0, 0 };
                config.Parameters.Items.Add(new SensitivityParameter { EntityType = "Town", Variable = "Growth", Distribution = growth });
                doc.ModelObj.Sensitivities.Add(config);
                run.Analysis = config;
            }
            // Base becomes the model's only run configuration, so it is the one the session runs.
            doc.ModelObj.RunConfigs.Clear();
            doc.ModelObj.RunConfigs.Add(run);
            doc.Save();
            // The saved model file's path is what the manager loads.
            return doc.ModelFile;
        }

        private int LoadAndRun(string modelFile)
        {
            // The new session's ID is the handle used in every later call.
            var id = _manager.GetNewSession().ID;
            _manager.LoadModel(id, modelFile);
            // Run starts only after the load is complete.
            Until(id, () => _manager.IsModelLoaded(id));
            Run(id);
            return id;
        }

        private void Run(int id)
        {
            _manager.RunModel(id);
            Until(id, () => _manager.IsModelExecutionComplete(id));
        }

        /// <summary>
        /// Polls as a caller of the handles does, until done or the session failed.
        /// </summary>
        private void Until(int id, Func<bool> done)
        {
            var session = _manager.GetSession(id);
            // Stops early on a Failed load or run status instead of waiting out the 60000 ms
            // limit.
            SpinWait.SpinUntil(() => done() || session.LoadModelStatus == MultiContextStatus.Failed || session.RunModelStatus == MultiContextStatus.Failed, 60000);
            // done() is checked again because SpinUntil also ends on failure or timeout; the
            // manager's last error becomes the failure message.
            Assert.True(done(), _manager.GetLastError(id));
        }

        /// <summary>
        /// The population over the run's slices, time 0 to the final time 3.
        /// </summary>
        private static double[] Population(double population, double growth) => Enumerable.Range(0, 4).Select(t => population * Math.Pow(1 + growth, t)).ToArray();

        [Fact]
        public void TwoModelsRunByHandleGiveTheirValuesAsArraysAndAParameterChangesThem()
        {
            // Town and Village run in separate sessions with starting populations 100 and 10.
            var town = LoadAndRun(SaveTown("Town", 100));
            var village = LoadAndRun(SaveTown("Village", 10));

            var session = _manager.GetSession(town);
            var values = _manager.GetResultsOneVariable(town, "Town", "Town", "Population");
            Assert.Equal(Population(100, 0.1), values, new Close());
            // Exact equality: the array from the handle holds the same values as the session's
            // stored results.
            Assert.Equal(session.MyScenarioResult.ModelData.GetEntityTypeData("Town").Entities[0].GetVariableValues("Population"), values);
            // ActiveEnd is the last saved slice (S11), so the values of all entities hold every slice too.
            Assert.Equal(values, session.GetResultsForVariableAllEntities("Town", "Population").Single());
            Assert.Equal(Population(10, 0.1), _manager.GetResultsOneVariable(village, "Town", "Town", "Population"), new Close());

            // Growth is changed only in the town session, so after its rerun Village still gives
            // 10, 11, 12.1, 13.31.
            _manager.SetVariableValue(town, "Town", "Town", "Growth", 0.2);
            Run(town);
            Assert.Equal(Population(100, 0.2), _manager.GetResultsOneVariable(town, "Town", "Town", "Population"), new Close());
            Assert.Equal(Population(10, 0.1), _manager.GetResultsOneVariable(village, "Town", "Town", "Population"), new Close());
        }

        [Fact]
        public void ResultsAreSavedAndExportedAndASensitivityReportOnlyAsCsv()
        {
            var town = LoadAndRun(SaveTown("Town", 100, sensitivity: true));
            var session = _manager.GetSession(town);
            var dir = AppDataFolder.NewModelDir("Exports");

            // Each async call is waited on, so its file exists before it is read.
            session.SaveResultsAsync(Path.Combine(dir, "town.vres")).Wait();
            session.ExportResultsAsync(Path.Combine(dir, "town.csv"), "csv").Wait();
            session.ExportSensitivityReportAsync(Path.Combine(dir, "spread.csv"), "csv").Wait();

            // Reloading the binary results file gives back the same values as the session holds.
            Assert.Equal(session.MyScenarioResult.ModelData.GetEntityTypeData("Town").Entities[0].ResultValues,
                ScenarioResultSerializer.LoadFromFileBinary(Path.Combine(dir, "town.vres")).ModelData.GetEntityTypeData("Town").Entities[0].ResultValues);
            // The Population row's first value is the starting 100 at time 0.
            Assert.Contains(File.ReadAllLines(Path.Combine(dir, "town.csv")), line => line.StartsWith("Population,100,"));
            // Three sampled runs times four saved times plus one header row make 13 lines.
            var spread = File.ReadAllLines(Path.Combine(dir, "spread.csv"));
            Assert.StartsWith("Run,Time,", spread[0]);
            Assert.Equal(1 + 3 * 4, spread.Length); // a row per run and saved time
            Assert.Equal(MultiContextStatus.OK, session.ExportStatus);

            // S12: a tidy export writes the tidy CSV.
            session.ExportSensitivityReportAsync(Path.Combine(dir, "tidy.csv"), "tidy").Wait();
            // ExportStatus is read again because the second export sets it anew.
            Assert.Equal(MultiContextStatus.OK, session.ExportStatus);
            Assert.True(File.ReadAllLines(Path.Combine(dir, "tidy.csv")).Length > 1);
        }

        private class Close : System.Collections.Generic.IEqualityComparer<double>
        {
            /// <summary>
            /// The tolerance absorbs rounding between the model's stepwise sums and Math.Pow.
            /// </summary>
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9;
            /// <summary>
            /// A constant hash keeps values that are close but unequal from being told apart by
            /// their hash.
            /// </summary>
            public int GetHashCode(double d) => 0;
        }
    }
}
