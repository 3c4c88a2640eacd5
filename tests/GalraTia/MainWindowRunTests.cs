/*
 * Tests that drive the main window the way its toolbar, menus and panes do. They mostly invoke
 * private event handlers and read private fields by reflection. `OpenSavers` builds and saves a
 * Savers model, where Ann's Savings of 100 come from a built-in table, and opens a window on it.
 * Toolbar runs finish asynchronously, so `WaitFor` pumps messages until a condition holds, usually
 * until the stop button turns off again. Tests that run the model clear the run manager's static
 * `App` in `finally`, because that property keeps the last window given to a run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using GalraTia;
using GalraTia.AppMain;
using GalraTia.AppMain.WinFinders;
using GalraTia.DataVisualization;
using GalraTia.Diagrams;
using GalraTia.ModelOverview;
using GalraTia.DataMapping;
using GalraTia.RunConfig;
using ClosedXML.Excel;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// Runs and data sources driven from the main window as its menu items and panes drive them.
    /// </summary>
    [Collection("Model documents")]
    public class MainWindowRunTests
    {
        /// <summary>
        /// Reads a private instance field of the window by name and casts it to T; a wrong name or
        /// type throws.
        /// </summary>
        private static T Field<T>(AppMainForm form, string name) =>
            (T)typeof(AppMainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// Calls a private event handler with a null sender and null arguments. Only handlers that
        /// use neither can be driven this way.
        /// </summary>
        private static void Handler(AppMainForm form, string name) =>
            typeof(AppMainForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });

        /// <summary>
        /// Walks the control tree depth-first, giving each control before its descendants; the
        /// starting control itself is not included.
        /// </summary>
        private static IEnumerable<Control> All(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// Pumps messages until the condition holds or 60 seconds pass. A timeout returns silently,
        /// so the assertions that follow report the failure.
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed < TimeSpan.FromSeconds(60))
                Application.DoEvents();
        }

        /// <summary>
        /// People whose Savings earn a tenth a year, Ann with 100 in the built-in table.
        /// </summary>
        private static AppMainForm OpenSavers()
        {
            var dir = AppDataFolder.NewModelDir("Savers");
            var doc = ModelDocument.MakeEmptyModelAtDir("Savers", dir);
            var person = new EntityType("Person");
            doc.ModelObj.AddEntityType(person);
            // Person gets the main diagram, which the slider test opens with `DoOpenDiagram`.
            person.AddItem(new Diagram(Diagram.BI_MAIN_NAME));
            // Id is the key attribute, so the row for Ann below is keyed by the value "Ann".
            person.AddItem(new VAttribute("Id", isKey: true));
            person.AddItem(new StockVariable("Savings") { EquationText = "0" });
            // Rate is a constant 0.1; the slider test overrides it for Ann with 0.2.
            person.AddItem(new AuxiliaryVariable("Rate") { EquationText = "0.1", IsConstant = true });
            person.AddItem(new FlowVariable("Interest") { EquationText = "Savings * Rate", ToStock = "Savings" });
            // The built-in file must be active and in the global data set, and the global set must
            // be the active one. Only then does a run take Ann's Savings of 100 from this table.
            var file = BuiltinDataSetFile.makeNew(doc.ModelObj);
            file.IsActive = true;
            var row = file.Data["Person"].AddInputData("Ann");
            row["Id"] = "Ann";
            row[file.Data["Person"].GetColumnForItem("Savings")] = 100.0;
            row.Enabled = true;
            doc.ModelObj.GlobalDataSet.Files.Add(file);
            doc.ModelObj.ActiveDataSet = doc.ModelObj.GlobalDataSet;
            doc.ModelObj.RunConfigs.Clear();
            // Saving every step from 0 to 4 gives five values, so index 4 is time 4. Savings there
            // are 100 × 1.1^4 = 146.41.
            doc.ModelObj.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 4, Timestep = 1, FinalSaveTime = 4, SaveTimeStep = 1 });
            doc.Save();
            var form = new AppMainForm(dir + Path.DirectorySeparatorChar) { Size = new System.Drawing.Size(1400, 900) };
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void ARunConfiguredAndStartedFromTheToolbarIsNamedOverwrittenAndListedInTheResultsMenu()
        {
            // With GUI progress on, the test can check that no progress bar form stays open once
            // the runs end. The setting is turned off again in `finally`.
            RuntimeSettings.Settings.SimulationSettings.ShowGuiProgress = true;
            try
            {
                using (var form = OpenSavers())
                {
                    // The configuration control may sit in any open form, so every form's control
                    // tree is searched for exactly one.
                    Handler(form, "ConfigureRunMenuItem_ItemClick");
                    Assert.Single(Application.OpenForms.Cast<Form>().SelectMany(All).OfType<ModelMultiRunConfigurationContol>());

                    // The run name "Rich" is joined with the configuration name, which gives
                    // scenarios named "Rich Base".
                    Field<BarEditItem>(form, "runNameTextBox").EditValue = "Rich";
                    ScenarioResult first = null;
                    // Three runs: the two without overwrite each add a result, and the one with
                    // overwrite replaces an existing result. `first` is null on the first pass and
                    // then captures the first result, which must be gone at the end.
                    foreach (var overwrite in new[] { false, false, true })
                    {
                        first = first ?? form.ModelDoc.ModelRunResults.FirstOrDefault();
                        Field<BarCheckItem>(form, "overwriteCheckBox").Checked = overwrite;
                        int runs = form.ModelDoc.ModelRunResults.Count();
                        Handler(form, "RunModelToolButton_ItemClick");
                        // The stop button turns off when a run ends, so waiting for that marks the
                        // run as finished.
                        WaitFor(() => !Field<BarItem>(form, "abortModelToolButton").Enabled);
                        Assert.Equal(overwrite ? runs : runs + 1, form.ModelDoc.ModelRunResults.Count());
                    }

                    var results = form.ModelDoc.ModelRunResults.ToList();
                    // Without the run roster a name is not numbered; overwriting replaces the first of that name.
                    Assert.Equal(new[] { "Rich Base", "Rich Base" }, results.Select(r => r.ScenarioName));
                    Assert.DoesNotContain(first, results);
                    var savings = results[1].ModelData.GetEntityTypeData("Person");
                    // Index 4 is time 4: 100 grown by a tenth four times is 146.41, compared to
                    // six places.
                    Assert.Equal(146.41, savings.Entities.Single().VariableValues(savings.GetVariableIndex("Savings").Value)[4], 6);
                    var menu = Field<BarSubItem>(form, "mnuViewModelRunResults");
                    Assert.Equal(new[] { "Rich Base", "Rich Base" }, menu.ItemLinks.Select(l => l.Item.Caption));
                    Assert.Empty(Application.OpenForms.OfType<ModelRunProgressBar>());
                }
            }
            finally
            {
                RuntimeSettings.Settings.SimulationSettings.ShowGuiProgress = false;
                // The run manager keeps the app of its last run for later runs given none; this window is gone.
                typeof(RuntimeManager).GetProperty("App", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        [Fact]
        public void RunsFromTheToolbarReachThePickerOverviewAndStatusBarAndAnUnloadedRunLeavesTheResultsMenu()
        {
            try
            {
                using (var form = OpenSavers())
                {
                    // With overwrite off, each run adds a result. Each wait therefore needs both
                    // the expected count and the stop button off.
                    Field<BarCheckItem>(form, "overwriteCheckBox").Checked = false;
                    foreach (var runs in new[] { 1, 2 })
                    {
                        Handler(form, "RunModelToolButton_ItemClick");
                        WaitFor(() => form.ModelDoc.ModelRunResults.Count() == runs && !Field<BarItem>(form, "abortModelToolButton").Enabled);
                    }
                    // The entity picker's private tree must list Ann from the built-in data.
                    var picker = typeof(AppMainForm).GetMethod("GetScenarioEntityOverviewPane", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                    var tree = (DevExpress.XtraTreeList.TreeList)typeof(EntitySelectorPaneBase).GetField("mTreeList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(picker);
                    Assert.Contains("Ann", tree.GetNodeList().Select(n => n.GetDisplayText(0)));
                    // The status bar caption may update after the run ends, so it is waited for
                    // before the check.
                    WaitFor(() => Field<BarItem>(form, "resultsStatusBarItem").Caption == "Results: 2");
                    Assert.Equal("Results: 2", Field<BarItem>(form, "resultsStatusBarItem").Caption);

                    form.DoOverviewResults();
                    var overview = Field<AppWinKeeper>(form, "_windowKeeper").GetWindowPanes(new WinFinderByTypes(false, true, typeof(ResultOverviewControl))).Single();
                    // The results overview grid has one row per loaded run, two here.
                    Assert.Equal(2, All(overview).OfType<DevExpress.XtraGrid.GridControl>().Single().Rows.Count);

                    var menu = Field<BarSubItem>(form, "mnuViewModelRunResults");
                    // With two runs, each run's commands sit in a submenu of their own.
                    Assert.Equal(2, menu.ItemLinks.Count(l => l.Item is BarSubItem));
                    form.DoUnloadModelRun(form.ModelDoc.ModelRunResults.First().UniqueID, false);
                    // one run's commands stand in the menu itself
                    Assert.DoesNotContain(menu.ItemLinks, l => l.Item is BarSubItem);
                }
            }
            finally
            {
                typeof(RuntimeManager).GetProperty("App", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        [Fact]
        public void AMultiSliderPositionSavedWithTheModelIsItsValueWhenTheModelIsOpenedAgain()
        {
            string dir;
            try
            {
                using (var form = OpenSavers())
                {
                    dir = form.ModelDoc.StorageDirPath;
                    var person = form.ModelDoc.ModelObj.EntityTypeByName("Person");
                    form.DoOpenDiagram(person.MyTag);
                    // The window keeper's active view is the diagram just opened.
                    var diagram = (DiagramForm)typeof(AppWinKeeper).GetProperty("ActiveView").GetValue(Field<AppWinKeeper>(form, "_windowKeeper"));
                    // Adds a multi-slider bound to Person.Rate at a fixed point on the diagram.
                    diagram.MyView.AddControlNode(NodeTypes.MultiSlider, name => new VMultiSlider(name) { BoundVar = "Person.Rate", EntityTypeName = "Person" }, new System.Drawing.PointF(300, 200));
                    // as the slider's row for Ann records a move
                    var gui = diagram.MyInputDataFromGuiManager;
                    // These calls record a slider move for Ann's row, setting it to 0.2, with the
                    // arguments as they stand.
                    gui.AddInputDataFromMultiSlider(person.MyTag, "Person.Rate_", "tBar_Ann", "person", "Ann", "MultiSlider1", 0, null);
                    gui.UpdateInputDataFromMultiSlider("Person.Rate_", "tBar_Ann", "0.2");
                    Handler(form, "RunModelToolButton_ItemClick");
                    WaitFor(() => form.ModelDoc.ModelRunResults.Any() && !Field<BarItem>(form, "abortModelToolButton").Enabled);
                    // Saving the sliders and then the model writes the slider position to disk,
                    // ready for the window opened below.
                    Handler(form, "saveSlidersButton_ItemClick");
                    form.ModelDoc.Save();
                }
                // A new window on the same folder reads the saved model. Its run uses Rate 0.2 for
                // Ann: 100 × 1.2^4 = 207.36 at time 4.
                using (var form = new AppMainForm(dir + Path.DirectorySeparatorChar) { Size = new System.Drawing.Size(1400, 900) })
                {
                    form.Show();
                    Handler(form, "RunModelToolButton_ItemClick");
                    WaitFor(() => form.ModelDoc.ModelRunResults.Any() && !Field<BarItem>(form, "abortModelToolButton").Enabled);
                    var savings = form.ModelDoc.ModelRunResults.Single().ModelData.GetEntityTypeData("Person");
                    Assert.Equal(100 * Math.Pow(1.2, 4), savings.Entities.Single().VariableValues(savings.GetVariableIndex("Savings").Value)[4], 6);
                }
            }
            finally
            {
                typeof(RuntimeManager).GetProperty("App", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        /// <summary>A model overview menu item's handler run on the node that the menu was opened on.</summary>
        private static void OnOverviewNode(AppMainForm form, object tag, string handler)
        {
            var pane = (ModelOverviewPane)typeof(AppMainForm).GetMethod("GetModelOverviewPane", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
            // The pane is repopulated first, so its tree holds nodes for the current model.
            pane.RepopulateView();
            var tree = (DevExpress.XtraTreeList.TreeList)typeof(ModelOverviewPane).GetField("modelTreeView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pane);
            // The handler acts on the node stored as right-clicked. `Single` requires exactly one
            // node whose Tag is this very object, compared by reference.
            typeof(ModelOverviewPane).GetField("_rightClickedNode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pane, tree.GetNodeList().Single(n => n.Tag == tag));
            typeof(ModelOverviewPane).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pane, new object[] { null, null });
        }

        [Fact]
        public void BuiltInAndTimeSeriesDataAddedOnTheDataSourcesOfANewModelJoinTheGlobalSetsAndNoDataTurnsThemOff()
        {
            var dir = AppDataFolder.NewModelDir("Bank");
            // A new empty model is saved so the window opens on a model with no data sources.
            ModelDocument.MakeEmptyModelAtDir("Bank", dir).Save();
            using (var form = new AppMainForm(dir + Path.DirectorySeparatorChar) { Size = new System.Drawing.Size(1400, 900) })
            {
                form.Show();
                var model = form.ModelDoc.ModelObj;
                // A new model starts with its default data set active.
                Assert.Same(model.DefaultDataSet, model.ActiveDataSet);

                // Adding a built-in file on the global data set node makes the file active, makes
                // the global set active, and opens the built-in table control.
                OnOverviewNode(form, model.GlobalDataSet, "AddBuiltinFileMenuItem_Click");
                var builtin = Assert.Single(model.GlobalDataSet.Files);
                Assert.True(builtin.IsActive);
                Assert.Same(model.GlobalDataSet, model.ActiveDataSet);
                Assert.Single(Application.OpenForms.Cast<Form>().SelectMany(All).OfType<DataSourceBuiltinControl>());
                Field<AppWinKeeper>(form, "_windowKeeper").Close(new WinFinderByTypes(false, true, typeof(DataSourceBuiltinControl)));
                // Switching back goes through an undoable operation, as the data set choice in the
                // window does.
                form.DoUndoableOperation(new global::GalraTia.Undoable.ChangeDataSetOp(form.ModelDoc, model.DefaultDataSet));
                Assert.Same(model.DefaultDataSet, model.ActiveDataSet);

                var path = Path.Combine(form.ModelDoc.StorageDirPath, "Rates.xlsx");
                // A Person sheet with only the PersonID, Time and Rate headers is enough for the
                // file to be added and mapped.
                using (var book = new XLWorkbook())
                {
                    var sheet = book.AddWorksheet("Person");
                    sheet.Cell(1, 1).Value = "PersonID";
                    sheet.Cell(1, 2).Value = "Time";
                    sheet.Cell(1, 3).Value = "Rate";
                    book.SaveAs(path);
                }
                // The menu handler below blocks in a modal open-file dialog. This timer ticks on
                // the UI thread while that dialog runs, types the path into the empty plain
                // ComboBox (skipping subclasses) and clicks Open. It stops itself first so it acts
                // only once.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (dialog == null) return;
                    timer.Stop();
                    dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = path;
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                };
                timer.Start();
                // The handler returns once the dialog has closed; the timer is then disposed.
                OnOverviewNode(form, model.GlobalTimeSeriesDataSet, "AddDataFileToolStripMenuItem_Click");
                timer.Dispose();
                // The added time-series file gets a mapping, and its mapping control opens.
                Assert.NotNull(Assert.Single(model.GlobalTimeSeriesDataSet.Files).Mapping);
                Assert.Single(Application.OpenForms.Cast<Form>().SelectMany(All).OfType<DataSourceMappingControl>());
                Field<AppWinKeeper>(form, "_windowKeeper").Close(new WinFinderByTypes(false, true, typeof(DataSourceMappingControl)));
            }
        }

        [Fact]
        public void ARunStartedFromTheToolbarStopsWhenItsStopButtonIsClicked()
        {
            try
            {
                using (var form = OpenSavers())
                {
                    // A final time of one million keeps the run going long enough to be stopped.
                    form.ModelDoc.ModelObj.RunConfigs.Single().FinalTime = 1000000;
                    var stop = Field<BarItem>(form, "abortModelToolButton");
                    Handler(form, "RunModelToolButton_ItemClick");
                    // The stop button turning on marks the run as started; the pause lets it get
                    // well under way.
                    WaitFor(() => stop.Enabled);
                    System.Threading.Thread.Sleep(500);
                    Handler(form, "AbortModelToolButton_ItemClick");
                    // Once stopped, the button turns off and the stopped run adds no results.
                    WaitFor(() => !stop.Enabled);

                    Assert.False(stop.Enabled);
                    Assert.Empty(form.ModelDoc.ModelRunResults);
                }
            }
            finally
            {
                typeof(RuntimeManager).GetProperty("App", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        [Fact]
        public void TheInitializationTemplateIsWrittenWhereItsFileDialogSays()
        {
            using (var form = OpenSavers())
            {
                var file = Path.Combine(form.ModelDoc.StorageDirPath, "Savers template.xlsx");
                // The template command shows a modal save dialog. This timer replaces the
                // suggested name, which ends in "Initialization", with the target path and clicks
                // Save, once.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (dialog == null) return;
                    timer.Stop();
                    // The file dialog's name box holds the suggested name.
                    dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.Text.EndsWith("Initialization")).Text = file;
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                };
                timer.Start();
                // The command returns a task whose result is the path it wrote.
                var written = form.DoCreateInitializationDataTemplate(new global::VE_RuntimeManager.Initialization.ExcelInitializer());
                timer.Dispose();
                // Messages are pumped until the task completes, so reading `Result` below does not
                // block.
                WaitFor(() => written.IsCompleted);

                Assert.Equal(file, written.Result);
                using (var workbook = new XLWorkbook(file))
                    Assert.Contains(workbook.Worksheets, w => w.Name == "Person");
            }
        }

        [Fact]
        public void ABuiltInTableOpensAndAnExcelFileMappedFromTheWindowMakesItsDataEntityType()
        {
            using (var form = OpenSavers())
            {
                var builtin = form.ModelDoc.ModelObj.GlobalDataSet.Files.OfType<BuiltinDataSetFile>().Single();
                // Opens the control for the built-in file, found by its unique ID.
                form.ActivateOrCloseControlByGuid(typeof(DataSourceBuiltinControl), builtin.UniqueID, true, false);
                Assert.Single(Application.OpenForms.Cast<Form>().SelectMany(All).OfType<DataSourceBuiltinControl>());

                var path = Path.Combine(form.ModelDoc.StorageDirPath, "Prices.xlsx");
                // A Market sheet with DateTime, Region and Price columns and one row for North at
                // price 10.
                using (var workbook = new XLWorkbook())
                {
                    var sheet = workbook.AddWorksheet("Market");
                    sheet.Cell(1, 1).Value = "DateTime";
                    sheet.Cell(1, 2).Value = "Region";
                    sheet.Cell(1, 3).Value = "Price";
                    sheet.Cell(2, 1).Value = 0;
                    sheet.Cell(2, 2).Value = "North";
                    sheet.Cell(2, 3).Value = 10;
                    workbook.SaveAs(path);
                }
                // The file is given the model folder, active, and added to the global time-series
                // set before its mapping is shown.
                var file = new ExternalDataSetFile(path, form.ModelDoc.StorageDirPath) { IsActive = true };
                form.ModelDoc.ModelObj.GlobalTimeSeriesDataSet.Files.Add(file);
                form.DoShowDataSourceMappingControl(file);
                var mapper = Application.OpenForms.Cast<Form>().SelectMany(All).OfType<DataSourceMappingControl>().Single();
                // The mapping control's only text box takes the name "Market", which the created
                // entity type gets.
                All(mapper).OfType<TextBox>().Single().Text = "Market";
                // Creating the data entity types from the mapping makes Market a data entity, with
                // Region as its key and one variable named "Price Raw" for the Price column.
                form.DoCreateDataEntityTypesOfMapping(file.Mapping);

                var market = form.ModelDoc.ModelObj.EntityTypeByName("Market");
                Assert.True(market.IsDataEntity);
                Assert.Equal(new[] { "Region" }, market.KeyAttributes.Select(a => a.Name));
                Assert.Equal(new[] { "Price Raw" }, market.AllVariables.Select(v => v.Name));
            }
        }
    }
}
