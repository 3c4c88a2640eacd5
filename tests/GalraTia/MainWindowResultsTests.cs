/*
 * Tests that drive the main window over a small Town model and check which result and analysis
 * panes its commands open, and what those panes show. xUnit makes a new instance for each test, so
 * the constructor builds and saves a fresh model in a new folder every time. Each test then opens
 * a window on that folder and adds runs to the document through `Run`. `Panes` reads the window
 * keeper's private palette list, so a test can compare the panes opened after a given point.
 * `Dispose` clears the run manager's static `App` after each test.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using GalraTia;
using GalraTia.AppMain;
using GalraTia.DataVisualization;
using GalraTia.DataVisualization.CausalTracing;
using GalraTia.Optimization;
using GalraTia.Plotting;
using GalraTia.Sensitivity;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using RuntimeTaskOptimization = VE_RuntimeManager.RuntimeTaskOptimization;
using TabularFileReporter = VE_RuntimeManager.TabularFileReporter;
using ReportingStyle = VE_RuntimeManager.ReportingStyle;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// The results and analysis windows opened from the main window's results menu, model
    /// overview and panes, over runs added to its document as a run from the toolbar adds them.
    /// </summary>
    [Collection("Runs")]
    public class MainWindowResultsTests : System.IDisposable
    {
        /// <summary>
        /// A new model folder for each test instance. The constructor writes the model here and
        /// `Open` reads it back, so tests never share saved runs or reports.
        /// </summary>
        private readonly string _dir = AppDataFolder.NewModelDir("Town");

        /// <summary>
        /// A town whose population of 100 grows by a tenth a year over 4 years; at time 2 Hire
        /// makes as many people as there are Openings (Jobs - 1), logged.
        /// </summary>
        public MainWindowResultsTests()
        {
            var doc = ModelDocument.MakeEmptyModelAtDir("Town", _dir);
            var model = doc.ModelObj;
            model.AddSingularModelEntityType();
            var town = new EntityType("Town") { IsSingular = true };
            model.AddEntityType(town);
            town.AddItem(new StockVariable("Population") { EquationText = "100" });
            // Births adds a tenth of Population each step: 100, 110, 121, 133.1, 146.41 at times 0
            // to 4. The chart test checks exactly these values.
            town.AddItem(new FlowVariable("Births") { EquationText = "Population * 0.1", ToStock = "Population" });
            model.AddEntityType(new EntityType("Person"));
            // This looks up the entity type named Model, which the call on
            // `AddSingularModelEntityType` above must have added. Jobs, Openings, Hire and Hiring
            // all live there.
            var main = model.EntityTypeByName("Model");
            main.AddItem(new StockVariable("Jobs") { EquationText = "3" });
            main.AddItem(new AuxiliaryVariable("Openings") { EquationText = "Jobs - 1" });
            // Hire creates Person entities, as many as `Parent.Openings` gives. With Jobs 3,
            // Openings is 2, so the run has two people.
            var hire = new VAction("Hire", main.MyTag) { ActionType = ActionTypes.Create, EntityTypeToCreate = "Person", NumberToCreate = "Parent.Openings" };
            main.AddItem(hire);
            // `Parent.Openings` in the action above resolves through this reference to the main
            // type.
            hire.AddItem(new VReference("Parent", main));
            // The trigger fires Hire, by name, at the step where Time is 2.
            main.AddItem(new Trigger("Hiring") { ScheduleType = ActionScheduleTypes.Occurs, ConditionExpression = "Time = 2", ActionRefToInvoke = "Hire" });
            // Logging lets the action-log command find a log of the Hire action.
            model.ActionLoggingEnabled = true;
            // Clearing the list leaves "Base" as the only configuration. It becomes the scenario
            // name that the pane titles and loaded results are compared with.
            model.RunConfigs.Clear();
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 4, Timestep = 1, SaveTimeStep = 1 });
            // The window loads the model from disk, so it must be saved before `Open`.
            doc.Save();
        }

        /// <summary> The run manager keeps the last app given to a run for later runs: not this closed window. </summary>
        public void Dispose() => typeof(global::VE_RuntimeManager.RuntimeManager).GetProperty("App", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        private AppMainForm Open()
        {
            // The model folder is passed with a trailing directory separator.
            var form = new AppMainForm(_dir + Path.DirectorySeparatorChar) { Size = new System.Drawing.Size(1400, 900) };
            form.Show();
            // Pumping messages lets the shown window finish its startup work before a test calls
            // its commands.
            Application.DoEvents();
            return form;
        }

        /// <summary> Runs the model and adds the run to the window's document, as a run does. </summary>
        private static ScenarioResult Run(AppMainForm form)
        {
            // The run happens synchronously here; if it fails, the assertion message lists the
            // model errors.
            var isr = ModelRuns.Run(form.ModelDoc.ModelObj);
            Assert.True(isr.RanSuccessfully, string.Join("\n", isr.ModelErrors));
            form.ModelDoc.AddModelRunResults(isr, false, null);
            // The results menu is refreshed as a separate step after the run is added.
            form.DoUpdateResultsMenu();
            Application.DoEvents();
            return isr;
        }

        /// <summary> The window's palettes, in the order they were opened. </summary>
        private static List<Control> Panes(AppMainForm form)
        {
            // The keeper records palettes in the order they were opened, so the key list keeps
            // that order.
            var keeper = typeof(AppMainForm).GetField("_windowKeeper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            var palettes = (List<KeyValuePair<Control, DockPanel>>)keeper.GetType().GetField("_palettes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keeper);
            return palettes.Select(p => p.Key).ToList();
        }

        /// <summary>
        /// Only a non-public instance field declared on the object's own runtime type can be read
        /// this way. A private field of a base class is not returned, and then `GetValue` is called
        /// on null.
        /// </summary>
        private static object Private(object o, string field) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Takes the most recently opened pane of the type; `Last` throws when there is none.
        /// </summary>
        private static T Pane<T>(AppMainForm form) => Panes(form).OfType<T>().Last();

        [Fact]
        public void TheRunCommandsOpenTablesChartsAndCausalTracingOfARun()
        {
            using (var form = Open())
            {
                var isr = Run(form);
                var town = form.ModelDoc.ModelObj.EntityTypeByName("Town");
                var population = town.GetVariable("Population");

                // The count is taken before the commands, so only the panes these commands open
                // are compared below.
                var opened = Panes(form).Count;
                form.DoShowScenarioRoster();
                form.DoOverviewResults();
                // Viewing a run opens one grid per entity type, in the order Person, Town, Model
                // as listed below.
                form.DoViewModelRun(isr.UniqueID);
                form.DoPivotViewModelRun(isr.UniqueID);
                form.DoViewActionLogRun(isr.UniqueID);
                form.DoViewCausalTracingTableRun(isr.ScenarioName, null, true);

                form.DoDataTableCmd(isr.ScenarioName, population, false);
                form.DoLinePlotCmd(population, town.MyTag);
                // The plot command for Population charts one series.
                Assert.Single(Pane<VLineChartView>(form).ChartedSeries);
                // A second line chart opens here. `Pane` now returns this newer chart in the value
                // check below.
                form.DoPlotVariable(population, new List<object> { isr }, town, null);
                form.DoCausalTree(population, true);
                form.DoCausalTreeDiagram(population, 0);
                form.DoViewCausalTracingTableRun(isr.ScenarioName, population, false);
                // The grid panes are told apart by their titles, because one control type serves
                // both whole-run grids and single-variable grids.
                Assert.Equal(new[] { "ScenarioRosterControl", "ResultOverviewControl", "SingleDataGridScenarioViewControl Base - Person", "SingleDataGridScenarioViewControl Base - Town",
                    "SingleDataGridScenarioViewControl Base - Model", "PivotDataGrid_ScenarioViewControl", "ActionLogViewControl", "CausalTracingTableViewControl", "SingleDataGridScenarioViewControl Population - Base",
                    "VLineChartView", "VLineChartView", "CausalTracingTree", "CausalTracingDiagram", "CausalTracingTableViewControl" },
                    Panes(form).Skip(opened).Select(p => p is SingleDataGridScenarioViewControl ? p.GetType().Name + " " + p.Text : p.GetType().Name));
                // Values are rounded to six places so floating-point error from repeated
                // multiplication by 1.1 does not break the exact comparison.
                Assert.Equal(new[] { 100, 110, 121, 133.1, 146.41 }, Pane<VLineChartView>(form).ChartedSeries.Single().Points.Select(pt => System.Math.Round(pt.Values[0], 6)));
                // the entity picker is open from the start
                Assert.Contains(Panes(form), p => p is ScenarioEntityOverviewPane);
            }
        }

        [Fact]
        public void ARunIsExportedSavedUnloadedAndLoadedBackAndTwoRunsAreCompared()
        {
            using (var form = Open())
            {
                var isr = Run(form);
                var csv = Path.Combine(_dir, "export.csv");
                // The run is exported as horizontal CSV; the check only requires some line to
                // mention Population.
                TabularFileReporter.CreateReport(isr, csv, null, null, "csv", ReportingStyle.Horizontal, false);
                Assert.Contains(File.ReadAllLines(csv), l => l.Contains("Population"));

                // Saving returns the path it wrote. Unloading with false keeps that file on disk,
                // so it can be loaded again below.
                var path = form.DoSaveModelRunToDisk(isr.UniqueID);
                Assert.True(File.Exists(path));
                form.DoUnloadModelRun(isr.UniqueID, false);
                Assert.Empty(form.ModelDoc.ModelRunResults);
                // Loading reports success and hands back the result, which must be the very object
                // the document now holds.
                Assert.True(form.DoLoadScenarioResult(path, null, out var loaded));
                Assert.Equal("Base", ((ScenarioResult)loaded).ScenarioName);
                Assert.Same(loaded, form.ModelDoc.ModelRunResults.Single());

                // Changing the initial population from 100 to 120 makes the second run differ from
                // the loaded one in Town only.
                form.ModelDoc.ModelObj.EntityTypeByName("Town").GetVariable("Population").EquationText = "120";
                var second = Run(form);
                var opened = Panes(form).Count;
                form.DoModelRunDiff(((ScenarioResult)loaded).UniqueID, second.UniqueID);
                // only the town's values differ
                var diff = (DataTable)((DataGridView)Panes(form).Skip(opened).Single()).DataSource;
                Assert.Equal("Town", diff.TableName);
                Assert.Equal(new object[] { "100", "120" }, new[] { diff.Rows[0]["Population(1)"], diff.Rows[0]["Population(2)"] });

                // Unloading with true also deletes the saved file, while the second run stays
                // loaded.
                form.DoUnloadModelRun(((ScenarioResult)loaded).UniqueID, true);
                Assert.False(File.Exists(path));
                Assert.Same(second, form.ModelDoc.ModelRunResults.Single());
            }
        }

        [Fact]
        public void ASensitivityReportIsViewedSavedUnloadedAndAnOptimizationShowsItsProgress()
        {
            using (var form = Open())
            {
                var model = form.ModelDoc.ModelObj;
                var town = model.EntityTypeByName("Town");
                // Births is rewritten to read the new Growth variable, so the sensitivity run can
                // vary the growth rate.
                town.AddItem(new AuxiliaryVariable("Growth") { EquationText = "0.1" });
                town.GetVariable("Births").EquationText = "Population * Growth";
                var saveList = new ModelSaveList();
                // The save list limits saved output to Town's Population.
                saveList.Items.Add(new ModelSaveListItem(saveList) { EntityName = "Town", FieldName = "Population", Enabled = true });
                // A fixed seed makes the samples repeatable, and MaxSamples 3 yields the three
                // records checked below.
                var sensitivity = new ModelSensitivityConfig("Spread") { Settings = new SensitivitySettings { Seed = 7, MaxSamples = 3 } };
                var growth = SensitivityDistributionBase.GetDistribution(SensitivityDistributionType.Uniform);
                growth.Params = new[] { 0, 0.2, 0, 0, 0, 0.0 };
                sensitivity.Parameters.Items.Add(new SensitivityParameter { EntityType = "Town", Variable = "Growth", Distribution = growth });
                var reports = Path.Combine(_dir, "sensitivity");
                // The report is written in binary form into its own folder; the `Single` below
                // needs exactly one .vsrp file there.
                model.RunConfigs[0] = new ModelRunConfig { Name = "Base", FinalTime = 4, Timestep = 1, SaveTimeStep = 1, SaveList = saveList, Analysis = sensitivity, SensitivityFilePath = reports, SensitivityFileFormat = "Binary (.vsrp)" };
                // Passing the window lets the run show its panes in it. The run manager then keeps
                // this window, which is why `Dispose` clears it.
                ModelRuns.Run(model, form);
                // Load Report reads the file the run wrote
                form.ModelDoc.AddReport(RuntimeTaskReportSensitivity.Load(Directory.GetFiles(reports, "*.vsrp").Single()), false, null);
                var report = (RuntimeTaskReportSensitivity)form.ModelDoc.Reports.Single();
                Assert.Equal(3, report.Records.Count);

                form.DoViewReport(report.UniqueID);
                // The report control's private `_report` field must hold the very report object
                // that was viewed.
                Assert.Same(report, Private(Pane<SensitivityReportControl>(form), "_report"));
                form.DoSaveReportToDisk(report.UniqueID);
                Assert.True(File.Exists(report.Filepath));
                // Unloading with false keeps the saved file, so reloading it must give the same
                // record values.
                form.DoUnloadReport(report.UniqueID, false);
                Assert.Empty(form.ModelDoc.Reports);
                Assert.Equal(report.Records.Select(r => r.Values), RuntimeTaskReportSensitivity.Load(report.Filepath).Records.Select(r => r.Values));

                var optimization = new ModelOptimizationConfig("Best");
                // Growth is searched between 0 and 1, with an absolute tolerance of 0.01.
                optimization.Parameters.Items.Add(new OptimizationParameter { EntityType = "Town", Variable = "Growth", Min = 0, Max = 1, ToleranceType = ToleranceType.Absolute, Tolerance = 1e-2 });
                town.AddItem(new AuxiliaryVariable("Target") { EquationText = "200" });
                // The payoff compares Population at the final time with Target, which is 200.
                optimization.Payoff.Items.Add(new PayoffItem { EntityType = "Town", Variable = "Population", CompareVariable = "Target", Distribution = PayoffDistribution.Normal, Timing = PayoffTiming.FinalTime });
                model.Optimizations.Add(optimization);
                model.RunConfigs[0] = new ModelRunConfig { Name = "Search", FinalTime = 4, Timestep = 1, SaveTimeStep = 1, Analysis = optimization };
                ModelRuns.Run(model, form);
                // The progress control's private `_task` holds the optimization task. Its report
                // must have records once the run ends.
                Assert.NotEmpty(((RuntimeTaskOptimization)Private(Pane<OptimizationProgressControl>(form), "_task")).Report.Records);
            }
        }

        [Fact]
        public void A3DViewerAndAMapViewerAreMadeAndShowTheCurrentRun()
        {
            // the map viewer is offered where the setting enables it
            GalraTiaSettings.Settings.VisualizationSettings.EnableGeoCities = true;
            using (var form = Open())
            {
                GalraTiaSettings.Settings.VisualizationSettings.EnableGeoCities = false;
                Run(form);
                // For each adapter factory, a viewer is made and then shown. `Single` requires
                // each factory to hold exactly one viewer by then.
                foreach (var factory in form.ModelDoc.VisualizationsManager.AdapterFactories)
                {
                    form.DoNewVisualizationViewer(factory);
                    form.DoViewVisualizationsByViewer(factory.Viewers.Single());
                }
                // The last two panes must be the 3D viewer and then the map viewer, following the
                // order of the factories.
                Assert.Equal(new[] { "EntityViewer3DPanel", "GeoCitiesViewerPanel" }, Panes(form).Skip(Panes(form).Count - 2).Select(p => p.GetType().Name));
            }
        }
    }
}
