/*
 * Keeps the open model document and the main window in step: creating, opening, saving and closing
 * the model, and updating the title, toolbar and menus to match. New and open commands first go
 * through CloseModelAsked, which may save, stores the run name and open views in the model's user
 * preferences, closes the model's windows and sets ModelDoc to null; OpenModel later reads those
 * preferences back to reopen the views. Undoable edits go through DoUndoableOperation so model
 * checking follows them. UpdateUiStates runs after every change of model so the enabled states and
 * caption match it. The window's place and the last model are written to application preferences
 * as the form moves and closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using GalraTia.AppMain.WinFinders;
using GalraTia.DataVisualization;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer;
using GalraTia.Diagrams;
using GalraTia.Diagrams.DiagramCustomControls;
using GalraTia.Diagrams.ModelMaps;
using GalraTia.ItemEditor;
using GalraTia.ModelOverview;
using GalraTia.StyleSheet;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.Serial;
using SynoLio;
using VE_RuntimeManager.ModelInput;
using VentityGlobals;
using VenUtils;
using static VentityGlobals.AppGlobals;

namespace GalraTia.AppMain
{
    // The model's life in the window (new, open, save, close), the window's own state and the
    // menu items that only pass on to a command.
    public partial class AppMainForm
    {
        #region Commands
        /// <summary>
        /// Runs the operation through the undo manager so it can be undone, then checks the changed
        /// model. A whole-model check takes precedence over a units-only check. When checking is
        /// off, or the operation asks for neither check, no check runs and the error glyphs are not
        /// refreshed.
        /// </summary>
        public void DoUndoableOperation(IUndoable operation)
        {
            using (new WaitCursorManager(this))
            {
                // The operation is applied before any check so the checker sees the edited model.
                _undoManager.Do(operation);

                // The same checks as after an undo or a redo.
                if (ModelDoc.UserPrefs.ModelCheckingEnabled && operation.ShouldCheckWholeModel)
                {
                    // The glyph refresh follows the check so the nodes show the checker's new
                    // results and not the old ones.
                    ModelDoc.ModelObj.MyModelChecker.CheckWholeModel();
                    UpdateAllNodeErrorGlyphs();
                }
                else if (ModelDoc.UserPrefs.ModelCheckingEnabled && operation.ShouldCheckUnits)
                {
                    ModelDoc.ModelObj.MyModelChecker.CheckUnits();
                    UpdateAllNodeErrorGlyphs();
                }
            }
        }

        /// <summary>
        /// Asks where the new model's folder goes (the last place used, unless the caller names
        /// one) and opens the new, unsaved model. As a singleton it gets a singular entity type
        /// named after the model. False when the open model stays or the dialog is cancelled.
        /// </summary>
        public bool DoNewModelCmd(String parentDirPath = null, string modelName = null, bool createeAsSingleton = false)
        {
            // The old model is closed before the location dialog appears. A later cancel of that
            // dialog therefore returns false with no model open, while a cancel in the save prompt
            // keeps the old model.
            if (!CloseModelAsked())
                return false;

            // A folder named by the caller wins over the stored one. With neither, null is passed
            // and the dialog picks its own start.
            if (parentDirPath == null && AppPreferences.KeyExists(MODEL_PARENT_DIR_PKEY))
                parentDirPath = AppPreferences.GetString(MODEL_PARENT_DIR_PKEY);

            using (var dlg = ModelSaveLocationDialog.CreateNewModelDialog(parentDirPath, modelName))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return false;

                // The model gets a folder of its own under the chosen location: location "Models"
                // and name "Flow" give "Models\Flow". Directory.CreateDirectory does nothing if
                // the folder already exists.
                string modelDir = Path.Combine(dlg.ModelLocation, dlg.ModelName);
                Directory.CreateDirectory(modelDir);
                var doc = ModelDocument.MakeEmptyModelAtDir(dlg.ModelName, modelDir);
                // The singleton entity type is added with the operation's own Do, not through
                // DoUndoableOperation, and before the document becomes ModelDoc.
                if (createeAsSingleton)
                    UndoableFactory.MakeOpForNewSingletonEntityType(doc, doc.ModelName).Do();

                // The location is stored only after OK, so the next New or Open dialog starts
                // where this model was made.
                AppPreferences.PutString(MODEL_PARENT_DIR_PKEY, dlg.ModelLocation);
                ModelDoc = doc;
            }

            // The results menu and UI states are refreshed only after ModelDoc holds the new
            // document.
            DoUpdateResultsMenu();
            UpdateUiStates();
            return true;
        }

        public void DoOpenModelCmd()
        {
            using (var dlg = new OpenFileDialog())
            {
                dlg.Title = "Open Model";
                // The serializer's extension is used both in the label and in the pattern, so only
                // model files are listed.
                dlg.Filter = $"Model files (*.{ModelSerializer.MODEL_EXT})|*.{ModelSerializer.MODEL_EXT}";
                if (AppPreferences.KeyExists(MODEL_PARENT_DIR_PKEY))
                    dlg.InitialDirectory = AppPreferences.GetString(MODEL_PARENT_DIR_PKEY);
                // The file dialog comes first and the || short-circuits, so cancelling it never
                // closes the open model. CloseModelAsked is asked only once a file is picked.
                if (dlg.ShowDialog(this) != DialogResult.OK || !CloseModelAsked())
                    return;

                // The path the user picked goes straight to OpenModel, which adds it to the recent
                // models.
                OpenModel(dlg.FileName);
            }
        }

        /// <summary>
        /// Opens the model file in the folder (the first one, as at the start).
        /// </summary>
        public void DoOpenModelAtDirCmd(string modelDirPath)
        {
            // A missing folder and a folder with no matching file both leave modelPath null. With
            // several model files, only the first one GetFiles returns is opened.
            string modelPath = Directory.Exists(modelDirPath)
                ? Directory.GetFiles(modelDirPath, "*." + ModelSerializer.MODEL_EXT).FirstOrDefault()
                : null;
            if (modelPath == null)
            {
                // The warning returns before CloseModelAsked, so the open model is left as it is.
                MessageBox.Show(this, $"There is no model file in \"{modelDirPath}\".", AppInfo.AppName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (CloseModelAsked())
                OpenModel(modelPath);
        }

        public void DoCloseModelCmd()
        {
            // The result is not used: if the user cancels in a prompt, the model simply stays
            // open.
            CloseModelAsked();
        }

        public void DoConfigureRunCmd()
        {
            ShowModelConfigControl();
        }

        public void DoViewHelpCmd()
        {
            // A null, empty or missing help path shows a message instead of starting a process.
            if (string.IsNullOrEmpty(mHelpFilePath) || !File.Exists(mHelpFilePath))
            {
                MessageBox.Show(this, "No help file is set for " + AppInfo.AppName + ".", AppInfo.AppName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            Process.Start(mHelpFilePath);
        }

        /// <summary>
        /// Writes what is typed in every open item editor to the model.
        /// </summary>
        public void DoCommitAllEditorChanges()
        {
            // Only panes that implement IModelItemEditor are committed; other panes found are
            // dropped by OfType. It runs before saving and closing so text still in an editor
            // counts as a change.
            foreach (var editor in _windowKeeper.GetWindowPanes(new WinFinderByTypes(false, true, typeof(IModelItemEditor))).OfType<IModelItemEditor>())
                editor.CommitChanges();
        }

        public EntityCriteriaSelectorManager GetEntityCriteriaSelectorManager() => EntitySelectorManager;

        /// <summary>
        /// True once the open model has run results.
        /// </summary>
        public bool IsModelRun() => HasModelOpen && ModelDoc.ModelRunResults.Any();

        /// <summary>
        /// With true, the multi-sliders of every open diagram take their values from the model
        /// again, as a single one does when it is reset.
        /// </summary>
        public void ResetAllSliders(bool isResetForAllSliders)
        {
            // The flag is kept even when false, and only true resets the sliders already open.
            _isResetForAllSliders = isResetForAllSliders;
            if (!isResetForAllSliders)
                return;

            // In every open diagram, the multi-sliders are found among the custom-control nodes by
            // the control each node contains. Other custom controls are skipped.
            foreach (DiagramForm form in _windowKeeper.GetWindowPanes(new WinFinderByTypes(true, false, typeof(DiagramForm))))
            {
                foreach (var slider in form.MyView.Document.OfType<ICustomControlNode>()
                             .Select(node => node.ContainedControl.CustomControl).OfType<MultiSliderControl>())
                {
                    // IsSet is cleared before UpdateUnset, so the slider is treated as unset when
                    // it takes its value again.
                    slider.IsSet = false;
                    slider.UpdateUnset();
                }
            }
        }

        /// <summary>
        /// Docks the panels as tabs of one group, with the title as its caption. A panel whose
        /// like is open already is not shown again.
        /// </summary>
        public void CreatePanelGrouping(IEnumerable<IDockableControl> list, string title)
        {
            // The list is materialized once, so registration and docking work on the same panel
            // objects even when the caller passes a lazy sequence.
            var panels = list.ToList();
            foreach (var panel in panels)
            {
                RegisterNewDockablePanel(panel);
                // WinProxy can stay null after registration. Such a panel gets no caption and is
                // left out of the tab group.
                panel.WinProxy?.SetCaption(title);
            }
            // Only panels that have a proxy and are Controls are docked together.
            _windowKeeper.DockAsTabs(panels.Where(panel => panel.WinProxy != null).OfType<Control>().ToArray());
        }
        #endregion

        #region Model document
        /// <summary>
        /// Loads the model from its file, records it among the recent models and in preferences,
        /// then restores the run settings and the views that were open when it was last closed.
        /// </summary>
        private void OpenModel(string modelPath)
        {
            // The wait cursor covers only the load, not the reopening of views.
            using (new WaitCursorManager(this))
                ModelDoc = ModelDocument.LoadFromModelFile(modelPath);

            // Two folders are stored: the model's own folder for reopening at start, and its
            // parent as the place the New and Open dialogs start. For a model in "Models\Flow",
            // the parent is "Models".
            _recentModelsKeeper.AddRecentModel(modelPath);
            AppPreferences.PutString(LAST_OPEN_MODEL_DIR_PKEY, ModelDoc.StorageDirPath);
            AppPreferences.PutString(MODEL_PARENT_DIR_PKEY, Path.GetDirectoryName(ModelDoc.StorageDirPath));

            // The views and the run name the model had when it was last closed.
            var runConfig = ModelDoc.UserPrefs.GetModelRunConfig();
            // Puts the run name and overwrite choice saved at the last close back into the
            // toolbar.
            runNameTextBox.EditValue = runConfig.RunName;
            overwriteCheckBox.Checked = runConfig.Overwrite;
            // The active view is appended after the other open views, so it is opened last. A null
            // entry from either list, as from a model closed with no active diagram or map, is
            // skipped.
            foreach (var viewLoc in ModelDoc.UserPrefs.GetOpenViewInfo().Concat(new[] { ModelDoc.UserPrefs.GetActiveViewInfo() }).Where(loc => loc != null))
            {
                // The locator's ParentTag tells the two kinds apart, as ViewLocator wrote them:
                // with a tag it is a diagram in that capsule, without one it is a model map.
                if (viewLoc.ParentTag != null)
                    DoOpenDiagram(viewLoc.ParentTag, viewLoc.ItemName);
                else
                    DoOpenModelMap(viewLoc.ItemName);
            }

            // The results menu and UI states are refreshed only after ModelDoc holds the loaded
            // document.
            DoUpdateResultsMenu();
            UpdateUiStates();
        }

        /// <summary>
        /// Closes the open model, first asking whether to save its changes and whether to drop
        /// unsaved results. False when the user keeps it open.
        /// </summary>
        private bool CloseModelAsked()
        {
            // With no model there is nothing to ask or save, so the close counts as done.
            if (!HasModelOpen)
                return true;

            // Editors are committed first so IsModified also covers text typed but not yet
            // committed.
            DoCommitAllEditorChanges();
            if (ModelDoc.IsModified)
            {
                // Yes saves, No goes on without saving, and Cancel keeps the model open.
                var answer = MessageBox.Show(this, $"Save the changes to \"{ModelDoc.ModelName}\"?", AppInfo.AppName,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel)
                    return false;
                if (answer == DialogResult.Yes)
                    ModelDoc.Save();
            }
            // This second prompt comes after the first. A Cancel here keeps the model open, but a
            // save chosen above has already been done.
            if (HasUnsavedResults && MessageBox.Show(this, "Results of this model's runs are not saved and will be lost. Close the model?",
                    AppInfo.AppName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                return false;

            // Kept for the next opening of the model.
            ModelDoc.UserPrefs.SetModelRunConfig(new ModelUserState.ModelRunConfig(runNameTextBox.EditValue as string ?? "", overwriteCheckBox.Checked));
            // Only diagram and model-map windows are recorded as views to reopen.
            var views = _windowKeeper.GetWindowPanes(new WinFinderByTypes(true, false, typeof(DiagramForm), typeof(ModelMapForm)));
            ModelDoc.UserPrefs.SetOpenViewInfo(views.Select(ViewLocator).ToList());
            var activeView = _windowKeeper.ActiveView;
            // Any other kind of active window is stored as null, and OpenModel then skips it.
            ModelDoc.UserPrefs.SetActiveViewInfo(activeView is DiagramForm || activeView is ModelMapForm ? ViewLocator(activeView) : null);

            // The panes the document setter hands the next model stay; every other window belongs
            // to this model.
            var keptPanes = new[] { typeof(ModelOverviewPane), typeof(ScenarioEntityOverviewPane), typeof(ErrorListPane), typeof(StyleChooserPane),
                typeof(EquationReviewOverviewPane), typeof(ConsolePane), typeof(TaskProgressPane) };
            // The panes are listed into a list before any is closed, so closing does not change
            // the collection being enumerated. IsInstanceOfType also keeps subclasses of the kept
            // pane types.
            foreach (var pane in _windowKeeper.GetWindowPanes(new WinFinderByTypes(true, true, typeof(Control)))
                         .Where(pane => !keptPanes.Any(type => type.IsInstanceOfType(pane))).ToList())
                _windowKeeper.Close(new WinFinderByContent(pane));

            // ModelDoc is cleared only after the model's windows are closed and its preferences
            // written. IsFastDataChange is reset with it.
            ModelDoc = null;
            IsFastDataChange = false;
            DoUpdateResultsMenu();
            UpdateUiStates();
            return true;
        }

        /// <summary>
        /// Expects a DiagramForm or a ModelMapForm; any other control fails in the cast. A diagram
        /// is located by its owner's tag and name, a map by its name alone with a null tag.
        /// </summary>
        private static ModelItemLocator ViewLocator(Control view) => view is DiagramForm diagramForm
            ? new ModelItemLocator(diagramForm.MyOwner.MyTag, ModelTreeNodeType.DiagramInCapsule, diagramForm.DiagramName)
            : new ModelItemLocator(null, ModelTreeNodeType.ModelMap, ((ModelMapForm)view).ModelMapName);

        /// <summary>
        /// Empties the fast data the runs keep from the model's data sources, so the next run
        /// reads them again.
        /// </summary>
        private void ClearFastData()
        {
            // Without a model, or when a manager is not of the expected type, that part is
            // skipped. Each manager loses both its list of fast sources and the data it loaded
            // from them.
            if (ModelDoc?.CurrentRuntimeContext.MyModelInputDataManager is ModelInputDataManager inputData)
            {
                inputData.FastInitializationDataSources.Clear();
                inputData.ClearData();
            }
            if (ModelDoc?.CurrentRuntimeContext.MyModelTimeSeriesDataManager is ModelTimeSeriesDataManager timeSeriesData)
            {
                timeSeriesData.FastTimeSeriesDataSources.Clear();
                timeSeriesData.ClearData();
            }
        }
        #endregion

        #region Window state
        /// <summary>
        /// Enables what the open model allows and shows the model's name, its unsaved changes and
        /// its settings in the title and the toolbar.
        /// </summary>
        private void UpdateUiStates()
        {
            // The flag tells ModelCheckToggleButton_CheckedChanged that the Checked changes made
            // here come from code, not from the user.
            _isUpdatingUIStates = true;
            bool hasModel = HasModelOpen;

            // With model "Flow" modified in application mode, the title is "Flow* - " followed by
            // the base caption, the licence text and " - Application Mode". With no model, only
            // the base caption and the licence text remain.
            Text = (hasModel ? ModelDoc.ModelName + (ModelDoc.IsModified ? "*" : "") + " - " : "")
                + _captionBase + _licenseText + (bar1.Visible ? " - Application Mode" : "");

            foreach (var item in new BarItem[] { closeModelToolButton, closeModelMenuItem, saveAsMenuItem, showModelFolderMenuItem,
                         configureRunToolButton, configureRunMenuItem, runModelToolButton, runModelMenuItem, modelCheckToggleButton,
                         presentationViewButton, presentationViewMenuItem, resetSlidersToolButton, saveSlidersButton,
                         switchToApplicationModeButton, logActionsCheckBox, modelPrefsMenuItem, newEntityTypeMenuItem,
                         newComponentMenuItem, newMacroMenuItem, importEntityTypesMenuItem, importComponentsMenuItem,
                         importMacrosMenuItem, equationsReviewToolBarSubItem, dataStylesBarButtonItem, runRosterBarButtonItem,
                         unitsManagerMenuItem, runNameTextBox, overwriteCheckBox })
                item.Enabled = hasModel;
            // Save is possible only with a model that has unsaved changes.
            saveToolButton.Enabled = saveMenuItem.Enabled = hasModel && ModelDoc.IsModified;

            modelCheckToggleButton.Checked = hasModel && ModelDoc.UserPrefs.ModelCheckingEnabled;
            // The button image follows its checked state, which follows the model's preference.
            modelCheckToggleButton.ImageOptions.ImageIndex = modelCheckToggleButton.Checked ? TBI_MODEL_CHECK_ON : TBI_MODEL_CHECK_OFF;
            logActionsCheckBox.Checked = hasModel && ModelDoc.ModelObj.ActionLoggingEnabled;
            // Diagram back and forward follow the navigation history, but only while a model is
            // open.
            prevDiagramToolButton.Enabled = hasModel && _diagramNavHistory.HasPastItems;
            nextDiagramToolButton.Enabled = hasModel && _diagramNavHistory.HasFutureItems;

            UpdateUndoAndRedoMenuItems();
            _isUpdatingUIStates = false;
        }

        private void UpdateUndoAndRedoMenuItems()
        {
            undoMenuItem.Enabled = _undoManager.HasUndoable;
            // Trim drops the trailing space when there is nothing to undo: a null description
            // gives "Undo", and a description "Move" gives "Undo Move".
            undoMenuItem.Caption = ("Undo " + _undoManager.NextUndoableInfo?.Description).Trim();
            redoMenuItem.Enabled = _undoManager.HasRedoable;
            redoMenuItem.Caption = ("Redo " + _undoManager.NextRedoableInfo?.Description).Trim();
        }

        /// <summary>
        /// Called when the window moves, when a resize ends and when the window closes, and writes
        /// its position under MAINWIN_LOC_PKEY.
        /// </summary>
        private void StoreSizeAndPosition()
        {
            // Moves made while the stored place is being restored are not the user's.
            if (!_isRepositioning)
                AppPreferences.PutMap(MAINWIN_LOC_PKEY, FormUtils.PositionToSettings(this));
        }

        private void DoShowModelOverview()
        {
            // An overview pane already open is brought forward instead of a second one being made.
            if (_windowKeeper.Activate(new WinFinderByTypes(false, true, typeof(ModelOverviewPane))))
                return;

            var pane = new ModelOverviewPane(this) { ModelDoc = ModelDoc };
            // The proxy the palette returns is used only to set the caption here.
            _windowKeeper.CreatePalette(pane, DockingStyle.Left).SetCaption("Model Overview");
        }

        private void DoShowScenarioEntityOverview()
        {
            if (_windowKeeper.Activate(new WinFinderByTypes(false, true, typeof(ScenarioEntityOverviewPane))))
                return;

            var pane = new ScenarioEntityOverviewPane(this) { ModelDocument = ModelDoc };
            // The entity picker keeps its proxy in WinProxy, then gets its caption through it.
            pane.WinProxy = _windowKeeper.CreatePalette(pane, DockingStyle.Right);
            pane.WinProxy.SetCaption("Entity Picker");
        }

        /// <summary>
        /// Opens the control in a new panel, tabbed with the last open control of that type.
        /// </summary>
        private void DockSameContolsAsTabs(Control newCtrl, Type controlType)
        {
            // The last pane listed of the given type is the tab partner. With none, the new
            // control stays a floating palette.
            var tabWithin = _windowKeeper.GetWindowPanes(new WinFinderByTypes(false, true, controlType)).LastOrDefault();
            var proxy = _windowKeeper.CreatePalette(newCtrl, DockingStyle.Float);
            // Only a control that implements IDockableControl is given its proxy.
            if (newCtrl is IDockableControl dockable)
                dockable.WinProxy = proxy;
            if (tabWithin != null)
                _windowKeeper.DockAsTabs(tabWithin, newCtrl);
        }

        // A 3D view stops drawing while its panel is moved.
        private void OnDockManagerDocking(object sender, DockingEventArgs e)
        {
            // Only direct children of the panel's container are looked at. OnDoneDocking ends what
            // this begins for the same viewers.
            foreach (var viewer in e.Panel.ControlContainer.Controls.OfType<EntityViewer3DPanel>())
                viewer.BeginDocking();
        }

        private void OnDoneDocking(object sender, EndDockingEventArgs e)
        {
            foreach (var viewer in e.Panel.ControlContainer.Controls.OfType<EntityViewer3DPanel>())
                viewer.EndDocking();
        }
        #endregion

        #region Form events
        /// <summary>
        /// Closes the model (the user may keep it and the window open), then keeps the window's
        /// place, the model to reopen, the open panes and the recent models for the next start.
        /// </summary>
        private void AppMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The folder is read before CloseModelAsked sets ModelDoc to null, since afterwards it
            // could not be read.
            string openModelDir = ModelDoc?.StorageDirPath;
            if (!CloseModelAsked())
            {
                // Cancelling keeps the window open and writes no preferences.
                e.Cancel = true;
                return;
            }

            StoreSizeAndPosition();
            // Without a model at closing, reopening is turned off, and the last model folder keeps
            // its old value.
            AppPreferences.PutBool(REOPEN_LAST_MODEL_PKEY, openModelDir != null);
            if (openModelDir != null)
                AppPreferences.PutString(LAST_OPEN_MODEL_DIR_PKEY, openModelDir);
            // The console, task progress and error list panes stay open through CloseModelAsked,
            // so whether they exist here records whether they were visible.
            AppPreferences.PutBool(CONSOLE_VISIBLE_PKEY, GetSinglePalettePane<ConsolePane>() != null);
            AppPreferences.PutBool(TASKPROGRESSPANE_VISIBLE_PKEY, GetSinglePalettePane<TaskProgressPane>() != null);
            AppPreferences.PutBool(ERRORLISTPANE_VISIBLE_PKEY, GetErrorListPane() != null);
            // The recent models and every setting put above are written out by SaveAppPreferences.
            AppPreferences.PutMapList(RECENT_MODELS_PKEY, _recentModelsKeeper.ToSettingsList());
            SaveAppPreferences();
        }

        private void AppMainForm_Move(object sender, EventArgs e)
        {
            StoreSizeAndPosition();
        }

        private void AppMainForm_ResizeEnd(object sender, EventArgs e)
        {
            StoreSizeAndPosition();
        }
        #endregion

        #region Menu and toolbar events
        private void FileMenu_Popup(object sender, EventArgs e)
        {
            // Export image needs an active diagram. Close needs an active palette or, failing
            // that, an active view.
            exportImageMenuItem.Enabled = _windowKeeper.ActiveView is DiagramForm;
            closeMenuItem.Enabled = (_windowKeeper.ActivePalette ?? _windowKeeper.ActiveView) != null;
        }

        private void EditMenu_Popup(object sender, EventArgs e)
        {
            // Undo and redo captions are refreshed on each opening of the menu, since the undo
            // history can change without UpdateUiStates running.
            UpdateUndoAndRedoMenuItems();
            bool inDiagram = _windowKeeper.ActiveView is DiagramForm;
            cutMenuItem.Enabled = copyMenuItem.Enabled = pasteMenuItem.Enabled = pasteAsNewMenuItem.Enabled = inDiagram;
        }

        private void OpenModelMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoOpenModelCmd();
        }

        private void CloseModelMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoCloseModelCmd();
        }

        private void SaveMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The menu item and the toolbar button share one save path.
            SaveToolButton_ItemClick(sender, e);
        }

        private void SaveAsMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Expects an open model; the item is enabled only with one in UpdateUiStates. The
            // dialog starts at the model's current folder.
            using (var dlg = ModelSaveLocationDialog.CreateSaveAsDialog(ModelDoc.StorageDirPath))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;

                // Editors are committed before SaveAs writes the model to the new folder. The
                // recent list then records the file at its new place.
                DoCommitAllEditorChanges();
                ModelDoc.SaveAs(Path.Combine(dlg.ModelLocation, dlg.ModelName));
                IsFastDataChange = false;
                _recentModelsKeeper.AddRecentModel(ModelDoc.ModelFile);
                UpdateUiStates();
            }
        }

        private void ShowModelFolderMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens the model's storage folder.
            Process.Start(ModelDoc.StorageDirPath);
        }

        private void ModelPrefsMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A cancel returns before the checker is touched. After OK, the new warning settings
            // are read back from UserPrefs.
            using (var dlg = new ModelPreferencesDialog(ModelDoc.ModelName, ModelDoc.UserPrefs))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
            }

            // The model checker takes the warnings as the document does when the model opens.
            var checker = ModelDoc.ModelObj.MyModelChecker;
            checker.WarnForInitialLinkMismatches = ModelDoc.UserPrefs.InitialLinkMismatchWarnings;
            checker.WarnForSequenceCircularity = ModelDoc.UserPrefs.CircularityWarnings;
            // With checking on, the whole model is checked again under the new warning settings.
            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                checker.CheckWholeModel();
                UpdateAllNodeErrorGlyphs();
            }
            UpdateUiStates();
        }

        private void ModelCheckToggleButton_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Changes made by UpdateUiStates, or made while no model is open, are not stored as
            // the user's choice.
            if (_isUpdatingUIStates || !HasModelOpen)
                return;

            ModelDoc.UserPrefs.ModelCheckingEnabled = modelCheckToggleButton.Checked;
            // Edits made while checking was off are checked now.
            if (modelCheckToggleButton.Checked)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckWholeModel();
                UpdateAllNodeErrorGlyphs();
            }
            // UpdateUiStates sets the button's image to match the new state.
            UpdateUiStates();
        }

        /// <summary>
        /// The values the sliders of the active diagram are set to become their initial values in
        /// the model, and the multi-sliders' values, in the built-in data file the last run made of
        /// them, join the model's active input data (the global set while no data is chosen), in one
        /// undoable step.
        /// </summary>
        private void saveSlidersButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            // With no active diagram, or with no slider inputs, nothing is saved.
            var guiInputs = (_windowKeeper.ActiveView as DiagramForm)?.MyInputDataFromGuiManager;
            var sliderInputs = guiInputs?.InputDataFromSlider;
            if (sliderInputs == null)
                return;

            var ops = new List<UndoableOperation>();
            foreach (var input in sliderInputs)
            {
                // A slider whose capsule or key is no longer in the model is skipped.
                var slider = ModelDoc.ModelObj.CapsuleByTag(input.Tag)?.GetSlider(input.SliderKey);
                if (slider != null)
                    ops.Add(new EditSliderOp(ModelDoc, input.Tag, input.SliderKey, slider.BoundVar, input.Value));
            }
            var model = ModelDoc.ModelObj;
            // While the default data set is active, the file goes to the global set. That set is
            // then made active too, through the ChangeDataSetOp added below.
            var dataSet = model.ActiveDataSet.IsDefaultDataSet ? model.GlobalDataSet : model.ActiveDataSet;
            // The GUI file is added only when there are multi-slider values, the last run made a
            // built-in file of them, and the set does not already hold that file, so it is never
            // added twice.
            if (guiInputs.InputDataFromMultiSlider.Any() && ModelDoc.CurrentRuntimeContext.MostRecentGuiDataSet is BuiltinDataSetFile guiFile && !dataSet.Files.Contains(guiFile))
            {
                // IsActive is set directly on the file, before and outside the undoable step.
                guiFile.IsActive = true;
                ops.Add(new AddFileToDataSetOp(ModelDoc, dataSet.Name, guiFile));
                if (dataSet != model.ActiveDataSet)
                    ops.Add(new ChangeDataSetOp(ModelDoc, dataSet));
            }
            // With nothing to do, no operation is recorded. Otherwise every slider and data-set
            // change is one step, so a single undo reverts all of them, and the model checks of
            // DoUndoableOperation follow.
            if (ops.Any())
                DoUndoableOperation(new CompoundUndoableOp("Save Slider Positions", ops));
        }

        private void App_Mode_Click(object sender, ItemClickEventArgs e)
        {
            // Menu and toolbar handlers from here on only pass on to a command.
            SwitchToAppMode();
        }

        private void Design_Mode_Click(object sender, ItemClickEventArgs e)
        {
            SwitchToDesignMode();
        }

        private void ModelOverviewMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoShowModelOverview();
        }

        private void ScenarioEntityOverviewPaneMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoShowScenarioEntityOverview();
        }

        private void ConsoleMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoShowConsole();
        }

        private void EquationsActionPrerequistiesBbarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoShowActionPrerequisites();
        }

        private void dataStylesBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoShowDataStyleWizard();
        }

        /// <summary>
        /// The New and Import handlers forward to the commands of the same name, which do the work.
        /// </summary>
        private void NewEntityTypeMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoNewEntityTypeCmd();
        }

        private void NewComponentMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoNewComponentCmd();
        }

        private void NewMacroMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoNewMacroCmd();
        }

        private void ImportEntityTypesMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoImportEntityTypesCmd();
        }

        private void ImportComponentsMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoImportComponentsCmd();
        }

        private void ImportMacrosMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoImportMacrosCmd();
        }
        #endregion

        #region Encryption menu (shown to a Commercial licence only)
        /// <summary>
        /// Saves the model to a new folder as an encrypted model: the serializer then writes no
        /// plain entity type, component or macro files.
        /// </summary>
        private void saveAsEncryptedMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The licence and the open model are checked here too, so the handler does nothing
            // when either is missing, even if the item is reached.
            if (LicenseType != TypeOfLicense.Commercial || !HasModelOpen)
                return;

            using (var dlg = ModelSaveLocationDialog.CreateSaveAsDialog(ModelDoc.StorageDirPath))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;

                DoCommitAllEditorChanges();
                // The flag is set before SaveAs, so the serializer writes the new folder as
                // encrypted. It stays set on the document afterwards.
                ModelDoc.IsEncryptedModel = true;
                ModelDoc.SaveAs(Path.Combine(dlg.ModelLocation, dlg.ModelName));
                UpdateUiStates();
            }
        }

        // Encrypting a model licence (.vmlic to .vmlicenc) and exporting the public key need the
        // key of the installed licence; this program makes none.
        private void encryptModelLicense_ItemClick(object sender, ItemClickEventArgs e)
        {
            // For any other licence type these two items do nothing.
            if (LicenseType == TypeOfLicense.Commercial)
                ShowNoLicenceKey();
        }

        private void exportPublicKey_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (LicenseType == TypeOfLicense.Commercial)
                ShowNoLicenceKey();
        }

        private void ShowNoLicenceKey()
        {
            // Both licence-key items end here, since there is no key to use.
            MessageBox.Show(this, "The installed licence holds no encryption key.", AppInfo.AppName,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion
    }
}
