/*
 * Tests the optimization windows on a Town model where Growth is searched in [0, 1] so that
 * Population at the final time is compared with Target. Runs serves as the runtime's
 * IRuntimeAccessibleApp: it keeps the RuntimeTaskOptimization and, with two semaphores, stops
 * chosen trials so the test can press Pause, Resume and Stop at known points. Progress controls
 * are built from the kept task and shown on a real Form. Until pumps the message loop while it
 * polls, so the controls can update as the test waits. The CSV export, the data source built from
 * an iteration, and the setup grid are checked as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using GalraTia;
using GalraTia.Optimization;
using GalraTia.Undoable;
using GarveRo;
using SynoLio;
using SynoLio.Model;
using SynoLio.Results;
using VE_RuntimeManager;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class OptimizationWindowsTests : IDisposable
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Town", AppDataFolder.NewModelDir("Town"));
        private readonly UndoManager _undo = new UndoManager();
        /// <summary>
        /// The same object is added to the model and to the Search run's analysis, so the setup
        /// test's edits show up on it.
        /// </summary>
        private readonly ModelOptimizationConfig _optimization = new ModelOptimizationConfig("Best");
        private readonly Runs _runs = new Runs();
        /// <summary>
        /// Hosts the controls so they are shown; disposed after each test.
        /// </summary>
        private readonly Form _form = new Form();

        /// <summary>
        /// Keeps the optimization task; a trial whose number is in HoldAt waits for Go.
        /// </summary>
        private class Runs : IRuntimeAccessibleApp
        {
            /// <summary>
            /// Set when an optimization task is reported; other task kinds leave it unchanged.
            /// </summary>
            public RuntimeTaskOptimization Task;
            /// <summary>
            /// Iteration numbers at which IterationStarted blocks.
            /// </summary>
            public readonly List<int> HoldAt = new List<int>();
            /// <summary>
            /// Both start at zero: the search releases Held when it reaches a held trial, and the
            /// test releases Go once per held trial to let it continue.
            /// </summary>
            public readonly SemaphoreSlim Held = new SemaphoreSlim(0), Go = new SemaphoreSlim(0);
            public void RuntimeTaskCreated(object task) => Task = task as RuntimeTaskOptimization ?? Task;
            public void RuntimeTaskFinished(object task, object result) { }
            public void IterationStarted()
            {
                // Task must already be set; trials not listed pass straight on.
                if (!HoldAt.Contains(Task.IterationNumber)) return;
                Held.Release();
                // Blocks the search's own thread, which in the pause test is a background task,
                // not the test thread.
                Go.Wait();
            }
            public string GetModelStorageDirPath() => Path.GetTempPath();
            /// <summary>
            /// Always true, so every run writes its results over earlier ones.
            /// </summary>
            public bool ShouldOverWriteResults() => true;
        }

        /// <summary>
        /// A town whose growth rate is sought so that its population reaches its target.
        /// </summary>
        public OptimizationWindowsTests()
        {
            var town = new EntityType("Town") { IsSingular = true };
            _doc.ModelObj.AddEntityType(town);
            // Growth starts at 0; the search sets it within the parameter's range.
            town.AddItem(new AuxiliaryVariable("Growth") { EquationText = "0" });
            town.AddItem(new StockVariable("Population") { EquationText = "100" });
            town.AddItem(new FlowVariable("Births") { EquationText = "Population * Growth", ToStock = "Population" });
            town.AddItem(new AuxiliaryVariable("Target") { EquationText = "200" });
            // Growth is searched between 0 and 1 with an absolute tolerance of 1e-3.
            _optimization.Parameters.Items.Add(new OptimizationParameter { EntityType = "Town", Variable = "Growth", Min = 0, Max = 1, ToleranceType = ToleranceType.Absolute, Tolerance = 1e-3 });
            // The payoff compares Population with Target at the final time using a normal
            // distribution.
            _optimization.Payoff.Items.Add(new PayoffItem { EntityType = "Town", Variable = "Population", CompareVariable = "Target", Distribution = PayoffDistribution.Normal, Timing = PayoffTiming.FinalTime });
            _doc.ModelObj.Optimizations.Add(_optimization);
            _doc.ModelObj.RunConfigs.Clear();
            // Search becomes the only run configuration, and its Analysis is the optimization, so
            // ModelRuns.Run starts an optimization task; its name appears later in the data
            // source's name.
            _doc.ModelObj.RunConfigs.Add(new ModelRunConfig { Name = "Search", FinalTime = 10, Timestep = 1, SaveTimeStep = 1, Analysis = _optimization });
        }

        public void Dispose() => _form.Dispose();

        private static IEnumerable<Control> AllControls(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(AllControls(k)));

        /// <summary>
        /// Fails with the given message after 1000 checks, each about 10 ms apart.
        /// </summary>
        private static void Until(Func<bool> done, string what)
        {
            for (var waited = 0; !done(); waited++)
            {
                Assert.True(waited < 1000, what);
                // DoEvents lets the form handle its messages while the test thread waits.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private OptimizationProgressControl ShowProgress(bool showAll = false)
        {
            // Built from _runs.Task, so a run must have created the task first; ShowAllrecords
            // picks every record instead of only the improvements.
            var control = new OptimizationProgressControl((IAppCommandTarget)new UndoingApp(_undo).GetTransparentProxy(), _doc, _runs.Task) { ShowAllrecords = showAll };
            _form.Controls.Add(control);
            _form.Show();
            return control;
        }

        private static DataGridView Grid(OptimizationProgressControl control) => AllControls(control).OfType<DataGridView>().Single();

        /// <summary>
        /// Single throws unless exactly one button has that text.
        /// </summary>
        private static void Click(Control control, string text) => AllControls(control).OfType<Button>().Single(b => b.Text == text).PerformClick();

        /// <summary>
        /// The shown rows as iteration, payoff, Growth, payoff element and seed.
        /// </summary>
        private static List<double[]> Rows(OptimizationProgressControl control) =>
            Grid(control).Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToDouble(c.Value)).ToArray()).ToList();

        /// <summary>
        /// Iteration, payoff, each field value in order, then the seed: the same order Rows reads
        /// from the grid.
        /// </summary>
        private static double[] Expected(RuntimeTaskReportOptimization.Record r) =>
            new[] { r.Iteration, r.Payoff }.Concat(r.FieldValues.Cast<double>()).Concat(new double[] { r.Seed }).ToArray();

        [Fact]
        public void TheProgressWindowShowsTheImprovingIterationsOrAllOfThem()
        {
            // Run synchronously, so the report is complete before the control shows it.
            Assert.True(ModelRuns.Run(_doc.ModelObj, _runs).RanSuccessfully);
            var report = _runs.Task.Report;
            var control = ShowProgress();
            var chart = AllControls(control).OfType<ChartControl>().Single();

            // The row count and the completed title together show the control has caught up with
            // the finished report.
            Until(() => Grid(control).Rows.Count == report.ImprRecords.Count && control.Text.Contains("completed"), "the improvements are shown");
            Assert.Equal(report.ImprRecords.Select(Expected), Rows(control));
            // Each chart point's argument is the iteration as a double and its first value is the
            // payoff.
            Assert.Equal(report.ImprRecords.Select(r => (r.Iteration, r.Payoff)), chart.Series[0].Points.Select(p => ((int)(double)p.Argument, p.Values[0])));
            // Column 2 is the first field column, after iteration and payoff.
            Assert.Equal("Town.Growth (parameter, starting time 0)", Grid(control).Columns[2].HeaderText);

            // A second control on the same form, this time listing every record.
            var all = ShowProgress(showAll: true);

            Until(() => Grid(all).Rows.Count == report.Records.Count, "every iteration is shown");
            Assert.Equal(report.Records.Select(Expected), Rows(all));
            Assert.Equal(report.Records.Count, AllControls(all).OfType<ChartControl>().Single().Series[0].Points.Count);
        }

        [Fact]
        public void PauseResumeAndStopReachTheRunningSearch()
        {
            _runs.HoldAt.AddRange(new[] { 2, 5 });
            // Run in the background so this thread can drive the control while the search is
            // blocked in IterationStarted.
            var run = System.Threading.Tasks.Task.Run(() => ModelRuns.Run(_doc.ModelObj, _runs));
            // Held.Wait(0) takes the release once trial 2 starts; the control is built only then,
            // when the task exists.
            Until(() => _runs.Held.Wait(0), "trial 2 starts");
            var control = ShowProgress();

            Click(control, "Pause");
            // Pause is pressed while trial 2 is held, and then trial 2 is let go.
            _runs.Go.Release();
            Until(() => _runs.Task.Report.Records.Count == 3, "trial 2 ends");
            Thread.Sleep(300);
            // Three records after trial 2 means trials are numbered from 0; the count is unchanged
            // after 300 ms, so no new trial started while paused.
            Assert.Equal(3, _runs.Task.Report.Records.Count);

            Click(control, "Resume");
            Until(() => _runs.Held.Wait(0), "the search goes on to trial 5");
            Click(control, "Stop");
            // Stop is pressed while trial 5 is held, and then that trial is let go.
            _runs.Go.Release();

            Until(() => run.IsCompleted, "the search stops");
            Assert.IsType<RuntimeAbortException>(run.Exception.InnerException);
            // Five records, trials 0 to 4: the trial let go after Stop adds none, and the search
            // ends with RuntimeAbortException.
            Assert.Equal(5, _runs.Task.Report.Records.Count);
        }

        [Fact]
        public void ADataSourceMadeFromAnIterationHoldsItsParameterValuesUndoably()
        {
            ModelRuns.Run(_doc.ModelObj, _runs);
            var control = ShowProgress();
            // Waits for more than one improvement row.
            Until(() => Grid(control).Rows.Count == _runs.Task.Report.ImprRecords.Count && Grid(control).Rows.Count > 1, "the improvements are shown");
            var chosen = _runs.Task.Report.ImprRecords.Last();
            // The hit is on the last grid row, which matches the last improvement taken as chosen.
            var args = new PopupMenuShowingEventArgs(GridMenuType.Row, new GridHitInfo(Grid(control).Rows.Count - 1, null, true));
            // The private handler is invoked by reflection to fill args.Menu for that row.
            typeof(OptimizationProgressControl).GetMethod("gridView1_PopupMenuShowing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { null, args });

            args.Menu.Items.Single(i => i.Caption == "Create Data Source").PerformClick();

            var file = (BuiltinDataSetFile)_doc.ModelObj.GlobalDataSet.Files.Single();
            // Named from the run configuration and the chosen iteration, with a _1 suffix.
            Assert.Equal($"Search (opt iteration {chosen.Iteration})_1", file.Name);
            var town = file.Data["Town"].Cast<BuiltinEntityData>().Single();
            // The file holds one Town entity whose Growth is the chosen iteration's first field
            // value.
            Assert.Equal(("Town", chosen.FieldValues.Cast<double>().First()), ((string)town["EntityName"], (double)town["Growth"]));
            _undo.Undo();
            // Undo removes the file, so creating it was one undoable step.
            Assert.Empty(_doc.ModelObj.GlobalDataSet.Files);
        }

        [Fact]
        public void TheCsvExportHasThePayoffAndEveryFieldOfEachIteration()
        {
            ModelRuns.Run(_doc.ModelObj, _runs);
            var report = _runs.Task.Report;
            var path = Path.GetTempFileName();

            OptimizationProgressControl.ExportCsvUsingParallelBuilders(path, report);

            var lines = File.ReadAllLines(path);
            // Run, IsImprovement, Seed and Payoff, then one column per field; every line ends with
            // a comma.
            Assert.Equal("Run,IsImprovement,Seed,Payoff,Town.Growth,Town.Population,", lines[0]);
            var last = report.Records.Last();
            // The file's last line is the last record, with its fields joined in order.
            Assert.Equal($"{last.Iteration},{last.IsImprovement},{last.Seed},{last.Payoff},{string.Join(",", last.FieldValues.Cast<double>())},", lines.Last());
            // One line per record plus the header.
            Assert.Equal(report.Records.Count + 1, lines.Length);

            // A report holding only FieldInfos and no records gives a file with just the header.
            OptimizationProgressControl.ExportCsvUsingParallelBuilders(path, new RuntimeTaskReportOptimization { FieldInfos = report.FieldInfos });
            Assert.Single(File.ReadAllLines(path));
        }

        [Fact]
        public void TheSetupWindowEditsAnOptimizationsParametersAndAddsOptimizations()
        {
            var setup = new ModelOptimizationsContol(_doc);
            _form.Controls.Add(setup);
            _form.Show();
            var grid = AllControls(setup).OfType<DataGridView>().Single(g => g.Name == "parametersGrid");

            grid.CurrentCell = grid.Rows[0].Cells["Max"];
            grid.BeginEdit(true);
            grid.EditingControl.Text = "0.5";
            // EndEdit commits the typed 0.5 as the first parameter's Max.
            grid.EndEdit();
            // Add sits on the grid's parent and appends a parameter row to the selected
            // optimization.
            Click(grid.Parent, "Add");
            // New appends an optimization with a default name and no parameters.
            Click(setup, "New");

            Assert.Equal(0.5, _optimization.Parameters.Items[0].Max);
            Assert.Equal(2, _optimization.Parameters.Items.Count);
            Assert.Equal(new[] { "Best", "Optimization 1" }, _doc.ModelObj.Optimizations.Select(o => o.Name));
            Assert.Empty(((ModelOptimizationConfig)_doc.ModelObj.Optimizations[1]).Parameters.Items);
        }
    }
}
