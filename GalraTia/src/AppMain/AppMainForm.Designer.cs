namespace GalraTia.AppMain {
  partial class AppMainForm {
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AppMainForm));
      this.dockManager = new DevExpress.XtraBars.Docking.DockManager(this.components);
      this.barManager = new DevExpress.XtraBars.BarManager(this.components);
      this.toolBarDx = new DevExpress.XtraBars.Bar();
      this.newModelToolButton = new DevExpress.XtraBars.BarButtonItem();
      this.closeModelToolButton = new DevExpress.XtraBars.BarButtonItem();
      this.openModelToolButton = new DevExpress.XtraBars.BarButtonItem();
      this.saveToolButton = new DevExpress.XtraBars.BarButtonItem();
      this.modelCheckToggleButton = new DevExpress.XtraBars.BarCheckItem();
      this.presentationViewButton = new DevExpress.XtraBars.BarButtonItem();
      this.resetSlidersToolButton = new DevExpress.XtraBars.BarButtonItem();
      this.saveSlidersButton = new DevExpress.XtraBars.BarButtonItem();
      this.configureRunToolButton = new DevExpress.XtraBars.BarButtonItem();
      this.runModelToolButton = new DevExpress.XtraBars.BarButtonItem();
      this.abortModelToolButton = new DevExpress.XtraBars.BarButtonItem();
      this.runNameTextBox = new DevExpress.XtraBars.BarEditItem();
      this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
      this.overwriteCheckBox = new DevExpress.XtraBars.BarCheckItem();
      this.switchToApplicationModeButton = new DevExpress.XtraBars.BarLargeButtonItem();
      this.logActionsCheckBox = new DevExpress.XtraBars.BarCheckItem();
      this.prevDiagramToolButton = new DevExpress.XtraBars.BarButtonItem();
      this.nextDiagramToolButton = new DevExpress.XtraBars.BarButtonItem();
      this.menuBarDx = new DevExpress.XtraBars.Bar();
      this.fileMenu = new DevExpress.XtraBars.BarSubItem();
      this.newModelMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.openModelMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.ImportVensimModel = new DevExpress.XtraBars.BarButtonItem();
      this.showModelFolderMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.closeModelMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.closeMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.saveMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.saveAsMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.exportImageMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.exitMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.editMenu = new DevExpress.XtraBars.BarSubItem();
      this.undoMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.redoMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.cutMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.copyMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.pasteMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.pasteAsNewMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.viewMenu = new DevExpress.XtraBars.BarSubItem();
      this.modelOverviewMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.scenarioEntityOverviewPaneMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.unitsManagerMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.errorListMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.styleChooserToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.consoleMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.taskProgressMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.equationsReviewToolBarSubItem = new DevExpress.XtraBars.BarSubItem();
      this.equationsHierarchicalViewBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
      this.equationsFlatViewBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
      this.equationsFlatViewExportBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
      this.EquationsActionPrerequistiesBbarButtonItem = new DevExpress.XtraBars.BarButtonItem();
      this.mnuViewModelRunResults = new DevExpress.XtraBars.BarSubItem();
      this.runRosterBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
      this.dataStylesBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
      this.presentationViewMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.modelMenu = new DevExpress.XtraBars.BarSubItem();
      this.modelPrefsMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.barSubItem2 = new DevExpress.XtraBars.BarSubItem();
      this.newEntityTypeMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.newComponentMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.newMacroMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.barSubItem3 = new DevExpress.XtraBars.BarSubItem();
      this.importEntityTypesMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.importComponentsMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.importMacrosMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.configureRunMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.runModelMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.encryptionMenu = new DevExpress.XtraBars.BarSubItem();
      this.saveAsEncryptedMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.encryptModelLicenseItem = new DevExpress.XtraBars.BarButtonItem();
      this.exportPublicKeyItem = new DevExpress.XtraBars.BarButtonItem();
      this.helpMenu = new DevExpress.XtraBars.BarSubItem();
      this.viewHelpToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.licensingButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
      this.aboutAppMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.bar3 = new DevExpress.XtraBars.Bar();
      this.simStatusStatusBarItem = new DevExpress.XtraBars.BarStaticItem();
      this.errorCountStatusBarItem = new DevExpress.XtraBars.BarStaticItem();
      this.warningCountStatusBarItem = new DevExpress.XtraBars.BarStaticItem();
      this.resultsStatusBarItem = new DevExpress.XtraBars.BarStaticItem();
      this.simProgressStatusBarItem = new DevExpress.XtraBars.BarEditItem();
      this.repositoryItemProgressBar2 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
      this.simBarEditItem = new DevExpress.XtraBars.BarEditItem();
      this.repositoryItemMarqueeProgressBar2 = new DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar();
      this.runStatusMessage = new DevExpress.XtraBars.BarStaticItem();
      this.bar1 = new DevExpress.XtraBars.Bar();
      this.switchToDesignModeButton = new DevExpress.XtraBars.BarButtonItem();
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      this.toolbarImages = new DevExpress.Utils.ImageCollection(this.components);
      this.syntheSimModeToolStripMenuItem = new DevExpress.XtraBars.BarCheckItem();
      this.barSubItem1 = new DevExpress.XtraBars.BarSubItem();
      this.importVensimModelMenuItem = new DevExpress.XtraBars.BarStaticItem();
      this.barLargeButtonItem1 = new DevExpress.XtraBars.BarLargeButtonItem();
      this.barLargeButtonItem2 = new DevExpress.XtraBars.BarLargeButtonItem();
      this.barLinkContainerItem1 = new DevExpress.XtraBars.BarLinkContainerItem();
      this.openEncryptedMenuItem = new DevExpress.XtraBars.BarButtonItem();
      this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
      this.repositoryItemMarqueeProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar();
      this.documentManager = new DevExpress.XtraBars.Docking2010.DocumentManager(this.components);
      this.tabbedView = new DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView(this.components);
      this.startPage = new GalraTia.StartPage.StartPage();
      ((System.ComponentModel.ISupportInitialize)(this.dockManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMarqueeProgressBar2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.toolbarImages)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMarqueeProgressBar1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.documentManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tabbedView)).BeginInit();
      this.SuspendLayout();
      // 
      // dockManager
      // 
      this.dockManager.DockingOptions.HidePanelsImmediately = DevExpress.XtraBars.Docking.Helpers.HidePanelsImmediatelyMode.Always;
      this.dockManager.DockingOptions.ShowMaximizeButton = false;
      this.dockManager.Form = this;
      this.dockManager.MenuManager = this.barManager;
      this.dockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "System.Windows.Forms.ToolStrip",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl",
            "GalraTia.Diagrams.DiagramNodesPalettePane"});
      // 
      // barManager
      // 
      this.barManager.AllowCustomization = false;
      this.barManager.AllowItemAnimatedHighlighting = false;
      this.barManager.AllowMoveBarOnToolbar = false;
      this.barManager.AllowQuickCustomization = false;
      this.barManager.AllowShowToolbarsPopup = false;
      this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.toolBarDx,
            this.menuBarDx,
            this.bar3,
            this.bar1});
      this.barManager.DockControls.Add(this.barDockControlTop);
      this.barManager.DockControls.Add(this.barDockControlBottom);
      this.barManager.DockControls.Add(this.barDockControlLeft);
      this.barManager.DockControls.Add(this.barDockControlRight);
      this.barManager.DockManager = this.dockManager;
      this.barManager.Form = this;
      this.barManager.Images = this.toolbarImages;
      this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.newModelToolButton,
            this.closeModelToolButton,
            this.openModelToolButton,
            this.saveToolButton,
            this.configureRunToolButton,
            this.runModelToolButton,
            this.runNameTextBox,
            this.overwriteCheckBox,
            this.fileMenu,
            this.editMenu,
            this.viewMenu,
            this.modelMenu,
            this.helpMenu,
            this.viewHelpToolStripMenuItem,
            this.aboutAppMenuItem,
            this.newModelMenuItem,
            this.openModelMenuItem,
            this.closeModelMenuItem,
            this.saveMenuItem,
            this.saveAsMenuItem,
            this.exitMenuItem,
            this.undoMenuItem,
            this.redoMenuItem,
            this.cutMenuItem,
            this.copyMenuItem,
            this.pasteMenuItem,
            this.modelOverviewMenuItem,
            this.scenarioEntityOverviewPaneMenuItem,
            this.consoleMenuItem,
            this.mnuViewModelRunResults,
            this.styleChooserToolStripMenuItem,
            this.newEntityTypeMenuItem,
            this.importEntityTypesMenuItem,
            this.configureRunMenuItem,
            this.runModelMenuItem,
            this.syntheSimModeToolStripMenuItem,
            this.errorListMenuItem,
            this.barSubItem1,
            this.importVensimModelMenuItem,
            this.barLargeButtonItem1,
            this.barLargeButtonItem2,
            this.switchToApplicationModeButton,
            this.switchToDesignModeButton,
            this.logActionsCheckBox,
            this.equationsReviewToolBarSubItem,
            this.equationsHierarchicalViewBarButtonItem,
            this.equationsFlatViewBarButtonItem,
            this.equationsFlatViewExportBarButtonItem,
            this.pasteAsNewMenuItem,
            this.closeMenuItem,
            this.unitsManagerMenuItem,
            this.resetSlidersToolButton,
            this.exportImageMenuItem,
            this.licensingButtonItem1,
            this.showModelFolderMenuItem,
            this.taskProgressMenuItem,
            this.runRosterBarButtonItem,
            this.dataStylesBarButtonItem,
            this.barLinkContainerItem1,
            this.simStatusStatusBarItem,
            this.simProgressStatusBarItem,
            this.errorCountStatusBarItem,
            this.warningCountStatusBarItem,
            this.presentationViewMenuItem,
            this.presentationViewButton,
            this.ImportVensimModel,
            this.resultsStatusBarItem,
            this.modelPrefsMenuItem,
            this.abortModelToolButton,
            this.simBarEditItem,
            this.saveAsEncryptedMenuItem,
            this.openEncryptedMenuItem,
            this.exportPublicKeyItem,
            this.encryptModelLicenseItem,
            this.encryptionMenu,
            this.importMacrosMenuItem,
            this.newMacroMenuItem,
            this.newComponentMenuItem,
            this.importComponentsMenuItem,
            this.barSubItem2,
            this.barSubItem3,
            this.runStatusMessage,
            this.prevDiagramToolButton,
            this.nextDiagramToolButton,
            this.modelCheckToggleButton,
            this.saveSlidersButton,
            this.EquationsActionPrerequistiesBbarButtonItem});
      this.barManager.MainMenu = this.menuBarDx;
      this.barManager.MaxItemId = 116;
      this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.repositoryItemProgressBar1,
            this.repositoryItemMarqueeProgressBar1,
            this.repositoryItemProgressBar2,
            this.repositoryItemMarqueeProgressBar2});
      this.barManager.StatusBar = this.bar3;
      // 
      // toolBarDx
      // 
      this.toolBarDx.BarItemHorzIndent = 1;
      this.toolBarDx.BarName = "Tools";
      this.toolBarDx.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      this.toolBarDx.DockCol = 0;
      this.toolBarDx.DockRow = 1;
      this.toolBarDx.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.toolBarDx.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.newModelToolButton, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.closeModelToolButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.openModelToolButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.saveToolButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.modelCheckToggleButton, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.presentationViewButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.resetSlidersToolButton, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.saveSlidersButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.configureRunToolButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.runModelToolButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.abortModelToolButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.runNameTextBox),
            new DevExpress.XtraBars.LinkPersistInfo(this.overwriteCheckBox),
            new DevExpress.XtraBars.LinkPersistInfo(this.switchToApplicationModeButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.logActionsCheckBox),
            new DevExpress.XtraBars.LinkPersistInfo(this.prevDiagramToolButton, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.nextDiagramToolButton)});
      this.toolBarDx.OptionsBar.AllowQuickCustomization = false;
      this.toolBarDx.OptionsBar.DisableClose = true;
      this.toolBarDx.OptionsBar.DisableCustomization = true;
      this.toolBarDx.OptionsBar.DrawDragBorder = false;
      this.toolBarDx.OptionsBar.UseWholeRow = true;
      this.toolBarDx.Text = "Tools";
      // 
      // newModelToolButton
      // 
      this.newModelToolButton.Caption = "New Model";
      this.newModelToolButton.Id = 0;
      this.newModelToolButton.ImageOptions.ImageIndex = 2;
      this.newModelToolButton.Name = "newModelToolButton";
      this.newModelToolButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.NewModelToolButton_ItemClick);
      // 
      // closeModelToolButton
      // 
      this.closeModelToolButton.Caption = "Close Model";
      this.closeModelToolButton.Id = 1;
      this.closeModelToolButton.ImageOptions.ImageIndex = 0;
      this.closeModelToolButton.Name = "closeModelToolButton";
      this.closeModelToolButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.CloseModelToolButton_ItemClick);
      // 
      // openModelToolButton
      // 
      this.openModelToolButton.Caption = "Open Model...";
      this.openModelToolButton.Id = 2;
      this.openModelToolButton.ImageOptions.ImageIndex = 3;
      this.openModelToolButton.Name = "openModelToolButton";
      this.openModelToolButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OpenModelToolButton_ItemClick);
      // 
      // saveToolButton
      // 
      this.saveToolButton.Caption = "Save";
      this.saveToolButton.Id = 3;
      this.saveToolButton.ImageOptions.ImageIndex = 5;
      this.saveToolButton.Name = "saveToolButton";
      this.saveToolButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SaveToolButton_ItemClick);
      // 
      // modelCheckToggleButton
      // 
      this.modelCheckToggleButton.Caption = "Model Checking";
      this.modelCheckToggleButton.Id = 113;
      this.modelCheckToggleButton.ImageOptions.ImageIndex = TBI_MODEL_CHECK_ON;
      this.modelCheckToggleButton.Name = "modelCheckToggleButton";
      this.modelCheckToggleButton.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.ModelCheckToggleButton_CheckedChanged);
      // 
      // presentationViewButton
      // 
      this.presentationViewButton.Caption = "Presentation View";
      this.presentationViewButton.Id = 87;
      this.presentationViewButton.ImageOptions.ImageIndex = 7;
      this.presentationViewButton.Name = "presentationViewButton";
      this.presentationViewButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.PresentationViewButton_ItemClick);
      // 
      // resetSlidersToolButton
      // 
      this.resetSlidersToolButton.Caption = "Reset Sliders";
      this.resetSlidersToolButton.Id = 71;
      this.resetSlidersToolButton.ImageOptions.ImageIndex = 6;
      this.resetSlidersToolButton.Name = "resetSlidersToolButton";
      this.resetSlidersToolButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ResetSlidersToolButton_ItemClick);
      // 
      // saveSlidersButton
      // 
      this.saveSlidersButton.Caption = "Save Slider Positions";
      this.saveSlidersButton.Id = 114;
      this.saveSlidersButton.ImageOptions.ImageIndex = 13;
      this.saveSlidersButton.Name = "saveSlidersButton";
      this.saveSlidersButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.saveSlidersButton_ItemClick);
      // 
      // configureRunToolButton
      // 
      this.configureRunToolButton.Caption = "Configure Run";
      this.configureRunToolButton.Id = 4;
      this.configureRunToolButton.ImageOptions.ImageIndex = 1;
      this.configureRunToolButton.Name = "configureRunToolButton";
      this.configureRunToolButton.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
      this.configureRunToolButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ConfigureRunToolButton_ItemClick);
      // 
      // runModelToolButton
      // 
      this.runModelToolButton.ActAsDropDown = true;
      this.runModelToolButton.Caption = "Run Model";
      this.runModelToolButton.Id = 5;
      this.runModelToolButton.ImageOptions.ImageIndex = 4;
      this.runModelToolButton.Name = "runModelToolButton";
      this.runModelToolButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.RunModelToolButton_ItemClick);
      // 
      // abortModelToolButton
      // 
      this.abortModelToolButton.Caption = "Stop Simulation";
      this.abortModelToolButton.Id = 91;
      this.abortModelToolButton.ImageOptions.ImageIndex = 8;
      this.abortModelToolButton.Name = "abortModelToolButton";
      this.abortModelToolButton.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
      this.abortModelToolButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.AbortModelToolButton_ItemClick);
      // 
      // runNameTextBox
      // 
      this.runNameTextBox.Caption = "Run Name";
      this.runNameTextBox.Edit = this.repositoryItemTextEdit1;
      this.runNameTextBox.EditWidth = 100;
      this.runNameTextBox.Id = 6;
      this.runNameTextBox.Name = "runNameTextBox";
      // 
      // repositoryItemTextEdit1
      // 
      this.repositoryItemTextEdit1.AutoHeight = false;
      this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
      // 
      // overwriteCheckBox
      // 
      this.overwriteCheckBox.Caption = "Overwrite";
      this.overwriteCheckBox.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
      this.overwriteCheckBox.Id = 9;
      this.overwriteCheckBox.Name = "overwriteCheckBox";
      // 
      // switchToApplicationModeButton
      // 
      this.switchToApplicationModeButton.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
      this.switchToApplicationModeButton.Caption = "Switch To Application Mode";
      this.switchToApplicationModeButton.Id = 61;
      this.switchToApplicationModeButton.Name = "switchToApplicationModeButton";
      this.switchToApplicationModeButton.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
      this.switchToApplicationModeButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.App_Mode_Click);
      // 
      // logActionsCheckBox
      // 
      this.logActionsCheckBox.Caption = "Log Actions";
      this.logActionsCheckBox.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
      this.logActionsCheckBox.Id = 63;
      this.logActionsCheckBox.Name = "logActionsCheckBox";
      this.logActionsCheckBox.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.LogActionsCheckBox_CheckedChanged);
      // 
      // prevDiagramToolButton
      // 
      this.prevDiagramToolButton.Caption = "Previous Diagram";
      this.prevDiagramToolButton.Id = 107;
      this.prevDiagramToolButton.ImageOptions.ImageIndex = 9;
      this.prevDiagramToolButton.Name = "prevDiagramToolButton";
      this.prevDiagramToolButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.prevDiagramToolButton_ItemClick);
      // 
      // nextDiagramToolButton
      // 
      this.nextDiagramToolButton.Caption = "Next Diagram";
      this.nextDiagramToolButton.Id = 108;
      this.nextDiagramToolButton.ImageOptions.ImageIndex = 10;
      this.nextDiagramToolButton.Name = "nextDiagramToolButton";
      this.nextDiagramToolButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.nextDiagramToolButton_ItemClick);
      // 
      // menuBarDx
      // 
      this.menuBarDx.BarName = "Main menu";
      this.menuBarDx.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      this.menuBarDx.DockCol = 0;
      this.menuBarDx.DockRow = 0;
      this.menuBarDx.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.menuBarDx.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.fileMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.editMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.viewMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.modelMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.encryptionMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.helpMenu)});
      this.menuBarDx.OptionsBar.AllowQuickCustomization = false;
      this.menuBarDx.OptionsBar.DisableClose = true;
      this.menuBarDx.OptionsBar.DisableCustomization = true;
      this.menuBarDx.OptionsBar.DrawDragBorder = false;
      this.menuBarDx.OptionsBar.UseWholeRow = true;
      this.menuBarDx.Text = "Main menu";
      // 
      // fileMenu
      // 
      this.fileMenu.Caption = "File";
      this.fileMenu.Id = 10;
      this.fileMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.newModelMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.openModelMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.ImportVensimModel),
            new DevExpress.XtraBars.LinkPersistInfo(this.showModelFolderMenuItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.closeModelMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.closeMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.saveMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.saveAsMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.exportImageMenuItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.exitMenuItem, true)});
      this.fileMenu.Name = "fileMenu";
      this.fileMenu.Popup += new System.EventHandler(this.FileMenu_Popup);
      // 
      // newModelMenuItem
      // 
      this.newModelMenuItem.Caption = "New Model...";
      this.newModelMenuItem.Id = 20;
      this.newModelMenuItem.Name = "newModelMenuItem";
      this.newModelMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.NewModelMenuItem_ItemClick);
      // 
      // openModelMenuItem
      // 
      this.openModelMenuItem.Caption = "Open Model...";
      this.openModelMenuItem.Id = 21;
      this.openModelMenuItem.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O));
      this.openModelMenuItem.Name = "openModelMenuItem";
      this.openModelMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OpenModelMenuItem_ItemClick);
      // 
      // ImportVensimModel
      // 
      this.ImportVensimModel.Caption = "Import Vensim Model...";
      this.ImportVensimModel.Id = 88;
      this.ImportVensimModel.Name = "ImportVensimModel";
      this.ImportVensimModel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ImportVensimModel_ItemClick);
      // 
      // showModelFolderMenuItem
      // 
      this.showModelFolderMenuItem.Caption = "Show Model Folder";
      this.showModelFolderMenuItem.Id = 74;
      this.showModelFolderMenuItem.Name = "showModelFolderMenuItem";
      this.showModelFolderMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ShowModelFolderMenuItem_ItemClick);
      // 
      // closeModelMenuItem
      // 
      this.closeModelMenuItem.Caption = "Close Model";
      this.closeModelMenuItem.Id = 23;
      this.closeModelMenuItem.Name = "closeModelMenuItem";
      this.closeModelMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.CloseModelMenuItem_ItemClick);
      // 
      // closeMenuItem
      // 
      this.closeMenuItem.Caption = "Close";
      this.closeMenuItem.Id = 69;
      this.closeMenuItem.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.W));
      this.closeMenuItem.Name = "closeMenuItem";
      this.closeMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.CloseMenuItem_ItemClick);
      // 
      // saveMenuItem
      // 
      this.saveMenuItem.Caption = "Save";
      this.saveMenuItem.Id = 24;
      this.saveMenuItem.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S));
      this.saveMenuItem.Name = "saveMenuItem";
      this.saveMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SaveMenuItem_ItemClick);
      // 
      // saveAsMenuItem
      // 
      this.saveAsMenuItem.Caption = "Save As...";
      this.saveAsMenuItem.Id = 25;
      this.saveAsMenuItem.Name = "saveAsMenuItem";
      this.saveAsMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SaveAsMenuItem_ItemClick);
      // 
      // exportImageMenuItem
      // 
      this.exportImageMenuItem.Caption = "Export Image";
      this.exportImageMenuItem.Id = 72;
      this.exportImageMenuItem.Name = "exportImageMenuItem";
      this.exportImageMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ExportdiagramMenuItem_ItemClick);
      // 
      // exitMenuItem
      // 
      this.exitMenuItem.Caption = "Exit";
      this.exitMenuItem.Id = 26;
      this.exitMenuItem.Name = "exitMenuItem";
      this.exitMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ExitMenuItem_ItemClick);
      // 
      // editMenu
      // 
      this.editMenu.Caption = "Edit";
      this.editMenu.Id = 11;
      this.editMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.undoMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.redoMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.cutMenuItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.copyMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.pasteMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.pasteAsNewMenuItem)});
      this.editMenu.Name = "editMenu";
      this.editMenu.Popup += new System.EventHandler(this.EditMenu_Popup);
      // 
      // undoMenuItem
      // 
      this.undoMenuItem.Caption = "Undo";
      this.undoMenuItem.Id = 27;
      this.undoMenuItem.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z));
      this.undoMenuItem.Name = "undoMenuItem";
      this.undoMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.UndoMenuItem_ItemClick);
      // 
      // redoMenuItem
      // 
      this.redoMenuItem.Caption = "Redo";
      this.redoMenuItem.Id = 28;
      this.redoMenuItem.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y));
      this.redoMenuItem.Name = "redoMenuItem";
      this.redoMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.RedoMenuItem_ItemClick);
      // 
      // cutMenuItem
      // 
      this.cutMenuItem.Caption = "Cut";
      this.cutMenuItem.Id = 29;
      this.cutMenuItem.Name = "cutMenuItem";
      this.cutMenuItem.ShortcutKeyDisplayString = "Ctrl+X";
      this.cutMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.CutMenuItem_ItemClick);
      // 
      // copyMenuItem
      // 
      this.copyMenuItem.Caption = "Copy";
      this.copyMenuItem.Id = 30;
      this.copyMenuItem.Name = "copyMenuItem";
      this.copyMenuItem.ShortcutKeyDisplayString = "Ctrl+C";
      this.copyMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.CopyMenuItem_ItemClick);
      // 
      // pasteMenuItem
      // 
      this.pasteMenuItem.Caption = "Paste";
      this.pasteMenuItem.Id = 31;
      this.pasteMenuItem.Name = "pasteMenuItem";
      this.pasteMenuItem.ShortcutKeyDisplayString = "Ctrl+V";
      this.pasteMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.PasteMenuItem_ItemClick);
      // 
      // pasteAsNewMenuItem
      // 
      this.pasteAsNewMenuItem.Caption = "Paste As New";
      this.pasteAsNewMenuItem.Id = 68;
      this.pasteAsNewMenuItem.Name = "pasteAsNewMenuItem";
      this.pasteAsNewMenuItem.ShortcutKeyDisplayString = "Ctrl+Shift+V";
      this.pasteAsNewMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.PasteAsNewMenuItem_ItemClick);
      // 
      // viewMenu
      // 
      this.viewMenu.Caption = "View";
      this.viewMenu.Id = 12;
      this.viewMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.modelOverviewMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.scenarioEntityOverviewPaneMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.unitsManagerMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.errorListMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.styleChooserToolStripMenuItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.consoleMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.taskProgressMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.equationsReviewToolBarSubItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.mnuViewModelRunResults),
            new DevExpress.XtraBars.LinkPersistInfo(this.runRosterBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.dataStylesBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.presentationViewMenuItem, true)});
      this.viewMenu.Name = "viewMenu";
      // 
      // modelOverviewMenuItem
      // 
      this.modelOverviewMenuItem.Caption = "Model Overview";
      this.modelOverviewMenuItem.Id = 34;
      this.modelOverviewMenuItem.Name = "modelOverviewMenuItem";
      this.modelOverviewMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ModelOverviewMenuItem_ItemClick);
      // 
      // scenarioEntityOverviewPaneMenuItem
      // 
      this.scenarioEntityOverviewPaneMenuItem.Caption = "Entity Picker";
      this.scenarioEntityOverviewPaneMenuItem.Id = 35;
      this.scenarioEntityOverviewPaneMenuItem.Name = "scenarioEntityOverviewPaneMenuItem";
      this.scenarioEntityOverviewPaneMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ScenarioEntityOverviewPaneMenuItem_ItemClick);
      // 
      // unitsManagerMenuItem
      // 
      this.unitsManagerMenuItem.Caption = "Units Manager";
      this.unitsManagerMenuItem.Id = 70;
      this.unitsManagerMenuItem.Name = "unitsManagerMenuItem";
      this.unitsManagerMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.UnitsManagerMenuItem_ItemClick);
      // 
      // errorListMenuItem
      // 
      this.errorListMenuItem.Caption = "Error List";
      this.errorListMenuItem.Id = 50;
      this.errorListMenuItem.Name = "errorListMenuItem";
      this.errorListMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ErrorListMenuItem_ItemClick);
      // 
      // styleChooserToolStripMenuItem
      // 
      this.styleChooserToolStripMenuItem.Caption = "Style Chooser";
      this.styleChooserToolStripMenuItem.Id = 38;
      this.styleChooserToolStripMenuItem.Name = "styleChooserToolStripMenuItem";
      this.styleChooserToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.StyleChooserToolStripMenuItem_ItemClick);
      // 
      // consoleMenuItem
      // 
      this.consoleMenuItem.Caption = "Console";
      this.consoleMenuItem.Id = 36;
      this.consoleMenuItem.Name = "consoleMenuItem";
      this.consoleMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ConsoleMenuItem_ItemClick);
      // 
      // taskProgressMenuItem
      // 
      this.taskProgressMenuItem.Caption = "Task Progress";
      this.taskProgressMenuItem.Id = 75;
      this.taskProgressMenuItem.Name = "taskProgressMenuItem";
      this.taskProgressMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.TaskProgressMenuItem_ItemClick);
      // 
      // equationsReviewToolBarSubItem
      // 
      this.equationsReviewToolBarSubItem.Caption = "Equations";
      this.equationsReviewToolBarSubItem.Id = 64;
      this.equationsReviewToolBarSubItem.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.equationsHierarchicalViewBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.equationsFlatViewBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.equationsFlatViewExportBarButtonItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.EquationsActionPrerequistiesBbarButtonItem)});
      this.equationsReviewToolBarSubItem.Name = "equationsReviewToolBarSubItem";
      // 
      // equationsHierarchicalViewBarButtonItem
      // 
      this.equationsHierarchicalViewBarButtonItem.Caption = "Hierarchical View";
      this.equationsHierarchicalViewBarButtonItem.Id = 65;
      this.equationsHierarchicalViewBarButtonItem.Name = "equationsHierarchicalViewBarButtonItem";
      this.equationsHierarchicalViewBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.EquationsHierarchicalViewBarButtonItem_ItemClick);
      // 
      // equationsFlatViewBarButtonItem
      // 
      this.equationsFlatViewBarButtonItem.Caption = "Flat View";
      this.equationsFlatViewBarButtonItem.Id = 66;
      this.equationsFlatViewBarButtonItem.Name = "equationsFlatViewBarButtonItem";
      this.equationsFlatViewBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.EquationsFlatViewBarButtonItem_ItemClick);
      // 
      // equationsFlatViewExportBarButtonItem
      // 
      this.equationsFlatViewExportBarButtonItem.Caption = "Export";
      this.equationsFlatViewExportBarButtonItem.Id = 67;
      this.equationsFlatViewExportBarButtonItem.Name = "equationsFlatViewExportBarButtonItem";
      this.equationsFlatViewExportBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.EquationsFlatViewExportBarButtonItem_ItemClick);
      // 
      // EquationsActionPrerequistiesBbarButtonItem
      // 
      this.EquationsActionPrerequistiesBbarButtonItem.Caption = "Action Prerequisties";
      this.EquationsActionPrerequistiesBbarButtonItem.Id = 115;
      this.EquationsActionPrerequistiesBbarButtonItem.Name = "EquationsActionPrerequistiesBbarButtonItem";
      this.EquationsActionPrerequistiesBbarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.EquationsActionPrerequistiesBbarButtonItem_ItemClick);
      // 
      // mnuViewModelRunResults
      // 
      this.mnuViewModelRunResults.Caption = "Results";
      this.mnuViewModelRunResults.Enabled = false;
      this.mnuViewModelRunResults.Id = 37;
      this.mnuViewModelRunResults.Name = "mnuViewModelRunResults";
      // 
      // runRosterBarButtonItem
      // 
      this.runRosterBarButtonItem.Caption = "Results";
      this.runRosterBarButtonItem.Id = 76;
      this.runRosterBarButtonItem.Name = "runRosterBarButtonItem";
      this.runRosterBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.RunRosterBarButtonItem_ItemClick);
      // 
      // dataStylesBarButtonItem
      // 
      this.dataStylesBarButtonItem.Caption = "Data Styles";
      this.dataStylesBarButtonItem.Id = 77;
      this.dataStylesBarButtonItem.Name = "dataStylesBarButtonItem";
      this.dataStylesBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.dataStylesBarButtonItem_ItemClick);
      // 
      // presentationViewMenuItem
      // 
      this.presentationViewMenuItem.Caption = "Presentation View";
      this.presentationViewMenuItem.Id = 86;
      this.presentationViewMenuItem.Name = "presentationViewMenuItem";
      this.presentationViewMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.PresentationViewMenuItem_ItemClick);
      // 
      // modelMenu
      // 
      this.modelMenu.Caption = "Model";
      this.modelMenu.Id = 13;
      this.modelMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.modelPrefsMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem2, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem3),
            new DevExpress.XtraBars.LinkPersistInfo(this.configureRunMenuItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.runModelMenuItem)});
      this.modelMenu.Name = "modelMenu";
      // 
      // modelPrefsMenuItem
      // 
      this.modelPrefsMenuItem.Caption = "Edit Model Preferences...";
      this.modelPrefsMenuItem.Id = 90;
      this.modelPrefsMenuItem.Name = "modelPrefsMenuItem";
      this.modelPrefsMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ModelPrefsMenuItem_ItemClick);
      // 
      // barSubItem2
      // 
      this.barSubItem2.Caption = "New";
      this.barSubItem2.Id = 104;
      this.barSubItem2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.newEntityTypeMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.newComponentMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.newMacroMenuItem)});
      this.barSubItem2.Name = "barSubItem2";
      // 
      // newEntityTypeMenuItem
      // 
      this.newEntityTypeMenuItem.Caption = "Entity Type...";
      this.newEntityTypeMenuItem.Id = 41;
      this.newEntityTypeMenuItem.Name = "newEntityTypeMenuItem";
      this.newEntityTypeMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.NewEntityTypeMenuItem_ItemClick);
      // 
      // newComponentMenuItem
      // 
      this.newComponentMenuItem.Caption = "Component...";
      this.newComponentMenuItem.Id = 102;
      this.newComponentMenuItem.Name = "newComponentMenuItem";
      this.newComponentMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.NewComponentMenuItem_ItemClick);
      // 
      // newMacroMenuItem
      // 
      this.newMacroMenuItem.Caption = "Macro...";
      this.newMacroMenuItem.Id = 101;
      this.newMacroMenuItem.Name = "newMacroMenuItem";
      this.newMacroMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.NewMacroMenuItem_ItemClick);
      // 
      // barSubItem3
      // 
      this.barSubItem3.Caption = "Import";
      this.barSubItem3.Id = 105;
      this.barSubItem3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.importEntityTypesMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.importComponentsMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.importMacrosMenuItem)});
      this.barSubItem3.Name = "barSubItem3";
      // 
      // importEntityTypesMenuItem
      // 
      this.importEntityTypesMenuItem.Caption = "Entity Types...";
      this.importEntityTypesMenuItem.Id = 42;
      this.importEntityTypesMenuItem.Name = "importEntityTypesMenuItem";
      this.importEntityTypesMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ImportEntityTypesMenuItem_ItemClick);
      // 
      // importComponentsMenuItem
      // 
      this.importComponentsMenuItem.Caption = "Components...";
      this.importComponentsMenuItem.Id = 103;
      this.importComponentsMenuItem.Name = "importComponentsMenuItem";
      this.importComponentsMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ImportComponentsMenuItem_ItemClick);
      // 
      // importMacrosMenuItem
      // 
      this.importMacrosMenuItem.Caption = "Macros...";
      this.importMacrosMenuItem.Id = 100;
      this.importMacrosMenuItem.Name = "importMacrosMenuItem";
      this.importMacrosMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ImportMacrosMenuItem_ItemClick);
      // 
      // configureRunMenuItem
      // 
      this.configureRunMenuItem.Caption = "Configure Run...";
      this.configureRunMenuItem.Id = 43;
      this.configureRunMenuItem.Name = "configureRunMenuItem";
      this.configureRunMenuItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
      this.configureRunMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ConfigureRunMenuItem_ItemClick);
      // 
      // runModelMenuItem
      // 
      this.runModelMenuItem.Caption = "Run Model";
      this.runModelMenuItem.Id = 44;
      this.runModelMenuItem.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R));
      this.runModelMenuItem.Name = "runModelMenuItem";
      this.runModelMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.RunModelMenuItem_ItemClick);
      // 
      // encryptionMenu
      // 
      this.encryptionMenu.Caption = "Encryption";
      this.encryptionMenu.Id = 99;
      this.encryptionMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.saveAsEncryptedMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.encryptModelLicenseItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.exportPublicKeyItem)});
      this.encryptionMenu.Name = "encryptionMenu";
      // 
      // saveAsEncryptedMenuItem
      // 
      this.saveAsEncryptedMenuItem.Caption = "Save As Encrypted Model";
      this.saveAsEncryptedMenuItem.Id = 93;
      this.saveAsEncryptedMenuItem.Name = "saveAsEncryptedMenuItem";
      this.saveAsEncryptedMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.saveAsEncryptedMenu_ItemClick);
      // 
      // encryptModelLicenseItem
      // 
      this.encryptModelLicenseItem.Caption = "Encrypt Model License";
      this.encryptModelLicenseItem.Id = 98;
      this.encryptModelLicenseItem.Name = "encryptModelLicenseItem";
      this.encryptModelLicenseItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.encryptModelLicense_ItemClick);
      // 
      // exportPublicKeyItem
      // 
      this.exportPublicKeyItem.Caption = "Export Public Key";
      this.exportPublicKeyItem.Id = 97;
      this.exportPublicKeyItem.Name = "exportPublicKeyItem";
      this.exportPublicKeyItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.exportPublicKey_ItemClick);
      // 
      // helpMenu
      // 
      this.helpMenu.Caption = "Help";
      this.helpMenu.Id = 14;
      this.helpMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.viewHelpToolStripMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.licensingButtonItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.aboutAppMenuItem)});
      this.helpMenu.Name = "helpMenu";
      // 
      // viewHelpToolStripMenuItem
      // 
      this.viewHelpToolStripMenuItem.Caption = "View Help";
      this.viewHelpToolStripMenuItem.Id = 18;
      this.viewHelpToolStripMenuItem.Name = "viewHelpToolStripMenuItem";
      this.viewHelpToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ViewHelpToolStripMenuItem_ItemClick);
      // 
      // licensingButtonItem1
      // 
      this.licensingButtonItem1.Caption = "Licensing Info";
      this.licensingButtonItem1.Id = 73;
      this.licensingButtonItem1.Name = "licensingButtonItem1";
      this.licensingButtonItem1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.LicensingMenuItem_ItemClick);
      // 
      // aboutAppMenuItem
      // 
      this.aboutAppMenuItem.Caption = "About (app)";
      this.aboutAppMenuItem.Id = 19;
      this.aboutAppMenuItem.Name = "aboutAppMenuItem";
      this.aboutAppMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.AboutAppMenuItem_ItemClick);
      // 
      // bar3
      // 
      this.bar3.BarName = "Status bar";
      this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
      this.bar3.DockCol = 0;
      this.bar3.DockRow = 0;
      this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
      this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.simStatusStatusBarItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.errorCountStatusBarItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.warningCountStatusBarItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.resultsStatusBarItem),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.simProgressStatusBarItem, "", false, true, true, 184),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.simBarEditItem, "", false, true, true, 134),
            new DevExpress.XtraBars.LinkPersistInfo(this.runStatusMessage)});
      this.bar3.OptionsBar.AllowQuickCustomization = false;
      this.bar3.OptionsBar.DrawDragBorder = false;
      this.bar3.OptionsBar.UseWholeRow = true;
      this.bar3.Text = "Status bar";
      // 
      // simStatusStatusBarItem
      // 
      this.simStatusStatusBarItem.Caption = "Ready";
      this.simStatusStatusBarItem.Id = 79;
      this.simStatusStatusBarItem.Name = "simStatusStatusBarItem";
      this.simStatusStatusBarItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
      // 
      // errorCountStatusBarItem
      // 
      this.errorCountStatusBarItem.Caption = "Errors: 0";
      this.errorCountStatusBarItem.Id = 83;
      this.errorCountStatusBarItem.Name = "errorCountStatusBarItem";
      this.errorCountStatusBarItem.ItemDoubleClick += new DevExpress.XtraBars.ItemClickEventHandler(this.errorCountStatusBarItem_ItemDoubleClick);
      // 
      // warningCountStatusBarItem
      // 
      this.warningCountStatusBarItem.Caption = "Warnings: 0";
      this.warningCountStatusBarItem.Id = 84;
      this.warningCountStatusBarItem.Name = "warningCountStatusBarItem";
      this.warningCountStatusBarItem.ItemDoubleClick += new DevExpress.XtraBars.ItemClickEventHandler(this.warningCountStatusBarItem_ItemDoubleClick);
      // 
      // resultsStatusBarItem
      // 
      this.resultsStatusBarItem.Caption = "Results";
      this.resultsStatusBarItem.Id = 89;
      this.resultsStatusBarItem.Name = "resultsStatusBarItem";
      this.resultsStatusBarItem.ItemDoubleClick += new DevExpress.XtraBars.ItemClickEventHandler(this.resultsStatusBarItem_ItemDoubleClick);
      // 
      // simProgressStatusBarItem
      // 
      this.simProgressStatusBarItem.Caption = "barEditItem2";
      this.simProgressStatusBarItem.Edit = this.repositoryItemProgressBar2;
      this.simProgressStatusBarItem.Id = 81;
      this.simProgressStatusBarItem.Name = "simProgressStatusBarItem";
      this.simProgressStatusBarItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
      // 
      // repositoryItemProgressBar2
      // 
      this.repositoryItemProgressBar2.Name = "repositoryItemProgressBar2";
      // 
      // simBarEditItem
      // 
      this.simBarEditItem.Caption = "barEditItem1";
      this.simBarEditItem.Edit = this.repositoryItemMarqueeProgressBar2;
      this.simBarEditItem.Id = 92;
      this.simBarEditItem.Name = "simBarEditItem";
      this.simBarEditItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
      // 
      // repositoryItemMarqueeProgressBar2
      // 
      this.repositoryItemMarqueeProgressBar2.Name = "repositoryItemMarqueeProgressBar2";
      // 
      // runStatusMessage
      // 
      this.runStatusMessage.Caption = "runStatusMessage";
      this.runStatusMessage.Id = 106;
      this.runStatusMessage.Name = "runStatusMessage";
      this.runStatusMessage.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
      // 
      // bar1
      // 
      this.bar1.BarItemHorzIndent = 1;
      this.bar1.BarName = "ApplicationBar";
      this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      this.bar1.DockCol = 0;
      this.bar1.DockRow = 2;
      this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.switchToDesignModeButton)});
      this.bar1.OptionsBar.AllowQuickCustomization = false;
      this.bar1.OptionsBar.DisableClose = true;
      this.bar1.OptionsBar.DisableCustomization = true;
      this.bar1.OptionsBar.DrawDragBorder = false;
      this.bar1.OptionsBar.UseWholeRow = true;
      this.bar1.Text = "ApplicationBar";
      this.bar1.Visible = false;
      // 
      // switchToDesignModeButton
      // 
      this.switchToDesignModeButton.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
      this.switchToDesignModeButton.Caption = "Switch To Design Mode";
      this.switchToDesignModeButton.Id = 62;
      this.switchToDesignModeButton.Name = "switchToDesignModeButton";
      this.switchToDesignModeButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Design_Mode_Click);
      // 
      // barDockControlTop
      // 
      this.barDockControlTop.CausesValidation = false;
      this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
      this.barDockControlTop.Manager = this.barManager;
      this.barDockControlTop.Margin = new System.Windows.Forms.Padding(6);
      this.barDockControlTop.Size = new System.Drawing.Size(1734, 157);
      // 
      // barDockControlBottom
      // 
      this.barDockControlBottom.CausesValidation = false;
      this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.barDockControlBottom.Location = new System.Drawing.Point(0, 1119);
      this.barDockControlBottom.Manager = this.barManager;
      this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(6);
      this.barDockControlBottom.Size = new System.Drawing.Size(1734, 39);
      // 
      // barDockControlLeft
      // 
      this.barDockControlLeft.CausesValidation = false;
      this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.barDockControlLeft.Location = new System.Drawing.Point(0, 157);
      this.barDockControlLeft.Manager = this.barManager;
      this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(6);
      this.barDockControlLeft.Size = new System.Drawing.Size(0, 962);
      // 
      // barDockControlRight
      // 
      this.barDockControlRight.CausesValidation = false;
      this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
      this.barDockControlRight.Location = new System.Drawing.Point(1734, 157);
      this.barDockControlRight.Manager = this.barManager;
      this.barDockControlRight.Margin = new System.Windows.Forms.Padding(6);
      this.barDockControlRight.Size = new System.Drawing.Size(0, 962);
      // 
      // toolbarImages
      // 
      this.toolbarImages.ImageSize = new System.Drawing.Size(24, 24);
      this.toolbarImages.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("toolbarImages.ImageStream")));
      this.toolbarImages.Images.SetKeyName(0, "CloseModel");
      this.toolbarImages.Images.SetKeyName(1, "ConfigureRun");
      this.toolbarImages.Images.SetKeyName(2, "NewModel");
      this.toolbarImages.Images.SetKeyName(3, "Open");
      this.toolbarImages.Images.SetKeyName(4, "RunModel");
      this.toolbarImages.Images.SetKeyName(5, "Save");
      this.toolbarImages.Images.SetKeyName(6, "ResetSliders");
      this.toolbarImages.Images.SetKeyName(7, "PresentationView.png");
      this.toolbarImages.InsertGalleryImage("Abort Model", "images/actions/cancel_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/actions/cancel_16x16.png"), 8);
      this.toolbarImages.Images.SetKeyName(8, "Abort Model");
      this.toolbarImages.Images.SetKeyName(9, "Previous Diagram");
      this.toolbarImages.Images.SetKeyName(10, "Next Diagram");
      this.toolbarImages.Images.SetKeyName(TBI_MODEL_CHECK_ON, "Model Check On");
      this.toolbarImages.Images.SetKeyName(TBI_MODEL_CHECK_OFF, "Model Check Off");
      this.toolbarImages.Images.SetKeyName(13, "Save Sliders");
      // 
      // syntheSimModeToolStripMenuItem
      // 
      this.syntheSimModeToolStripMenuItem.Caption = "SyntheSim Mode (Coming soon ...)";
      this.syntheSimModeToolStripMenuItem.Id = 49;
      this.syntheSimModeToolStripMenuItem.Name = "syntheSimModeToolStripMenuItem";
      this.syntheSimModeToolStripMenuItem.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.SyntheSimModeToolStripMenuItem_CheckedChanged);
      // 
      // barSubItem1
      // 
      this.barSubItem1.Caption = "Import Vensim Model";
      this.barSubItem1.Id = 51;
      this.barSubItem1.Name = "barSubItem1";
      // 
      // importVensimModelMenuItem
      // 
      this.importVensimModelMenuItem.Caption = "Import Vensim Model...";
      this.importVensimModelMenuItem.Id = 52;
      this.importVensimModelMenuItem.Name = "importVensimModelMenuItem";
      this.importVensimModelMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ImportVensimModelMenuItem_ItemClick);
      // 
      // barLargeButtonItem1
      // 
      this.barLargeButtonItem1.Caption = "barLargeButtonItem1";
      this.barLargeButtonItem1.Id = 58;
      this.barLargeButtonItem1.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barLargeButtonItem1.ImageOptions.Image")));
      this.barLargeButtonItem1.Name = "barLargeButtonItem1";
      // 
      // barLargeButtonItem2
      // 
      this.barLargeButtonItem2.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
      this.barLargeButtonItem2.Caption = "barLargeButtonItem2";
      this.barLargeButtonItem2.Id = 60;
      this.barLargeButtonItem2.Name = "barLargeButtonItem2";
      // 
      // barLinkContainerItem1
      // 
      this.barLinkContainerItem1.Caption = "barLinkContainerItem1";
      this.barLinkContainerItem1.Id = 77;
      this.barLinkContainerItem1.Name = "barLinkContainerItem1";
      // 
      // openEncryptedMenuItem
      // 
      this.openEncryptedMenuItem.Id = 95;
      this.openEncryptedMenuItem.Name = "openEncryptedMenuItem";
      // 
      // repositoryItemProgressBar1
      // 
      this.repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
      // 
      // repositoryItemMarqueeProgressBar1
      // 
      this.repositoryItemMarqueeProgressBar1.Name = "repositoryItemMarqueeProgressBar1";
      // 
      // documentManager
      // 
      this.documentManager.MdiParent = this;
      this.documentManager.MenuManager = this.barManager;
      this.documentManager.View = this.tabbedView;
      this.documentManager.ViewCollection.AddRange(new DevExpress.XtraBars.Docking2010.Views.BaseView[] {
            this.tabbedView});
      this.documentManager.DocumentActivate += new DevExpress.XtraBars.Docking2010.Views.DocumentEventHandler(this.DocumentManager_DocumentActivate);
      // 
      // startPage
      // 
      this.startPage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.startPage.Location = new System.Drawing.Point(0, 157);
      this.startPage.Margin = new System.Windows.Forms.Padding(7);
      this.startPage.Name = "startPage";
      this.startPage.Padding = new System.Windows.Forms.Padding(22);
      this.startPage.Size = new System.Drawing.Size(1734, 962);
      this.startPage.TabIndex = 4;
      // 
      // AppMainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.ClientSize = new System.Drawing.Size(1734, 1158);
      this.Controls.Add(this.startPage);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.IsMdiContainer = true;
      this.Location = new System.Drawing.Point(10, 10);
      this.Margin = new System.Windows.Forms.Padding(6);
      this.Name = "AppMainForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "(app)";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AppMainForm_FormClosing);
      this.Load += new System.EventHandler(this.AppMainForm_Load);
      this.ResizeEnd += new System.EventHandler(this.AppMainForm_ResizeEnd);
      this.Move += new System.EventHandler(this.AppMainForm_Move);
      ((System.ComponentModel.ISupportInitialize)(this.dockManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMarqueeProgressBar2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.toolbarImages)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMarqueeProgressBar1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.documentManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tabbedView)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
