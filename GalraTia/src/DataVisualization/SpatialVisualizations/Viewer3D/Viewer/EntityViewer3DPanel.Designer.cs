namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer
{
	partial class EntityViewer3DPanel
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityViewer3DPanel));
			this._timer = new System.Windows.Forms.Timer(this.components);
			this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
			this.cameraBar = new DevExpress.XtraBars.Bar();
			this.resetCameraBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.upBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.downBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.leftBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.rightBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.rotateLeftBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.rotateRightBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.incrElevationBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.decrElevationBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.chooseCameraBarSubItem = new DevExpress.XtraBars.BarSubItem();
			this.overviewCameraBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.perspectiveCameraBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.zoomInBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.zoomOutBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.mainMenu = new DevExpress.XtraBars.Bar();
			this.statusBar = new DevExpress.XtraBars.Bar();
			this.infoStatusBarStaticItem = new DevExpress.XtraBars.BarStaticItem();
			this.settingsBar = new DevExpress.XtraBars.Bar();
			this.settingsBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.colorTagsBarCheckItem = new DevExpress.XtraBars.BarCheckItem();
			this.addEntityBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.removeEntityBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.resultsBarSubItem = new DevExpress.XtraBars.BarSubItem();
			this.animationControlsBar = new DevExpress.XtraBars.Bar();
			this.runProgressBarEditItem = new DevExpress.XtraBars.BarEditItem();
			this.riRunTrackBar = new DevExpress.XtraEditors.Repository.RepositoryItemTrackBar();
			this.playButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.stopButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.loopBarCheckItem = new DevExpress.XtraBars.BarCheckItem();
			this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
			this.speedSpinEditItem = new DevExpress.XtraBars.BarEditItem();
			this.repositoryItemSpinEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
			this.playBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.imageCollection2 = new DevExpress.Utils.ImageCollection(this.components);
			this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
			this.glControl1 = new EntityGLControl();
			this.scenePropertiesControl1 = new ScenePropertiesControl();
			this.entityPropertiesPopupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
			this.addEntity_BarButtonItem = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.riRunTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).BeginInit();
			this.splitContainerControl1.Panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).BeginInit();
			this.splitContainerControl1.Panel2.SuspendLayout();
			this.splitContainerControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.entityPropertiesPopupMenu)).BeginInit();
			this.SuspendLayout();
			// 
			// barManager1
			// 
			this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
			this.cameraBar,
			this.mainMenu,
			this.statusBar,
			this.settingsBar,
			this.animationControlsBar});
			this.barManager1.DockControls.Add(this.barDockControlTop);
			this.barManager1.DockControls.Add(this.barDockControlBottom);
			this.barManager1.DockControls.Add(this.barDockControlLeft);
			this.barManager1.DockControls.Add(this.barDockControlRight);
			this.barManager1.Form = this;
			this.barManager1.Images = this.imageCollection1;
			this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
			this.settingsBarButtonItem,
			this.playBarButtonItem,
			this.resetCameraBarButtonItem,
			this.colorTagsBarCheckItem,
			this.upBarButtonItem,
			this.downBarButtonItem,
			this.leftBarButtonItem,
			this.rightBarButtonItem,
			this.rotateLeftBarButtonItem,
			this.rotateRightBarButtonItem,
			this.incrElevationBarButtonItem,
			this.decrElevationBarButtonItem,
			this.chooseCameraBarSubItem,
			this.overviewCameraBarButtonItem,
			this.perspectiveCameraBarButtonItem,
			this.zoomInBarButtonItem,
			this.zoomOutBarButtonItem,
			this.infoStatusBarStaticItem,
			this.runProgressBarEditItem,
			this.addEntityBarButtonItem,
			this.removeEntityBarButtonItem,
			this.resultsBarSubItem,
			this.playButtonItem,
			this.stopButtonItem,
			this.loopBarCheckItem,
			this.barStaticItem1,
			this.speedSpinEditItem,
			this.addEntity_BarButtonItem,
			this.barButtonItem1});
			this.barManager1.MainMenu = this.mainMenu;
			this.barManager1.MaxItemId = 33;
			this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.riRunTrackBar,
			this.repositoryItemSpinEdit1});
			this.barManager1.StatusBar = this.statusBar;
			// 
			// cameraBar
			// 
			this.cameraBar.BarName = "Tools";
			this.cameraBar.DockCol = 0;
			this.cameraBar.DockRow = 1;
			this.cameraBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.cameraBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.resetCameraBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.upBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.downBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.leftBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.rightBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.rotateLeftBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.rotateRightBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.incrElevationBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.decrElevationBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.chooseCameraBarSubItem, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
			new DevExpress.XtraBars.LinkPersistInfo(this.zoomInBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.zoomOutBarButtonItem)});
			this.cameraBar.OptionsBar.AllowQuickCustomization = false;
			this.cameraBar.Text = "Tools";
			// 
			// resetCameraBarButtonItem
			// 
			this.resetCameraBarButtonItem.Caption = "Reset Camera";
			this.resetCameraBarButtonItem.Id = 5;
			this.resetCameraBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("resetCameraBarButtonItem.ImageOptions.Image")));
			this.resetCameraBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("resetCameraBarButtonItem.ImageOptions.LargeImage")));
			this.resetCameraBarButtonItem.Name = "resetCameraBarButtonItem";
			this.resetCameraBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// upBarButtonItem
			// 
			this.upBarButtonItem.Caption = "Forwards/Up";
			this.upBarButtonItem.Id = 7;
			this.upBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("upBarButtonItem.ImageOptions.Image")));
			this.upBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("upBarButtonItem.ImageOptions.LargeImage")));
			this.upBarButtonItem.Name = "upBarButtonItem";
			this.upBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// downBarButtonItem
			// 
			this.downBarButtonItem.Caption = "Backwards/Down";
			this.downBarButtonItem.Id = 8;
			this.downBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("downBarButtonItem.ImageOptions.Image")));
			this.downBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("downBarButtonItem.ImageOptions.LargeImage")));
			this.downBarButtonItem.Name = "downBarButtonItem";
			this.downBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// leftBarButtonItem
			// 
			this.leftBarButtonItem.Caption = "Left";
			this.leftBarButtonItem.Id = 9;
			this.leftBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("leftBarButtonItem.ImageOptions.Image")));
			this.leftBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("leftBarButtonItem.ImageOptions.LargeImage")));
			this.leftBarButtonItem.Name = "leftBarButtonItem";
			this.leftBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// rightBarButtonItem
			// 
			this.rightBarButtonItem.Caption = "Right";
			this.rightBarButtonItem.Id = 10;
			this.rightBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("rightBarButtonItem.ImageOptions.Image")));
			this.rightBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("rightBarButtonItem.ImageOptions.LargeImage")));
			this.rightBarButtonItem.Name = "rightBarButtonItem";
			this.rightBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// rotateLeftBarButtonItem
			// 
			this.rotateLeftBarButtonItem.Caption = "Rotate Left (Ctrl+Left Arrow)";
			this.rotateLeftBarButtonItem.Id = 11;
			this.rotateLeftBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("rotateLeftBarButtonItem.ImageOptions.Image")));
			this.rotateLeftBarButtonItem.Name = "rotateLeftBarButtonItem";
			this.rotateLeftBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// rotateRightBarButtonItem
			// 
			this.rotateRightBarButtonItem.Caption = "Rotate Right (Ctrl+Right Arrow)";
			this.rotateRightBarButtonItem.Id = 12;
			this.rotateRightBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("rotateRightBarButtonItem.ImageOptions.Image")));
			this.rotateRightBarButtonItem.Name = "rotateRightBarButtonItem";
			this.rotateRightBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// incrElevationBarButtonItem
			// 
			this.incrElevationBarButtonItem.Caption = "Icrease Elevation (Page Up)";
			this.incrElevationBarButtonItem.Id = 13;
			this.incrElevationBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("incrElevationBarButtonItem.ImageOptions.Image")));
			this.incrElevationBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("incrElevationBarButtonItem.ImageOptions.LargeImage")));
			this.incrElevationBarButtonItem.Name = "incrElevationBarButtonItem";
			this.incrElevationBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// decrElevationBarButtonItem
			// 
			this.decrElevationBarButtonItem.Caption = "Decrease Elevation (Page Down)";
			this.decrElevationBarButtonItem.Id = 14;
			this.decrElevationBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("decrElevationBarButtonItem.ImageOptions.Image")));
			this.decrElevationBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("decrElevationBarButtonItem.ImageOptions.LargeImage")));
			this.decrElevationBarButtonItem.Name = "decrElevationBarButtonItem";
			this.decrElevationBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// chooseCameraBarSubItem
			// 
			this.chooseCameraBarSubItem.Hint = "Choose Camera";
			this.chooseCameraBarSubItem.Id = 16;
			this.chooseCameraBarSubItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("chooseCameraBarSubItem.ImageOptions.Image")));
			this.chooseCameraBarSubItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("chooseCameraBarSubItem.ImageOptions.LargeImage")));
			this.chooseCameraBarSubItem.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.overviewCameraBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.perspectiveCameraBarButtonItem)});
			this.chooseCameraBarSubItem.Name = "chooseCameraBarSubItem";
			// 
			// overviewCameraBarButtonItem
			// 
			this.overviewCameraBarButtonItem.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.overviewCameraBarButtonItem.Caption = "2D-Camera (Overview)";
			this.overviewCameraBarButtonItem.Down = true;
			this.overviewCameraBarButtonItem.Id = 17;
			this.overviewCameraBarButtonItem.Name = "overviewCameraBarButtonItem";
			this.overviewCameraBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// perspectiveCameraBarButtonItem
			// 
			this.perspectiveCameraBarButtonItem.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.perspectiveCameraBarButtonItem.Caption = "3D Camera (Perspective)";
			this.perspectiveCameraBarButtonItem.Id = 18;
			this.perspectiveCameraBarButtonItem.Name = "perspectiveCameraBarButtonItem";
			this.perspectiveCameraBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// zoomInBarButtonItem
			// 
			this.zoomInBarButtonItem.Caption = "Zoom In";
			this.zoomInBarButtonItem.Id = 19;
			this.zoomInBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("zoomInBarButtonItem.ImageOptions.Image")));
			this.zoomInBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("zoomInBarButtonItem.ImageOptions.LargeImage")));
			this.zoomInBarButtonItem.Name = "zoomInBarButtonItem";
			this.zoomInBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// zoomOutBarButtonItem
			// 
			this.zoomOutBarButtonItem.Caption = "Zoom Out";
			this.zoomOutBarButtonItem.Id = 20;
			this.zoomOutBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("zoomOutBarButtonItem.ImageOptions.Image")));
			this.zoomOutBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("zoomOutBarButtonItem.ImageOptions.LargeImage")));
			this.zoomOutBarButtonItem.Name = "zoomOutBarButtonItem";
			this.zoomOutBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// mainMenu
			// 
			this.mainMenu.BarName = "Main menu";
			this.mainMenu.DockCol = 0;
			this.mainMenu.DockRow = 0;
			this.mainMenu.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.mainMenu.OptionsBar.MultiLine = true;
			this.mainMenu.OptionsBar.UseWholeRow = true;
			this.mainMenu.Text = "Main menu";
			this.mainMenu.Visible = false;
			// 
			// statusBar
			// 
			this.statusBar.BarName = "Status bar";
			this.statusBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this.statusBar.DockCol = 0;
			this.statusBar.DockRow = 0;
			this.statusBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.statusBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.infoStatusBarStaticItem)});
			this.statusBar.OptionsBar.AllowQuickCustomization = false;
			this.statusBar.OptionsBar.DrawDragBorder = false;
			this.statusBar.OptionsBar.UseWholeRow = true;
			this.statusBar.Text = "Status bar";
			// 
			// infoStatusBarStaticItem
			// 
			this.infoStatusBarStaticItem.Caption = "Ready";
			this.infoStatusBarStaticItem.Id = 21;
			this.infoStatusBarStaticItem.Name = "infoStatusBarStaticItem";
			// 
			// settingsBar
			// 
			this.settingsBar.BarName = "Settings";
			this.settingsBar.DockCol = 1;
			this.settingsBar.DockRow = 1;
			this.settingsBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.settingsBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.settingsBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.colorTagsBarCheckItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.addEntityBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.removeEntityBarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.resultsBarSubItem, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
			this.settingsBar.Offset = 67;
			this.settingsBar.OptionsBar.AllowQuickCustomization = false;
			this.settingsBar.Text = "Settings";
			// 
			// settingsBarButtonItem
			// 
			this.settingsBarButtonItem.Caption = "Settings";
			this.settingsBarButtonItem.Id = 0;
			this.settingsBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("settingsBarButtonItem.ImageOptions.Image")));
			this.settingsBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("settingsBarButtonItem.ImageOptions.LargeImage")));
			this.settingsBarButtonItem.Name = "settingsBarButtonItem";
			this.settingsBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// colorTagsBarCheckItem
			// 
			this.colorTagsBarCheckItem.Caption = "Show/Hide Color Tags";
			this.colorTagsBarCheckItem.Id = 6;
			this.colorTagsBarCheckItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("colorTagsBarCheckItem.ImageOptions.Image")));
			this.colorTagsBarCheckItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("colorTagsBarCheckItem.ImageOptions.LargeImage")));
			this.colorTagsBarCheckItem.Name = "colorTagsBarCheckItem";
			this.colorTagsBarCheckItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClick);
			// 
			// addEntityBarButtonItem
			// 
			this.addEntityBarButtonItem.Caption = "Add Entity Type";
			this.addEntityBarButtonItem.Id = 23;
			this.addEntityBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("addEntityBarButtonItem.ImageOptions.Image")));
			this.addEntityBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("addEntityBarButtonItem.ImageOptions.LargeImage")));
			this.addEntityBarButtonItem.Name = "addEntityBarButtonItem";
			this.addEntityBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.addEntityBarButtonItem_ItemClick);
			// 
			// removeEntityBarButtonItem
			// 
			this.removeEntityBarButtonItem.Caption = "Remove Entity Type";
			this.removeEntityBarButtonItem.Id = 24;
			this.removeEntityBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("removeEntityBarButtonItem.ImageOptions.Image")));
			this.removeEntityBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("removeEntityBarButtonItem.ImageOptions.LargeImage")));
			this.removeEntityBarButtonItem.Name = "removeEntityBarButtonItem";
			this.removeEntityBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.removeEntityBarButtonItem_ItemClick);
			// 
			// resultsBarSubItem
			// 
			this.resultsBarSubItem.Hint = "Results";
			this.resultsBarSubItem.Id = 25;
			this.resultsBarSubItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("resultsBarSubItem.ImageOptions.Image")));
			this.resultsBarSubItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("resultsBarSubItem.ImageOptions.LargeImage")));
			this.resultsBarSubItem.Name = "resultsBarSubItem";
			// 
			// animationControlsBar
			// 
			this.animationControlsBar.BarName = "Custom 7";
			this.animationControlsBar.DockCol = 0;
			this.animationControlsBar.DockRow = 1;
			this.animationControlsBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.animationControlsBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.runProgressBarEditItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.playButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.stopButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.loopBarCheckItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem1),
			new DevExpress.XtraBars.LinkPersistInfo(this.speedSpinEditItem)});
			this.animationControlsBar.OptionsBar.UseWholeRow = true;
			this.animationControlsBar.Text = "Custom 7";
			// 
			// runProgressBarEditItem
			// 
			this.runProgressBarEditItem.AutoFillWidth = true;
			this.runProgressBarEditItem.Caption = "0";
			this.runProgressBarEditItem.CaptionAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.runProgressBarEditItem.Edit = this.riRunTrackBar;
			this.runProgressBarEditItem.Id = 22;
			this.runProgressBarEditItem.Name = "runProgressBarEditItem";
			this.runProgressBarEditItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			// 
			// riRunTrackBar
			// 
			this.riRunTrackBar.AutoSize = false;
			this.riRunTrackBar.LabelAppearance.Options.UseTextOptions = true;
			this.riRunTrackBar.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.riRunTrackBar.Name = "riRunTrackBar";
			this.riRunTrackBar.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.riRunTrackBar.ValueChanged += new System.EventHandler(this.RunTrackBarValueChanged);
			// 
			// playButtonItem
			// 
			this.playButtonItem.Caption = "Start";
			this.playButtonItem.Id = 26;
			this.playButtonItem.ImageOptions.Image = global::GalraTia.Properties.Resources.play;
			this.playButtonItem.Name = "playButtonItem";
			this.playButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.playButtonItem_ItemClick_1);
			// 
			// stopButtonItem
			// 
			this.stopButtonItem.Caption = "Stop";
			this.stopButtonItem.Id = 27;
			this.stopButtonItem.ImageOptions.Image = global::GalraTia.Properties.Resources.stop;
			this.stopButtonItem.Name = "stopButtonItem";
			this.stopButtonItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.stopButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.stopButtonItem_ItemClick);
			// 
			// loopBarCheckItem
			// 
			this.loopBarCheckItem.Caption = "Loop";
			this.loopBarCheckItem.Id = 28;
			this.loopBarCheckItem.ImageOptions.Image = global::GalraTia.Properties.Resources.loop;
			this.loopBarCheckItem.Name = "loopBarCheckItem";
			// 
			// barStaticItem1
			// 
			this.barStaticItem1.Caption = "Speed";
			this.barStaticItem1.Id = 29;
			this.barStaticItem1.Name = "barStaticItem1";
			// 
			// speedSpinEditItem
			// 
			this.speedSpinEditItem.Caption = "Speed";
			this.speedSpinEditItem.Edit = this.repositoryItemSpinEdit1;
			this.speedSpinEditItem.EditValue = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.speedSpinEditItem.Id = 30;
			this.speedSpinEditItem.Name = "speedSpinEditItem";
			this.speedSpinEditItem.EditValueChanged += new System.EventHandler(this.speedSpinEditItem_EditValueChanged);
			// 
			// repositoryItemSpinEdit1
			// 
			this.repositoryItemSpinEdit1.AutoHeight = false;
			this.repositoryItemSpinEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.repositoryItemSpinEdit1.Name = "repositoryItemSpinEdit1";
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Manager = this.barManager1;
			this.barDockControlTop.Margin = new System.Windows.Forms.Padding(2);
			this.barDockControlTop.Size = new System.Drawing.Size(1220, 45);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 743);
			this.barDockControlBottom.Manager = this.barManager1;
			this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(2);
			this.barDockControlBottom.Size = new System.Drawing.Size(1220, 63);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 45);
			this.barDockControlLeft.Manager = this.barManager1;
			this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(2);
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 698);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(1220, 45);
			this.barDockControlRight.Manager = this.barManager1;
			this.barDockControlRight.Margin = new System.Windows.Forms.Padding(2);
			this.barDockControlRight.Size = new System.Drawing.Size(0, 698);
			// 
			// imageCollection1
			// 
			this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
			this.imageCollection1.Images.SetKeyName(0, "Pause.png");
			this.imageCollection1.Images.SetKeyName(1, "Play.png");
			// 
			// playBarButtonItem
			// 
			this.playBarButtonItem.Caption = "barButtonItem1";
			this.playBarButtonItem.Id = 1;
			this.playBarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("playBarButtonItem.ImageOptions.Image")));
			this.playBarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("playBarButtonItem.ImageOptions.LargeImage")));
			this.playBarButtonItem.Name = "playBarButtonItem";
			// 
			// imageCollection2
			// 
			this.imageCollection2.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection2.ImageStream")));
			// 
			// splitContainerControl1
			// 
			this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerControl1.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
			this.splitContainerControl1.Location = new System.Drawing.Point(0, 45);
			this.splitContainerControl1.Margin = new System.Windows.Forms.Padding(2);
			this.splitContainerControl1.Name = "splitContainerControl1";
			// 
			// splitContainerControl1.Panel1
			// 
			this.splitContainerControl1.Panel1.Controls.Add(this.glControl1);
			this.splitContainerControl1.Panel1.Text = "Panel1";
			// 
			// splitContainerControl1.Panel2
			// 
			this.splitContainerControl1.Panel2.Controls.Add(this.scenePropertiesControl1);
			this.splitContainerControl1.Panel2.Text = "Panel2";
			this.splitContainerControl1.Size = new System.Drawing.Size(1220, 698);
			this.splitContainerControl1.SplitterPosition = 283;
			this.splitContainerControl1.TabIndex = 14;
			this.splitContainerControl1.Text = "splitContainerControl1";
			// 
			// glControl1
			// 
			this.glControl1.BackColor = System.Drawing.Color.White;
			this.glControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.glControl1.EntityViewPanel = null;
			this.glControl1.Location = new System.Drawing.Point(0, 0);
			this.glControl1.Margin = new System.Windows.Forms.Padding(4);
			this.glControl1.Name = "glControl1";
			this.glControl1.SceneProperties = null;
			this.glControl1.Size = new System.Drawing.Size(927, 698);
			this.glControl1.TabIndex = 1;
			this.glControl1.VSync = false;
			// 
			// scenePropertiesControl1
			// 
			this.scenePropertiesControl1.Adapter = null;
			this.scenePropertiesControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.scenePropertiesControl1.Location = new System.Drawing.Point(0, 0);
			this.scenePropertiesControl1.Margin = new System.Windows.Forms.Padding(2);
			this.scenePropertiesControl1.Name = "scenePropertiesControl1";
			this.barManager1.SetPopupContextMenu(this.scenePropertiesControl1, this.entityPropertiesPopupMenu);
			this.scenePropertiesControl1.SceneProperties = null;
			this.scenePropertiesControl1.Size = new System.Drawing.Size(283, 698);
			this.scenePropertiesControl1.TabIndex = 0;
			// 
			// entityPropertiesPopupMenu
			// 
			this.entityPropertiesPopupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.addEntity_BarButtonItem),
			new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem1)});
			this.entityPropertiesPopupMenu.Manager = this.barManager1;
			this.entityPropertiesPopupMenu.Name = "entityPropertiesPopupMenu";
			// 
			// addEntity_BarButtonItem
			// 
			this.addEntity_BarButtonItem.Caption = "Add Entity Type";
			this.addEntity_BarButtonItem.Id = 31;
			this.addEntity_BarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonItem1.ImageOptions.Image")));
			this.addEntity_BarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonItem1.ImageOptions.LargeImage")));
			this.addEntity_BarButtonItem.Name = "addEntity_BarButtonItem";
			this.addEntity_BarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.addEntityBarButtonItem_ItemClick);
			// 
			// barButtonItem1
			// 
			this.barButtonItem1.Caption = "Remove Entity Type";
			this.barButtonItem1.Id = 32;
			this.barButtonItem1.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonItem1.ImageOptions.Image1")));
			this.barButtonItem1.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonItem1.ImageOptions.LargeImage1")));
			this.barButtonItem1.Name = "barButtonItem1";
			this.barButtonItem1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.removeEntityBarButtonItem_ItemClick);
			// 
			// EntityViewer3DPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.splitContainerControl1);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "EntityViewer3DPanel";
			this.Size = new System.Drawing.Size(1220, 806);
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.riRunTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).EndInit();
			this.splitContainerControl1.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).EndInit();
			this.splitContainerControl1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
			this.splitContainerControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.entityPropertiesPopupMenu)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Timer _timer;
		private DevExpress.XtraBars.BarManager barManager1;
		private DevExpress.XtraBars.Bar cameraBar;
		private DevExpress.XtraBars.Bar mainMenu;
		private DevExpress.XtraBars.Bar statusBar;
		private DevExpress.XtraBars.Bar settingsBar;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarButtonItem settingsBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem playBarButtonItem;
		private DevExpress.Utils.ImageCollection imageCollection1;
		private DevExpress.Utils.ImageCollection imageCollection2;
		private DevExpress.XtraBars.BarButtonItem resetCameraBarButtonItem;
		private DevExpress.XtraBars.BarCheckItem colorTagsBarCheckItem;
		private DevExpress.XtraBars.BarButtonItem upBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem downBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem leftBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem rightBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem rotateLeftBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem rotateRightBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem incrElevationBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem decrElevationBarButtonItem;
		private DevExpress.XtraBars.BarSubItem chooseCameraBarSubItem;
		private DevExpress.XtraBars.BarButtonItem overviewCameraBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem perspectiveCameraBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem zoomInBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem zoomOutBarButtonItem;
		private DevExpress.XtraBars.BarStaticItem infoStatusBarStaticItem;
		private DevExpress.XtraBars.Bar animationControlsBar;
		private DevExpress.XtraBars.BarEditItem runProgressBarEditItem;
		private DevExpress.XtraEditors.Repository.RepositoryItemTrackBar riRunTrackBar;
		private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
		private EntityGLControl glControl1;
		private ScenePropertiesControl scenePropertiesControl1;
		private DevExpress.XtraBars.BarButtonItem addEntityBarButtonItem;
		private DevExpress.XtraBars.BarButtonItem removeEntityBarButtonItem;
		private DevExpress.XtraBars.BarSubItem resultsBarSubItem;
		private DevExpress.XtraBars.BarButtonItem playButtonItem;
		private DevExpress.XtraBars.BarButtonItem stopButtonItem;
		private DevExpress.XtraBars.BarCheckItem loopBarCheckItem;
		private DevExpress.XtraBars.BarStaticItem barStaticItem1;
		private DevExpress.XtraBars.BarEditItem speedSpinEditItem;
		private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEdit1;
		private DevExpress.XtraBars.BarButtonItem addEntity_BarButtonItem;
		private DevExpress.XtraBars.PopupMenu entityPropertiesPopupMenu;
		private DevExpress.XtraBars.BarButtonItem barButtonItem1;
	}
}
