/*
 * Menu and toolbar clicks on the main form are handled here, mostly by forwarding to the window
 * keeper, the undo manager, the model document or the active DiagramForm. The console, error list
 * and task progress panes share one show pattern: an existing pane is activated; otherwise a new
 * pane is created, tabbed with another of the three if one is displayed, or docked at the bottom.
 * Undo and redo read the next operation's checking flags before running it, then re-run model
 * checks and refresh error glyphs on every diagram. SwitchToAppMode records in DesModeState which
 * panes it closed, and SwitchToDesignMode reads those flags to reopen them, so the two calls are
 * meant to alternate. Diagram back and forward navigation set _isNavigatingDiagramHistory so that
 * DocumentManager_DocumentActivate does not add history entries for those moves.
 */
#region
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using Infralution.Licensing;
using SynoLio;
using VentityGlobals;
using GalraTia;
using GalraTia.DataVisualization;
using GalraTia.Diagrams;
using GalraTia.ModelOverview;
using GalraTia.Plotting;
using GalraTia.StyleSheet;
using GalraTia.Undoable;
using GarveRo;
using VE_RuntimeManager;
using VenUtils;
using GalraTia.AppMain.WinFinders;
using GalraTia.Units;
using Northwoods.Go.Svg;
using Northwoods.Go.Xml;
using GalraTia.Diagrams.DiagramCustomControls;
using Control = System.Windows.Forms.Control;
#endregion

namespace GalraTia.AppMain
{
    public partial class AppMainForm : Form, IAppCommandTarget, IRuntimeAccessibleApp
    {
        /// <summary>
        /// Shows the console pane, reusing a displayed one when there is one. A new pane joins a
        /// displayed task progress or error list pane as a tab, or docks at the bottom if neither
        /// is shown.
        /// </summary>
        private void DoShowConsole()
        {
            // Calls from a non-UI thread, such as ProcessException, are queued onto the UI thread
            // with BeginInvoke, so such a caller returns before the pane exists.
            if (InvokeRequired) { BeginInvoke(new Action(DoShowConsole)); return; }
            const string consoleCaption = "Console";
            // A true result means an existing ConsolePane was brought forward, so no second
            // console is created.
            if (_windowKeeper.Activate(
                    new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true, paneTypes: typeof(ConsolePane))))
            {
                return;
            }

            var consoleView = new ConsolePane(AppGlobals.ConsoleWriter);

            // The task progress pane is preferred as a tab partner; the error list pane is used
            // only when no task progress pane is displayed.
            var otherView = _windowKeeper.GetWindowPanes(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true,
                paneTypes: typeof(TaskProgressPane))).FirstOrDefault() ?? _windowKeeper.GetWindowPanes(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true,
                paneTypes: typeof(ErrorListPane))).FirstOrDefault();
            // With a partner, the palette is created floating and DockAsTabs then moves it into
            // the partner's group; with no partner it docks at the bottom by itself.
            IWinStyleProxy p = _windowKeeper.CreatePalette(consoleView, otherView != null ? DockingStyle.Float : DockingStyle.Bottom);
            p.SetCaption(consoleCaption);

            if (otherView != null)
                _windowKeeper.DockAsTabs(otherView, consoleView);
        }

        private void ErrorListMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoShowErrorList();
        }

        /// <summary>
        /// Same pattern as DoShowConsole, with the console tried first as a partner and then task
        /// progress. There is no InvokeRequired check here, so callers must already be on the UI
        /// thread, as WinForms requires for creating controls.
        /// </summary>
        public void DoShowErrorList()
        {
            const string errorsCaption = "Error List";
            if (_windowKeeper.Activate(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true, paneTypes: typeof(ErrorListPane))))
            {
                return;
            }

            // The pane receives this form and the ModelDoc current at the time it is created.
            var errorView = new ErrorListPane { App = this, ModelDoc = ModelDoc };

            var otherView = _windowKeeper.GetWindowPanes(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true,
                paneTypes: typeof(ConsolePane))).FirstOrDefault() ?? _windowKeeper.GetWindowPanes(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true,
                paneTypes: typeof(TaskProgressPane))).FirstOrDefault();

            IWinStyleProxy p = _windowKeeper.CreatePalette(errorView, otherView != null ? DockingStyle.Float : DockingStyle.Bottom);

            p.SetCaption(errorsCaption);

            if (otherView != null)
                _windowKeeper.DockAsTabs(otherView, errorView);
        }

        private void TaskProgressMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoShowTaskProgressPane(false);
        }

        // This method activates the task progress view.
        // If it's already present in a docked container
        // set the value of onlyActivate to true.
        public void DoShowTaskProgressPane(bool onlyActivate = false)
        {
            // Partner order here is the console first, then the error list.
            const string TaskProgressCaption = "Task Progress";
            if (_windowKeeper.Activate(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true, paneTypes: typeof(TaskProgressPane))))
            {
                return;
            }

            // With onlyActivate, a missing pane is left missing; the call only brings forward one
            // that already exists.
            if (onlyActivate)
            {
                return;
            }

            var otherView = _windowKeeper.GetWindowPanes(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true,
                paneTypes: typeof(ConsolePane))).FirstOrDefault() ?? _windowKeeper.GetWindowPanes(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true,
                paneTypes: typeof(ErrorListPane))).FirstOrDefault();

            var taskProgressPane = new TaskProgressPane { App = this, ModelDoc = ModelDoc };

            IWinStyleProxy p = _windowKeeper.CreatePalette(taskProgressPane, otherView != null ? DockingStyle.Float : DockingStyle.Bottom);

            p.SetCaption(TaskProgressCaption);

            if (otherView != null)
                _windowKeeper.DockAsTabs(otherView, taskProgressPane);
        }
       
        /// <summary>
        /// Model checking after an undo runs only when user prefs enable it. A whole-model check
        /// takes precedence over a units-only check, and either check is followed by a glyph
        /// refresh on all diagrams.
        /// </summary>
        private void UndoMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!_undoManager.HasUndoable)
                return;

            try
            {
                using (new WaitCursorManager(this))
                {
                    // Get the undoable so that we can check the flags
                    bool checkWholeModel = ModelDoc.UserPrefs.ModelCheckingEnabled
                        && _undoManager.NextUndoableInfo.ShouldCheckWholeModel;
                    // The flags are read before Undo() because afterwards NextUndoableInfo
                    // describes a different operation.
                    bool checkUnits = ModelDoc.UserPrefs.ModelCheckingEnabled
                        && _undoManager.NextUndoableInfo.ShouldCheckUnits;

                    // Try to undo
                    _undoManager.Undo();

                    // When whole-model checking runs, the units check is skipped; units are
                    // checked alone only when the operation asked for units but not the whole
                    // model.
                    if (checkWholeModel)
                    {
                        ModelDoc.ModelObj.MyModelChecker.CheckWholeModel();
                        UpdateAllNodeErrorGlyphs();
                    }
                    else if (checkUnits)
                    {
                        ModelDoc.ModelObj.MyModelChecker.CheckUnits();
                        UpdateAllNodeErrorGlyphs();
                    }
                }
            }
            catch (NotImplementedException)
            {
                // The null-conditional falls back to "this operation" when the manager has no info
                // for the next undoable.
                string strMsg1 = "Undoing " + (_undoManager.NextUndoableInfo?.Description ?? "this operation") + " is not yet implemented";
                MessageBox.Show(this, strMsg1, "NotImplementedException");
            }
        }

        /// <summary>
        /// Mirrors the undo handler, reading the flags from NextRedoableInfo before Redo(). It has
        /// no NotImplementedException catch, so that exception leaves this handler.
        /// </summary>
        private void RedoMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!_undoManager.HasRedoable)
                return;

            using (new WaitCursorManager(this))
            {
                // Get the redoable so that we can check the flags
                bool checkWholeModel = ModelDoc.UserPrefs.ModelCheckingEnabled
                    && _undoManager.NextRedoableInfo.ShouldCheckWholeModel;
                bool checkUnits = ModelDoc.UserPrefs.ModelCheckingEnabled
                    && _undoManager.NextRedoableInfo.ShouldCheckUnits;

                // Try to redo
                _undoManager.Redo();

                if (checkWholeModel)
                {
                    ModelDoc.ModelObj.MyModelChecker.CheckWholeModel();
                    UpdateAllNodeErrorGlyphs();
                }
                else if (checkUnits)
                {
                    ModelDoc.ModelObj.MyModelChecker.CheckUnits();
                    UpdateAllNodeErrorGlyphs();
                }
            }
        }

        /// <summary>
        /// The clipboard commands act only when the active view is a DiagramForm; for any other
        /// view the null-conditional makes them do nothing.
        /// </summary>
        private void CutMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            (_windowKeeper.ActiveView as DiagramForm)?.DoCut();
        }

        private void CopyMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            (_windowKeeper.ActiveView as DiagramForm)?.DoCopy();
        }

        private void PasteMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            (_windowKeeper.ActiveView as DiagramForm)?.DoPaste();
        }

        private void PasteAsNewMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            (_windowKeeper.ActiveView as DiagramForm)?.DoPasteAsNew();
        }

        private void RunModelMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoRunModelCmd();
        }

        private void AbortModelToolButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoAbortModelCmd();
        }

        // Global Unhandled Exception handlers.
        public void UnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object and need not be an Exception. Non-exception
            // objects are wrapped in an ApplicationException that names their runtime type, for
            // example "Software threw a System.String.", so ProcessException always receives an
            // Exception.
            object exception = e.ExceptionObject;
            Exception exceptionObj = exception as Exception;
            if (exceptionObj != null)
            {
                ProcessException(exceptionObj);
            }
            else
            {
                var description = "Software threw a " + exception.GetType().FullName + ".";
                ProcessException(new ApplicationException(description));
            }
        }

        /// <summary>
        /// Delivers thread exceptions to the same reporting path as process-wide unhandled
        /// exceptions.
        /// </summary>
        public void OtherwiseUnhandledThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            ProcessException(e.Exception);
        }

        /// <summary>
        /// Reports an exception by copying a stamped stack trace to the clipboard, showing the
        /// console and, outside the debugger, showing a message box. Returns true when a trace was
        /// copied. RuntimeExceptionBase exceptions are ignored unless a debugger is attached.
        /// </summary>
        private bool ProcessException(Exception e)
        {
            bool exceptionProcessed = false;
            if (!(e is RuntimeExceptionBase) || Debugger.IsAttached)
            {
                // the AggregateException is being returned on canceled threads 
                //(i.e. from the run model button) so we only need to process its children
                if (e is AggregateException exception)
                {
                    // Each inner exception of an AggregateException is reported through this same
                    // method, and the result becomes true once any inner call returns true.
                    foreach (var innerException in exception.InnerExceptions)
                        exceptionProcessed = exceptionProcessed || ProcessException(innerException);
                }
                else
                {
                    // An exception whose message starts with this prefix and that has an inner
                    // exception is replaced by that inner exception, so the report and message box
                    // show the inner error.
                    if (e.Message.StartsWith("Executive with hashcode")
                        && (e.InnerException != null))
                        e = e.InnerException;

                    // get the detailed exception trace text
                    string detail = ExceptionUtils.GetExceptionDetail(e);

                    // GetEntryAssembly gives the executable's assembly, whose version supplies the
                    // build stamp.
                    Assembly assem = Assembly.GetEntryAssembly();
                    Version ver = assem.GetName().Version;

                    // The Build part of the version counts days from the base date: a Build of 0
                    // gives the base date itself, and each unit adds one day.
                    DateTime buildDate = new DateTime(2000, 1, 1);
                    // add the build number as days to jan 1 2000, which is simple versioning strategy
                    buildDate = buildDate.AddDays(ver.Build);
                    // Assembly.ToString gives the full name, such as "App, Version=x,
                    // Culture=neutral, PublicKeyToken=null". Cutting at k - 1 drops the space
                    // before "Culture" and leaves "App, Version=x,". The k > 0 check leaves names
                    // without Culture untouched.
                    string asmbly = assem.ToString();
                    // trim off any un-needed data
                    int k;
                    if ((k = asmbly.IndexOf("Culture")) > 0)
                        asmbly = asmbly.Substring(0, k - 1);
                    string versiontext =
                        "VENTITY STACK TRACE " + asmbly + "  " + buildDate.ToShortDateString() + " \n\r";
                    if (!string.IsNullOrEmpty(detail))
                    {
                        // The clipboard must be set on the STA UI thread. Invoke runs the call
                        // there and blocks until it finishes, so the copy is done before the
                        // console is requested.
                        Invoke(new Action(() =>
                        {
                            Clipboard.SetText(versiontext + detail);
                        }));
                        exceptionProcessed = true;
                        // DoShowConsole marshals itself to the UI thread, so calling it from here
                        // is fine on any thread.
                        DoShowConsole();
                    }

                    // Only show the message box if not debugging
                    if (!Debugger.IsAttached)
                    {
                        // CompileModelException produces no message box; its trace is still copied
                        // and the console still shown.
                        if (!(e is CompileModelException))
                        {
                            // UNEXPECTED_ERROR_MSG is formatted with the product name as argument
                            // 0 and the exception message as argument 1.
                            string strMsg1 = String.Format(UNEXPECTED_ERROR_MSG, Application.ProductName, e.Message);
                            MessageBox.Show(this, strMsg1, Application.ProductName, MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                    }
                }
            }

            return exceptionProcessed;
        }

        /// <summary>
        /// Setting a new value pushes it to every DiagramForm pane, docked or not; setting the same
        /// value again touches no pane.
        /// </summary>
        public bool InSynthesimMode
        {
            set
            {
                if (_InSynthesimMode != value)
                {
                    _InSynthesimMode = value;
                    var Panes = _windowKeeper.GetWindowPanes(new WinFinderByTypes(displayPanesOnly: false,
                        closeIfNotFound: true, paneTypes: typeof(DiagramForm)));
                    foreach (var pane in Panes)
                    {
                        var diagrpane = (DiagramForm)pane;
                        diagrpane.InSynthesimMode = _InSynthesimMode;
                    }
                }
            }
            get { return _InSynthesimMode; }
        }

        /// <summary>
        /// The menu item's checked state is the single source for the mode.
        /// </summary>
        private void SyntheSimModeToolStripMenuItem_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            InSynthesimMode = syntheSimModeToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Opens the units manager at most once; a second click only activates the existing pane.
        /// </summary>
        private void UnitsManagerMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_windowKeeper.Activate(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true, paneTypes: typeof(UnitsManagerPane))))
            {
                return;
            }

            UnitsManagerPane t = new UnitsManagerPane(this, _modelDoc);
            // The pane keeps its own palette proxy so it can later refer to the container it was
            // placed in.
            t.WinProxy = _windowKeeper.CreatePalette(t, DockingStyle.Float);
        }

        private void NewModelToolButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoNewModelCmd();
        }

        private void OpenModelToolButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoOpenModelCmd();
        }

        private void CloseModelToolButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoCloseModelCmd();
        }

        private void SaveToolButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // After saving, IsFastDataChange is cleared.
            ModelDoc.Save();
            IsFastDataChange = false;
        }

        private void RunModelToolButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoRunModelCmd();
        }

        private void ConfigureRunMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoConfigureRunCmd();
        }

        private void ConfigureRunToolButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoConfigureRunCmd();
        }



        /// <summary>
        /// Opens a single floating style chooser, reusing an existing one. Caption and tab text are
        /// set separately because the proxy exposes them as separate properties.
        /// </summary>
        private void StyleChooserToolStripMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            const string styleChooserCaption = "Style Chooser";
            const string styleChooserTabText = "Style Chooser";
            if (_windowKeeper.Activate(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true, paneTypes: typeof(StyleChooserPane))))
            {
                return;
            }

            var chooserPane = new StyleChooserPane(this, _styleSheetMgr) { ModelDoc = ModelDoc };

            var paletteProxy = _windowKeeper.CreatePalette(chooserPane, DockingStyle.Float);

            paletteProxy.SetCaption(styleChooserCaption);
            paletteProxy.SetTabText(styleChooserTabText);
        }

        /// <summary>
        /// An unknown name yields null from the manager, so nothing changes. A found sheet is
        /// applied as an undoable operation, so Undo can revert it.
        /// </summary>
        public void DoApplyModelStyleSheet(string styleSheetName)
        {
            var styleSheet = _styleSheetMgr.GetStyleSheet(styleSheetName);
            if (styleSheet != null)
                DoUndoableOperation(new ApplyModelStyleSheetOp(ModelDoc, styleSheet));
        }

        private void ViewHelpToolStripMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoViewHelpCmd();
        }

        /// <summary>
        /// There is no Activate check, so each click opens another floating pane. The hierarchical
        /// and flat views share the same caption and differ only in the view type passed in.
        /// </summary>
        private void EquationsHierarchicalViewBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            const string hierarchicalViewCaption = "Equation Listing Control";
            var v = new EquationReviewOverviewPane(ModelDoc, this, EquationReviewOverviewPane.EquationsViewType.Hierarchical);

            IWinStyleProxy p = _windowKeeper.CreatePalette(v, DockingStyle.Float);
            p.SetCaption(hierarchicalViewCaption);
        }

        private void EquationsFlatViewBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            const string flatViewCaption = "Equation Listing Control";
            var v = new EquationReviewOverviewPane(ModelDoc, this, EquationReviewOverviewPane.EquationsViewType.Flat);

            IWinStyleProxy p = _windowKeeper.CreatePalette(v, DockingStyle.Float);
            p.SetCaption(flatViewCaption);
        }

        private void EquationsFlatViewExportBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoExportEquationsViewToExcel();
        }

        private void ImportVensimModelMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoImportVensimModelCmd();
        }

        /// <summary>
        /// Hides the design menus and shows bar1, opens each capsule's Main diagram and closes
        /// capsule inspectors. It then switches every DiagramForm to app mode and closes the design
        /// panes, recording what Close returned in DesModeState.
        /// </summary>
        public void SwitchToAppMode()
        {
            WinFinder consoleFinder = new WinFinderByTypes(displayPanesOnly: true, closeIfNotFound: true
                , paneTypes: typeof(ConsolePane));
            WinFinder modelOverviewFinder = new WinFinderByTypes(displayPanesOnly: true, closeIfNotFound: true
                , paneTypes: typeof(ModelOverviewPane));
            WinFinder scenarioOverviewFinder = new WinFinderByTypes(displayPanesOnly: true, closeIfNotFound: true
                , paneTypes: typeof(ScenarioEntityOverviewPane));
            WinFinder errorListPaneFinder = new WinFinderByTypes(displayPanesOnly: true, closeIfNotFound: true
                , paneTypes: typeof(ErrorListPane));
            WinFinder diagramFormFinder = new WinFinderByTypes(displayPanesOnly: false, closeIfNotFound: true
                , paneTypes: typeof(DiagramForm));
            // Add mode indicator and remove unnecessary windows
            Text = Text + " - Application Mode";

            bar1.Visible = true;
            toolBarDx.Visible = false;
            menuBarDx.Visible = false;

            // The active diagram is captured before capsule diagrams are opened so it can be
            // activated again once the loop finishes.
            var v = _windowKeeper.ActiveView as DiagramForm;
            // Check to open capsules in diagrams and close capsule inspectors
            foreach (var capsule in ModelDoc.ModelObj.AllCapsules)
            {
                // Only capsules that have a diagram named "Main" get one opened, but every
                // capsule's inspector is closed.
                if (capsule.GetDiagram("Main") != null)
                    DoOpenDiagram(capsule.MyTag, "Main");

                _windowKeeper.Close(new CapsuleInspectorFinder(capsule.MyTag));
            }

            if (v != null)
                _windowKeeper.Activate(new WinFinderByContent(v));



            foreach (var pane in _windowKeeper.GetWindowPanes(diagramFormFinder))
            {
                var diagramPane = (DiagramForm)pane;
                diagramPane.ModeChange(true);
            }
            // Each Close result is stored so SwitchToDesignMode can reopen the pane when its flag
            // is true.
            DesModeState.Console = _windowKeeper.Close(consoleFinder);
            DesModeState.ModelOverview = _windowKeeper.Close(modelOverviewFinder);
            DesModeState.ScenarioOverview = _windowKeeper.Close(scenarioOverviewFinder);
            DesModeState.ErrorList = _windowKeeper.Close(errorListPaneFinder);
        }

        /// <summary>
        /// Undoes SwitchToAppMode. It must only follow a SwitchToAppMode call: the title is cut by
        /// 19 characters, which removes real title text otherwise and throws when the title is
        /// shorter than 19 characters.
        /// </summary>
        public void SwitchToDesignMode()
        {
            WinFinder diagramFormFinder = new WinFinderByTypes(displayPanesOnly: false, closeIfNotFound: true
                , paneTypes: typeof(DiagramForm));
            int textlen = Text.Length;
            // For example, "Model - Application Mode" (24 characters) becomes the first 5
            // characters, "Model".
            Text = Text.Substring(0, textlen - 19);
            bar1.Visible = false;

            // Changes focus back to design mode
            foreach (var pane in _windowKeeper.GetWindowPanes(diagramFormFinder))
            {
                var diagramPane = (DiagramForm)pane;
                diagramPane.ModeChange(false);
            }
            // The menus are shown again only after every diagram has been switched back to design
            // mode.
            menuBarDx.Visible = true;
            toolBarDx.Visible = true;

            //put back windows back if needed
            if (DesModeState.Console)
                DoShowConsole();
            // Each pane is reopened through its normal show method, so reopened panes are placed
            // by the same tab-or-bottom rules.
            if (DesModeState.ModelOverview)
                DoShowModelOverview();
            if (DesModeState.ScenarioOverview)
                DoShowScenarioEntityOverview();
            if (DesModeState.ErrorList)
                DoShowErrorList();
            if (DesModeState.TaskProgress)
                DoShowTaskProgressPane();
        }

        /// <summary>
        /// The check box change is ignored when no model is open, so logging state is not carried
        /// over to a model opened later.
        /// </summary>
        private void LogActionsCheckBox_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (HasModelOpen)
                ModelDoc.ModelObj.ActionLoggingEnabled = logActionsCheckBox.Checked;
        }

        private void ResetSlidersToolButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            (_windowKeeper.ActiveView as DiagramForm)?.ResetAllSliders();
        }


        /// <summary>
        /// Exports the active diagram to the chosen file. The extension picks SVG, a metafile or a
        /// bitmap encoder; a non-diagram active view or a cancelled dialog exports nothing.
        /// </summary>
        private void ExportdiagramMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var v = _windowKeeper.ActiveView as DiagramForm;
            if (v == null)
                return;

            using (var exportDialog = new SaveFileDialog())
            {
                exportDialog.Filter =
                    "Png Image (.png)|*.png|"
                        + "JPEG Image (.jpeg)|*.jpeg|"
                        + "Bitmap Image (.bmp)|*.bmp|"
                        + "Gif Image (.gif)|*.gif|"
                        + "Tiff Image (.tiff)|*.tiff|"
                        + "Emf  (.emf)|*.emf|"
                        + "Wmf (*.wmf)|*.wmf|"
                        + "Svg (.svg)|*.svg"
                    ;
                var diagView = v.MyView;
                var doc = diagView.Document;
                // The document bounds are padded by 100 units on each side. For example, bounds at
                // (0, 0) sized 400 by 300 become (-100, -100) sized 600 by 500.
                var rect = doc.ComputeBounds();
                rect.X -= 100;
                rect.Y -= 100;
                rect.Width += 200;
                rect.Height += 200;

                if (exportDialog.ShowDialog() != DialogResult.OK)
                    return;

                // GetExtension returns null only for a null path. A name without an extension
                // gives an empty string, which reaches the bitmap branch and takes its format from
                // the filter.
                string ext = Path.GetExtension(exportDialog.FileName);
                if (ext == null)
                    return;

                // The leading dot is removed and extensions are compared case-insensitively, so
                // ".PNG" matches "png".
                if (ext.StartsWith("."))
                    ext = ext.Substring(1).Trim();

                if (ext.Equals("svg", StringComparison.InvariantCultureIgnoreCase))
                {
                    //Svg is written using GoSvgWriter In DiagramGoView
                    var exporter = new GoSvgWriter();
                    // One transformer is registered for each hosted custom control type, so the
                    // SVG writer has a generator for each of these embedded controls.
                    exporter.AddTransformer(new GeneratorGoCustomControlNode<GoCustomControlNode<GoCustomControl<VLineChartView>>>());
                    exporter.AddTransformer(new GeneratorGoCustomControlNode<GoCustomControlNode<GoCustomControl<RichTextCustomControl>>>());
                    exporter.AddTransformer(new GeneratorGoCustomControlNode<GoCustomControlNode<GoCustomControl<ButtonControl>>>());
                    exporter.AddTransformer(new GeneratorGoCustomControlNode<GoCustomControlNode<GoCustomControl<ImageSelector>>>());
                    exporter.AddTransformer(new GeneratorGoCustomControlNode<GoCustomControlNode<GoCustomControl<SliderControl>>>());
                    exporter.AddTransformer(new GeneratorGoCustomControlNode<GoCustomControlNode<GoCustomControl<MultiSliderControl>>>());
                    exporter.View = diagView;
                    exporter.Generate(exportDialog.FileName);
                }
                else if (ext.Equals("emf", StringComparison.InvariantCultureIgnoreCase) ||
                         ext.Equals("wmf", StringComparison.InvariantCultureIgnoreCase))
                {
                    // EMF and WMF share one metafile path at scale 1; SaveMetafile receives the
                    // chosen file name.
                    var mf = diagView.GetMetafileFromCollection(doc, rect, 1f, true);
                    diagView.SaveMetafile(mf, exportDialog.FileName);
                }
                else
                {
                    var img = diagView.GetBitmapFromCollection(doc, rect, 1f, true);

                    // The extension is matched against ImageFormat names. "jpg" and "tif" are taken
                    // as Jpeg and Tiff; any other extension uses the format of the chosen filter,
                    // or Png for the Emf, Wmf and Svg filters, which have no bitmap encoder.
                    var formats = new[]
                    {
                        ImageFormat.Png, ImageFormat.Jpeg, ImageFormat.Bmp, ImageFormat.Gif, ImageFormat.Tiff
                    };
                    // ImageFormat.ToString gives names such as "Png" or "Jpeg", which is what the
                    // extension is compared against.
                    var imageFormat = formats.FirstOrDefault(t => t.ToString().Equals(ext, StringComparison.InvariantCultureIgnoreCase));
                    if (imageFormat == null && ext.Equals("jpg", StringComparison.InvariantCultureIgnoreCase))
                        imageFormat = ImageFormat.Jpeg;
                    if (imageFormat == null && ext.Equals("tif", StringComparison.InvariantCultureIgnoreCase))
                        imageFormat = ImageFormat.Tiff;
                    if (imageFormat == null)
                    {
                        // FilterIndex is 1-based, so the Gif filter, fourth in the list, gives
                        // index 3 and formats[3], which is Gif.
                        int index = exportDialog.FilterIndex - 1;
                        imageFormat = index >= 0 && index < formats.Length ? formats[index] : ImageFormat.Png;
                    }
                    // File.Create overwrites an existing file of the same name.
                    using (var stream = File.Create(exportDialog.FileName))
                    {
                        img.Save(stream, imageFormat);
                    }
                }
            }
        }

        /// <summary>
        /// A form shown with ShowDialog is not disposed when it closes, so it is disposed
        /// explicitly here.
        /// </summary>
        private void LicensingMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            LicenseBox form = new LicenseBox();
            form.ShowDialog(this);
            form.Dispose();
        }

        private void RunRosterBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoShowScenarioRoster();
        }

        private void PresentationViewMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ActivatePresentationView();
        }

        private void PresentationViewButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ActivatePresentationView();
        }

        /// <summary>
        /// Closes all panes and hides grids, palettes and toolbars on every DiagramForm by direct
        /// calls that are not undoable. It then hides control handles and turns units checking off
        /// through one compound operation, so a single Undo reverts both.
        /// </summary>
        private void ActivatePresentationView()
        {
            _windowKeeper.Close(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true, paneTypes: typeof(object))); // close all panes
            foreach (DiagramForm i in _windowKeeper.GetWindowPanes(
                    new WinFinderByTypes(closeIfNotFound: true, displayPanesOnly: false, paneTypes: typeof(DiagramForm))))
            {
                i.SetGridsVisibility(false);
                i.SetPaletteVisibility(false);
                i.SetToolbarVisibility(false);
            }
            var ops = new List<UndoableOperation>();
            foreach (var diag in ModelDoc.ModelObj.AllModelTreeNodes.OfType<Diagram>())
            {
                // The cast requires every diagram's parent to be a Capsule; any other parent
                // throws InvalidCastException.
                var cap = ((Capsule)diag.Parent).MyTag;
                // Only nodes whose type maps to a control model item get their handles toggled.
                foreach (var node in diag.AllNodes.Where(node => node.NodeType.HasCorrespondingModelItemType()
                    && node.NodeType.ToModelItemType().IsAControlType()))
                {
                    //don't undo caption hidden just because they're shrunk
                    if (!node.CaptionHidden)
                        ops.Add(new ToggleCustomControlHandleVisiblityOp(ModelDoc, cap, node.PartID, diag.Name));
                }
            }
            // A units-checking change is added only when checking is currently on, and it is set
            // to false through the lambda.
            if (ModelDoc.ModelObj.UnitsCheckingEnabled)
                ops.Add(new ChangeModelPropertyOp<bool>(ModelDoc, true, false,
                  (model, value) => model.UnitsCheckingEnabled = value));

            // When nothing needs changing, no operation is pushed, so the undo stack is not given
            // an empty step.
            if (ops.Any())
                DoUndoableOperation(new CompoundUndoableOp(null, (IEnumerable<UndoableOperation>)ops, false));
        }

        private void ImportVensimModel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoImportVensimModelCmd();
        }

        /// <summary>
        /// Records the newly activated diagram in the navigation history and refreshes UI states.
        /// Activations caused by back or forward navigation are skipped so that stepping through
        /// history does not rewrite it.
        /// </summary>
        private void DocumentManager_DocumentActivate(object sender, DevExpress.XtraBars.Docking2010.Views.DocumentEventArgs e)
        {
            //Don't mess around with diagram history just because I told you to go a diagram
            if (_isNavigatingDiagramHistory)
                return;

            // Documents whose control is not a DiagramForm, or a null document, do not affect
            // history.
            var diagramForm = e.Document?.Control as DiagramForm;
            if (diagramForm == null)
                return;

            ModelItemLocator nodeLocator = diagramForm.MyView.MyDiagram.ToLocator();
            // Update history
            _diagramNavHistory.HandleNavToItem(nodeLocator);
            // Need to update UI
            UpdateUiStates();
        }

        // Goes back one previous item in history
        private void prevDiagramToolButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // History entries whose model item no longer exists, such as deleted diagrams, are
            // removed before stepping back, so GoBack lands on a diagram that can still be opened.
            while (_diagramNavHistory.HasPastItems &&
                   ModelDoc.ModelObj.GetModelItem(_diagramNavHistory.PreviousItem) == null)
                _diagramNavHistory.Remove(_diagramNavHistory.PreviousItem);

            if (_diagramNavHistory.HasPastItems)
            {
                var prev = _diagramNavHistory.GoBack();
                // Flag that we are in the middle of changing the diagram nav history
                _isNavigatingDiagramHistory = true;
                // The flag set just before this call makes DocumentManager_DocumentActivate ignore
                // the activation that opening the diagram triggers.
                DoOpenDiagram(prev.ParentTag, prev.ItemName);
                // And unset after we are done
                _isNavigatingDiagramHistory = false;
            }

            // UI states are refreshed even when there was nothing to go back to, because removing
            // stale entries may have changed HasPastItems.
            UpdateUiStates();
        }

        // Goes forward one item in history
        private void nextDiagramToolButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Stale entries ahead are removed in the same way before stepping forward.
            while (_diagramNavHistory.HasFutureItems &&
                   ModelDoc.ModelObj.GetModelItem(_diagramNavHistory.NextItem) == null)
                _diagramNavHistory.Remove(_diagramNavHistory.NextItem);

            if (_diagramNavHistory.HasFutureItems)
            {
                var next = _diagramNavHistory.GoForward();
                // Flag that we are in the middle of changing the diagram nav history
                _isNavigatingDiagramHistory = true;
                // The same flag guard keeps this open from being recorded as new history.
                DoOpenDiagram(next.ParentTag, next.ItemName);
                // And unset after we are done
                _isNavigatingDiagramHistory = false;
            }
            // Refreshed in every case, since pruning alone can change HasFutureItems.
            UpdateUiStates();
        }

        /// <summary>
        /// Redraws error glyphs on every DiagramForm pane, docked or not, from the latest checker
        /// results. Undo and redo call it after re-checking the model.
        /// </summary>
        public void UpdateAllNodeErrorGlyphs()
        {
            var Panes = _windowKeeper.GetWindowPanes(new WinFinderByTypes(displayPanesOnly: false,
                            closeIfNotFound: true, paneTypes: typeof(DiagramForm)));
            foreach (var pane in Panes)
            {
                var diagrpane = (DiagramForm)pane;
                diagrpane.MyView.UpdateErrorGlyphs();
            }
        }
    }
}
