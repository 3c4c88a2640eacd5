/*
 * Hosts the main application window: it builds the menus, toolbars, docking and status bar timer,
 * restores saved window and pane state on load, and opens a model from the command line or the
 * last-used folder. The ModelDoc property is the hub. Assigning it moves every document event
 * subscription to the new document, clears undo and diagram history, and points the overview,
 * error list, style and equation panes at the new document. After that, document events fan out to
 * the open panes: model edits, output data changes, error list changes and data visibility
 * criteria changes.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Infralution.Licensing;
using Northwoods.Go.Svg;

using OpenTK;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using VE = GarveRo;
using SynoLio;
using SynoLio.Results;
using VenUtils;
using GalraTia.DataVisualization;
using GalraTia.Diagrams.ModelMaps;
using GalraTia.ModelChangeDescriptors;
using GalraTia.Plotting;
using GalraTia.StyleSheet;
using VE_RuntimeManager;
using GalraTia.ModelOverview;
using GalraTia.Undoable;
using GalraTia.Units;
using GarveRo.Serial;
using GarveRo.Charting;
using Northwoods.Go;
using Northwoods.Go.Xml;
using VentityGlobals;
using static VentityGlobals.AppGlobals;
using GalraTia.AppMain.WinFinders;

namespace GalraTia.AppMain
{
    public partial class AppMainForm : Form, IAppCommandTarget, IRuntimeAccessibleApp
    {
        #region App preferences info
        public const int TBI_MODEL_CHECK_ON = 11;
        public const int TBI_MODEL_CHECK_OFF = 12;

        public bool IsFastDataChange { get; set; }

        /// <summary>
        /// Window title prefix; the constructor appends the license suffix to it to form the
        /// caption.
        /// </summary>
        private readonly string _captionBase = VentityGlobals.AppInfo.AppName;
        private readonly string _licenseText = "";
        private readonly DesignModeState DesModeState = new DesignModeState();
        /// <summary>
        /// Keys under which settings are stored in AppPreferences; renaming one means values saved
        /// under the old string are no longer found on the next launch.
        /// </summary>
        private const string MAINWIN_LOC_PKEY = "MainWinLocation";
        private const string MODEL_PARENT_DIR_PKEY = "ModelParentDirectory";
        private const string LAST_OPEN_MODEL_DIR_PKEY = "LastOpenModelDir";
        private const string REOPEN_LAST_MODEL_PKEY = "ReopenLastModel";
        private const string CONSOLE_VISIBLE_PKEY = "ConsoleVisible";
        private const string TASKPROGRESSPANE_VISIBLE_PKEY = "TaskProgressPaneVisible";
        private const string ERRORLISTPANE_VISIBLE_PKEY = "ErrorListPaneVisible";
        private const string RECENT_MODELS_PKEY = "RecentModels";
        #endregion

        #region App window data
        private readonly AppWinKeeper _windowKeeper;
        private readonly UndoManager _undoManager;
        private readonly RecentModelsKeeper _recentModelsKeeper;
        private readonly string _modelPathFromCommandLine;
        private ModelDocument _modelDoc;
        private EntityCriteriaSelectorManager _entitySelectorManager;
        private readonly StyleSheetManager _styleSheetMgr;
        private readonly NavigationHistory<VE.ModelItemLocator> _diagramNavHistory;
        private bool _isRepositioning;
        private bool _isNavigatingDiagramHistory;
        private bool _isUpdatingUIStates;
        private bool _InSynthesimMode;

        private string _lastImportModelDir;
        private bool _isResetForAllSliders;
        private static string mHelpFilePath;
        private VChartDefinition _helperChartDefinition;

        private int _statusBarErrorCount;
        private int _statusBarWarningCount;
        private int _statusBarResultsCount;
        private readonly System.Windows.Forms.Timer _updateStatusBarTimer;
        private bool _errorsAndWarningsChangesMade;
        private bool _iterationNumberChanged;
        private bool _simulationStatusTracking;
        private bool _runMessageUpdated;
        private string _runMessage;
        private bool _simulationTrackingDisplayStarted;

        /// <summary>
        /// Created on first access and reused after that, so no manager exists until something asks
        /// for it.
        /// </summary>
        private EntityCriteriaSelectorManager EntitySelectorManager =>
            _entitySelectorManager ?? (_entitySelectorManager = new EntityCriteriaSelectorManager());

        public ModelDocument ModelDoc
        {
            get => _modelDoc;
            // Handlers are detached from the outgoing document before the field is replaced, so
            // the old document no longer drives this form. Assigning null (as the Load handler
            // does) only detaches and shows the start page.
            set
            {
                if (_modelDoc != null)
                {
                    _modelDoc.ModelChanged -= ModelDoc_ModelChanged;
                    _modelDoc.ModificationChanged -= ModelDoc_ModificationChanged;
                    _modelDoc.ModelOutputDataChanged -= ModelDoc_ModelOutputDataChanged;
                    _modelDoc.ModelResultChangedName -= ModelDoc_ModelResultChangedName;
                    _modelDoc.DataVisibilityCriteria.CriteriaChanged -= DataVisibility_CriteriaChanged;
                    _modelDoc.ModelObj.ErrorKeeper.CollectionChanged -= ModelDoc_ErrorKeeperOnCollectionChanged;
                    _modelDoc.ModelObj.ErrorKeeper.ExtraWarnings -= ModelDoc_ErrorKeeperOnExtraWarning;
                }

                _modelDoc = value;
                if (_modelDoc != null)
                {
                    _modelDoc.ModelChanged += ModelDoc_ModelChanged;
                    _modelDoc.ModificationChanged += ModelDoc_ModificationChanged;
                    _modelDoc.ModelOutputDataChanged += ModelDoc_ModelOutputDataChanged;
                    _modelDoc.ModelResultChangedName += ModelDoc_ModelResultChangedName;
                    _modelDoc.DataVisibilityCriteria.CriteriaChanged += DataVisibility_CriteriaChanged;
                    _modelDoc.ModelObj.ErrorKeeper.CollectionChanged += ModelDoc_ErrorKeeperOnCollectionChanged;
                    _modelDoc.ModelObj.ErrorKeeper.ExtraWarnings += ModelDoc_ErrorKeeperOnExtraWarning;
                }

                // These are called (among other things) so that the error and warning counts
                // that are displayed reflect the parsing errors and warnings that exist after
                // loading a new model.
                StatusBarUpdateErrorsAndWarnings();

                // Hide start page when model opens
                startPage.Visible = _modelDoc == null;
                // Undo entries and diagram navigation entries refer to the previous document, so
                // both are emptied on every assignment, including reassigning the same document.
                _undoManager.ClearAll();
                _diagramNavHistory.RemoveAll();

                // Each pane lookup returns null when that pane is not open, so a closed pane is
                // simply skipped and not created here.
                ModelOverviewPane mop = GetModelOverviewPane();
                if (mop != null)
                {
                    mop.ModelDoc = _modelDoc;
                }

                ErrorListPane elp = GetErrorListPane();
                if (elp != null)
                {
                    elp.ModelDoc = _modelDoc;
                }

                ScenarioEntityOverviewPane seop = GetScenarioEntityOverviewPane();
                if (seop != null)
                {
                    seop.ModelDocument = _modelDoc;
                }

                StyleChooserPane scp = GetStyleChooserPane();
                if (scp != null)
                {
                    scp.ModelDoc = _modelDoc;
                }

                // ToList forces the lazily projected pane sequence to be enumerated before each
                // pane is updated.
                GetEquationReviewOverviewPanes().ToList().ForEach(m => m.ModelDocument = _modelDoc);

                CausalConnectionsCache.Instance.Clear(); // Clear cache whenever a new model is loaded
            }
        }


        /// <summary>
        /// Any add, remove or reset in the error collection refreshes the error and warning counts
        /// in the status bar.
        /// </summary>
        private void ModelDoc_ErrorKeeperOnCollectionChanged(object o, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            StatusBarUpdateErrorsAndWarnings();
        }

        /// <summary>
        /// Extra warnings raised outside the collection trigger the same status bar refresh as
        /// collection changes.
        /// </summary>
        private void ModelDoc_ErrorKeeperOnExtraWarning(object o, EventArgs e)
        {
            StatusBarUpdateErrorsAndWarnings();
        }

        private void ModelDoc_ModelResultChangedName(object sender, ResultChangedNameEventArgs e)
        {
            NotifyResultsChanged();
        }

        /// <summary>
        /// Every output data change repopulates the scenario overview and model overview and
        /// refreshes the counts. The results menu and results notification run only when the
        /// arguments are ModelDataChangedEventArgs reporting removed run results.
        /// </summary>
        private void ModelDoc_ModelOutputDataChanged(object sender, EventArgs e)
        {
            ScenarioEntityOverviewPane seop = GetScenarioEntityOverviewPane();

            seop?.Repopulate();

            GetModelOverviewPane()?.RepopulateView();
            StatusBarUpdateErrorsAndWarnings();

            // For any other argument type the 'as' cast yields null, and null never equals
            // RemovedModelRunResults, so that branch is skipped.
            if (((e as ModelDataChangedEventArgs)?.ChangeType == ModelDataChangeType.RemovedModelRunResults))
            {
                DoUpdateResultsMenu();
                NotifyResultsChanged();
            }
        }

        /// <summary>
        /// A run result counts as unsaved when its Filepath is null or empty. For example, two
        /// results with paths and one without give true. With no model open this is false.
        /// </summary>
        public bool HasUnsavedResults => ModelDoc != null && ModelDoc.ModelRunResults.Any(m => string.IsNullOrEmpty(m.Filepath));

        public bool HasModelOpen => ModelDoc != null;
        #endregion

        #region Designer fields
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Docking.DockManager dockManager;
        private DevExpress.XtraBars.Docking2010.DocumentManager documentManager;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView tabbedView;
        private GalraTia.StartPage.StartPage startPage;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar toolBarDx;
        private DevExpress.XtraBars.Bar menuBarDx;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarButtonItem newModelToolButton;
        private DevExpress.XtraBars.BarButtonItem closeModelToolButton;
        private DevExpress.Utils.ImageCollection toolbarImages;
        private DevExpress.XtraBars.BarButtonItem openModelToolButton;
        private DevExpress.XtraBars.BarButtonItem saveToolButton;
        private DevExpress.XtraBars.BarButtonItem configureRunToolButton;
        private DevExpress.XtraBars.BarButtonItem runModelToolButton;
        private DevExpress.XtraBars.BarEditItem runNameTextBox;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraBars.BarCheckItem overwriteCheckBox;
        private DevExpress.XtraBars.BarSubItem fileMenu;
        private DevExpress.XtraBars.BarSubItem editMenu;
        private DevExpress.XtraBars.BarSubItem viewMenu;
        private DevExpress.XtraBars.BarSubItem modelMenu;
        private DevExpress.XtraBars.BarSubItem helpMenu;
        private DevExpress.XtraBars.BarButtonItem viewHelpToolStripMenuItem;
        private DevExpress.XtraBars.BarButtonItem aboutAppMenuItem;
        private DevExpress.XtraBars.BarButtonItem newModelMenuItem;
        private DevExpress.XtraBars.BarButtonItem openModelMenuItem;
        private DevExpress.XtraBars.BarButtonItem closeModelMenuItem;
        private DevExpress.XtraBars.BarButtonItem saveMenuItem;
        private DevExpress.XtraBars.BarButtonItem saveAsMenuItem;
        private DevExpress.XtraBars.BarButtonItem exitMenuItem;
        private DevExpress.XtraBars.BarButtonItem undoMenuItem;
        private DevExpress.XtraBars.BarButtonItem redoMenuItem;
        private DevExpress.XtraBars.BarButtonItem cutMenuItem;
        private DevExpress.XtraBars.BarButtonItem copyMenuItem;
        private DevExpress.XtraBars.BarButtonItem pasteMenuItem;
        private DevExpress.XtraBars.BarButtonItem modelOverviewMenuItem;
        private DevExpress.XtraBars.BarButtonItem scenarioEntityOverviewPaneMenuItem;
        private DevExpress.XtraBars.BarButtonItem consoleMenuItem;
        private DevExpress.XtraBars.BarSubItem mnuViewModelRunResults;
        private DevExpress.XtraBars.BarButtonItem styleChooserToolStripMenuItem;
        private DevExpress.XtraBars.BarButtonItem newEntityTypeMenuItem;
        private DevExpress.XtraBars.BarButtonItem importEntityTypesMenuItem;
        private DevExpress.XtraBars.BarButtonItem configureRunMenuItem;
        private DevExpress.XtraBars.BarButtonItem runModelMenuItem;
        private DevExpress.XtraBars.BarCheckItem syntheSimModeToolStripMenuItem;
        private DevExpress.XtraBars.BarButtonItem errorListMenuItem;
        private DevExpress.XtraBars.BarStaticItem importVensimModelMenuItem;
        private DevExpress.XtraBars.BarSubItem barSubItem1;
        private DevExpress.XtraBars.BarLargeButtonItem barLargeButtonItem1;
        private DevExpress.XtraBars.BarLargeButtonItem barLargeButtonItem2;
        private DevExpress.XtraBars.BarLargeButtonItem switchToApplicationModeButton;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem switchToDesignModeButton;
        private DevExpress.XtraBars.BarCheckItem logActionsCheckBox;
        private DevExpress.XtraBars.BarSubItem equationsReviewToolBarSubItem;
        private DevExpress.XtraBars.BarButtonItem equationsHierarchicalViewBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem equationsFlatViewBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem equationsFlatViewExportBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem pasteAsNewMenuItem;
        private DevExpress.XtraBars.BarButtonItem closeMenuItem;
        private DevExpress.XtraBars.BarButtonItem unitsManagerMenuItem;
        private DevExpress.XtraBars.BarButtonItem resetSlidersToolButton;
        private DevExpress.XtraBars.BarButtonItem exportImageMenuItem;
        private DevExpress.XtraBars.BarButtonItem licensingButtonItem1;
        private DevExpress.XtraBars.BarButtonItem showModelFolderMenuItem;
        private DevExpress.XtraBars.BarButtonItem taskProgressMenuItem;
        private DevExpress.XtraBars.BarButtonItem runRosterBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem dataStylesBarButtonItem;
        private DevExpress.XtraBars.BarLinkContainerItem barLinkContainerItem1;
        private DevExpress.XtraBars.BarStaticItem simStatusStatusBarItem;
        private DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar repositoryItemMarqueeProgressBar1;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
        private DevExpress.XtraBars.BarEditItem simProgressStatusBarItem;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar2;
        private DevExpress.XtraBars.BarStaticItem errorCountStatusBarItem;
        private DevExpress.XtraBars.BarStaticItem warningCountStatusBarItem;
        private DevExpress.XtraBars.BarButtonItem presentationViewMenuItem;
        private DevExpress.XtraBars.BarButtonItem presentationViewButton;
        private DevExpress.XtraBars.BarButtonItem ImportVensimModel;
        private DevExpress.XtraBars.BarStaticItem resultsStatusBarItem;
        private DevExpress.XtraBars.BarButtonItem modelPrefsMenuItem;
        private DevExpress.XtraBars.BarButtonItem abortModelToolButton;
        private DevExpress.XtraBars.BarEditItem simBarEditItem;
        private DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar repositoryItemMarqueeProgressBar2;
        private DevExpress.XtraBars.BarButtonItem saveAsEncryptedMenuItem;
        private DevExpress.XtraBars.BarButtonItem openEncryptedMenuItem;
        private DevExpress.XtraBars.BarButtonItem exportPublicKeyItem;
        private DevExpress.XtraBars.BarButtonItem encryptModelLicenseItem;
        private DevExpress.XtraBars.BarSubItem encryptionMenu;
        private DevExpress.XtraBars.BarButtonItem importMacrosMenuItem;
        private DevExpress.XtraBars.BarButtonItem newMacroMenuItem;
        private DevExpress.XtraBars.BarButtonItem newComponentMenuItem;
        private DevExpress.XtraBars.BarButtonItem importComponentsMenuItem;
        private DevExpress.XtraBars.BarSubItem barSubItem2;
        private DevExpress.XtraBars.BarSubItem barSubItem3;
        private DevExpress.XtraBars.BarStaticItem runStatusMessage;
        private DevExpress.XtraBars.BarButtonItem prevDiagramToolButton;
        private DevExpress.XtraBars.BarButtonItem nextDiagramToolButton;
        private DevExpress.XtraBars.BarCheckItem modelCheckToggleButton;
        private DevExpress.XtraBars.BarButtonItem saveSlidersButton;
        private DevExpress.XtraBars.BarButtonItem EquationsActionPrerequistiesBbarButtonItem;
        #endregion

        #region Misc
        /// <summary>
        /// Builds the window in a fixed order. Designer controls come first, because every later
        /// step uses them. Then license-dependent menus and title, undo and docking wiring, the
        /// window keeper and helpers, and finally the status bar timer.
        /// </summary>
        public AppMainForm()
        {
            InitializeComponent();
            // Mono lays out no docked child of an auto-sized form once it is shown.
            AutoSize = false;

            syntheSimModeToolStripMenuItem.Visibility = BarItemVisibility.Never;

            // Only a Commercial license keeps the encryption submenu, and it is both disabled and
            // hidden for every other license type.
            if (LicenseType != TypeOfLicense.Commercial)
            {
                encryptionMenu.Enabled = false;
                encryptionMenu.Visibility = BarItemVisibility.Never;
            }

            #region Title

            // Sets the title suffix from the license. Evaluation gives "<app name> - Evaluation",
            // and Beta includes AppVersion. Commercial and any value not listed leave the suffix
            // empty, so the title is the bare application name.
            switch (LicenseType)
            {
                case TypeOfLicense.NotActivated:
                    _licenseText = " - No License";
                    break;
                case TypeOfLicense.Evaluation:
                    _licenseText = " - Evaluation";
                    break;
                case TypeOfLicense.Academic:
                    _licenseText = $" - Academic - Noncommercial/Nonproprietary Use Only";
                    break;
                case TypeOfLicense.Beta:
                    _licenseText = $" - Beta {AppVersion} License ";
                    break;
            }
            Text = _captionBase + _licenseText;
            aboutAppMenuItem.Caption = "About " + AppInfo.AppName;
            #endregion

            _undoManager = new UndoManager();

#pragma warning disable AvoidCodeProcessingAgents
            // Each change to the undo stack refreshes the enabled state of the Undo and Redo menu
            // items.
            _undoManager.ContentsChanged += (s, a) => UpdateUndoAndRedoMenuItems();
#pragma warning restore AvoidCodeProcessingAgents

            // A docking panel is disposed as soon as it is closed.
            dockManager.ClosedPanel += (s, a) => a.Panel.Dispose();
            dockManager.Docking += OnDockManagerDocking;
            dockManager.EndDocking += OnDoneDocking;

            // The window keeper needs both managers, so it is created after their events are wired
            // and before any pane lookup can run.
            _windowKeeper = new AppWinKeeper(dockManager, documentManager);

            _styleSheetMgr = new StyleSheetManager();
            _recentModelsKeeper = new RecentModelsKeeper();
            _diagramNavHistory = new NavigationHistory<VE.ModelItemLocator>(200);

#pragma warning disable AvoidMultipleTernaryOperators
            startPage.App = this;
#pragma warning restore AvoidMultipleTernaryOperators
            startPage.RecentModelsKeeper = _recentModelsKeeper;

            importVensimModelMenuItem.Enabled = false;
            importVensimModelMenuItem.Visibility = BarItemVisibility.Never;

            // Exactly one of the two result entry points stays visible. The run roster button is
            // shown when the roster setting is on; otherwise the run results submenu is shown.
            if (RuntimeSettings.Settings.RunRosterSettings.UseRunRoster)
            {
                mnuViewModelRunResults.Visibility = BarItemVisibility.Never;
            }
            else
            {
                runRosterBarButtonItem.Visibility = BarItemVisibility.Never;
            }

            // The timer ticks every 10 ms from construction on and calls updateStatusBarTimer_Tick
            // on the UI thread. The Disposed handler stops and disposes it together with the form.
            _updateStatusBarTimer = new System.Windows.Forms.Timer() { Interval = 10 };

#pragma warning disable AvoidCodeProcessingAgents
            _updateStatusBarTimer.Tick += updateStatusBarTimer_Tick;
#pragma warning restore AvoidCodeProcessingAgents
            _updateStatusBarTimer.Start();

            Disposed += (s, a) => { _updateStatusBarTimer.Stop(); _updateStatusBarTimer.Dispose(); };
        }

        /// <summary>
        /// Runs the parameterless constructor first, so all setup is complete before the path is
        /// stored. The path is used only later, in the Load handler.
        /// </summary>
        public AppMainForm(string filename) : this()
        {
            _modelPathFromCommandLine = filename;
        }
        #endregion

        #region Form events
        /// <summary>
        /// Runs once when the form first loads. The order matters: the window position is restored,
        /// ModelDoc is reset to null, the panes are shown, recent models are read, and only then is
        /// a model loaded and the UI state refreshed.
        /// </summary>
        private void AppMainForm_Load(object sender, EventArgs e)
        {
            // Restore previous window location, if we have one
            if (AppGlobals.AppPreferences.KeyExists(MAINWIN_LOC_PKEY))
            {
                // _isRepositioning is true only while the saved position is being applied.
                _isRepositioning = true;
                FormUtils.PositionFromSettings(this, AppGlobals.AppPreferences.GetMap(MAINWIN_LOC_PKEY));
                _isRepositioning = false;
            }
            else
            {
                // With no saved location the current size and position are stored instead.
                StoreSizeAndPosition();
            }

            // Routes the startup state through the ModelDoc setter, which shows the start page and
            // clears undo and navigation history.
            ModelDoc = null;

            VChartPaletteHelper.CreateColors();

            // The model overview and scenario entity overview are always shown. The error list,
            // task progress pane and console are shown only when their key exists and holds true;
            // a missing key means hidden.
            DoShowModelOverview();
            DoShowScenarioEntityOverview();

            if (AppGlobals.AppPreferences.KeyExists(ERRORLISTPANE_VISIBLE_PKEY) && AppGlobals.AppPreferences.GetBool(ERRORLISTPANE_VISIBLE_PKEY))
            {
                DoShowErrorList();
            }

            if (AppGlobals.AppPreferences.KeyExists(TASKPROGRESSPANE_VISIBLE_PKEY) && AppGlobals.AppPreferences.GetBool(TASKPROGRESSPANE_VISIBLE_PKEY))
            {
                DoShowTaskProgressPane(false);
            }

            if (AppGlobals.AppPreferences.KeyExists(CONSOLE_VISIBLE_PKEY) && AppGlobals.AppPreferences.GetBool(CONSOLE_VISIBLE_PKEY))
            {
                DoShowConsole();
            }

            // Populate the recent files list from preferences
            if (AppGlobals.AppPreferences.KeyExists(RECENT_MODELS_PKEY))
            {
                _recentModelsKeeper.PopulateFromSettingsList(AppGlobals.AppPreferences.GetMapList(RECENT_MODELS_PKEY));
            }

            #region Load model from command line

            // The last open model is tried only when no model came from the command line.
            if (!LoadModelFromCommandLine(_modelPathFromCommandLine))
            {
                LoadLastOpenModel();
            }

            #endregion
            UpdateUiStates();


            //Force the Application to the top of the desktop
            Activate();

            // The splash screen is closed only after the window is activated and any model has
            // been opened.
            SplashScreen.CloseSplashScreen();
        }

        /// <summary>
        /// Returns the first open palette pane of type T, or null when none is open.
        /// </summary>
        private T GetSinglePalettePane<T>() where T : Control
        {
            // closeIfNotFound: false and displayPanesOnly: true (palettes only) are passed for every single pane lookup; with
            // several matches only the first is used.
            IList<Control> panes = _windowKeeper.GetWindowPanes(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true, typeof(T)));

            return panes.Count > 0 ? (T)panes[0] : null;
        }

        /// <summary>
        /// The result is a deferred Select, so the pane lookup runs each time the sequence is
        /// enumerated.
        /// </summary>
        private IEnumerable<T> GetMultiplePalettePanes<T>() where T : Control
        {
            return _windowKeeper.GetWindowPanes(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true, typeof(T))).Select(control => (T)control);
        }

        private ModelOverviewPane GetModelOverviewPane()
        {
            return GetSinglePalettePane<ModelOverviewPane>();
        }

        private ScenarioEntityOverviewPane GetScenarioEntityOverviewPane()
        {
            return GetSinglePalettePane<ScenarioEntityOverviewPane>();
        }

        private ErrorListPane GetErrorListPane()
        {
            return GetSinglePalettePane<ErrorListPane>();
        }

        private IEnumerable<EquationReviewOverviewPane> GetEquationReviewOverviewPanes()
        {
            return GetMultiplePalettePanes<EquationReviewOverviewPane>();
        }

        private StyleChooserPane GetStyleChooserPane()
        {
            return GetSinglePalettePane<StyleChooserPane>();
        }

        /// <returns>True iff a model file was loaded</returns>
        private bool LoadModelFromCommandLine(string filename)
        {
            // Returns false, without touching the file system, when a model is already open or no
            // path was given.
            if (ModelDoc != null || string.IsNullOrEmpty(filename)) return false;

            // Search for any model files in the same directory.
            // (If we don't call DE's open dialog, which would handle this for us).
            string modelPath = null;
            // Only the directory of the given path is used: the first model file found there is
            // opened, which need not be the named file itself. A bare file name is taken from the
            // current directory.
            var thisDir = new DirectoryInfo(Path.GetDirectoryName(Path.GetFullPath(_modelPathFromCommandLine)));
            // The result is built with a backslash separator. For example, a folder C:\m holding
            // x.<ext> opens C:\m\x.<ext>. The method returns true once OpenModel is called,
            // whatever that call does.
            var modelFiles = thisDir.GetFiles("*." + ModelSerializer.MODEL_EXT);
            if (modelFiles.Length > 0) modelPath = thisDir.FullName + @"\" + modelFiles[0].Name;
            if (modelPath == null) return false;
            OpenModel(modelPath);
            return true;
        }

        /// <summary>
        /// Does nothing while a model is open, or unless the reopen preference exists and is true.
        /// Otherwise it opens the first model file found in the remembered folder.
        /// </summary>
        private void LoadLastOpenModel()
        {
            if (ModelDoc != null) return;

            var pr = AppPreferences;
            if (!pr.KeyExists(REOPEN_LAST_MODEL_PKEY) || !pr.GetBool(REOPEN_LAST_MODEL_PKEY))
                return;

            // Search for model files in the last opened directory

            string modelPath = null;
            // The remembered folder must still exist; a missing key or a deleted folder leaves
            // modelPath null and nothing is opened.
            if (pr.KeyExists(LAST_OPEN_MODEL_DIR_PKEY) && Directory.Exists(pr.GetString(LAST_OPEN_MODEL_DIR_PKEY)))
            {
                var thisDir = new DirectoryInfo(pr.GetString(LAST_OPEN_MODEL_DIR_PKEY));
                var modelFiles = thisDir.GetFiles("*." + ModelSerializer.MODEL_EXT);
                if (modelFiles.Length > 0) modelPath = thisDir.FullName + @"\" + modelFiles[0].Name;
            }

            if (modelPath == null) return;

            OpenModel(modelPath);
            // Refresh UI
            UpdateUiStates();
        }

        #region Menu events
        private void NewModelMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoNewModelCmd(null, null, false);
        }

        /// <summary>
        /// Closes the active palette if there is one; otherwise it closes the active document view.
        /// With neither active, nothing happens.
        /// </summary>
        private void CloseMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            Control ctl = _windowKeeper.ActivePalette ?? _windowKeeper.ActiveView;
            if (ctl != null)
            {
                _windowKeeper.Close(new WinFinderByContent(ctl));
            }
        }

        private void ExitMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            Close();
        }

        private void AboutAppMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (var aboutBox = new AboutBox())
                aboutBox.ShowDialog(this);
        }
        #endregion

        #region ModelDocument events
        /// <summary>
        /// Reacts to each model edit. Windows whose model items are gone are closed first, so only
        /// the remaining panes receive the change list. After that the causal cache, model overview
        /// and units manager are refreshed, and fast data is cleared when IsFastDataChange is set.
        /// </summary>
        private void ModelDoc_ModelChanged(object sender, ModelChangedEventArgs e)
        {
            _windowKeeper.Close(new OrphanedWindowsFinder(ModelDoc));  // Close 'orphaned' windows

            CausalConnectionsCache.Instance.Clear(); // Clear cache when model is changed

            ModelOverviewPane mop = GetModelOverviewPane();
            mop?.RepopulateView();

            UnitsManagerPane um = GetSinglePalettePane<UnitsManagerPane>();
            um?.Repopulate();

            // Unlike the other pane lookups in this class, this one passes closeIfNotFound: true.
            // Each matching pane receives the full change list from this event.
            foreach (var doc in _windowKeeper.GetWindowPanes(new WinFinderByTypes(closeIfNotFound: true, displayPanesOnly: true, typeof(IUpdatableFromModel))))
            {
                ((IUpdatableFromModel)doc).UpdateForModelChanges(e.Changes);
            }

            if (IsFastDataChange)
                ClearFastData();
        }

        /// <summary>
        /// Returns true when at least one change has one of the listed kinds. For example, a list
        /// holding a NodeDeleted change gives true; an empty list or only other kinds give false.
        /// </summary>
        private bool UpdateFastData(IEnumerable<IModelChangeDescriptor> changes)
        {
            var relevantChangeTypes = new List<ModelChangeType>
            {
                 ModelChangeType.Unknown,
                    ModelChangeType.NodeCreated,
                    ModelChangeType.NodeDeleted,
                    ModelChangeType.ModelItemCreated,
                    ModelChangeType.UndoModelItemCreated,
            };

            return  changes.Any(desc => relevantChangeTypes.Contains(desc.Kind));
        }

        /// <summary>
        /// Any change to the document's modified state refreshes menu and toolbar states, for
        /// example after a save or an edit.
        /// </summary>
        private void ModelDoc_ModificationChanged(object sender, EventArgs e)
        {
            UpdateUiStates();
        }
        #endregion

        #region DataVisibility events

        /// <summary>
        /// This handler is attached only to the current document's criteria (see the ModelDoc
        /// setter). Scenario-specific arguments limit the update to results of that scenario. For
        /// example, with results for scenarios A, A and B and a change for A, only the two A
        /// results are updated. Any other arguments update every result.
        /// </summary>
        private void DataVisibility_CriteriaChanged(DataVisibilityCriteria criteria,
            VisibilityCriteriaChangedEventArgs args)
        {
            IEnumerable<ScenarioResult> results = ModelDoc.ModelRunResults;
            if (args is Scenario_VisibilityCriteriaChangedEventArgs scenArgs)
            {
                string scenName = scenArgs.ScenarioName;
                results = results.Where(sr => sr.ScenarioName == scenName);
            }

            foreach (ScenarioResult result in results)
            {
                result.ModelData.ApplyCriteria(criteria, args);
            }

            // Every open scenario data grid gets the criteria regardless of scenario, because the
            // grids are not filtered by the scenario name.
            foreach (var control in _windowKeeper.GetWindowPanes(new WinFinderByTypes(closeIfNotFound: false, displayPanesOnly: true, typeof(SingleDataGridScenarioViewControl))))
            {
                ((SingleDataGridScenarioViewControl)control).ApplyCriteria(criteria, args);
            }
        }

        #endregion
        #endregion
    }
}
