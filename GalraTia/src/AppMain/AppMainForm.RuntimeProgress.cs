/*
 * Reports runtime progress in the main form: it updates the status bar during and after
 * simulations and opens a panel for each optimization task. Runtime callbacks and helpers only set
 * flags such as _simulationStatusTracking, _errorsAndWarningsChangesMade, _runMessageUpdated and
 * _iterationNumberChanged. The status-bar timer reads those flags and calls UpdateStatusBar.
 * UpdateStatusBar then either shows the running task's progress or recounts errors, warnings and
 * results from ModelDoc. Every control change is marshalled to the UI thread with Invoke or
 * BeginInvoke, so the runtime can call in from worker threads.
 */
using DevExpress.Spreadsheet;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using VE_RuntimeManager.VE_ModelBuilder;
using VentityGlobals;
using GalraTia.AppMain.WinFinders;
using GalraTia.DataVisualization;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer;
using GalraTia.ItemEditor;
using GalraTia.Optimization;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.Adapter;
using GarveRo.Charting;
using GarveRo.Charting.Management;
using GarveRo.Checking;
using VenUtils;
using ExceptionUtils = VenUtils.ExceptionUtils;

namespace GalraTia.AppMain
{
    public partial class AppMainForm : Form, IAppCommandTarget, IRuntimeAccessibleApp
    {
        #region IRuntimeAccessibleApp Methods
        /// <summary>
        /// Sends three kinds of notice in turn: open ModelRunProgressBar windows are told without
        /// waiting (BeginInvoke), the task-progress keeper is told synchronously when that setting
        /// is on, and an optimization panel may be opened.
        /// </summary>
        public void RuntimeTaskCreated(object task)
        {
            // The run progress window, when one is open, follows the task's model.
            BeginInvoke(new Action(() => Application.OpenForms.OfType<ModelRunProgressBar>().ToList().ForEach(bar => bar.RunStarted(task as RuntimeTaskBase))));
            if (VE_RuntimeManager.RuntimeSettings.Settings.SimulationSettings.ShowTaskProgress)
            {
                // Invoke blocks the calling runtime thread until the keeper has raised its event
                // on the UI thread.
                Invoke(new Action(() => TaskProgressKeeper.Instance.RaiseRuntimeTaskCreated(task as RuntimeTaskBase)));
            }

            // With optimization GUI progress off, no panel is built, but the two notices above
            // have already been sent.
            if (!VE_RuntimeManager.RuntimeSettings.Settings.OptimizationSettings.ShowGuiProgress)
            {
                return;
            }

            void OnRuntimeTaskCreated()
            {
                // Only optimization tasks get a progress panel; other task types end here.
                if (!(task is RuntimeTaskOptimization optTask))
                {
                    return;
                }

                var optCtrl = new OptimizationProgressControl(this, ModelDoc, optTask);

                // When the registration reports it is not new, the control built above is neither
                // docked nor tabbed.
                RegisterNewDockablePanel(optCtrl, out var isNewRegistration);

                if (!isNewRegistration)
                {
                    return;
                }

                using (new WaitCursorManager(this))
                {
                    // Finds existing panes holding optimization progress controls, leaving out the
                    // new one, and takes the last. Docking the new control as a tab beside it
                    // makes successive optimization runs share one tabbed group. If there is none,
                    // the panel keeps whatever placement registration gave it.
                    var innerMostTabbedContainer = _windowKeeper
                        .GetWindowPanes(new WinFinderByTypes(false, true, new[] { typeof(OptimizationProgressControl) }))
                        .LastOrDefault(e => e != optCtrl);

                    if (innerMostTabbedContainer != null)
                    {
                        _windowKeeper.DockAsTabs(new[] { innerMostTabbedContainer as Control, optCtrl });
                    }
                }
            }

            // The local function creates and docks controls, so it must run on the UI thread; when
            // the caller is already there it runs directly.
            if (InvokeRequired)
            {
                Invoke(new Action(OnRuntimeTaskCreated));
            }
            else
            {
                OnRuntimeTaskCreated();
            }
        }

        /// <summary>
        /// Sets only a flag; the status bar shows the new iteration on a later timer tick.
        /// </summary>
        public void IterationStarted()
        {
            IterationNumberChanged();
        }
        #endregion

        public string GetModelStorageDirPath() => ModelDoc.StorageDirPath;

        public bool ShouldOverWriteResults() => overwriteCheckBox.Checked;

        #region Utility Methods
        /// <summary>
        /// The import helpers build the undoable operation for ModelDoc and return it without
        /// running it.
        /// </summary>
        private GalraTia.Undoable.UndoableOperation CreateAttachImportedEntityTypesOp(
            IEnumerable<EntityType> entTypes)
        {
            return new AddImportedEntityTypesOp(ModelDoc, entTypes);
        }

        private GalraTia.Undoable.UndoableOperation CreateAttachImportedComponentsOp(
            IEnumerable<VComponent> components)
        {
            return new AddImportedComponentsOp(ModelDoc, components);
        }

        private GalraTia.Undoable.UndoableOperation CreateAttachImportedMacrosOp(
            IEnumerable<VUserMacro> macros)
        {
            return new AddImportedMacrosOp(ModelDoc, macros);
        }

        /// <summary>
        /// The flag is set before the bar appears so the next timer tick switches into tracking
        /// mode; Invoke waits until the marquee is shown.
        /// </summary>
        private void StartSimulationProgress()
        {
            _simulationStatusTracking = true;
            Invoke(new Action(ShowProgressBar));
        }

        private void StopSimulationProgress()
        {
            // Clearing the flag ends tracking mode on later ticks, and this call itself puts
            // "Ready" back and hides the bar.
            _simulationStatusTracking = false;
            Invoke(new Action(() =>
                                  {
                                      simStatusStatusBarItem.Caption = @"Ready";
                                      HideProgressBar();
                                  }));
        }

        private void StatusBarUpdateErrorsAndWarnings()
        {
            // Recounting is deferred to the timer so bursts of changes cost one refresh.
            _errorsAndWarningsChangesMade = true;
        }
        #endregion

        #region UpdateStatusBar
        private void DisplaySimulationTracking()
        {
            // Tracks the first task in the keeper's list that has not completed; with none, the
            // status bar is left unchanged.
            var nextTask = TaskProgressKeeper.Instance.Tasks.FirstOrDefault(t => !t.Task.Completed);

            if (nextTask == null)
            {
                return;
            }

            // The running model's errors and warnings are added to the counts left by the last
            // full refresh, which stay as they are, so repeated ticks show the same totals.
            var errorCount = _statusBarErrorCount;
            var warningCount = _statusBarWarningCount;
            if (nextTask.Task?.Model != null)
            {
                errorCount += nextTask.Task.Model.ModelErrors.Count();
                warningCount += nextTask.Task.Model.ModelWarnings.Count();
            }

            errorCountStatusBarItem.Caption = $@"Errors: {errorCount}";
            warningCountStatusBarItem.Caption = $@"Warnings: {warningCount}";

            // Skips the progress text and bar when there are no time slices, which also keeps the
            // percentage below from dividing by zero.
            if (VE_PrimitiveBase.RTModel_NumberOfTimeSlices > 0)
            {
                // An iteration suffix appears only when the run config has an Analysis:
                // optimization tasks report IterationNumber, others the model's Iteration;
                // otherwise no suffix is added.
                int? iteration = nextTask.Task?.ActiveRunConfig.Analysis != null
                    ? (nextTask.Task is RuntimeTaskOptimization optTask ? optTask.IterationNumber : nextTask.Task?.Model?.Iteration)
                    : null;
                var iterationAppendText = iteration.HasValue ? $"({iteration.Value})" : string.Empty;
                // Math.Min caps the shown slice at the total. For a task named Base at iteration 3
                // with current slice 55 of 50 this gives "Running "Base"...(3)50 / 50".
                simStatusStatusBarItem.Caption =
                    $"Running \"{nextTask.Task?.Name}\"...{iterationAppendText}"
                    + Math.Min(VE_PrimitiveBase.RTModel_CurrentTimeSlice, VE_PrimitiveBase.RTModel_NumberOfTimeSlices)
                    + " / "
                    + VE_PrimitiveBase.RTModel_NumberOfTimeSlices;
                // Swaps the marquee set by ShowProgressBar for the determinate bar.
                simBarEditItem.Edit = repositoryItemProgressBar1;
                // Integer percentage: slice 37 of 120 gives 3700 / 120 = 30.
                var totalValue = 100 * VE_PrimitiveBase.RTModel_CurrentTimeSlice / VE_PrimitiveBase.RTModel_NumberOfTimeSlices;
                simBarEditItem.EditValue = totalValue;
            }
        }

        /// <summary>
        /// With updateSimulationStatus true, it shows live run progress or resets the caption to
        /// "Ready". Otherwise it recounts errors, warnings and results from ModelDoc, and those
        /// counts become the base that live tracking adds to.
        /// </summary>
        private void UpdateStatusBar(bool updateSimulationStatus)
        {
            if (updateSimulationStatus)
            {
                // Tracking has stopped, so "Ready" is written once if the tracking display was
                // still marked as started; no recount happens in this mode.
                if (!_simulationStatusTracking)
                {
                    if (_simulationTrackingDisplayStarted)
                    {
                        _simulationTrackingDisplayStarted = false;
                        Invoke(new Action(() => simStatusStatusBarItem.Caption = "Ready"));
                    }

                    return;
                }

                Invoke(new Action(DisplaySimulationTracking));

                return;
            }

            if (ModelDoc == null)
            {
                return;
            }
            
            // A missing model gives zero errors and warnings rather than failing.
            var errorCount = ModelDoc.ModelObj?.ErrorKeeper.AllErrors.Count(t => t.Severity == VErrorStatus.Error)??0;
            var warningCount = ModelDoc.ModelObj?.ErrorKeeper.AllErrors.Count(t => t.Severity == VErrorStatus.Warning) ?? 0;
            var results = ModelDoc.ModelRunResults?.Count() ?? 0;

            //update values before marshalling...
            _statusBarErrorCount = errorCount;
            _statusBarWarningCount = warningCount;
            _statusBarResultsCount = results;

            Invoke(new Action(() =>
{
    errorCountStatusBarItem.Caption = @"Errors: " + _statusBarErrorCount;
    warningCountStatusBarItem.Caption = @"Warnings: " + _statusBarWarningCount;
    resultsStatusBarItem.Caption = @"Results: " + _statusBarResultsCount;
    // The stored run message is written only while its flag is set, and the item is made visible
    // the first time.
    if (_runMessageUpdated)
    {
        runStatusMessage.Caption = _runMessage;
        if (runStatusMessage.Visibility != BarItemVisibility.Always)
        {
            runStatusMessage.Visibility = BarItemVisibility.Always;
        }
    }
}));
        }

        /// <summary>
        /// needsUpdate selects the mode passed to UpdateStatusBar: true while a run is tracked, and
        /// true once more on the first tick after tracking ends. No refresh happens unless at least
        /// one of the three change flags is set.
        /// </summary>
        private void updateStatusBarTimer_Tick(object sender, EventArgs e)
        {
            //Only update the Status Bar if something was changed...
            var needsUpdate = false;
            if (_simulationStatusTracking)
            {
                if (!_simulationTrackingDisplayStarted)
                {
                    _simulationTrackingDisplayStarted = true;
                }
                needsUpdate = true;
            }
            else if (_simulationTrackingDisplayStarted)
            {
                needsUpdate = true;
                _simulationTrackingDisplayStarted = false;
            }

            if ((_errorsAndWarningsChangesMade) ||
                (_runMessageUpdated) ||
                (_iterationNumberChanged))
            {
                // Only these two flags are reset here, before the refresh.
                _errorsAndWarningsChangesMade = false;
                _iterationNumberChanged = false;

                UpdateStatusBar(needsUpdate);
            }
        }
        #endregion

        #region IterationNumberChanged
        private void IterationNumberChanged()
        {
            _iterationNumberChanged = true;
        }
        #endregion
        #region Method ShowProgressBar
        /// <summary>
        /// Starts with an indeterminate marquee, because no slice count is known until
        /// DisplaySimulationTracking runs.
        /// </summary>
        private void ShowProgressBar()
        {
            simBarEditItem.Visibility = BarItemVisibility.Always;
            simBarEditItem.Edit = repositoryItemMarqueeProgressBar2;
            simBarEditItem.EditValue = 0;
            repositoryItemMarqueeProgressBar2.Stopped = false;
        }

        /// <summary>
        /// Stopping the marquee as well as hiding the item keeps it from animating while hidden.
        /// </summary>
        private void HideProgressBar()
        {
            simBarEditItem.Visibility = BarItemVisibility.Never;
            repositoryItemMarqueeProgressBar2.Stopped = true;
        }
        #endregion

        #region UpdateRunMessage
        /// <summary>
        /// Stores the message for the next timer refresh rather than touching the control here, so
        /// it can be called from any thread.
        /// </summary>
        private void UpdateRunMessage(string message)
        {
            _runMessageUpdated = true;
            _runMessage = message;
        }
        #endregion

        /// <summary>
        /// The error and warning counters both open the same error list.
        /// </summary>
        private void errorCountStatusBarItem_ItemDoubleClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoShowErrorList();
        }

        private void warningCountStatusBarItem_ItemDoubleClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoShowErrorList();
        }

        /// <summary>
        /// Double-clicking the results counter opens the scenario roster.
        /// </summary>
        private void resultsStatusBarItem_ItemDoubleClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoShowScenarioRoster();
        }

        /// <summary>
        /// Format string: {1} supplies the opening line and {0} names where the error occurred.
        /// </summary>
        public static readonly string UNEXPECTED_ERROR_MSG = "{1}\r\n\r\nAn unexpected error has occurred in {0}. If you believe that the error is not in your model, please contact support services. Debugging information has been copied to the clipboard - you are encouraged to paste it into any email you send to support services.";
    }

    /// <summary>
    /// Holds five independent boolean flags, one for each named window or pane.
    /// </summary>
    public class DesignModeState
    {
        public bool Console { get; set; }
        public bool ErrorList { get; set; }
        public bool ScenarioOverview { get; set; }
        public bool ModelOverview { get; set; }
        public bool TaskProgress { get; set; }
    }
}
