/*
 * Runs the model and manages its results from the main form. DoRunModelCmd commits editor edits,
 * re-checks the model and calls RunModel only when no error-severity problem remains. RunModel
 * prepares input data and optional progress UI, then runs scenarios on a pool thread, sending each
 * result back to the UI thread with Invoke so the document, results menu and open views change
 * only there. The remaining members rebuild the File > Results menu, push the current result set
 * to open panes, open data views for a result picked by UniqueID, and manage save lists, model
 * maps and loaded runs; most log to the console and return when a lookup fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using VE_RuntimeManager.ModelInput;
using VE_RuntimeManager.VE_ModelBuilder;
using VentityGlobals;
using GalraTia.Controls;
using GalraTia.DataVisualization;
using GalraTia.Diagrams;
using GalraTia.Plotting;
using GalraTia.ScenarioManager;
using GarveRo;
using GarveRo.Adapter;
using GarveRo.Checking;
using VenUtils;
using VenUtils.ExtensionMethods;
using ScenarioResult = SynoLio.Results.ScenarioResult;

namespace GalraTia.AppMain
{
    #region AppForm
    public partial class AppMainForm : Form, IAppCommandTarget, IRuntimeAccessibleApp
    {
        #region Public Methods
        /// <summary>
        /// Editor changes are committed first so that the checker and the run see the model as the
        /// user last edited it.
        /// </summary>
        public void DoRunModelCmd()
        {
            //Commit any changes in the active editor control to the object model
            DoCommitAllEditorChanges();

            //update model errors
            ModelDoc.ModelObj.ErrorKeeper.ClearErrorsOfType<VModelCompileError>();
            // Only compile and runtime errors are cleared here; other error types kept in
            // ErrorKeeper stay and still count in the gates below.
            ModelDoc.ModelObj.ErrorKeeper.ClearErrorsOfType<VModelRuntimeError>();

            // PrepareModelForRun re-checks the model, which can add fresh errors to ErrorKeeper
            // before the gates below read it.
            ModelDoc.ModelObj.MyModelChecker.PrepareModelForRun();

            // update error multi images in the preRun overview
            UpdateAllNodeErrorGlyphs();
            // Node glyphs and the status bar are refreshed before the gate, so the user sees the
            // problems even when the run is refused.
            StatusBarUpdateErrorsAndWarnings();

            // The list opens for any entry in AllErrors, warnings included, while only Error
            // severity blocks the run below.
            if (ModelDoc.ModelObj.ErrorKeeper.AllErrors.Any())
            {
                DoShowErrorList();
            }

            // The run is blocked by either of two conditions: the model's overall status is Error,
            // or a run-config error has Error severity. For example, a single run-config warning
            // opens the error list but the model still runs.
            var anyCriticalErrors = ModelDoc.ModelObj.ErrorStatus == VErrorStatus.Error;
            var anyConfigErrors = ModelDoc.ModelObj.ErrorKeeper.ErrorsOfType<VRunConfigError>().Any(err => err.Severity == VErrorStatus.Error);

            if (!anyCriticalErrors && !anyConfigErrors)
                RunModel();
        }

        /// <summary>
        /// The button is disabled at once; the runtime's abort flag is reset later by
        /// InitializeAbortFlag in RunModel's finally block.
        /// </summary>
        public void DoAbortModelCmd()
        {
            abortModelToolButton.Enabled = false;
            RuntimeManager.Instance.Abort();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Called on the UI thread; it returns as soon as the worker task is queued, and every UI
        /// change after that goes through Invoke.
        /// </summary>
        private void RunModel()
        {
            Focus();

            //Create an object that implements IModelRunnerAdapter and can be used during model runs
            IRuntimeAdapter rta = new RuntimeAdapter(ModelDoc.ModelObj, ModelDoc.UserPrefs.MacroVarsInInspectors);

            //Create a new run context
            var inputData = ModelDoc.CurrentRuntimeContext.MyModelInputDataManager as ModelInputDataManager;
            // The concrete data managers are initialised only when the cast succeeds; otherwise
            // the null-conditional call skips initialisation.
            inputData?.InitData(ModelDoc.CurrentRuntimeContext, ModelDoc.ModelObj.InputDataNodes, ModelDoc.StorageDirPath);
            var timeSeriesData = ModelDoc.CurrentRuntimeContext.MyModelTimeSeriesDataManager as ModelTimeSeriesDataManager;
            timeSeriesData?.InitData(ModelDoc.CurrentRuntimeContext, ModelDoc.ModelObj.TimeSeriesDataNodes, ModelDoc.StorageDirPath);

            // These locals are set by the worker and read in the final Invoke callback; because
            // Invoke blocks the worker, all writes happen before that callback reads them.
            bool runSuccess = false;
            int errorCount = 0;
            Exception failureException = null;
            
            bool copiedToClipboard = false;

            ModelRunProgressBar mrpb = null;
            // The progress bar is sized by enabled run configs, e.g. three configs with two
            // enabled gives 2. ShowDialog is modal, so it is posted with BeginInvoke, letting
            // RunModel carry on and start the worker instead of blocking here.
            if (RuntimeSettings.Settings.SimulationSettings.ShowGuiProgress)
            {
                mrpb = new ModelRunProgressBar(rta.RunConfigs.Count(t => t.Enabled));
                BeginInvoke(new Action(() => //Delegate for invoking an async display of the progress bar
                {
                    mrpb.ShowDialog(this);
                }));
            }
            if (RuntimeSettings.Settings.SimulationSettings.ShowTaskProgress)
            {
                // The shared task-progress keeper is reset and bound to this run's adapter before
                // its pane is shown, so it tracks only this run.
                TaskProgressKeeper.Instance.Reset();
                TaskProgressKeeper.Instance.SetAdapter(rta);
                DoShowTaskProgressPane(true);
            }

            // From here until the final callback the Stop button is live; DoAbortModelCmd disables
            // it again when used.
            abortModelToolButton.Enabled = true; // Stop Simulation works while the run goes

            // Worker body: runs the scenarios, then reports the outcome once through a single UI
            // callback at the end.
            Task.Factory.StartNew(() => //Here we create a thread from the Task Pool  and execute 
            {
                //Double check that we have a fully partitioned run space so we can execute a run
                if (ModelDoc.ModelObj.HarvestSchemaDesign.IsCompletePartitioned)
                {
                    // The printing library is unhooked for the run and re-hooked in finally, so it
                    // is restored even if the run throws.
                    if (PrintingLibHack.RequirePrintingLibHack())
                        PrintingLibHack.UnhookPrintingLib();

                    // RuntimeManager.Run yields results one at a time; each is added through a
                    // synchronous Invoke, so the worker waits for the UI to store a result before
                    // pulling the next.
                    try
                    {
                        // dispatch code to RuntimeMgrStarter
                        // -generate model implementation

                        foreach (var isr in RuntimeManager.Instance.Run(ModelDoc.CurrentRuntimeContext, rta, this))
                            Invoke(new Action(() =>
                            {
                                // The overwrite choice and the run-name box are read for each
                                // result, so changes made during the run affect later results.
                                ModelDoc.AddModelRunResults(isr, ShouldOverWriteResults(), runNameTextBox.EditValue as string);
                                if (isr.SensitivityReport != null) ModelDoc.AddReport(isr.SensitivityReport, ShouldOverWriteResults(), runNameTextBox.EditValue as string);
                                ModelDoc.OnModelDataChanged(ModelDataChangeType.AddedModelRunResults);
                            }));

                        // The progress dialog is closed only after every result has arrived; when
                        // an exception is thrown the dialog is left open.
                        if (mrpb != null && !mrpb.IsDisposed)
                            mrpb.Invoke(mrpb.Close);

                        // Set only when enumeration finishes without an exception, including a run
                        // that yields no results.
                        runSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        // The exception is kept and written to the console in the UI callback
                        // below, not rethrown.
                        failureException = ex;
                    }
                    finally
                    {
                        // The abort flag is reset whatever the outcome, so the next run does not
                        // start already aborted.
                        RuntimeManager.Instance.InitializeAbortFlag();
                        if (PrintingLibHack.RequirePrintingLibHack())
                            PrintingLibHack.HookPrintingLib();
                    }
				} else {
					// errorCount only marks the not-partitioned case, which picks the error
					// message below.
					errorCount++;
				}

                // This callback runs for every outcome, so the Stop button is always disabled
                // again.
                Invoke(new Action(() =>
                {
                    abortModelToolButton.Enabled = false;

                    if (runSuccess)
                    {
                        // announcement about the success
                        AppGlobals.ConsoleWriter.AppendWithTimestamp($"Model \"{ModelDoc.ModelObj.Name}\" run completed successfully");

                        // Tabular results are copied to the clipboard when present; with none the
                        // flag stays false.
                        copiedToClipboard = rta.LastMemTabularResults?.CopyDataToClipbord() ?? false;
				} else {
					// A failure has three outcomes: an exception is written to the console with
					// its stack trace, an unpartitioned design becomes a run-config error, and any
					// other case becomes a generic run-config error.
					if (failureException != null)
					{
						AppGlobals.ConsoleWriter.AppendWithTimestamp($"Model \"{ModelDoc.ModelObj.Name}\" run failed to complete:");
						AppGlobals.ConsoleWriter.AppendWithTimestamp(failureException.Message);
						AppGlobals.ConsoleWriter.AppendLine(failureException.StackTrace);
					}
					else if (errorCount > 0)
					{
						// Added with Error severity so it shows in the model's error list
						// alongside the other run-config errors.
						var e = new VRunConfigError(VErrorStatus.Error,
							"Harvest Schema design space is not fully partitioned - no scnearios to run. Please ensure all pipeline model collections/ entity type are referenced in the harvest schema");
						ModelDoc.ModelObj.ErrorKeeper.Add(e);
					}
					else
					{
						var e = new VRunConfigError(VErrorStatus.Error,
							"Unexpected exception - nothing to run, consider saving your model for diagnostic");
						ModelDoc.ModelObj.ErrorKeeper.Add(e);
					}
				}

                    // extra services if we did not abort the run
                    if (rta.IsEnabled)
                    {
                        // update results menu in task bar
                        DoUpdateResultsMenu();

                        // Tell diagrams and scenario view and charts whose association was broken by reference change
                        NotifyResultsChanged();

                        // creat a MTR in model folder
                        if (rta.LastMemTabularResults != null)
                        {
                            //files are named by model + xlsx
                            var filename = Path.GetFileName(ModelDoc.ModelFile)?.Replace("." + GarveRo.Serial.ModelSerializer.MODEL_EXT, "_MTR.xlsx").Replace(' ', '_');
                            // The MTR file name comes from the model file name: e.g. "My Model"
                            // plus the model extension becomes "My_Model_MTR.xlsx". It is written
                            // only when the document has a storage folder.
                            if (!string.IsNullOrEmpty(ModelDoc.StorageDirPath))
                                rta.LastMemTabularResults.WriteToExcelFile(ModelDoc.StorageDirPath + Path.DirectorySeparatorChar +
                                                              filename);

                            // When the progress dialog is still open, its status gains a clipboard
                            // note and its cancel button becomes "View Results".
                            if (mrpb != null && !mrpb.IsDisposed)
                            {
                                if (copiedToClipboard) mrpb._currentStatusLabel.Text += "\n\nResults copied to clipboard!";
                                mrpb.cancelButton.Text = "View Results";
                            }
                        }
                    }
                }));
            });
        }
        #endregion

        #region Run Results Support
        
        #region File > Results Menu
        /// <summary>
        /// Rebuilds the run-results submenu from ModelDoc.ModelRunResults; when called off the UI
        /// thread it posts itself there and returns.
        /// </summary>
        public void DoUpdateResultsMenu()
        {
            if (InvokeRequired) //Always on the UI thread the we can update the results
            {
                BeginInvoke(new Action(DoUpdateResultsMenu));
                return;
            }
            // A hidden results menu is left as it is.
            if (mnuViewModelRunResults.Visibility == BarItemVisibility.Never)
                return;
            // Buttons made by MakeRunResultMenuItem carry the "runResult" tag; ToArray snapshots
            // them so removing items does not change the collection being enumerated.
            foreach (var btn in barManager.Items.OfType<BarButtonItem>().Where(i => (string) i.Tag == "runResult").ToArray())
                barManager.Items.Remove(btn);
            mnuViewModelRunResults.ClearLinks();

            mnuViewModelRunResults.Reset();
            if (ModelDoc != null)
            {
                // One submenu is built per result. With two or more results each becomes a
                // submenu; with exactly one its items are lifted straight into the menu, e.g. a
                // single run gives "View Data", "Save Run" and so on directly.
                var itms = ModelDoc.ModelRunResults.Select(isr => MakeRunResultSubMenu(isr)).ToArray();
                if (ModelDoc.ModelRunResults.Count() > 1)
                    mnuViewModelRunResults.AddItems(itms);
                else if (itms.Any())
                {
                    foreach (var item in ((BarSubItem)itms[0]).ItemLinks)
                    {
                        var item2 = ((BarItemLink)item).Item;
                        mnuViewModelRunResults.AddItem(item2);
                    }
                }
                // The menu is enabled whenever a document exists, even when it holds no results.
                mnuViewModelRunResults.Enabled = true;
            }
        }

        /// <summary>
        /// The "runResult" tag is what DoUpdateResultsMenu uses to find and remove these buttons on
        /// the next rebuild.
        /// </summary>
        private BarItem MakeRunResultMenuItem(string caption, ItemClickEventHandler handler)
        {
            BarItem itm = new BarButtonItem(barManager, caption);
            itm.ItemClick += handler;
            itm.Tag = "runResult";
            return itm;
        }

        /// <summary>
        /// Each handler captures the result and looks it up again by UniqueID when clicked, so an
        /// item for a result already unloaded only logs that it is missing.
        /// </summary>
        private BarItem MakeRunResultSubMenu(ScenarioResult isr)
        {
            BarSubItem smp = new BarSubItem(barManager, isr.ScenarioName);
            smp.AddItems(
                              MakeRunResultMenuItem("View Data", (o, ea) => DoViewModelRun(isr.UniqueID)),
                              MakeRunResultMenuItem("View Pivot Grid Data", (o, ea) => DoPivotViewModelRun(isr.UniqueID)),
                              MakeRunResultMenuItem("Export Data to Excel", (o, ea) => DoExportModelRun(isr.UniqueID, "xlsx", ReportingStyle.Horizontal)),
                              MakeRunResultMenuItem("Export Data to CSV", (o, ea) => DoExportModelRun(isr.UniqueID, "csv", ReportingStyle.Horizontal)),
                              MakeRunResultMenuItem("Save Run", (o, ea) => DoSaveModelRunToDisk(isr.UniqueID)),
                              MakeRunResultMenuItem("Causal Tracing", (o, ea) => DoViewCausalTracingTableRun(isr.ScenarioName, null, true)));

            // Action-log items are added only when logging is on at the moment the menu is built.
            if (ModelDoc.ModelObj.ActionLoggingEnabled)
            {
                smp.AddItems(
                    MakeRunResultMenuItem("View Action Log", (o, ea) => DoViewActionLogRun(isr.UniqueID)),
                    MakeRunResultMenuItem("Save Action Log to Excel", (o, ea) => DoExportActionLogRun(isr.UniqueID)));
            }
            return smp;
        }
        #endregion

        #region Model and Run Charting

        /// <summary>
        /// Finds open line-chart panes by type through the window keeper.
        /// </summary>
        public IEnumerable<VLineChartView> GetDockableVLineCharts()
        {
            return _windowKeeper.GetWindowPanes(new WinFinders.WinFinderByTypes(true, true, typeof(VLineChartView))).Cast<VLineChartView>();
        }
        #endregion

        #region AppCommandTarget

        /// <summary>
        /// The name is used as given, with no uniqueness check, and the document is marked
        /// modified.
        /// </summary>
        public void DoCreateSaveList(string rc)
        {
            ModelDoc.ModelObj.SaveLists.Add(
                new ModelSaveList
                {
                    Name = rc
                });
            ModelDoc.KnowModelWasModified();
        }

        /// <summary>
        /// Finds the save list by Guid; the dialog's validator accepts only names no existing save
        /// list uses, ignoring case.
        /// </summary>
        public void DoRenameSaveList(string guid)
        {
            var savelist = ModelDoc.ModelObj.SaveLists.FirstOrDefault(t => t.Guid.Equals(guid));
            if (savelist == null)
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }

            using (var d = new ItemNameEditDialog("Rename Save List", savelist.Name, true, false, s => !ModelDoc.ModelObj.SaveLists.Any(r => r.Name.Equals(s, StringComparison.InvariantCultureIgnoreCase))))
            {
                if (d.ShowDialog() == DialogResult.OK)
                {
                    savelist.Name = d.ItemName;
                    ModelDoc.KnowModelWasModified();
                }
            }
        }

        public void DoNewModelMap()
        {
            var prefix = "Model Map ";
            // The highest numeric suffix among existing "Model Map " names, or 1 when there is
            // none, seeds CreateUniqueName, whose predicate rejects names already used, ignoring
            // case.
            var newNum = _modelDoc.ModelObj.ModelMaps.Select(sl => sl.Name).GetHighestNumericSuffix(prefix) ?? 1;
            string newName = StringUtils.CreateUniqueName(prefix, s => !_modelDoc.ModelObj.ModelMaps.Any(t => t.Name.Equals(s, StringComparison.OrdinalIgnoreCase))
                , true, newNum, "", true);

            // The map is created through an undoable operation, then looked up by its new name,
            // selected in the overview pane and opened.
            DoUndoableOperation(new Undoable.NewModelMapOp(ModelDoc, newName));

            var modelMap = ModelDoc.ModelObj.ModelMapByName(newName);
            GetModelOverviewPane()?.SelectItem(modelMap);
            DoOpenModelMap(newName);
        }

        public void DoRenameModelMap(string modelMapName)
        {
            // keep the old file name info before we let user do renaming
            using (var dlgName = new ItemNameEditDialog("Rename " + modelMapName, modelMapName, true, false, name => ModelDoc.ModelObj.ModelMapByName(name) == null))
            {
                // The map object is fetched before the dialog opens; the validator only accepts
                // names that no existing map has.
                var objToRename = ModelDoc.ModelObj.ModelMapByName(modelMapName);
                dlgName.ShowDialog(this);
                if (dlgName.DialogResult == DialogResult.OK)
                {
                    Undoable.RenameModelItemOp renItem = new Undoable.RenameModelItemOp(_modelDoc, objToRename, dlgName.ItemName);
                    DoUndoableOperation(renItem);
                }
            }
        }

        public void DoDeleteModelMap(string modelMapName)
        {
            // Deletion goes through the undo system, like creation and renaming.
            DoUndoableOperation(new Undoable.DeleteModelMapOp(ModelDoc, modelMapName));
        }
        #endregion

        #region Data and Results View
        /// <summary>
        /// Sends the same snapshot of all results to three kinds of receivers: panes implementing
        /// INotifyResultsChanged, the diagram forms open for each diagram of every entity type and
        /// collection, and chart manager panes.
        /// </summary>
        public void NotifyResultsChanged()
        {
            var allResults = ModelDoc.ModelRunResults.ToArray();

            foreach (var dw in _windowKeeper.GetWindowPanes(new WinFinders.WinFinderByTypes(true, true,
                typeof(INotifyResultsChanged))).Cast<INotifyResultsChanged>())
            {
                dw.NotifyResultsChanged(allResults);
            }

            // Null entries in the entity list are skipped.
            foreach (var entity in ModelDoc.ModelObj.AllEntityTypesAndCollections.Where(m => m != null))
            {
                //Iterate through Diagrams within a capsule and access results
                foreach (var d in entity.AllDiagrams)
                {
                    foreach (var dw in _windowKeeper.GetWindowPanes(new WinFinders.DiagramViewFinder(entity.MyTag, d.Name)).OfType<DiagramForm>())
                    {
                        dw.NotifyResultsChanged(allResults);
                    }
                }
            }

            foreach (var chartPane in _windowKeeper.GetWindowPanes(new WinFinders.WinFinderByTypes(false,
                true, typeof(GalraTia.ChartManager.ChartManagerPane))))
            {
                ((GalraTia.ChartManager.ChartManagerPane) chartPane).NotifyResultsChanged(allResults);
            }
        }
        #endregion

        #region Data Visualization
        /// <summary>
        /// Returns false and logs when the result has no entities, so callers open no view for an
        /// empty run.
        /// </summary>
        private bool CheckResultConsistency(ScenarioResult isr)
        {
            if (isr == null || isr.ModelData.TotalEntities == 0)
            {
                AppGlobals.ConsoleWriter.AppendWithTimestamp("The model run " + isr.ScenarioName + " contains no data. Nothing to do.");
                return false;
            }
            return true;
        }

        public void DoPivotViewModelRun(string isrUid)
        {
            var isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isrUid));
            // Missing and empty results share the same "Could not find" message; an empty one also
            // logs its own note first.
            if (isr == null || !CheckResultConsistency(isr))
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }

            // Errors while building the view are logged, not thrown, so a bad result cannot crash
            // the command.
            try
            {
                RegisterNewDockablePanel(new PivotDataGrid_ScenarioViewControl(isr));
            }
            catch (Exception e)
            {
                AppGlobals.ConsoleWriter.AppendLine("Error during data set generation" + e.Message);
            }
        }

        /// <summary>
        /// Opens the file in a floating spreadsheet palette captioned with its name.
        /// </summary>
        public void DoOpenSpreadsheet(string fileName)
        {
            SpreadsheetForm spreadsheetControl = new SpreadsheetForm(_modelDoc, fileName);
            _windowKeeper.CreatePalette(spreadsheetControl, DockingStyle.Float, null).SetCaption("Spreadsheet Control - File: " + fileName);
        }

        public void DoViewModelRunInSpreadsheet(string isrUid)
        {
            var isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isrUid));
            if (isr == null || !CheckResultConsistency(isr))
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }

            try
            {
                // A result without standard reports gets a hint about the scenario overview
                // options instead of an empty view.
                if (!isr.DataReport.StandardReportNames.Any())
                {
                    AppGlobals.ConsoleWriter.AppendLine(
                        "No data to display please check the scenario overview options you have selected");
                    return;
                }
                SpreadsheetForm spreadsheetView = new SpreadsheetForm(isr, _modelDoc);
                // The spreadsheet form may cancel during construction; then no palette is created.
                if (!spreadsheetView.IsCancelledSpreadsheetView)
                    _windowKeeper.CreatePalette(spreadsheetView, DockingStyle.Float, null).SetCaption("Spreadsheet Control - Results: " + isr.ScenarioName);
            }
            catch (Exception e)
            {
                AppGlobals.ConsoleWriter.AppendLine("Error during data set generation" + e.Message);
            }
        }

        public void DoViewModelRun(string isrUid)
        {
            var isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isrUid));
            if (isr == null || !CheckResultConsistency(isr))
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }

            try
            {
                if (!isr.DataReport.StandardReportNames.Any())
                {
                    AppGlobals.ConsoleWriter.AppendLine(
                        "No data to display please check the scenario overview options you have selected");
                    return;
                }
                
                var scenarioViewsToDockAsTabs = new List<SingleDataGridScenarioViewControl>();

                // One grid panel is made per standard report; all are then docked together as
                // tabs.
                foreach (var templateName in isr.DataReport.StandardReportNames.Reverse()) // Indexes left-to-right favors scenario 0
                {
                    var scenarioView = new SingleDataGridScenarioViewControl(ModelDoc, templateName, isr);
                    RegisterNewDockablePanel(scenarioView);
                    scenarioViewsToDockAsTabs.Add(scenarioView);
                }
                _windowKeeper.DockAsTabs(scenarioViewsToDockAsTabs.ToArray());
            }
            catch (Exception e)
            {
                AppGlobals.ConsoleWriter.AppendLine("Error during data set generation" + e.Message);
            }
        }
        /// <summary>
        /// Like DoViewModelRun but safe to call off the UI thread: controls are built on the
        /// calling thread and their registration and docking are posted with BeginInvokeIfRequired.
        /// </summary>
        public List<object> DoScenarioView(string isrUid)
        {
            List<object> ls = null;
            var isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isrUid));
            if (isr == null || !CheckResultConsistency(isr))
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return null;
            }

            try
            {
                if (!isr.DataReport.StandardReportNames.Any())
                {
                    AppGlobals.ConsoleWriter.AppendLine(
                        "No data to display please check the scenario overview options you have selected");
                    return null;
                }

                Control frm = this;
                // The array is sized by report count and filled in reverse order, so index 0 holds
                // the last report.
                var scenarioViewsToDockAsTabs = new SingleDataGridScenarioViewControl[isr.DataReport.StandardReportNames.Count()];
                int tabIndex = 0;
                foreach (var templateName in isr.DataReport.StandardReportNames.Reverse()) // Indexes left-to-right favors scenario 0
                {
                    var scenarioView = new SingleDataGridScenarioViewControl(ModelDoc, templateName, isr);
                    frm.BeginInvokeIfRequired(() => RegisterNewDockablePanel(scenarioView));
                    scenarioViewsToDockAsTabs[tabIndex] = scenarioView;
                    tabIndex++;
                }

                // Docking is posted after every registration, so when queued it runs after them.
                frm.BeginInvokeIfRequired(() => _windowKeeper.DockAsTabs(scenarioViewsToDockAsTabs));
            }
            catch (Exception e)
            {
                AppGlobals.ConsoleWriter.AppendLine("Error during data set generation " + e.Message);
            }
            return ls;
        }

        /// <summary>
        /// When an action-log pane already exists it is only brought forward; the chosen result is
        /// then not shown in it.
        /// </summary>
        public void DoViewActionLogRun(string isrUid)
        {
            var isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isrUid));
            if (isr == null || !CheckResultConsistency(isr))
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }
            try
            {
                //Activate the pane if it already exists
                if (!_windowKeeper.Activate(new WinFinders.WinFinderByTypes(true, true, typeof(ActionLogViewControl))))
                {
                    using (new WaitCursorManager(this))
                    {
                        _windowKeeper.CreatePalette(new ActionLogViewControl(ModelDoc, isr), DockingStyle.Float, null).SetCaption("Action Log View Control");
                    }
                }
            }
            catch (Exception e)
            {
                AppGlobals.ConsoleWriter.AppendLine("Error during Action Log data set generation" + e.Message);
            }
        }

        /// <summary>
        ///	Show the Result Roaster
        /// </summary>
        public void DoShowScenarioRoster()
        {
				// The roster control is created once; its App link is set after its palette is
				// created.
				try
				{
				    if (!_windowKeeper.Activate(new WinFinders.WinFinderByTypes(true, true, typeof(ScenarioRosterControl))))
				    {
				        using (new WaitCursorManager(this))
				        {
				            var src = new ScenarioRosterControl(this.ModelDoc);
				            _windowKeeper.CreatePalette(src, DockingStyle.Float, null).SetCaption("Results");
				            src.App = this;
				        }
				    }

				}
				catch (Exception e)
				{
					AppGlobals.ConsoleWriter.AppendLine("Error during Result Roster generation" + e.Message);
				}

        }
        /// <summary>
        ///	Show the Action Prerequisites Viewer
        /// </summary>
        public void DoShowActionPrerequisites()
        {
				// The viewer is created only when no pane of its type exists; otherwise the
				// existing one is activated.
				try
				{
						if (!_windowKeeper.Activate(new WinFinders.WinFinderByTypes(true,true,typeof(ActionPrerequisitesViewer))))
                        {
						using (new WaitCursorManager(this))
						{
                        _windowKeeper.CreatePalette(new ActionPrerequisitesViewer(ModelDoc), DockingStyle.Float, null).SetCaption("Action Log View Control");
                        
						}
						}

				}
				catch (Exception e)
				{
					AppGlobals.ConsoleWriter.AppendLine("Error during Action Log data set generation" + e.Message);
				}

        }

        /// <summary>
        /// Unloads one result. Its file is deleted only when removeFromDisk is true and both its
        /// path and the storage folder are set; a relative path is resolved against the storage
        /// folder.
        /// </summary>
        public void DoUnloadModelRun(string isrUid, bool removeFromDisk)
        {
            ScenarioResult isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isrUid));
            if (isr == null)
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }

            if (removeFromDisk)
            {
                if (!string.IsNullOrEmpty(isr.Filepath) && !string.IsNullOrEmpty(ModelDoc.StorageDirPath))
                {
                    string absFilepath = FileUtils.GetAbsolutePath(isr.Filepath, ModelDoc.StorageDirPath);
                    if (!string.IsNullOrEmpty(absFilepath) && File.Exists(absFilepath))
                    {
                        File.Delete(absFilepath);
                    }
                }
            }

            // The result leaves the document whether or not a file was deleted.
            ModelDoc.RemoveModelRunResults(isr);
        }

        /// <summary>
        /// For each result, a file is deleted only when removeFromDisk is true and the result has a
        /// path; unlike DoUnloadModelRun, the storage folder is not checked first.
        /// </summary>
        public void DoUnloadAllModelRun(bool removeFromDisk)
        {
            foreach (ScenarioResult isr in ModelDoc.ModelRunResults)
            {
                if (removeFromDisk)
                {
                    if (!string.IsNullOrEmpty(isr.Filepath))
                    {
                        string absFilepath = FileUtils.GetAbsolutePath(isr.Filepath, ModelDoc.StorageDirPath);
                        if (!string.IsNullOrEmpty(absFilepath) && File.Exists(absFilepath))
                        {
                            File.Delete(absFilepath);
                        }
                    }
                }
            }

            // All results are removed after the loop, so ModelRunResults does not change while it
            // is enumerated.
            ModelDoc.RemoveAllModelRunResults();
        }

        public void DoRenameModelRun(string isrUid)
        {
            ScenarioResult isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isrUid));
            if (isr == null)
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }
            // The validator rejects any name already used by a loaded result, ignoring case.
            using (var dlgName = new ItemNameEditDialog("Rename Result", isr.ScenarioName, true, false, s => !ModelDoc.ModelRunResults.Any(r => r.ScenarioName.Equals(s, StringComparison.InvariantCultureIgnoreCase))))
            {
                if (dlgName.ShowDialog() == DialogResult.OK)
                {
                    ModelDoc.RenameModelRun(isr, dlgName.ItemName);
                }
            }
        }

        public void DoEditSaveList(string guid)
        {
            var savelist = ModelDoc.ModelObj.SaveLists.FirstOrDefault(r => r.Guid.Equals(guid));

            if (savelist != null)
            {
                // An open config pane for this Guid is activated instead of creating a second one.
                if (!_windowKeeper.Activate(new WinFinders.WinFinderByGuid((guid))))
                {
                    var cc = new SaveListConfigControl(ModelDoc, savelist)
                    {
                        Guid = guid,
                        SaveList = savelist
                    };
                    _windowKeeper.CreatePalette(cc, DockingStyle.Float, null).SetCaption("Save List - " + savelist.Name);
                }
            }
        }

        /// <summary>
        /// Deletes directly, not through DoUndoableOperation, and marks the document modified; an
        /// unknown Guid does nothing.
        /// </summary>
        public void DoDeleteSaveList(string guid)
        {
            var savelist = ModelDoc.ModelObj.SaveLists.FirstOrDefault(r => r.Guid.Equals(guid));
            if (savelist != null)
            {
                ModelDoc.ModelObj.SaveLists.Remove(savelist);
                ModelDoc.KnowModelWasModified();
            }
        }
        #endregion
        #endregion

    }
    #endregion
}
