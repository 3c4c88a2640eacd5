using DevExpress.XtraTreeList;
using System.Windows.Forms;

namespace GalraTia.ModelOverview
{
   public partial class ModelOverviewPane : UserControl
   {
      /// <summary>
      /// Designer-built menus; the order of each menu's Items array sets display order.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         capsuleContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         inspectCapsuleContextItem = new System.Windows.Forms.ToolStripMenuItem();
         toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
         renameCapsuleContextItem = new System.Windows.Forms.ToolStripMenuItem();
         editSubscriptsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         deleteCapsuleContextItem = new System.Windows.Forms.ToolStripMenuItem();
         preIncludeCompSeparator = new System.Windows.Forms.ToolStripSeparator();
         includeComponentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
         newCollectionContextItem = new System.Windows.Forms.ToolStripMenuItem();
         newActionContextItem = new System.Windows.Forms.ToolStripMenuItem();
         makeSingularContextItem = new System.Windows.Forms.ToolStripMenuItem();
         enttypesFolderContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         newEntityTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         importEntityTypesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         dataContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         newDataSetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         dataSetContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         renameDataSetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         makeCopyDataSetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         deleteDataSetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         addBuiltinFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         addExternalFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         generateExternalFileTemplateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         removeAllFromGUIFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         dataFileContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         renameDataFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         editDataFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         deleteDataFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         exportToExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         repointAtFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         updateFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         duplicateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         dataFileContextMenuRemove = new System.Windows.Forms.ContextMenuStrip(components);
         editDataFileMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
         removeDataFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         runControlContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         modelTreeView = new DevExpress.XtraTreeList.TreeList();
         textColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
         scenarioResultContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         loadResultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         overviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         optimizationContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
         optimizationEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         saveListContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         newSaveListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         dataEntityTypesFolderContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         newDataEntityTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         timeSeriesDataContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         newTimeSeriesDataSetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         timeSeriesDataFileContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         createMappingToModelFieldsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
         editTimeSeriesFile = new System.Windows.Forms.ToolStripMenuItem();
         deleteTimeSeriesFile = new System.Windows.Forms.ToolStripMenuItem();
         repointAtFileToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
         timeSeriesDataSetContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         renameTimeSeriesDataSet = new System.Windows.Forms.ToolStripMenuItem();
         makeNewCopyTimeSeriesDataSet = new System.Windows.Forms.ToolStripMenuItem();
         deleteTimeSeriesDataSet = new System.Windows.Forms.ToolStripMenuItem();
         addDataFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         timeSeriesDataFileContextMenuRemove = new System.Windows.Forms.ContextMenuStrip(components);
         editTimeSeriesFile2 = new System.Windows.Forms.ToolStripMenuItem();
         removeTimeSeriesFile = new System.Windows.Forms.ToolStripMenuItem();
         timeSeriesMappingContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         editTimeSeriesMapping = new System.Windows.Forms.ToolStripMenuItem();
         deleteTimeSeriesMapping = new System.Windows.Forms.ToolStripMenuItem();
         renameTimeSeriesMapping = new System.Windows.Forms.ToolStripMenuItem();
         createDataEntityTypesFromMapping = new System.Windows.Forms.ToolStripMenuItem();
         reportsContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         loadReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         unloadAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         sensitivityContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
         toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
         chartManagersFolderContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         newChartManagerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         chartManagerContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         viewChartManagerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
         renameChartManagerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         deleteChartManagerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         runRosterContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
         componentsFolderContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         newComponentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         importComponentsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         componentContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         inspectComponentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
         renameComponentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         deleteComponentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
         updateComponentUsesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         macrosFolderContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         newMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         importMacrosMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         macroContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         inspectMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
         renameMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         deleteMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         modelMapsFolderContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         newModelMapMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         modelMapContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
         viewModelMapMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
         renameModelMapMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         deleteModelMapMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         duplicateModelMapMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         capsuleContextMenu.SuspendLayout();
         enttypesFolderContextMenu.SuspendLayout();
         dataContextMenu.SuspendLayout();
         dataSetContextMenu.SuspendLayout();
         dataFileContextMenu.SuspendLayout();
         dataFileContextMenuRemove.SuspendLayout();
         runControlContextMenu.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)modelTreeView).BeginInit();
         scenarioResultContextMenu.SuspendLayout();
         optimizationContextMenuStrip.SuspendLayout();
         saveListContextMenu.SuspendLayout();
         dataEntityTypesFolderContextMenu.SuspendLayout();
         timeSeriesDataContextMenu.SuspendLayout();
         timeSeriesDataFileContextMenu.SuspendLayout();
         timeSeriesDataSetContextMenu.SuspendLayout();
         timeSeriesDataFileContextMenuRemove.SuspendLayout();
         timeSeriesMappingContextMenu.SuspendLayout();
         reportsContextMenu.SuspendLayout();
         sensitivityContextMenuStrip.SuspendLayout();
         chartManagersFolderContextMenu.SuspendLayout();
         chartManagerContextMenu.SuspendLayout();
         runRosterContextMenu.SuspendLayout();
         componentsFolderContextMenu.SuspendLayout();
         componentContextMenu.SuspendLayout();
         macrosFolderContextMenu.SuspendLayout();
         macroContextMenu.SuspendLayout();
         modelMapsFolderContextMenu.SuspendLayout();
         modelMapContextMenu.SuspendLayout();
         SuspendLayout();
         // 
         // capsuleContextMenu
         // 
         capsuleContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         capsuleContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { inspectCapsuleContextItem, toolStripSeparator1, renameCapsuleContextItem, editSubscriptsMenuItem, deleteCapsuleContextItem, preIncludeCompSeparator, includeComponentMenuItem, toolStripSeparator5, newCollectionContextItem, newActionContextItem, makeSingularContextItem });
         capsuleContextMenu.Name = "entityTypeContextMenu";
         capsuleContextMenu.Size = new System.Drawing.Size(285, 274);
         // 
         // inspectCapsuleContextItem
         // 
         inspectCapsuleContextItem.Name = "inspectCapsuleContextItem";
         inspectCapsuleContextItem.Size = new System.Drawing.Size(284, 36);
         inspectCapsuleContextItem.Text = "Inspect";
         inspectCapsuleContextItem.Click += InspectCapsuleContetxtItem_Click;
         // 
         // toolStripSeparator1
         // 
         toolStripSeparator1.Name = "toolStripSeparator1";
         toolStripSeparator1.Size = new System.Drawing.Size(281, 6);
         // 
         // renameCapsuleContextItem
         // 
         renameCapsuleContextItem.Name = "renameCapsuleContextItem";
         renameCapsuleContextItem.Size = new System.Drawing.Size(284, 36);
         renameCapsuleContextItem.Text = "Rename...";
         renameCapsuleContextItem.Click += RenameCapsuleContextItem_Click;
         // 
         // editSubscriptsMenuItem
         // 
         editSubscriptsMenuItem.Name = "editSubscriptsMenuItem";
         editSubscriptsMenuItem.Size = new System.Drawing.Size(284, 36);
         editSubscriptsMenuItem.Text = "Edit Key Attributes...";
         editSubscriptsMenuItem.Click += EditSubscriptsMenuItem_Click;
         // 
         // deleteCapsuleContextItem
         // 
         deleteCapsuleContextItem.Name = "deleteCapsuleContextItem";
         deleteCapsuleContextItem.Size = new System.Drawing.Size(284, 36);
         deleteCapsuleContextItem.Text = "Delete...";
         deleteCapsuleContextItem.Click += DeleteCapsuleContextItem_Click;
         // 
         // preIncludeCompSeparator
         // 
         preIncludeCompSeparator.Name = "preIncludeCompSeparator";
         preIncludeCompSeparator.Size = new System.Drawing.Size(281, 6);
         // 
         // includeComponentMenuItem
         // 
         includeComponentMenuItem.Name = "includeComponentMenuItem";
         includeComponentMenuItem.Size = new System.Drawing.Size(284, 36);
         includeComponentMenuItem.Text = "Include Component...";
         includeComponentMenuItem.Click += IncludeComponentMenuItem_Click;
         // 
         // toolStripSeparator5
         // 
         toolStripSeparator5.Name = "toolStripSeparator5";
         toolStripSeparator5.Size = new System.Drawing.Size(281, 6);
         // 
         // newCollectionContextItem
         // 
         newCollectionContextItem.Name = "newCollectionContextItem";
         newCollectionContextItem.Size = new System.Drawing.Size(284, 36);
         newCollectionContextItem.Text = "New Collection...";
         newCollectionContextItem.Click += NewCollectionContextItem_Click;
         // 
         // newActionContextItem
         // 
         newActionContextItem.Name = "newActionContextItem";
         newActionContextItem.Size = new System.Drawing.Size(284, 36);
         newActionContextItem.Text = "New Action";
         newActionContextItem.Click += NewActionContextItem_Click;
         // 
         // makeSingularContextItem
         // 
         makeSingularContextItem.Name = "makeSingularContextItem";
         makeSingularContextItem.Size = new System.Drawing.Size(284, 36);
         makeSingularContextItem.Text = "Make Singular";
         makeSingularContextItem.Click += MakeSingularContextItem_Click;
         // 
         // enttypesFolderContextMenu
         // 
         enttypesFolderContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         enttypesFolderContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { newEntityTypeMenuItem, importEntityTypesMenuItem });
         enttypesFolderContextMenu.Name = "entityTypesFolderContextMenu";
         enttypesFolderContextMenu.Size = new System.Drawing.Size(280, 76);
         // 
         // newEntityTypeMenuItem
         // 
         newEntityTypeMenuItem.Name = "newEntityTypeMenuItem";
         newEntityTypeMenuItem.Size = new System.Drawing.Size(279, 36);
         newEntityTypeMenuItem.Text = "New Entity Type...";
         newEntityTypeMenuItem.Click += NewEntityTypeMenuItem_Click;
         // 
         // importEntityTypesMenuItem
         // 
         importEntityTypesMenuItem.Name = "importEntityTypesMenuItem";
         importEntityTypesMenuItem.Size = new System.Drawing.Size(279, 36);
         importEntityTypesMenuItem.Text = "Import Entity Types...";
         importEntityTypesMenuItem.Click += ImportEntityTypesMenuItem_Click;
         // 
         // dataContextMenu
         // 
         dataContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         dataContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { newDataSetMenuItem });
         dataContextMenu.Name = "staticEntitiesContextMenu";
         dataContextMenu.Size = new System.Drawing.Size(269, 40);
         // 
         // newDataSetMenuItem
         // 
         newDataSetMenuItem.Name = "newDataSetMenuItem";
         newDataSetMenuItem.Size = new System.Drawing.Size(268, 36);
         newDataSetMenuItem.Text = "New Input Data Set";
         newDataSetMenuItem.Click += NewDataSetMenuItem_Click;
         // 
         // dataSetContextMenu
         // 
         dataSetContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         dataSetContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { renameDataSetMenuItem, makeCopyDataSetMenuItem, deleteDataSetMenuItem, addBuiltinFileMenuItem, addExternalFileMenuItem, generateExternalFileTemplateToolStripMenuItem, removeAllFromGUIFilesToolStripMenuItem });
         dataSetContextMenu.Name = "dataSetContextMenu";
         dataSetContextMenu.Size = new System.Drawing.Size(393, 256);
         dataSetContextMenu.Opening += DataSetContextMenu_Opening;
         // 
         // renameDataSetMenuItem
         // 
         renameDataSetMenuItem.Name = "renameDataSetMenuItem";
         renameDataSetMenuItem.Size = new System.Drawing.Size(392, 36);
         renameDataSetMenuItem.Text = "Rename...";
         renameDataSetMenuItem.Click += RenameDataSetMenuItem_Click;
         // 
         // makeCopyDataSetMenuItem
         // 
         makeCopyDataSetMenuItem.Name = "makeCopyDataSetMenuItem";
         makeCopyDataSetMenuItem.Size = new System.Drawing.Size(392, 36);
         makeCopyDataSetMenuItem.Text = "Make New Copy";
         makeCopyDataSetMenuItem.Click += MakeCopyDataSetMenuItem_Click;
         // 
         // deleteDataSetMenuItem
         // 
         deleteDataSetMenuItem.Name = "deleteDataSetMenuItem";
         deleteDataSetMenuItem.Size = new System.Drawing.Size(392, 36);
         deleteDataSetMenuItem.Text = "Delete...";
         deleteDataSetMenuItem.Click += DeleteDataSetMenuItem_Click;
         // 
         // addBuiltinFileMenuItem
         // 
         addBuiltinFileMenuItem.Name = "addBuiltinFileMenuItem";
         addBuiltinFileMenuItem.Size = new System.Drawing.Size(392, 36);
         addBuiltinFileMenuItem.Text = "Add Builtin Data";
         addBuiltinFileMenuItem.Click += AddBuiltinFileMenuItem_Click;
         // 
         // addExternalFileMenuItem
         // 
         addExternalFileMenuItem.Name = "addExternalFileMenuItem";
         addExternalFileMenuItem.Size = new System.Drawing.Size(392, 36);
         addExternalFileMenuItem.Text = "Add External File...";
         addExternalFileMenuItem.Click += AddExternalFileMenuItem_Click;
         // 
         // generateExternalFileTemplateToolStripMenuItem
         // 
         generateExternalFileTemplateToolStripMenuItem.Name = "generateExternalFileTemplateToolStripMenuItem";
         generateExternalFileTemplateToolStripMenuItem.Size = new System.Drawing.Size(392, 36);
         generateExternalFileTemplateToolStripMenuItem.Text = "Generate External File Template...";
         generateExternalFileTemplateToolStripMenuItem.Click += GenerateExternalFileTemplateToolStripMenuItem_Click;
         // 
         // removeAllFromGUIFilesToolStripMenuItem
         // 
         removeAllFromGUIFilesToolStripMenuItem.Name = "removeAllFromGUIFilesToolStripMenuItem";
         removeAllFromGUIFilesToolStripMenuItem.Size = new System.Drawing.Size(392, 36);
         removeAllFromGUIFilesToolStripMenuItem.Text = "Remove All FromGUI Files";
         removeAllFromGUIFilesToolStripMenuItem.Click += removeAllFromGUIFilesToolStripMenuItem_Click;
         // 
         // dataFileContextMenu
         // 
         dataFileContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         dataFileContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { renameDataFileMenuItem, editDataFileMenuItem, deleteDataFileMenuItem, exportToExcelToolStripMenuItem, repointAtFileToolStripMenuItem, updateFileMenuItem, duplicateMenuItem });
         dataFileContextMenu.Name = "dataFileContextMenu";
         dataFileContextMenu.Size = new System.Drawing.Size(274, 256);
         dataFileContextMenu.Opening += DataFileContextMenu_Opening;
         // 
         // renameDataFileMenuItem
         // 
         renameDataFileMenuItem.Name = "renameDataFileMenuItem";
         renameDataFileMenuItem.Size = new System.Drawing.Size(273, 36);
         renameDataFileMenuItem.Text = "Rename...";
         renameDataFileMenuItem.Click += RenameDataFileMenuItem_Click;
         // 
         // editDataFileMenuItem
         // 
         editDataFileMenuItem.Name = "editDataFileMenuItem";
         editDataFileMenuItem.Size = new System.Drawing.Size(273, 36);
         editDataFileMenuItem.Text = "Edit";
         editDataFileMenuItem.Click += EditDataFileMenuItem_Click;
         // 
         // deleteDataFileMenuItem
         // 
         deleteDataFileMenuItem.Name = "deleteDataFileMenuItem";
         deleteDataFileMenuItem.Size = new System.Drawing.Size(273, 36);
         deleteDataFileMenuItem.Text = "Delete...";
         deleteDataFileMenuItem.Click += DeleteDataFileMenuItem_Click;
         // 
         // exportToExcelToolStripMenuItem
         // 
         exportToExcelToolStripMenuItem.Name = "exportToExcelToolStripMenuItem";
         exportToExcelToolStripMenuItem.Size = new System.Drawing.Size(273, 36);
         exportToExcelToolStripMenuItem.Text = "Export Data to Excel";
         exportToExcelToolStripMenuItem.Click += ExportToExcelToolStripMenuItem_Click;
         // 
         // repointAtFileToolStripMenuItem
         // 
         repointAtFileToolStripMenuItem.Name = "repointAtFileToolStripMenuItem";
         repointAtFileToolStripMenuItem.Size = new System.Drawing.Size(273, 36);
         repointAtFileToolStripMenuItem.Text = "Repoint...";
         repointAtFileToolStripMenuItem.Click += RepointAtFileToolStripMenuItem_Click;
         // 
         // updateFileMenuItem
         // 
         updateFileMenuItem.Name = "updateFileMenuItem";
         updateFileMenuItem.Size = new System.Drawing.Size(273, 36);
         updateFileMenuItem.Text = "Update";
         updateFileMenuItem.Click += UpdateFileMenuItem_Click;
         // 
         // duplicateMenuItem
         // 
         duplicateMenuItem.Name = "duplicateMenuItem";
         duplicateMenuItem.Size = new System.Drawing.Size(273, 36);
         duplicateMenuItem.Text = "Duplicate";
         duplicateMenuItem.Click += DuplicateMenuItem_Click;
         // 
         // dataFileContextMenuRemove
         // 
         dataFileContextMenuRemove.ImageScalingSize = new System.Drawing.Size(20, 20);
         dataFileContextMenuRemove.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { editDataFileMenuItem1, removeDataFileMenuItem });
         dataFileContextMenuRemove.Name = "dataFileContextMenuRemove";
         dataFileContextMenuRemove.Size = new System.Drawing.Size(161, 76);
         // 
         // editDataFileMenuItem1
         // 
         editDataFileMenuItem1.Name = "editDataFileMenuItem1";
         editDataFileMenuItem1.Size = new System.Drawing.Size(160, 36);
         editDataFileMenuItem1.Text = "Edit";
         editDataFileMenuItem1.Click += EditDataFileMenuItem1_Click;
         // 
         // removeDataFileMenuItem
         // 
         removeDataFileMenuItem.Name = "removeDataFileMenuItem";
         removeDataFileMenuItem.Size = new System.Drawing.Size(160, 36);
         removeDataFileMenuItem.Text = "Remove";
         removeDataFileMenuItem.Click += RemoveDataFileMenuItem_Click;
         // 
         // runControlContextMenu
         // 
         runControlContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         runControlContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { editToolStripMenuItem });
         runControlContextMenu.Name = "runControlContextMenu";
         runControlContextMenu.Size = new System.Drawing.Size(137, 40);
         // 
         // editToolStripMenuItem
         // 
         editToolStripMenuItem.Name = "editToolStripMenuItem";
         editToolStripMenuItem.Size = new System.Drawing.Size(136, 36);
         editToolStripMenuItem.Text = "Edit...";
         editToolStripMenuItem.Click += EditToolStripMenuItem_Click;
         // 
         // modelTreeView
         // 
         modelTreeView.AllowDrop = true;
         modelTreeView.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { textColumn });
         modelTreeView.Cursor = System.Windows.Forms.Cursors.Default;
         modelTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
         modelTreeView.FixedLineWidth = 4;
         modelTreeView.HorzScrollStep = 5;
         modelTreeView.Location = new System.Drawing.Point(0, 0);
         modelTreeView.Margin = new System.Windows.Forms.Padding(6);
         modelTreeView.MinWidth = 37;
         modelTreeView.Name = "modelTreeView";
         modelTreeView.OptionsBehavior.AllowExpandOnDblClick = false;
         modelTreeView.OptionsBehavior.Editable = false;
         modelTreeView.OptionsDragAndDrop.DragNodesMode = DragNodesMode.Single;
         modelTreeView.OptionsDragAndDrop.DropNodesMode = DevExpress.XtraTreeList.DropNodesMode.Standard;
         modelTreeView.OptionsMenu.EnableColumnMenu = false;
         modelTreeView.OptionsMenu.ShowExpandCollapseItems = false;
         modelTreeView.OptionsSelection.InvertSelection = true;
         modelTreeView.OptionsView.ShowColumns = false;
         modelTreeView.OptionsView.ShowHorzLines = false;
         modelTreeView.OptionsView.ShowIndicator = false;
         modelTreeView.OptionsView.ShowVertLines = false;
         modelTreeView.Size = new System.Drawing.Size(420, 1058);
         modelTreeView.TabIndex = 6;
         modelTreeView.TreeLevelWidth = 33;
         modelTreeView.SelectImageClick += ModelTreeView_SelectImageClick;
         modelTreeView.GetStateImage += ModelTreeView_GetStateImage;
         modelTreeView.GetSelectImage += ModelTreeView_GetSelectImage;
         modelTreeView.BeforeDragNode += ModelTreeView_BeforeDragNode;
         modelTreeView.AfterExpand += ModelTreeView_AfterExpandOrCollapse;
         modelTreeView.AfterCollapse += ModelTreeView_AfterExpandOrCollapse;
         modelTreeView.AfterFocusNode += ModelTreeView_AfterFocusNode;
         modelTreeView.DragDrop += ModelTreeView_DragDrop;
         modelTreeView.DragOver += ModelTreeView_DragOver;
         modelTreeView.MouseDoubleClick += ModelTreeView_MouseDoubleClick;
         modelTreeView.MouseDown += ModelTreeView_MouseDown;
         modelTreeView.MouseUp += ModelTreeView_MouseUp;
         // 
         // textColumn
         // 
         textColumn.Caption = "Text";
         textColumn.FieldName = "Text";
         textColumn.MinWidth = 95;
         textColumn.Name = "textColumn";
         textColumn.Visible = true;
         textColumn.VisibleIndex = 0;
         textColumn.Width = 137;
         // 
         // scenarioResultContextMenu
         // 
         scenarioResultContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         scenarioResultContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { loadResultToolStripMenuItem, overviewToolStripMenuItem });
         scenarioResultContextMenu.Name = "runControlContextMenu";
         scenarioResultContextMenu.Size = new System.Drawing.Size(230, 76);
         // 
         // loadResultToolStripMenuItem
         // 
         loadResultToolStripMenuItem.Name = "loadResultToolStripMenuItem";
         loadResultToolStripMenuItem.Size = new System.Drawing.Size(229, 36);
         loadResultToolStripMenuItem.Text = "Load From Disk";
         loadResultToolStripMenuItem.Click += LoadResultToolStripMenuItem_Click;
         // 
         // overviewToolStripMenuItem
         // 
         overviewToolStripMenuItem.Name = "overviewToolStripMenuItem";
         overviewToolStripMenuItem.Size = new System.Drawing.Size(229, 36);
         overviewToolStripMenuItem.Text = "Overview";
         overviewToolStripMenuItem.Click += OverviewToolStripMenuItem_Click;
         // 
         // optimizationContextMenuStrip
         // 
         optimizationContextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
         optimizationContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { optimizationEditToolStripMenuItem });
         optimizationContextMenuStrip.Name = "runControlContextMenu";
         optimizationContextMenuStrip.Size = new System.Drawing.Size(122, 40);
         // 
         // optimizationEditToolStripMenuItem
         // 
         optimizationEditToolStripMenuItem.Name = "optimizationEditToolStripMenuItem";
         optimizationEditToolStripMenuItem.Size = new System.Drawing.Size(121, 36);
         optimizationEditToolStripMenuItem.Text = "Edit";
         optimizationEditToolStripMenuItem.Click += OptimizationEditToolStripMenuItemOnClick;
         // 
         // saveListContextMenu
         // 
         saveListContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         saveListContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { newSaveListToolStripMenuItem });
         saveListContextMenu.Name = "staticEntitiesContextMenu";
         saveListContextMenu.Size = new System.Drawing.Size(215, 40);
         // 
         // newSaveListToolStripMenuItem
         // 
         newSaveListToolStripMenuItem.Name = "newSaveListToolStripMenuItem";
         newSaveListToolStripMenuItem.Size = new System.Drawing.Size(214, 36);
         newSaveListToolStripMenuItem.Text = "New Save List";
         newSaveListToolStripMenuItem.Click += NewSaveListToolStripMenuItem_Click;
         // 
         // dataEntityTypesFolderContextMenu
         // 
         dataEntityTypesFolderContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         dataEntityTypesFolderContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { newDataEntityTypeToolStripMenuItem });
         dataEntityTypesFolderContextMenu.Name = "dataEntityTypesFolderContextMenu";
         dataEntityTypesFolderContextMenu.Size = new System.Drawing.Size(301, 40);
         dataEntityTypesFolderContextMenu.Opening += dataEntityTypesFolderContextMenu_Opening;
         // 
         // newDataEntityTypeToolStripMenuItem
         // 
         newDataEntityTypeToolStripMenuItem.Name = "newDataEntityTypeToolStripMenuItem";
         newDataEntityTypeToolStripMenuItem.Size = new System.Drawing.Size(300, 36);
         newDataEntityTypeToolStripMenuItem.Text = "New Data Entity Type...";
         newDataEntityTypeToolStripMenuItem.Click += NewDataEntityTypeToolStripMenuItem_Click;
         // 
         // timeSeriesDataContextMenu
         // 
         timeSeriesDataContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         timeSeriesDataContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { newTimeSeriesDataSetToolStripMenuItem });
         timeSeriesDataContextMenu.Name = "timeSeriesDataContextMenu";
         timeSeriesDataContextMenu.Size = new System.Drawing.Size(323, 40);
         // 
         // newTimeSeriesDataSetToolStripMenuItem
         // 
         newTimeSeriesDataSetToolStripMenuItem.Name = "newTimeSeriesDataSetToolStripMenuItem";
         newTimeSeriesDataSetToolStripMenuItem.Size = new System.Drawing.Size(322, 36);
         newTimeSeriesDataSetToolStripMenuItem.Text = "New Time series Data Set";
         newTimeSeriesDataSetToolStripMenuItem.Click += NewTimeSeriesDataSetToolStripMenuItem_Click;
         // 
         // timeSeriesDataFileContextMenu
         // 
         timeSeriesDataFileContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         timeSeriesDataFileContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { createMappingToModelFieldsToolStripMenuItem1, editTimeSeriesFile, deleteTimeSeriesFile, repointAtFileToolStripMenuItem1 });
         timeSeriesDataFileContextMenu.Name = "contextMenuStrip1";
         timeSeriesDataFileContextMenu.Size = new System.Drawing.Size(384, 148);
         // 
         // createMappingToModelFieldsToolStripMenuItem1
         // 
         createMappingToModelFieldsToolStripMenuItem1.Name = "createMappingToModelFieldsToolStripMenuItem1";
         createMappingToModelFieldsToolStripMenuItem1.Size = new System.Drawing.Size(383, 36);
         createMappingToModelFieldsToolStripMenuItem1.Text = "Create Mapping to Model Fields";
         createMappingToModelFieldsToolStripMenuItem1.Click += CreateMappingToModelFieldsToolStripMenuItem_Click;
         // 
         // editTimeSeriesFile
         // 
         editTimeSeriesFile.Name = "editTimeSeriesFile";
         editTimeSeriesFile.Size = new System.Drawing.Size(383, 36);
         editTimeSeriesFile.Text = "Edit";
         editTimeSeriesFile.Click += EditTimeSeriesFile_Click;
         // 
         // deleteTimeSeriesFile
         // 
         deleteTimeSeriesFile.Name = "deleteTimeSeriesFile";
         deleteTimeSeriesFile.Size = new System.Drawing.Size(383, 36);
         deleteTimeSeriesFile.Text = "Delete...";
         deleteTimeSeriesFile.Click += DeleteTimeSeriesFile_Click;
         // 
         // repointAtFileToolStripMenuItem1
         // 
         repointAtFileToolStripMenuItem1.Name = "repointAtFileToolStripMenuItem1";
         repointAtFileToolStripMenuItem1.Size = new System.Drawing.Size(383, 36);
         repointAtFileToolStripMenuItem1.Text = "Repoint...";
         repointAtFileToolStripMenuItem1.Click += RepointAtFileToolStripMenuItem1_Click;
         // 
         // timeSeriesDataSetContextMenu
         // 
         timeSeriesDataSetContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         timeSeriesDataSetContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { renameTimeSeriesDataSet, makeNewCopyTimeSeriesDataSet, deleteTimeSeriesDataSet, addDataFileToolStripMenuItem });
         timeSeriesDataSetContextMenu.Name = "contextMenuStrip2";
         timeSeriesDataSetContextMenu.Size = new System.Drawing.Size(239, 148);
         timeSeriesDataSetContextMenu.Opening += TimeSeriesDataSetContextMenu_Opening;
         // 
         // renameTimeSeriesDataSet
         // 
         renameTimeSeriesDataSet.Name = "renameTimeSeriesDataSet";
         renameTimeSeriesDataSet.Size = new System.Drawing.Size(238, 36);
         renameTimeSeriesDataSet.Text = "Rename...";
         renameTimeSeriesDataSet.Click += RenameTimeSeriesDataSet_Click;
         // 
         // makeNewCopyTimeSeriesDataSet
         // 
         makeNewCopyTimeSeriesDataSet.Name = "makeNewCopyTimeSeriesDataSet";
         makeNewCopyTimeSeriesDataSet.Size = new System.Drawing.Size(238, 36);
         makeNewCopyTimeSeriesDataSet.Text = "Make New Copy";
         makeNewCopyTimeSeriesDataSet.Click += MakeNewCopyTimeSeriesDataSet_Click;
         // 
         // deleteTimeSeriesDataSet
         // 
         deleteTimeSeriesDataSet.Name = "deleteTimeSeriesDataSet";
         deleteTimeSeriesDataSet.Size = new System.Drawing.Size(238, 36);
         deleteTimeSeriesDataSet.Text = "Delete...";
         deleteTimeSeriesDataSet.Click += DeleteTimeSeriesDataSet_Click;
         // 
         // addDataFileToolStripMenuItem
         // 
         addDataFileToolStripMenuItem.Name = "addDataFileToolStripMenuItem";
         addDataFileToolStripMenuItem.Size = new System.Drawing.Size(238, 36);
         addDataFileToolStripMenuItem.Text = "Add Data File...";
         addDataFileToolStripMenuItem.Click += AddDataFileToolStripMenuItem_Click;
         // 
         // timeSeriesDataFileContextMenuRemove
         // 
         timeSeriesDataFileContextMenuRemove.ImageScalingSize = new System.Drawing.Size(20, 20);
         timeSeriesDataFileContextMenuRemove.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { editTimeSeriesFile2, removeTimeSeriesFile });
         timeSeriesDataFileContextMenuRemove.Name = "timeSeriesDataFileContextMenuRemove";
         timeSeriesDataFileContextMenuRemove.Size = new System.Drawing.Size(161, 76);
         // 
         // editTimeSeriesFile2
         // 
         editTimeSeriesFile2.Name = "editTimeSeriesFile2";
         editTimeSeriesFile2.Size = new System.Drawing.Size(160, 36);
         editTimeSeriesFile2.Text = "Edit";
         editTimeSeriesFile2.Click += EditTimeSeriesFile2_Click;
         // 
         // removeTimeSeriesFile
         // 
         removeTimeSeriesFile.Name = "removeTimeSeriesFile";
         removeTimeSeriesFile.Size = new System.Drawing.Size(160, 36);
         removeTimeSeriesFile.Text = "Remove";
         removeTimeSeriesFile.Click += RemoveTimeSeriesFile_Click;
         // 
         // timeSeriesMappingContextMenu
         // 
         timeSeriesMappingContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         timeSeriesMappingContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { editTimeSeriesMapping, deleteTimeSeriesMapping, renameTimeSeriesMapping, createDataEntityTypesFromMapping });
         timeSeriesMappingContextMenu.Name = "contextMenuStrip1";
         timeSeriesMappingContextMenu.Size = new System.Drawing.Size(313, 148);
         // 
         // editTimeSeriesMapping
         // 
         editTimeSeriesMapping.Name = "editTimeSeriesMapping";
         editTimeSeriesMapping.Size = new System.Drawing.Size(312, 36);
         editTimeSeriesMapping.Text = "Edit";
         editTimeSeriesMapping.Click += EditTimeSeriesMapping_Click;
         // 
         // deleteTimeSeriesMapping
         // 
         deleteTimeSeriesMapping.Name = "deleteTimeSeriesMapping";
         deleteTimeSeriesMapping.Size = new System.Drawing.Size(312, 36);
         deleteTimeSeriesMapping.Text = "Delete...";
         deleteTimeSeriesMapping.Click += DeleteTimeSeriesMapping_Click;
         // 
         // renameTimeSeriesMapping
         // 
         renameTimeSeriesMapping.Name = "renameTimeSeriesMapping";
         renameTimeSeriesMapping.Size = new System.Drawing.Size(312, 36);
         renameTimeSeriesMapping.Text = "Rename...";
         renameTimeSeriesMapping.Click += RenameTimeSeriesMapping_Click;
         // 
         // createDataEntityTypesFromMapping
         // 
         createDataEntityTypesFromMapping.Name = "createDataEntityTypesFromMapping";
         createDataEntityTypesFromMapping.Size = new System.Drawing.Size(312, 36);
         createDataEntityTypesFromMapping.Text = "Create Data Entity Types";
         createDataEntityTypesFromMapping.Click += CreateDataEntityTypesFromMapping_Click;
         // 
         // reportsContextMenu
         // 
         reportsContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         reportsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { loadReportToolStripMenuItem, unloadAllToolStripMenuItem });
         reportsContextMenu.Name = "runControlContextMenu";
         reportsContextMenu.Size = new System.Drawing.Size(230, 76);
         // 
         // loadReportToolStripMenuItem
         // 
         loadReportToolStripMenuItem.Name = "loadReportToolStripMenuItem";
         loadReportToolStripMenuItem.Size = new System.Drawing.Size(229, 36);
         loadReportToolStripMenuItem.Text = "Load From Disk";
         loadReportToolStripMenuItem.Click += LoadReportToolStripMenuItem_Click;
         // 
         // unloadAllToolStripMenuItem
         // 
         unloadAllToolStripMenuItem.Name = "unloadAllToolStripMenuItem";
         unloadAllToolStripMenuItem.Size = new System.Drawing.Size(229, 36);
         unloadAllToolStripMenuItem.Text = "&Unload All";
         unloadAllToolStripMenuItem.Click += unloadAllToolStripMenuItem_Click;
         // 
         // sensitivityContextMenuStrip
         // 
         sensitivityContextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
         sensitivityContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripMenuItem1 });
         sensitivityContextMenuStrip.Name = "runControlContextMenu";
         sensitivityContextMenuStrip.Size = new System.Drawing.Size(122, 40);
         // 
         // toolStripMenuItem1
         // 
         toolStripMenuItem1.Name = "toolStripMenuItem1";
         toolStripMenuItem1.Size = new System.Drawing.Size(121, 36);
         toolStripMenuItem1.Text = "Edit";
         toolStripMenuItem1.Click += SensitivityEditToolStripMenuItem_Click;
         // 
         // chartManagersFolderContextMenu
         // 
         chartManagersFolderContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         chartManagersFolderContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { newChartManagerMenuItem });
         chartManagersFolderContextMenu.Name = "chartManagersFolderContextMenu";
         chartManagersFolderContextMenu.Size = new System.Drawing.Size(274, 40);
         // 
         // newChartManagerMenuItem
         // 
         newChartManagerMenuItem.Name = "newChartManagerMenuItem";
         newChartManagerMenuItem.Size = new System.Drawing.Size(273, 36);
         newChartManagerMenuItem.Text = "New Chart Manager";
         newChartManagerMenuItem.Click += NewChartManagerMenuItem_Click;
         // 
         // chartManagerContextMenu
         // 
         chartManagerContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         chartManagerContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { viewChartManagerMenuItem, toolStripSeparator3, renameChartManagerMenuItem, deleteChartManagerMenuItem });
         chartManagerContextMenu.Name = "chartManagerContextMenu";
         chartManagerContextMenu.Size = new System.Drawing.Size(177, 118);
         // 
         // viewChartManagerMenuItem
         // 
         viewChartManagerMenuItem.Name = "viewChartManagerMenuItem";
         viewChartManagerMenuItem.Size = new System.Drawing.Size(176, 36);
         viewChartManagerMenuItem.Text = "View";
         viewChartManagerMenuItem.Click += ViewChartManagerMenuItem_Click;
         // 
         // toolStripSeparator3
         // 
         toolStripSeparator3.Name = "toolStripSeparator3";
         toolStripSeparator3.Size = new System.Drawing.Size(173, 6);
         // 
         // renameChartManagerMenuItem
         // 
         renameChartManagerMenuItem.Name = "renameChartManagerMenuItem";
         renameChartManagerMenuItem.Size = new System.Drawing.Size(176, 36);
         renameChartManagerMenuItem.Text = "Rename...";
         renameChartManagerMenuItem.Click += RenameChartManagerMenuItem_Click;
         // 
         // deleteChartManagerMenuItem
         // 
         deleteChartManagerMenuItem.Name = "deleteChartManagerMenuItem";
         deleteChartManagerMenuItem.Size = new System.Drawing.Size(176, 36);
         deleteChartManagerMenuItem.Text = "Delete...";
         deleteChartManagerMenuItem.Click += DeleteChartManagerMenuItem_Click;
         // 
         // runRosterContextMenu
         // 
         runRosterContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
         runRosterContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripMenuItem2 });
         runRosterContextMenu.Name = "runControlContextMenu";
         runRosterContextMenu.Size = new System.Drawing.Size(137, 40);
         // 
         // toolStripMenuItem2
         // 
         toolStripMenuItem2.Name = "toolStripMenuItem2";
         toolStripMenuItem2.Size = new System.Drawing.Size(136, 36);
         toolStripMenuItem2.Text = "Edit...";
         toolStripMenuItem2.Click += RunRosterToolStripMenuItem_Click;
         // 
         // componentsFolderContextMenu
         // 
         componentsFolderContextMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
         componentsFolderContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { newComponentMenuItem, importComponentsMenuItem });
         componentsFolderContextMenu.Name = "componentsFolderContextMenu";
         componentsFolderContextMenu.Size = new System.Drawing.Size(288, 76);
         // 
         // newComponentMenuItem
         // 
         newComponentMenuItem.Name = "newComponentMenuItem";
         newComponentMenuItem.Size = new System.Drawing.Size(287, 36);
         newComponentMenuItem.Text = "New Component...";
         newComponentMenuItem.Click += NewComponentMenuItem_Click;
         // 
         // importComponentsMenuItem
         // 
         importComponentsMenuItem.Name = "importComponentsMenuItem";
         importComponentsMenuItem.Size = new System.Drawing.Size(287, 36);
         importComponentsMenuItem.Text = "Import Components...";
         importComponentsMenuItem.Click += ImportComponentsMenuItem_Click;
         // 
         // componentContextMenu
         // 
         componentContextMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
         componentContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { inspectComponentMenuItem, toolStripMenuItem3, renameComponentMenuItem, deleteComponentMenuItem, toolStripMenuItem4, updateComponentUsesMenuItem });
         componentContextMenu.Name = "componentContextMenu";
         componentContextMenu.Size = new System.Drawing.Size(218, 160);
         // 
         // inspectComponentMenuItem
         // 
         inspectComponentMenuItem.Name = "inspectComponentMenuItem";
         inspectComponentMenuItem.Size = new System.Drawing.Size(217, 36);
         inspectComponentMenuItem.Text = "Inspect";
         inspectComponentMenuItem.Click += InspectComponentMenuItem_Click;
         // 
         // toolStripMenuItem3
         // 
         toolStripMenuItem3.Name = "toolStripMenuItem3";
         toolStripMenuItem3.Size = new System.Drawing.Size(214, 6);
         // 
         // renameComponentMenuItem
         // 
         renameComponentMenuItem.Name = "renameComponentMenuItem";
         renameComponentMenuItem.Size = new System.Drawing.Size(217, 36);
         renameComponentMenuItem.Text = "Rename...";
         renameComponentMenuItem.Click += RenameComponentMenuItem_Click;
         // 
         // deleteComponentMenuItem
         // 
         deleteComponentMenuItem.Name = "deleteComponentMenuItem";
         deleteComponentMenuItem.Size = new System.Drawing.Size(217, 36);
         deleteComponentMenuItem.Text = "Delete...";
         deleteComponentMenuItem.Click += DeleteComponentMenuItem_Click;
         // 
         // toolStripMenuItem4
         // 
         toolStripMenuItem4.Name = "toolStripMenuItem4";
         toolStripMenuItem4.Size = new System.Drawing.Size(214, 6);
         // 
         // updateComponentUsesMenuItem
         // 
         updateComponentUsesMenuItem.Name = "updateComponentUsesMenuItem";
         updateComponentUsesMenuItem.Size = new System.Drawing.Size(217, 36);
         updateComponentUsesMenuItem.Text = "Update Uses...";
         updateComponentUsesMenuItem.Click += UpdateComponentUsesMenuItem_Click;
         // 
         // macrosFolderContextMenu
         // 
         macrosFolderContextMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
         macrosFolderContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { newMacroMenuItem, importMacrosMenuItem });
         macrosFolderContextMenu.Name = "macrosFolderContextMenu";
         macrosFolderContextMenu.Size = new System.Drawing.Size(238, 76);
         // 
         // newMacroMenuItem
         // 
         newMacroMenuItem.Name = "newMacroMenuItem";
         newMacroMenuItem.Size = new System.Drawing.Size(237, 36);
         newMacroMenuItem.Text = "New Macro...";
         newMacroMenuItem.Click += NewMacroMenuItem_Click;
         // 
         // importMacrosMenuItem
         // 
         importMacrosMenuItem.Name = "importMacrosMenuItem";
         importMacrosMenuItem.Size = new System.Drawing.Size(237, 36);
         importMacrosMenuItem.Text = "Import Macros...";
         importMacrosMenuItem.Click += ImportMacrosMenuItem_Click;
         // 
         // macroContextMenu
         // 
         macroContextMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
         macroContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { inspectMacroMenuItem, toolStripSeparator4, renameMacroMenuItem, deleteMacroMenuItem });
         macroContextMenu.Name = "macroContextMenu";
         macroContextMenu.Size = new System.Drawing.Size(177, 118);
         // 
         // inspectMacroMenuItem
         // 
         inspectMacroMenuItem.Name = "inspectMacroMenuItem";
         inspectMacroMenuItem.Size = new System.Drawing.Size(176, 36);
         inspectMacroMenuItem.Text = "Inspect";
         inspectMacroMenuItem.Click += InspectMacroMenuItem_Click;
         // 
         // toolStripSeparator4
         // 
         toolStripSeparator4.Name = "toolStripSeparator4";
         toolStripSeparator4.Size = new System.Drawing.Size(173, 6);
         // 
         // renameMacroMenuItem
         // 
         renameMacroMenuItem.Name = "renameMacroMenuItem";
         renameMacroMenuItem.Size = new System.Drawing.Size(176, 36);
         renameMacroMenuItem.Text = "Rename...";
         renameMacroMenuItem.Click += RenameMacroMenuItem_Click;
         // 
         // deleteMacroMenuItem
         // 
         deleteMacroMenuItem.Name = "deleteMacroMenuItem";
         deleteMacroMenuItem.Size = new System.Drawing.Size(176, 36);
         deleteMacroMenuItem.Text = "Delete...";
         deleteMacroMenuItem.Click += DeleteMacroMenuItem_Click;
         // 
         // modelMapsFolderContextMenu
         // 
         modelMapsFolderContextMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
         modelMapsFolderContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { newModelMapMenuItem });
         modelMapsFolderContextMenu.Name = "modelMapsFolderContextMenu";
         modelMapsFolderContextMenu.Size = new System.Drawing.Size(242, 40);
         // 
         // newModelMapMenuItem
         // 
         newModelMapMenuItem.Name = "newModelMapMenuItem";
         newModelMapMenuItem.Size = new System.Drawing.Size(241, 36);
         newModelMapMenuItem.Text = "New Model Map";
         newModelMapMenuItem.Click += NewModelMapMenuItem_Click;
         // 
         // modelMapContextMenu
         // 
         modelMapContextMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
         modelMapContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { viewModelMapMenuItem, toolStripSeparator2, renameModelMapMenuItem, duplicateModelMapMenuItem, deleteModelMapMenuItem });
         modelMapContextMenu.Name = "modelMapContextMenu";
         modelMapContextMenu.Size = new System.Drawing.Size(271, 192);
         // 
         // viewModelMapMenuItem
         // 
         viewModelMapMenuItem.Name = "viewModelMapMenuItem";
         viewModelMapMenuItem.Size = new System.Drawing.Size(270, 36);
         viewModelMapMenuItem.Text = "View";
         viewModelMapMenuItem.Click += ViewModelMapMenuItem_Click;
         // 
         // toolStripSeparator2
         // 
         toolStripSeparator2.Name = "toolStripSeparator2";
         toolStripSeparator2.Size = new System.Drawing.Size(267, 6);
         // 
         // renameModelMapMenuItem
         // 
         renameModelMapMenuItem.Name = "renameModelMapMenuItem";
         renameModelMapMenuItem.Size = new System.Drawing.Size(270, 36);
         renameModelMapMenuItem.Text = "Rename...";
         renameModelMapMenuItem.Click += RenameModelMapMenuItem_Click;
         // 
         // deleteModelMapMenuItem
         // 
         deleteModelMapMenuItem.Name = "deleteModelMapMenuItem";
         deleteModelMapMenuItem.Size = new System.Drawing.Size(270, 36);
         deleteModelMapMenuItem.Text = "Delete";
         deleteModelMapMenuItem.Click += DeleteModelMapMenuItem_Click;
         // 
         // duplicateModelMapMenuItem
         // 
         duplicateModelMapMenuItem.Name = "duplicateModelMapMenuItem";
         duplicateModelMapMenuItem.Size = new System.Drawing.Size(270, 36);
         duplicateModelMapMenuItem.Text = "Duplicate";
         duplicateModelMapMenuItem.Click += DuplicateModelMapMenuItem_Click;
         // 
         // ModelOverviewPane
         // 
         AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
         AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         Controls.Add(modelTreeView);
         Margin = new System.Windows.Forms.Padding(6);
         Name = "ModelOverviewPane";
         Size = new System.Drawing.Size(420, 1058);
         capsuleContextMenu.ResumeLayout(false);
         enttypesFolderContextMenu.ResumeLayout(false);
         dataContextMenu.ResumeLayout(false);
         dataSetContextMenu.ResumeLayout(false);
         dataFileContextMenu.ResumeLayout(false);
         dataFileContextMenuRemove.ResumeLayout(false);
         runControlContextMenu.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)modelTreeView).EndInit();
         scenarioResultContextMenu.ResumeLayout(false);
         optimizationContextMenuStrip.ResumeLayout(false);
         saveListContextMenu.ResumeLayout(false);
         dataEntityTypesFolderContextMenu.ResumeLayout(false);
         timeSeriesDataContextMenu.ResumeLayout(false);
         timeSeriesDataFileContextMenu.ResumeLayout(false);
         timeSeriesDataSetContextMenu.ResumeLayout(false);
         timeSeriesDataFileContextMenuRemove.ResumeLayout(false);
         timeSeriesMappingContextMenu.ResumeLayout(false);
         reportsContextMenu.ResumeLayout(false);
         sensitivityContextMenuStrip.ResumeLayout(false);
         chartManagersFolderContextMenu.ResumeLayout(false);
         chartManagerContextMenu.ResumeLayout(false);
         runRosterContextMenu.ResumeLayout(false);
         componentsFolderContextMenu.ResumeLayout(false);
         componentContextMenu.ResumeLayout(false);
         macrosFolderContextMenu.ResumeLayout(false);
         macroContextMenu.ResumeLayout(false);
         modelMapsFolderContextMenu.ResumeLayout(false);
         modelMapContextMenu.ResumeLayout(false);
         ResumeLayout(false);
      }
   }
}
