using System;
namespace GalraTia.Diagrams
{
    partial class DiagramForm
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagramForm));
            this.splitContainer1_Header = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataGridView_Attributes = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EntityReference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IsPartOfKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attributesDataTableBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.dg_References = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Condition = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.referencesDataTableBindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.diagramNodesPalettePane1 = new GalraTia.Diagrams.Palette.DiagramNodesPalettePane();
            this.popupContainerControl1 = new DevExpress.XtraEditors.PopupContainerControl();
            this.propertyGridControl1 = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.diagramGoView1 = new GalraTia.Diagrams.DiagramGoView();
            this.attributesDataTableBindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.referencesDataTableBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.buttonImageList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenu_DiagramViewBackground = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toggleToolbarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
            this.inspectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameDiagramToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.newItemSubmenu = new System.Windows.Forms.ToolStripMenuItem();
            this.newCloudMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newStockMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newItemsMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.newAggregateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newAttributeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newAuxiliaryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newDataVariableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newTableFunctionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newItemsMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.newDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newTriggerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newItemsMenuSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.newLabelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newNoteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newItemsMenuSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.newButtonMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newChartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newImageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newMultiSliderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.pasteToDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteNewToDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.exportDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_VariableNode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.createVariableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editVariableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editVariableReferenceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameVariableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showPrimaryVariableNodeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.convertVariableToPrimaryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showBaseVarForAggMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cutVariableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyVariableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.removeVariableFromDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteVariableFromModelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.preFlowItemsDivider = new System.Windows.Forms.ToolStripSeparator();
            this.addInflowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addOutflowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.prePlotVariableDivider = new System.Windows.Forms.ToolStripSeparator();
            this.lineChartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plotVariableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_Charts = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.variableLineChartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.causesLineChartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usesLineChartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.appendToLineChartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plotFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataTableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataTableAttributeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameCloudMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyCloudMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeCloudFromDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_CloudNode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.cutCloudMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenu_AttributeNode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.createAttributeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editAttributeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editAttributeReferenceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameAttributeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showPrimaryAttributeNodeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.convertAttributeToPrimaryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.cutAttributeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyAttributeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.removeAttributeFromDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteAttributeFromModelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_Groups = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.cutGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.removeGroupFromDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_FlowNode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.createFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editFlowReferenceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reverseFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showPrimaryFlowNodeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.convertFlowToPrimaryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.cutFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.removeFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.lineChartForFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.causalTracingFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataTableFlowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_Plots = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.hideCaptionPlotMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.popoutPlotMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteChartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_TriggerNode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.createTriggerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editTriggerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editInvokedActionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameTriggerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.cutTriggerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyTriggerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.removeTriggerFromDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteTriggerFromModelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_Button = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.hideCaptionButtonMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteButtonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideCaptionImageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideCaptionMultiSliderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideCaptionMultiChartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_Image = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ImageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_Slider = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editSlidertoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSliderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_MultiSlider = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editMultiSliderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator24 = new System.Windows.Forms.ToolStripSeparator();            
            this.editMultiSliderVariableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showMultiSliderVariableInDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
            this.resetAllSlidersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetThisMultiSliderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteMultiSliderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.toolBarDx = new DevExpress.XtraBars.Bar();
            this.button_ToggleGrids = new DevExpress.XtraBars.BarButtonItem();
            this.button_TogglePalette = new DevExpress.XtraBars.BarButtonItem();
            this.button_Inspect = new DevExpress.XtraBars.BarButtonItem();
            this.label_IdentifierHeading = new DevExpress.XtraBars.BarStaticItem();
            this.button_HideToolbar = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.contextMenu_Text = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_MultipleObjs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cutMultipleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyMultipleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.removeMultipleFromDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteMultipleFromModelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_MultiChart = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.popOutMultiChartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editMultiChartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteMultiChartlStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenu_NoteOrLabel = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editNoteOrLabelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
            this.cutNodeOrLabelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyNoteOrLabelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
            this.removeNoteOrLabelFromDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1_Header)).BeginInit();
            this.splitContainer1_Header.Panel1.SuspendLayout();
            this.splitContainer1_Header.Panel2.SuspendLayout();
            this.splitContainer1_Header.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Attributes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.attributesDataTableBindingSource)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dg_References)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.referencesDataTableBindingSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupContainerControl1)).BeginInit();
            this.popupContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.attributesDataTableBindingSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.referencesDataTableBindingSource)).BeginInit();
            this.contextMenu_DiagramViewBackground.SuspendLayout();
            this.contextMenu_VariableNode.SuspendLayout();
            this.contextMenu_Charts.SuspendLayout();
            this.contextMenu_CloudNode.SuspendLayout();
            this.contextMenu_AttributeNode.SuspendLayout();
            this.contextMenu_Groups.SuspendLayout();
            this.contextMenu_FlowNode.SuspendLayout();
            this.contextMenu_Plots.SuspendLayout();
            this.contextMenu_TriggerNode.SuspendLayout();
            this.contextMenu_Button.SuspendLayout();
            this.contextMenu_Image.SuspendLayout();
            this.contextMenu_Slider.SuspendLayout();
            this.contextMenu_MultiSlider.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.contextMenu_Text.SuspendLayout();
            this.contextMenu_MultipleObjs.SuspendLayout();
            this.contextMenu_MultiChart.SuspendLayout();
            this.contextMenu_NoteOrLabel.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1_Header
            // 
            this.splitContainer1_Header.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1_Header.Location = new System.Drawing.Point(0, 31);
            this.splitContainer1_Header.Margin = new System.Windows.Forms.Padding(2);
            this.splitContainer1_Header.Name = "splitContainer1_Header";
            this.splitContainer1_Header.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1_Header.Panel1
            // 
            this.splitContainer1_Header.Panel1.Controls.Add(this.tableLayoutPanel1);
            // 
            // splitContainer1_Header.Panel2
            // 
            this.splitContainer1_Header.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1_Header.Size = new System.Drawing.Size(1076, 711);
            this.splitContainer1_Header.SplitterDistance = 74;
            this.splitContainer1_Header.SplitterWidth = 3;
            this.splitContainer1_Header.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel4, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 74F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1076, 74);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.splitContainer1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(2, 2);
            this.panel4.Margin = new System.Windows.Forms.Padding(2);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(1072, 70);
            this.panel4.TabIndex = 1;
            // 
            // splitContainer1
            // 
            this.splitContainer1.AllowDrop = true;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView_Attributes);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Size = new System.Drawing.Size(1072, 70);
            this.splitContainer1.SplitterDistance = 393;
            this.splitContainer1.TabIndex = 0;
            // 
            // dataGridView_Attributes
            // 
            this.dataGridView_Attributes.AllowUserToAddRows = false;
            this.dataGridView_Attributes.AutoGenerateColumns = false;
            this.dataGridView_Attributes.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridView_Attributes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Attributes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.EntityReference,
            this.IsPartOfKey});
            this.dataGridView_Attributes.DataSource = this.attributesDataTableBindingSource;
            this.dataGridView_Attributes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_Attributes.Location = new System.Drawing.Point(0, 0);
            this.dataGridView_Attributes.Margin = new System.Windows.Forms.Padding(2);
            this.dataGridView_Attributes.Name = "dataGridView_Attributes";
            this.dataGridView_Attributes.ReadOnly = true;
            this.dataGridView_Attributes.RowHeadersWidth = 5;
            this.dataGridView_Attributes.RowTemplate.Height = 18; // Mono draws no text of the default font in a shorter row
            this.dataGridView_Attributes.Size = new System.Drawing.Size(393, 70);
            this.dataGridView_Attributes.TabIndex = 0;
            this.dataGridView_Attributes.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_Attributes_CellMouseClick);
            this.dataGridView_Attributes.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_Attributes_CellMouseDoubleClick_1);
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Attribute Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            this.nameDataGridViewTextBoxColumn.Width = 130;
            // 
            // EntityReference
            // 
            this.EntityReference.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.EntityReference.DataPropertyName = "EntityReference";
            this.EntityReference.HeaderText = "EntityReference";
            this.EntityReference.Name = "EntityReference";
            this.EntityReference.ReadOnly = true;
            // 
            // IsPartOfKey
            // 
            this.IsPartOfKey.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.IsPartOfKey.DataPropertyName = "IsKey";
            this.IsPartOfKey.FillWeight = 60F;
            this.IsPartOfKey.HeaderText = "Is Key";
            this.IsPartOfKey.Name = "IsPartOfKey";
            this.IsPartOfKey.ReadOnly = true;
            this.IsPartOfKey.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.IsPartOfKey.Width = 61;
            // 
            // attributesDataTableBindingSource
            // 
            this.attributesDataTableBindingSource.DataSource = typeof(GalraTia.DS_CapsuleLists.AttributesDataTable);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.dg_References);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(675, 70);
            this.panel2.TabIndex = 3;
            // 
            // dg_References
            // 
            this.dg_References.AllowUserToAddRows = false;
            this.dg_References.AutoGenerateColumns = false;
            this.dg_References.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dg_References.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dg_References.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn3,
            this.Condition});
            this.dg_References.DataSource = this.referencesDataTableBindingSource1;
            this.dg_References.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dg_References.Location = new System.Drawing.Point(0, 0);
            this.dg_References.Name = "dg_References";
            this.dg_References.ReadOnly = true;
            this.dg_References.RowHeadersWidth = 5;
            this.dg_References.RowTemplate.Height = 18; // Mono draws no text of the default font in a shorter row
            this.dg_References.Size = new System.Drawing.Size(675, 70);
            this.dg_References.TabIndex = 0;
            this.dg_References.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dg_References_CellMouseClick);
            this.dg_References.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dg_References_CellMouseDoubleClick_1);
            // 
            // nameDataGridViewTextBoxColumn1
            // 
            this.nameDataGridViewTextBoxColumn1.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn1.HeaderText = "Reference Name";
            this.nameDataGridViewTextBoxColumn1.Name = "nameDataGridViewTextBoxColumn1";
            this.nameDataGridViewTextBoxColumn1.ReadOnly = true;
            this.nameDataGridViewTextBoxColumn1.Width = 150;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.DataPropertyName = "EntityReference";
            this.dataGridViewTextBoxColumn3.FillWeight = 50F;
            this.dataGridViewTextBoxColumn3.HeaderText = "EntityReference";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // Condition
            // 
            this.Condition.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Condition.DataPropertyName = "Condition";
            this.Condition.FillWeight = 50F;
            this.Condition.HeaderText = "Condition";
            this.Condition.Name = "Condition";
            this.Condition.ReadOnly = true;
            // 
            // referencesDataTableBindingSource1
            // 
            this.referencesDataTableBindingSource1.DataSource = typeof(GalraTia.DS_CapsuleLists.ReferencesDataTable);
            // 
            // splitContainer2
            // 
            this.splitContainer2.AllowDrop = true;
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.diagramNodesPalettePane1);
            this.splitContainer2.Panel1MinSize = 60;
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.AllowDrop = true;
            this.splitContainer2.Panel2.Controls.Add(this.popupContainerControl1);
            this.splitContainer2.Panel2.Controls.Add(this.diagramGoView1);
            this.splitContainer2.Size = new System.Drawing.Size(1076, 634);
            this.splitContainer2.SplitterDistance = 77;
            this.splitContainer2.TabIndex = 1;
            // 
            // diagramNodesPalettePane1
            // 
            this.diagramNodesPalettePane1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diagramNodesPalettePane1.Location = new System.Drawing.Point(0, 0);
            this.diagramNodesPalettePane1.Margin = new System.Windows.Forms.Padding(2);
            this.diagramNodesPalettePane1.Name = "diagramNodesPalettePane1";
            this.diagramNodesPalettePane1.Size = new System.Drawing.Size(1076, 77);
            this.diagramNodesPalettePane1.TabIndex = 0;
            // 
            // popupContainerControl1
            // 
            this.popupContainerControl1.Controls.Add(this.propertyGridControl1);
            this.popupContainerControl1.Location = new System.Drawing.Point(965, 290);
            this.popupContainerControl1.Margin = new System.Windows.Forms.Padding(2);
            this.popupContainerControl1.Name = "popupContainerControl1";
            this.popupContainerControl1.Size = new System.Drawing.Size(150, 81);
            this.popupContainerControl1.TabIndex = 1;
            // 
            // propertyGridControl1
            // 
            this.propertyGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridControl1.Location = new System.Drawing.Point(0, 0);
            this.propertyGridControl1.Margin = new System.Windows.Forms.Padding(2);
            this.propertyGridControl1.Name = "propertyGridControl1";
            this.propertyGridControl1.Size = new System.Drawing.Size(150, 81);
            this.propertyGridControl1.TabIndex = 0;
            // 
            // diagramGoView1
            // 
            this.diagramGoView1.App = null;
            this.diagramGoView1.ArrowMoveLarge = 10F;
            this.diagramGoView1.ArrowMoveSmall = 1F;
            this.diagramGoView1.BackColor = System.Drawing.Color.FloralWhite;
            this.diagramGoView1.ContextClickSingleSelection = false;
            this.diagramGoView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diagramGoView1.GridCellSizeHeight = 25F;
            this.diagramGoView1.GridCellSizeWidth = 25F;
            this.diagramGoView1.GridOriginRelative = true;
            this.diagramGoView1.GridOriginX = -5000000F;
            this.diagramGoView1.GridOriginY = -5000000F;
            this.diagramGoView1.GridSnapDrag = Northwoods.Go.GoViewSnapStyle.After;
            this.diagramGoView1.GridUnboundedSpots = ((short)(0));
            this.diagramGoView1.InSynthesimMode = false;
            this.diagramGoView1.Location = new System.Drawing.Point(0, 0);
            this.diagramGoView1.Margin = new System.Windows.Forms.Padding(2);
            this.diagramGoView1.MyDiagram = null;
            this.diagramGoView1.MyForm = null;
            this.diagramGoView1.MyOwner = null;
            this.diagramGoView1.MyPaletteView = null;
            this.diagramGoView1.Name = "diagramGoView1";
            this.diagramGoView1.PortGravity = 30F;
            this.diagramGoView1.Size = new System.Drawing.Size(1076, 553);
            this.diagramGoView1.TabIndex = 0;
            this.diagramGoView1.Text = "diagramGoView1";
            this.diagramGoView1.Click += new System.EventHandler(this.ToPinChart_Click);            
            // 
            // buttonImageList
            // 
            this.buttonImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("buttonImageList.ImageStream")));
            this.buttonImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.buttonImageList.Images.SetKeyName(0, "ShowGrids");
            this.buttonImageList.Images.SetKeyName(1, "HideGrids");
            this.buttonImageList.Images.SetKeyName(2, "ShowPalette");
            this.buttonImageList.Images.SetKeyName(3, "HidePalette");
            this.buttonImageList.Images.SetKeyName(4, "Inspect");
            this.buttonImageList.Images.SetKeyName(5, "HideToolbar");
            // 
            // contextMenu_DiagramViewBackground
            // 
            this.contextMenu_DiagramViewBackground.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_DiagramViewBackground.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toggleToolbarMenuItem,
            this.toolStripSeparator19,
            this.inspectMenuItem,
            this.renameDiagramToolStripMenuItem,
            this.toolStripSeparator3,
            this.newItemSubmenu,
            this.toolStripSeparator2,
            this.pasteToDiagramMenuItem,
            this.pasteNewToDiagramMenuItem,
            this.toolStripSeparator18,
            this.exportDiagramMenuItem});
            this.contextMenu_DiagramViewBackground.Name = "contextMenu_DiagramViewBackground";
            this.contextMenu_DiagramViewBackground.Size = new System.Drawing.Size(219, 182);
            // 
            // toggleToolbarMenuItem
            // 
            this.toggleToolbarMenuItem.Name = "toggleToolbarMenuItem";
            this.toggleToolbarMenuItem.Size = new System.Drawing.Size(218, 22);
            this.toggleToolbarMenuItem.Text = "Hide Toolbar";
            this.toggleToolbarMenuItem.Click += new System.EventHandler(this.toggleToolbarMenuItem_Click);
            // 
            // toolStripSeparator19
            // 
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            this.toolStripSeparator19.Size = new System.Drawing.Size(215, 6);
            // 
            // inspectMenuItem
            // 
            this.inspectMenuItem.Name = "inspectMenuItem";
            this.inspectMenuItem.Size = new System.Drawing.Size(218, 22);
            this.inspectMenuItem.Text = "Inspect";
            this.inspectMenuItem.Click += new System.EventHandler(this.inspectMenuItem_Click);
            // 
            // renameDiagramToolStripMenuItem
            // 
            this.renameDiagramToolStripMenuItem.Name = "renameDiagramToolStripMenuItem";
            this.renameDiagramToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.renameDiagramToolStripMenuItem.Text = "Rename Diagram...";
            this.renameDiagramToolStripMenuItem.Click += new System.EventHandler(this.renameDiagramToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(215, 6);
            // 
            // newItemSubmenu
            // 
            this.newItemSubmenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newCloudMenuItem,
            this.newFlowMenuItem,
            this.newStockMenuItem,
            this.newItemsMenuSeparator1,
            this.newAggregateMenuItem,
            this.newAttributeMenuItem,
            this.newAuxiliaryMenuItem,
            this.newDataVariableMenuItem,
            this.newTableFunctionMenuItem,
            this.newItemsMenuSeparator2,
            this.newDiagramMenuItem,
            this.newTriggerMenuItem,
            this.newItemsMenuSeparator3,
            this.newLabelMenuItem,
            this.newNoteMenuItem,
            this.newItemsMenuSeparator4,
            this.newButtonMenuItem,
            this.newChartMenuItem,
            this.newImageMenuItem,
            this.newMultiSliderMenuItem});
            this.newItemSubmenu.Name = "newItemSubmenu";
            this.newItemSubmenu.Size = new System.Drawing.Size(218, 22);
            this.newItemSubmenu.Text = "New";
            // 
            // newCloudMenuItem
            // 
            this.newCloudMenuItem.Name = "newCloudMenuItem";
            this.newCloudMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newCloudMenuItem.Text = "Cloud";
            this.newCloudMenuItem.Click += new System.EventHandler(this.NewCloudMenuItem_Click);
            // 
            // newFlowMenuItem
            // 
            this.newFlowMenuItem.Name = "newFlowMenuItem";
            this.newFlowMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newFlowMenuItem.Text = "Flow";
            this.newFlowMenuItem.Click += new System.EventHandler(this.newFlowMenuItem_Click);
            // 
            // newStockMenuItem
            // 
            this.newStockMenuItem.Name = "newStockMenuItem";
            this.newStockMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newStockMenuItem.Text = "Stock";
            this.newStockMenuItem.Click += new System.EventHandler(this.newStockMenuItem_Click);
            // 
            // newItemsMenuSeparator1
            // 
            this.newItemsMenuSeparator1.Name = "newItemsMenuSeparator1";
            this.newItemsMenuSeparator1.Size = new System.Drawing.Size(148, 6);
            // 
            // newAggregateMenuItem
            // 
            this.newAggregateMenuItem.Name = "newAggregateMenuItem";
            this.newAggregateMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newAggregateMenuItem.Text = "Aggregate";
            this.newAggregateMenuItem.Click += new System.EventHandler(this.newAggregateMenuItem_Click);
            // 
            // newAttributeMenuItem
            // 
            this.newAttributeMenuItem.Name = "newAttributeMenuItem";
            this.newAttributeMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newAttributeMenuItem.Text = "Attribute";
            this.newAttributeMenuItem.Click += new System.EventHandler(this.newAttributeMenuItem_Click);
            // 
            // newAuxiliaryMenuItem
            // 
            this.newAuxiliaryMenuItem.Name = "newAuxiliaryMenuItem";
            this.newAuxiliaryMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newAuxiliaryMenuItem.Text = "Auxiliary";
            this.newAuxiliaryMenuItem.Click += new System.EventHandler(this.newAuxiliaryMenuItem_Click);
            // 
            // newDataVariableMenuItem
            // 
            this.newDataVariableMenuItem.Name = "newDataVariableMenuItem";
            this.newDataVariableMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newDataVariableMenuItem.Text = "Data Variable";
            this.newDataVariableMenuItem.Click += new System.EventHandler(this.newDataVariableMenuItem_Click);
            // 
            // newTableFunctionMenuItem
            // 
            this.newTableFunctionMenuItem.Name = "newTableFunctionMenuItem";
            this.newTableFunctionMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newTableFunctionMenuItem.Text = "Table Function";
            this.newTableFunctionMenuItem.Click += new System.EventHandler(this.newTableFunctionMenuItem_Click);
            // 
            // newItemsMenuSeparator2
            // 
            this.newItemsMenuSeparator2.Name = "newItemsMenuSeparator2";
            this.newItemsMenuSeparator2.Size = new System.Drawing.Size(148, 6);
            // 
            // newDiagramMenuItem
            // 
            this.newDiagramMenuItem.Name = "newDiagramMenuItem";
            this.newDiagramMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newDiagramMenuItem.Text = "Diagram";
            this.newDiagramMenuItem.Click += new System.EventHandler(this.NewDiagramMenuItem_Click);
            // 
            // newTriggerMenuItem
            // 
            this.newTriggerMenuItem.Name = "newTriggerMenuItem";
            this.newTriggerMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newTriggerMenuItem.Text = "Trigger";
            this.newTriggerMenuItem.Click += new System.EventHandler(this.newTriggerMenuItem_Click);
            // 
            // newItemsMenuSeparator3
            // 
            this.newItemsMenuSeparator3.Name = "newItemsMenuSeparator3";
            this.newItemsMenuSeparator3.Size = new System.Drawing.Size(148, 6);
            // 
            // newLabelMenuItem
            // 
            this.newLabelMenuItem.Name = "newLabelMenuItem";
            this.newLabelMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newLabelMenuItem.Text = "Label";
            this.newLabelMenuItem.Click += new System.EventHandler(this.NewLabelMenuItem_Click);
            // 
            // newNoteMenuItem
            // 
            this.newNoteMenuItem.Name = "newNoteMenuItem";
            this.newNoteMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newNoteMenuItem.Text = "Note";
            this.newNoteMenuItem.Click += new System.EventHandler(this.NewNoteMenuItem_Click);
            // 
            // newItemsMenuSeparator4
            // 
            this.newItemsMenuSeparator4.Name = "newItemsMenuSeparator4";
            this.newItemsMenuSeparator4.Size = new System.Drawing.Size(148, 6);
            // 
            // newButtonMenuItem
            // 
            this.newButtonMenuItem.Name = "newButtonMenuItem";
            this.newButtonMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newButtonMenuItem.Text = "Button";
            this.newButtonMenuItem.Click += new System.EventHandler(this.newButtonMenuItem_Click);
            // 
            // newChartMenuItem
            // 
            this.newChartMenuItem.Name = "newChartMenuItem";
            this.newChartMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newChartMenuItem.Text = "Chart";
            this.newChartMenuItem.Click += new System.EventHandler(this.NewChartMenuItem_Click);
            // 
            // newImageMenuItem
            // 
            this.newImageMenuItem.Name = "newImageMenuItem";
            this.newImageMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newImageMenuItem.Text = "Image";
            this.newImageMenuItem.Click += new System.EventHandler(this.newImageMenuItem_Click);
            // 
            // newMultiSliderMenuItem
            // 
            this.newMultiSliderMenuItem.Name = "newMultiSliderMenuItem";
            this.newMultiSliderMenuItem.Size = new System.Drawing.Size(151, 22);
            this.newMultiSliderMenuItem.Text = "Multi-Slider";
            this.newMultiSliderMenuItem.Click += new System.EventHandler(this.newMultiSliderMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(215, 6);
            // 
            // pasteToDiagramMenuItem
            // 
            this.pasteToDiagramMenuItem.Name = "pasteToDiagramMenuItem";
            this.pasteToDiagramMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.pasteToDiagramMenuItem.Size = new System.Drawing.Size(218, 22);
            this.pasteToDiagramMenuItem.Text = "Paste";
            this.pasteToDiagramMenuItem.Click += new System.EventHandler(this.pasteMenuItem_Click);
            // 
            // pasteNewToDiagramMenuItem
            // 
            this.pasteNewToDiagramMenuItem.Name = "pasteNewToDiagramMenuItem";
            this.pasteNewToDiagramMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.V)));
            this.pasteNewToDiagramMenuItem.Size = new System.Drawing.Size(218, 22);
            this.pasteNewToDiagramMenuItem.Text = "Paste As New";
            this.pasteNewToDiagramMenuItem.Click += new System.EventHandler(this.pasteNewMenuItem_Click);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            this.toolStripSeparator18.Size = new System.Drawing.Size(215, 6);
            // 
            // exportDiagramMenuItem
            // 
            this.exportDiagramMenuItem.Name = "exportDiagramMenuItem";
            this.exportDiagramMenuItem.Size = new System.Drawing.Size(218, 22);
            this.exportDiagramMenuItem.Text = "Export Diagram";
            this.exportDiagramMenuItem.Click += new System.EventHandler(this.exportDiagramMenuItem_Click);
            // 
            // contextMenu_VariableNode
            // 
            this.contextMenu_VariableNode.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_VariableNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createVariableMenuItem,
            this.editVariableMenuItem,
            this.editVariableReferenceMenuItem,
            this.renameVariableMenuItem,
            this.showPrimaryVariableNodeMenuItem,
            this.convertVariableToPrimaryMenuItem,
            this.showBaseVarForAggMenuItem,
            this.toolStripSeparator1,
            this.cutVariableMenuItem,
            this.copyVariableMenuItem,
            this.toolStripSeparator6,
            this.removeVariableFromDiagramMenuItem,
            this.deleteVariableFromModelMenuItem,
            this.preFlowItemsDivider,
            this.addInflowMenuItem,
            this.addOutflowMenuItem,
            this.prePlotVariableDivider,
            this.plotVariableMenuItem});
            this.contextMenu_VariableNode.Name = "contextMenu_VariableNode";
            this.contextMenu_VariableNode.Size = new System.Drawing.Size(195, 314);
            // 
            // createVariableMenuItem
            // 
            this.createVariableMenuItem.Name = "createVariableMenuItem";
            this.createVariableMenuItem.Size = new System.Drawing.Size(194, 22);
            this.createVariableMenuItem.Text = "Create Variable";
            this.createVariableMenuItem.Click += new System.EventHandler(this.createVariableMenuItem_Click);
            // 
            // editVariableMenuItem
            // 
            this.editVariableMenuItem.Name = "editVariableMenuItem";
            this.editVariableMenuItem.Size = new System.Drawing.Size(194, 22);
            this.editVariableMenuItem.Text = "Edit Variable";
            this.editVariableMenuItem.Click += new System.EventHandler(this.editVariableMenuItem_Click);
            // 
            // editVariableReferenceMenuItem
            // 
            this.editVariableReferenceMenuItem.Name = "editVariableReferenceMenuItem";
            this.editVariableReferenceMenuItem.Size = new System.Drawing.Size(194, 22);
            this.editVariableReferenceMenuItem.Text = "Edit Reference";
            this.editVariableReferenceMenuItem.Click += new System.EventHandler(this.editReferenceMenuItem_Click);
            // 
            // renameVariableMenuItem
            // 
            this.renameVariableMenuItem.Name = "renameVariableMenuItem";
            this.renameVariableMenuItem.Size = new System.Drawing.Size(194, 22);
            this.renameVariableMenuItem.Text = "Rename";
            this.renameVariableMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
            // 
            // showPrimaryVariableNodeMenuItem
            // 
            this.showPrimaryVariableNodeMenuItem.Name = "showPrimaryVariableNodeMenuItem";
            this.showPrimaryVariableNodeMenuItem.Size = new System.Drawing.Size(194, 22);
            this.showPrimaryVariableNodeMenuItem.Text = "Show Primary Node";
            this.showPrimaryVariableNodeMenuItem.Click += new System.EventHandler(this.showPrimaryNodeMenuItem_Click);
            // 
            // convertVariableToPrimaryMenuItem
            // 
            this.convertVariableToPrimaryMenuItem.Name = "convertVariableToPrimaryMenuItem";
            this.convertVariableToPrimaryMenuItem.Size = new System.Drawing.Size(194, 22);
            this.convertVariableToPrimaryMenuItem.Text = "Convert to Primary";
            this.convertVariableToPrimaryMenuItem.Click += new System.EventHandler(this.convertToPrimaryMenuItem_Click);
            // 
            // showBaseVarForAggMenuItem
            // 
            this.showBaseVarForAggMenuItem.Name = "showBaseVarForAggMenuItem";
            this.showBaseVarForAggMenuItem.Size = new System.Drawing.Size(194, 22);
            this.showBaseVarForAggMenuItem.Text = "Show Base Variable";
            this.showBaseVarForAggMenuItem.Click += new System.EventHandler(this.ShowBaseVarForAggMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(191, 6);
            // 
            // cutVariableMenuItem
            // 
            this.cutVariableMenuItem.Name = "cutVariableMenuItem";
            this.cutVariableMenuItem.Size = new System.Drawing.Size(194, 22);
            this.cutVariableMenuItem.Text = "Cut";
            this.cutVariableMenuItem.Click += new System.EventHandler(this.CutMenuItem_Click);
            // 
            // copyVariableMenuItem
            // 
            this.copyVariableMenuItem.Name = "copyVariableMenuItem";
            this.copyVariableMenuItem.Size = new System.Drawing.Size(194, 22);
            this.copyVariableMenuItem.Text = "Copy";
            this.copyVariableMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(191, 6);
            // 
            // removeVariableFromDiagramMenuItem
            // 
            this.removeVariableFromDiagramMenuItem.Name = "removeVariableFromDiagramMenuItem";
            this.removeVariableFromDiagramMenuItem.Size = new System.Drawing.Size(194, 22);
            this.removeVariableFromDiagramMenuItem.Text = "Remove from Diagram";
            this.removeVariableFromDiagramMenuItem.Click += new System.EventHandler(this.removeFromDiagramMenuItem_Click);
            // 
            // deleteVariableFromModelMenuItem
            // 
            this.deleteVariableFromModelMenuItem.Name = "deleteVariableFromModelMenuItem";
            this.deleteVariableFromModelMenuItem.Size = new System.Drawing.Size(194, 22);
            this.deleteVariableFromModelMenuItem.Text = "Delete from Model";
            this.deleteVariableFromModelMenuItem.Click += new System.EventHandler(this.deleteVariableFromModelMenuItem_Click);
            // 
            // preFlowItemsDivider
            // 
            this.preFlowItemsDivider.Name = "preFlowItemsDivider";
            this.preFlowItemsDivider.Size = new System.Drawing.Size(191, 6);
            // 
            // addInflowMenuItem
            // 
            this.addInflowMenuItem.Name = "addInflowMenuItem";
            this.addInflowMenuItem.Size = new System.Drawing.Size(194, 22);
            this.addInflowMenuItem.Text = "Add Inflow";
            this.addInflowMenuItem.Click += new System.EventHandler(this.addInflowMenuItem_Click);
            // 
            // addOutflowMenuItem
            // 
            this.addOutflowMenuItem.Name = "addOutflowMenuItem";
            this.addOutflowMenuItem.Size = new System.Drawing.Size(194, 22);
            this.addOutflowMenuItem.Text = "Add Outflow";
            this.addOutflowMenuItem.Click += new System.EventHandler(this.addOutflowMenuItem_Click);
            // 
            // prePlotVariableDivider
            // 
            this.prePlotVariableDivider.Name = "prePlotVariableDivider";
            this.prePlotVariableDivider.Size = new System.Drawing.Size(191, 6);
            // 
            // lineChartMenuItem
            // 
            this.lineChartMenuItem.Name = "lineChartMenuItem";
            this.lineChartMenuItem.Size = new System.Drawing.Size(236, 26);
            this.lineChartMenuItem.Text = "Line Chart";
            this.lineChartMenuItem.Click += new System.EventHandler(this.lineChartMenuItem_Click);
            // 
            // plotVariableMenuItem
            // 
            this.plotVariableMenuItem.DropDown = this.contextMenu_Charts;
            this.plotVariableMenuItem.Name = "plotVariableMenuItem";
            this.plotVariableMenuItem.Size = new System.Drawing.Size(236, 26);
            this.plotVariableMenuItem.Text = "Plot";
            // 
            // contextMenu_Charts
            // 
            this.contextMenu_Charts.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_Charts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.variableLineChartMenuItem,
            this.causesLineChartMenuItem,
            this.usesLineChartMenuItem,
            this.appendToLineChartMenuItem});
            this.contextMenu_Charts.Name = "contextMenu_Charts";
            this.contextMenu_Charts.OwnerItem = this.plotVariableMenuItem;
            this.contextMenu_Charts.RightToLeft = System.Windows.Forms.RightToLeft.Inherit;
            this.contextMenu_Charts.Size = new System.Drawing.Size(189, 92);
            this.contextMenu_Charts.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_Charts_Opening);
            this.contextMenu_Charts.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenu_Charts_ItemClicked);
            // 
            // variableLineChartMenuItem
            // 
            this.variableLineChartMenuItem.Name = "variableLineChartMenuItem";
            this.variableLineChartMenuItem.Size = new System.Drawing.Size(188, 22);
            this.variableLineChartMenuItem.Text = "Variable";
            // 
            // causesLineChartMenuItem
            // 
            this.causesLineChartMenuItem.Name = "causesLineChartMenuItem";
            this.causesLineChartMenuItem.Size = new System.Drawing.Size(188, 22);
            this.causesLineChartMenuItem.Text = "Causes";
            // 
            // usesLineChartMenuItem
            // 
            this.usesLineChartMenuItem.Name = "usesLineChartMenuItem";
            this.usesLineChartMenuItem.Size = new System.Drawing.Size(188, 22);
            this.usesLineChartMenuItem.Text = "Uses";
            // 
            // appendToLineChartMenuItem
            // 
            this.appendToLineChartMenuItem.Name = "appendToLineChartMenuItem";
            this.appendToLineChartMenuItem.Size = new System.Drawing.Size(188, 22);
            this.appendToLineChartMenuItem.Text = "Append To Line Chart";
            // 
            // plotFlowMenuItem
            // 
            this.plotFlowMenuItem.DropDown = this.contextMenu_Charts;
            this.plotFlowMenuItem.Name = "plotFlowMenuItem";
            this.plotFlowMenuItem.Size = new System.Drawing.Size(236, 26);
            this.plotFlowMenuItem.Text = "Plot";
            // 
            // dataTableMenuItem
            // 
            this.dataTableMenuItem.Name = "dataTableMenuItem";
            this.dataTableMenuItem.Size = new System.Drawing.Size(236, 26);
            this.dataTableMenuItem.Text = "View Data";
            // 
            // dataTableAttributeMenuItem
            // 
            this.dataTableAttributeMenuItem.Name = "dataTableAttributeMenuItem";
            this.dataTableAttributeMenuItem.Size = new System.Drawing.Size(194, 22);
            this.dataTableAttributeMenuItem.Text = "View Data";
            // 
            // renameCloudMenuItem
            // 
            this.renameCloudMenuItem.Name = "renameCloudMenuItem";
            this.renameCloudMenuItem.Size = new System.Drawing.Size(194, 22);
            this.renameCloudMenuItem.Text = "Rename";
            this.renameCloudMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
            // 
            // copyCloudMenuItem
            // 
            this.copyCloudMenuItem.Name = "copyCloudMenuItem";
            this.copyCloudMenuItem.Size = new System.Drawing.Size(194, 22);
            this.copyCloudMenuItem.Text = "Copy";
            this.copyCloudMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // removeCloudFromDiagramMenuItem
            // 
            this.removeCloudFromDiagramMenuItem.Name = "removeCloudFromDiagramMenuItem";
            this.removeCloudFromDiagramMenuItem.Size = new System.Drawing.Size(194, 22);
            this.removeCloudFromDiagramMenuItem.Text = "Remove from Diagram";
            this.removeCloudFromDiagramMenuItem.Click += new System.EventHandler(this.removeFromDiagramMenuItem_Click);
            // 
            // contextMenu_CloudNode
            // 
            this.contextMenu_CloudNode.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_CloudNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.renameCloudMenuItem,
            this.toolStripSeparator12,
            this.cutCloudMenuItem,
            this.copyCloudMenuItem,
            this.toolStripSeparator13,
            this.removeCloudFromDiagramMenuItem});
            this.contextMenu_CloudNode.Name = "contextMenu_CloudNode";
            this.contextMenu_CloudNode.Size = new System.Drawing.Size(195, 104);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(191, 6);
            // 
            // cutCloudMenuItem
            // 
            this.cutCloudMenuItem.Name = "cutCloudMenuItem";
            this.cutCloudMenuItem.Size = new System.Drawing.Size(194, 22);
            this.cutCloudMenuItem.Text = "Cut";
            this.cutCloudMenuItem.Click += new System.EventHandler(this.CutMenuItem_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(191, 6);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "IsPartOfKey";
            this.dataGridViewTextBoxColumn1.HeaderText = "Key?";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "IsPartOfKey";
            this.dataGridViewTextBoxColumn2.HeaderText = "Key";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // contextMenu_AttributeNode
            // 
            this.contextMenu_AttributeNode.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_AttributeNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createAttributeMenuItem,
            this.editAttributeMenuItem,
            this.editAttributeReferenceMenuItem,
            this.renameAttributeMenuItem,
            this.showPrimaryAttributeNodeMenuItem,
            this.convertAttributeToPrimaryMenuItem,
            this.toolStripSeparator4,
            this.cutAttributeMenuItem,
            this.copyAttributeMenuItem,
            this.toolStripSeparator5,
            this.removeAttributeFromDiagramMenuItem,
            this.deleteAttributeFromModelMenuItem,
            this.dataTableAttributeMenuItem});
            this.contextMenu_AttributeNode.Name = "contextMenu_AttributeNode";
            this.contextMenu_AttributeNode.Size = new System.Drawing.Size(195, 258);
            // 
            // createAttributeMenuItem
            // 
            this.createAttributeMenuItem.Name = "createAttributeMenuItem";
            this.createAttributeMenuItem.Size = new System.Drawing.Size(194, 22);
            this.createAttributeMenuItem.Text = "Create Attribute";
            this.createAttributeMenuItem.Click += new System.EventHandler(this.createAttributeMenuItem_Click);
            // 
            // editAttributeMenuItem
            // 
            this.editAttributeMenuItem.Name = "editAttributeMenuItem";
            this.editAttributeMenuItem.Size = new System.Drawing.Size(194, 22);
            this.editAttributeMenuItem.Text = "Edit Attribute";
            this.editAttributeMenuItem.Click += new System.EventHandler(this.editAttributeMenuItem_Click);
            // 
            // editAttributeReferenceMenuItem
            // 
            this.editAttributeReferenceMenuItem.Name = "editAttributeReferenceMenuItem";
            this.editAttributeReferenceMenuItem.Size = new System.Drawing.Size(194, 22);
            this.editAttributeReferenceMenuItem.Text = "Edit Reference";
            this.editAttributeReferenceMenuItem.Click += new System.EventHandler(this.editReferenceMenuItem_Click);
            // 
            // renameAttributeMenuItem
            // 
            this.renameAttributeMenuItem.Name = "renameAttributeMenuItem";
            this.renameAttributeMenuItem.Size = new System.Drawing.Size(194, 22);
            this.renameAttributeMenuItem.Text = "Rename";
            this.renameAttributeMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
            // 
            // showPrimaryAttributeNodeMenuItem
            // 
            this.showPrimaryAttributeNodeMenuItem.Name = "showPrimaryAttributeNodeMenuItem";
            this.showPrimaryAttributeNodeMenuItem.Size = new System.Drawing.Size(194, 22);
            this.showPrimaryAttributeNodeMenuItem.Text = "Show Primary Node";
            this.showPrimaryAttributeNodeMenuItem.Click += new System.EventHandler(this.showPrimaryNodeMenuItem_Click);
            // 
            // convertAttributeToPrimaryMenuItem
            // 
            this.convertAttributeToPrimaryMenuItem.Name = "convertAttributeToPrimaryMenuItem";
            this.convertAttributeToPrimaryMenuItem.Size = new System.Drawing.Size(194, 22);
            this.convertAttributeToPrimaryMenuItem.Text = "Convert to Primary";
            this.convertAttributeToPrimaryMenuItem.Click += new System.EventHandler(this.convertToPrimaryMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(191, 6);
            // 
            // cutAttributeMenuItem
            // 
            this.cutAttributeMenuItem.Name = "cutAttributeMenuItem";
            this.cutAttributeMenuItem.Size = new System.Drawing.Size(194, 22);
            this.cutAttributeMenuItem.Text = "Cut";
            this.cutAttributeMenuItem.Click += new System.EventHandler(this.CutMenuItem_Click);
            // 
            // copyAttributeMenuItem
            // 
            this.copyAttributeMenuItem.Name = "copyAttributeMenuItem";
            this.copyAttributeMenuItem.Size = new System.Drawing.Size(194, 22);
            this.copyAttributeMenuItem.Text = "Copy";
            this.copyAttributeMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(191, 6);
            // 
            // removeAttributeFromDiagramMenuItem
            // 
            this.removeAttributeFromDiagramMenuItem.Name = "removeAttributeFromDiagramMenuItem";
            this.removeAttributeFromDiagramMenuItem.Size = new System.Drawing.Size(194, 22);
            this.removeAttributeFromDiagramMenuItem.Text = "Remove from Diagram";
            this.removeAttributeFromDiagramMenuItem.Click += new System.EventHandler(this.removeFromDiagramMenuItem_Click);
            // 
            // deleteAttributeFromModelMenuItem
            // 
            this.deleteAttributeFromModelMenuItem.Name = "deleteAttributeFromModelMenuItem";
            this.deleteAttributeFromModelMenuItem.Size = new System.Drawing.Size(194, 22);
            this.deleteAttributeFromModelMenuItem.Text = "Delete from Model";
            this.deleteAttributeFromModelMenuItem.Click += new System.EventHandler(this.deleteAttributeFromModelMenuItem_click);
            // 
            // contextMenu_Groups
            // 
            this.contextMenu_Groups.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_Groups.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openDiagramMenuItem,
            this.renameGroupMenuItem,
            this.toolStripSeparator10,
            this.cutGroupMenuItem,
            this.copyGroupMenuItem,
            this.toolStripSeparator11,
            this.removeGroupFromDiagramMenuItem});
            this.contextMenu_Groups.Name = "contextMenu_Groups";
            this.contextMenu_Groups.Size = new System.Drawing.Size(195, 126);
            // 
            // openDiagramMenuItem
            // 
            this.openDiagramMenuItem.Name = "openDiagramMenuItem";
            this.openDiagramMenuItem.Size = new System.Drawing.Size(194, 22);
            this.openDiagramMenuItem.Text = "Open Diagram";
            this.openDiagramMenuItem.Click += new System.EventHandler(this.openDiagramMenuItem_Click);
            // 
            // renameGroupMenuItem
            // 
            this.renameGroupMenuItem.Name = "renameGroupMenuItem";
            this.renameGroupMenuItem.Size = new System.Drawing.Size(194, 22);
            this.renameGroupMenuItem.Text = "Rename";
            this.renameGroupMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(191, 6);
            // 
            // cutGroupMenuItem
            // 
            this.cutGroupMenuItem.Name = "cutGroupMenuItem";
            this.cutGroupMenuItem.Size = new System.Drawing.Size(194, 22);
            this.cutGroupMenuItem.Text = "Cut";
            this.cutGroupMenuItem.Click += new System.EventHandler(this.CutMenuItem_Click);
            // 
            // copyGroupMenuItem
            // 
            this.copyGroupMenuItem.Name = "copyGroupMenuItem";
            this.copyGroupMenuItem.Size = new System.Drawing.Size(194, 22);
            this.copyGroupMenuItem.Text = "Copy";
            this.copyGroupMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(191, 6);
            // 
            // removeGroupFromDiagramMenuItem
            // 
            this.removeGroupFromDiagramMenuItem.Name = "removeGroupFromDiagramMenuItem";
            this.removeGroupFromDiagramMenuItem.Size = new System.Drawing.Size(194, 22);
            this.removeGroupFromDiagramMenuItem.Text = "Remove from Diagram";
            this.removeGroupFromDiagramMenuItem.Click += new System.EventHandler(this.removeFromDiagramMenuItem_Click);
            // 
            // contextMenu_FlowNode
            // 
            this.contextMenu_FlowNode.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_FlowNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createFlowMenuItem,
            this.editFlowMenuItem,
            this.editFlowReferenceMenuItem,
            this.renameFlowMenuItem,
            this.reverseFlowMenuItem,
            this.showPrimaryFlowNodeMenuItem,
            this.convertFlowToPrimaryMenuItem,
            this.toolStripSeparator15,
            this.cutFlowMenuItem,
            this.copyFlowMenuItem,
            this.toolStripSeparator16,
            this.removeFlowMenuItem,
            this.deleteFlowMenuItem,
            this.toolStripSeparator17,
            this.plotFlowMenuItem});
            this.contextMenu_FlowNode.Name = "contextMenu_VariableNode";
            this.contextMenu_FlowNode.Size = new System.Drawing.Size(195, 264);
            // 
            // createFlowMenuItem
            // 
            this.createFlowMenuItem.Name = "createFlowMenuItem";
            this.createFlowMenuItem.Size = new System.Drawing.Size(194, 22);
            this.createFlowMenuItem.Text = "Create Flow";
            this.createFlowMenuItem.Click += new System.EventHandler(this.createFlowMenuItem_Click);
            // 
            // editFlowMenuItem
            // 
            this.editFlowMenuItem.Name = "editFlowMenuItem";
            this.editFlowMenuItem.Size = new System.Drawing.Size(194, 22);
            this.editFlowMenuItem.Text = "Edit Flow";
            this.editFlowMenuItem.Click += new System.EventHandler(this.editFlowMenuItem_Click);
            // 
            // editFlowReferenceMenuItem
            // 
            this.editFlowReferenceMenuItem.Name = "editFlowReferenceMenuItem";
            this.editFlowReferenceMenuItem.Size = new System.Drawing.Size(194, 22);
            this.editFlowReferenceMenuItem.Text = "Edit Reference";
            this.editFlowReferenceMenuItem.Click += new System.EventHandler(this.editReferenceMenuItem_Click);
            // 
            // renameFlowMenuItem
            // 
            this.renameFlowMenuItem.Name = "renameFlowMenuItem";
            this.renameFlowMenuItem.Size = new System.Drawing.Size(194, 22);
            this.renameFlowMenuItem.Text = "Rename";
            this.renameFlowMenuItem.Click += new System.EventHandler(this.renameFlowMenuItem_Click);
            // 
            // reverseFlowMenuItem
            // 
            this.reverseFlowMenuItem.Name = "reverseFlowMenuItem";
            this.reverseFlowMenuItem.Size = new System.Drawing.Size(194, 22);
            this.reverseFlowMenuItem.Text = "Reverse Direction";
            this.reverseFlowMenuItem.Click += new System.EventHandler(this.reverseFlowDirectionMenuItem_Click);
            // 
            // showPrimaryFlowNodeMenuItem
            // 
            this.showPrimaryFlowNodeMenuItem.Name = "showPrimaryFlowNodeMenuItem";
            this.showPrimaryFlowNodeMenuItem.Size = new System.Drawing.Size(194, 22);
            this.showPrimaryFlowNodeMenuItem.Text = "Show Primary Node";
            this.showPrimaryFlowNodeMenuItem.Click += new System.EventHandler(this.showPrimaryNodeMenuItem_Click);
            // 
            // convertFlowToPrimaryMenuItem
            // 
            this.convertFlowToPrimaryMenuItem.Name = "convertFlowToPrimaryMenuItem";
            this.convertFlowToPrimaryMenuItem.Size = new System.Drawing.Size(194, 22);
            this.convertFlowToPrimaryMenuItem.Text = "Convert to Primary";
            this.convertFlowToPrimaryMenuItem.Click += new System.EventHandler(this.convertToPrimaryMenuItem_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(191, 6);
            // 
            // cutFlowMenuItem
            // 
            this.cutFlowMenuItem.Name = "cutFlowMenuItem";
            this.cutFlowMenuItem.Size = new System.Drawing.Size(194, 22);
            this.cutFlowMenuItem.Text = "Cut";
            this.cutFlowMenuItem.Click += new System.EventHandler(this.CutMenuItem_Click);
            // 
            // copyFlowMenuItem
            // 
            this.copyFlowMenuItem.Name = "copyFlowMenuItem";
            this.copyFlowMenuItem.Size = new System.Drawing.Size(194, 22);
            this.copyFlowMenuItem.Text = "Copy";
            this.copyFlowMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(191, 6);
            // 
            // removeFlowMenuItem
            // 
            this.removeFlowMenuItem.Name = "removeFlowMenuItem";
            this.removeFlowMenuItem.Size = new System.Drawing.Size(194, 22);
            this.removeFlowMenuItem.Text = "Remove from Diagram";
            this.removeFlowMenuItem.Click += new System.EventHandler(this.removeFlowFromDiagramMenuItem_Click);
            // 
            // deleteFlowMenuItem
            // 
            this.deleteFlowMenuItem.Name = "deleteFlowMenuItem";
            this.deleteFlowMenuItem.Size = new System.Drawing.Size(194, 22);
            this.deleteFlowMenuItem.Text = "Delete from Model";
            this.deleteFlowMenuItem.Click += new System.EventHandler(this.deleteFlowFromModelMenuItem_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new System.Drawing.Size(191, 6);
            // 
            // lineChartForFlowMenuItem
            // 
            this.lineChartForFlowMenuItem.Name = "lineChartForFlowMenuItem";
            this.lineChartForFlowMenuItem.Size = new System.Drawing.Size(236, 26);
            this.lineChartForFlowMenuItem.Text = "Line Chart";
            this.lineChartForFlowMenuItem.Click += new System.EventHandler(this.lineChartMenuItem_Click);
            // 
            // causalTracingFlowMenuItem
            // 
            this.causalTracingFlowMenuItem.Enabled = false;
            this.causalTracingFlowMenuItem.Name = "causalTracingFlowMenuItem";
            this.causalTracingFlowMenuItem.Size = new System.Drawing.Size(236, 26);
            this.causalTracingFlowMenuItem.Text = "Causal Tracing";
            this.causalTracingFlowMenuItem.Visible = false;
            this.causalTracingFlowMenuItem.Click += new System.EventHandler(this.causalTracingMenuItem_Click);
            // 
            // dataTableFlowMenuItem
            // 
            this.dataTableFlowMenuItem.Name = "dataTableFlowMenuItem";
            this.dataTableFlowMenuItem.Size = new System.Drawing.Size(236, 26);
            this.dataTableFlowMenuItem.Text = "View Data";
            // 
            // contextMenu_Plots
            // 
            this.contextMenu_Plots.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_Plots.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hideCaptionPlotMenuItem,
            this.popoutPlotMenuItem,
            this.toolStripSeparator7,
            this.deleteChartToolStripMenuItem});
            this.contextMenu_Plots.Name = "contextMenu_Plots";
            this.contextMenu_Plots.Size = new System.Drawing.Size(174, 76);
            // 
            // hideCaptionPlotMenuItem
            // 
            this.hideCaptionPlotMenuItem.Name = "hideCaptionPlotMenuItem";
            this.hideCaptionPlotMenuItem.Size = new System.Drawing.Size(173, 22);
            this.hideCaptionPlotMenuItem.Text = "Hide Handle";
            this.hideCaptionPlotMenuItem.Click += new System.EventHandler(this.hideCaptionToolStripMenuItem_Click);
            // 
            // popoutPlotMenuItem
            // 
            this.popoutPlotMenuItem.Name = "popoutPlotMenuItem";
            this.popoutPlotMenuItem.Size = new System.Drawing.Size(173, 22);
            this.popoutPlotMenuItem.Text = "Pop out";
            this.popoutPlotMenuItem.Click += new System.EventHandler(this.popoutPlotMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(170, 6);
            // 
            // deleteChartToolStripMenuItem
            // 
            this.deleteChartToolStripMenuItem.Name = "deleteChartToolStripMenuItem";
            this.deleteChartToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.deleteChartToolStripMenuItem.Text = "Delete from Model";
            this.deleteChartToolStripMenuItem.Click += new System.EventHandler(this.deleteChartToolStripMenuItem_Click);
            // 
            // contextMenu_TriggerNode
            // 
            this.contextMenu_TriggerNode.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_TriggerNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createTriggerMenuItem,
            this.editTriggerMenuItem,
            this.editInvokedActionMenuItem,
            this.renameTriggerMenuItem,
            this.toolStripSeparator9,
            this.cutTriggerMenuItem,
            this.copyTriggerMenuItem,
            this.toolStripSeparator8,
            this.removeTriggerFromDiagramMenuItem,
            this.deleteTriggerFromModelMenuItem});
            this.contextMenu_TriggerNode.Name = "contextMenu_TriggerNode";
            this.contextMenu_TriggerNode.Size = new System.Drawing.Size(196, 192);
            // 
            // createTriggerMenuItem
            // 
            this.createTriggerMenuItem.Name = "createTriggerMenuItem";
            this.createTriggerMenuItem.Size = new System.Drawing.Size(195, 22);
            this.createTriggerMenuItem.Text = "Create Trigger";
            this.createTriggerMenuItem.Click += new System.EventHandler(this.createTriggerMenuItem_Click);
            // 
            // editTriggerMenuItem
            // 
            this.editTriggerMenuItem.Name = "editTriggerMenuItem";
            this.editTriggerMenuItem.Size = new System.Drawing.Size(195, 22);
            this.editTriggerMenuItem.Text = "Edit Trigger";
            this.editTriggerMenuItem.Click += new System.EventHandler(this.editTriggerMenuItem_Click);
            // 
            // editInvokedActionMenuItem
            // 
            this.editInvokedActionMenuItem.Name = "editInvokedActionMenuItem";
            this.editInvokedActionMenuItem.Size = new System.Drawing.Size(195, 22);
            this.editInvokedActionMenuItem.Text = "Inspect Invoked Action";
            this.editInvokedActionMenuItem.Click += new System.EventHandler(this.editInvokedActionMenuItem_Click);
            // 
            // renameTriggerMenuItem
            // 
            this.renameTriggerMenuItem.Name = "renameTriggerMenuItem";
            this.renameTriggerMenuItem.Size = new System.Drawing.Size(195, 22);
            this.renameTriggerMenuItem.Text = "Rename";
            this.renameTriggerMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(192, 6);
            // 
            // cutTriggerMenuItem
            // 
            this.cutTriggerMenuItem.Name = "cutTriggerMenuItem";
            this.cutTriggerMenuItem.Size = new System.Drawing.Size(195, 22);
            this.cutTriggerMenuItem.Text = "Cut";
            this.cutTriggerMenuItem.Click += new System.EventHandler(this.CutMenuItem_Click);
            // 
            // copyTriggerMenuItem
            // 
            this.copyTriggerMenuItem.Name = "copyTriggerMenuItem";
            this.copyTriggerMenuItem.Size = new System.Drawing.Size(195, 22);
            this.copyTriggerMenuItem.Text = "Copy";
            this.copyTriggerMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(192, 6);
            // 
            // removeTriggerFromDiagramMenuItem
            // 
            this.removeTriggerFromDiagramMenuItem.Name = "removeTriggerFromDiagramMenuItem";
            this.removeTriggerFromDiagramMenuItem.Size = new System.Drawing.Size(195, 22);
            this.removeTriggerFromDiagramMenuItem.Text = "Remove from Diagram";
            this.removeTriggerFromDiagramMenuItem.Click += new System.EventHandler(this.removeFromDiagramMenuItem_Click);
            // 
            // deleteTriggerFromModelMenuItem
            // 
            this.deleteTriggerFromModelMenuItem.Name = "deleteTriggerFromModelMenuItem";
            this.deleteTriggerFromModelMenuItem.Size = new System.Drawing.Size(195, 22);
            this.deleteTriggerFromModelMenuItem.Text = "Delete from Model";
            this.deleteTriggerFromModelMenuItem.Click += new System.EventHandler(this.deleteTriggerFromModel_click);
            // 
            // contextMenu_Button
            // 
            this.contextMenu_Button.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_Button.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.hideCaptionButtonMenuItem,
            this.deleteButtonToolStripMenuItem});
            this.contextMenu_Button.Name = "contextMenu_Button";
            this.contextMenu_Button.Size = new System.Drawing.Size(174, 70);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItem1.Text = "Edit Button";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.Button_Properties_Click);
            // 
            // hideCaptionButtonMenuItem
            // 
            this.hideCaptionButtonMenuItem.Name = "hideCaptionButtonMenuItem";
            this.hideCaptionButtonMenuItem.Size = new System.Drawing.Size(173, 22);
            this.hideCaptionButtonMenuItem.Text = "Hide Handle";
            this.hideCaptionButtonMenuItem.Click += new System.EventHandler(this.hideCaptionToolStripMenuItem_Click);
            // 
            // deleteButtonToolStripMenuItem
            // 
            this.deleteButtonToolStripMenuItem.Name = "deleteButtonToolStripMenuItem";
            this.deleteButtonToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.deleteButtonToolStripMenuItem.Text = "Delete from Model";
            this.deleteButtonToolStripMenuItem.Click += new System.EventHandler(this.deleteButtonToolStripMenuItem_Click);
            // 
            // hideCaptionImageMenuItem
            // 
            this.hideCaptionImageMenuItem.Name = "hideCaptionImageMenuItem";
            this.hideCaptionImageMenuItem.Size = new System.Drawing.Size(173, 22);
            this.hideCaptionImageMenuItem.Text = "Hide Handle";
            this.hideCaptionImageMenuItem.Click += new System.EventHandler(this.hideCaptionToolStripMenuItem_Click);
            // 
            // hideCaptionMultiSliderMenuItem
            // 
            this.hideCaptionMultiSliderMenuItem.Name = "hideCaptionMultiSliderMenuItem";
            this.hideCaptionMultiSliderMenuItem.Size = new System.Drawing.Size(208, 22);
            this.hideCaptionMultiSliderMenuItem.Text = "Hide Handle";
            this.hideCaptionMultiSliderMenuItem.Click += new System.EventHandler(this.hideCaptionToolStripMenuItem_Click);
            // 
            // hideCaptionMultiChartMenuItem
            // 
            this.hideCaptionMultiChartMenuItem.Name = "hideCaptionMultiChartMenuItem";
            this.hideCaptionMultiChartMenuItem.Size = new System.Drawing.Size(183, 22);
            this.hideCaptionMultiChartMenuItem.Text = "Hide Handle";
            this.hideCaptionMultiChartMenuItem.Click += new System.EventHandler(this.hideCaptionToolStripMenuItem_Click);
            // 
            // contextMenu_Image
            // 
            this.contextMenu_Image.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_Image.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ImageMenuItem,
            this.hideCaptionImageMenuItem,
            this.deleteImageToolStripMenuItem});
            this.contextMenu_Image.Name = "contextMenu_Image";
            this.contextMenu_Image.Size = new System.Drawing.Size(174, 70);
            // 
            // ImageMenuItem
            // 
            this.ImageMenuItem.Name = "ImageMenuItem";
            this.ImageMenuItem.Size = new System.Drawing.Size(173, 22);
            this.ImageMenuItem.Text = "Insert Image...";
            this.ImageMenuItem.Click += new System.EventHandler(this.ImageMenuItem_Click);
            // 
            // deleteImageToolStripMenuItem
            // 
            this.deleteImageToolStripMenuItem.Name = "deleteImageToolStripMenuItem";
            this.deleteImageToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.deleteImageToolStripMenuItem.Text = "Delete from Model";
            this.deleteImageToolStripMenuItem.Click += new System.EventHandler(this.deleteImageToolStripMenuItem_Click);
            // 
            // contextMenu_Slider
            // 
            this.contextMenu_Slider.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_Slider.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editSlidertoolStripMenuItem,
            this.deleteSliderToolStripMenuItem});
            this.contextMenu_Slider.Name = "contextMenu_Slider";
            this.contextMenu_Slider.Size = new System.Drawing.Size(174, 48);
            // 
            // editSlidertoolStripMenuItem
            // 
            this.editSlidertoolStripMenuItem.Name = "editSlidertoolStripMenuItem";
            this.editSlidertoolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.editSlidertoolStripMenuItem.Text = "Edit Slider";
            this.editSlidertoolStripMenuItem.Click += new System.EventHandler(this.editSlidertoolStripMenuItem_Click);
            // 
            // deleteSliderToolStripMenuItem
            // 
            this.deleteSliderToolStripMenuItem.Name = "deleteSliderToolStripMenuItem";
            this.deleteSliderToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.deleteSliderToolStripMenuItem.Text = "Delete from Model";
            this.deleteSliderToolStripMenuItem.Click += new System.EventHandler(this.deleteSliderToolStripMenuItem_Click);
            // 
            // contextMenu_MultiSlider
            // 
            this.contextMenu_MultiSlider.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_MultiSlider.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editMultiSliderMenuItem,
            this.hideCaptionMultiSliderMenuItem,
            this.toolStripSeparator24,
            this.editMultiSliderVariableMenuItem,
            this.showMultiSliderVariableInDiagramMenuItem,
            this.toolStripSeparator22,
            this.resetAllSlidersMenuItem,
            this.resetThisMultiSliderMenuItem,
            this.toolStripSeparator23,
            this.deleteMultiSliderMenuItem});
            this.contextMenu_MultiSlider.Name = "contextMenu_Container";
            this.contextMenu_MultiSlider.Size = new System.Drawing.Size(209, 176);
            // 
            // editMultiSliderMenuItem
            // 
            this.editMultiSliderMenuItem.Name = "editMultiSliderMenuItem";
            this.editMultiSliderMenuItem.Size = new System.Drawing.Size(208, 22);
            this.editMultiSliderMenuItem.Text = "Edit";
            this.editMultiSliderMenuItem.Click += new System.EventHandler(this.editMultiSliderMenuItem_Click);
            // 
            // toolStripSeparator24
            // 
            this.toolStripSeparator24.Name = "toolStripSeparator24";
            this.toolStripSeparator24.Size = new System.Drawing.Size(205, 6);
            // 
            // editMultiSliderVariableMenuItem
            // 
            this.editMultiSliderVariableMenuItem.Name = "editMultiSliderVariableMenuItem";
            this.editMultiSliderVariableMenuItem.Size = new System.Drawing.Size(208, 22);
            this.editMultiSliderVariableMenuItem.Text = "Edit Variable";
            this.editMultiSliderVariableMenuItem.Click += new System.EventHandler(this.EditMultiSliderVariableMenuItem_Click);
            // 
            // showMultiSliderVariableInDiagramMenuItem
            // 
            this.showMultiSliderVariableInDiagramMenuItem.Name = "showMultiSliderVariableInDiagramMenuItem";
            this.showMultiSliderVariableInDiagramMenuItem.Size = new System.Drawing.Size(208, 22);
            this.showMultiSliderVariableInDiagramMenuItem.Text = "Show Variable in Diagram";
            this.showMultiSliderVariableInDiagramMenuItem.Click += new System.EventHandler(this.ShowMultiSliderVariableInDiagramMenuItem_Click);
            // 
            // toolStripSeparator22
            // 
            this.toolStripSeparator22.Name = "toolStripSeparator22";
            this.toolStripSeparator22.Size = new System.Drawing.Size(205, 6);
            // 
            // resetAllSlidersMenuItem
            // 
            this.resetAllSlidersMenuItem.Name = "resetAllSlidersMenuItem";
            this.resetAllSlidersMenuItem.Size = new System.Drawing.Size(208, 22);
            this.resetAllSlidersMenuItem.Text = "Reset All Sliders";
            this.resetAllSlidersMenuItem.Click += new System.EventHandler(this.ResetAllSliders_Click);
            // 
            // resetThisMultiSliderMenuItem
            // 
            this.resetThisMultiSliderMenuItem.Name = "resetThisMultiSliderMenuItem";
            this.resetThisMultiSliderMenuItem.Size = new System.Drawing.Size(208, 22);
            this.resetThisMultiSliderMenuItem.Text = "Reset These Sliders";
            this.resetThisMultiSliderMenuItem.Click += new System.EventHandler(this.ResetThisMultiSlider_Click);
            // 
            // toolStripSeparator23
            // 
            this.toolStripSeparator23.Name = "toolStripSeparator23";
            this.toolStripSeparator23.Size = new System.Drawing.Size(205, 6);
            // 
            // deleteMultiSliderMenuItem
            // 
            this.deleteMultiSliderMenuItem.Name = "deleteMultiSliderMenuItem";
            this.deleteMultiSliderMenuItem.Size = new System.Drawing.Size(208, 22);
            this.deleteMultiSliderMenuItem.Text = "Delete from Model";
            this.deleteMultiSliderMenuItem.Click += new System.EventHandler(this.deleteMultiSliderMenuItem_Click);
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowItemAnimatedHighlighting = false;
            this.barManager.AllowMoveBarOnToolbar = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.toolBarDx});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Images = this.buttonImageList;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.button_ToggleGrids,
            this.button_TogglePalette,
            this.label_IdentifierHeading,
            this.button_Inspect,
            this.button_HideToolbar});
            this.barManager.MaxItemId = 8;
            // 
            // toolBarDx
            // 
            this.toolBarDx.BarName = "Tools";
            this.toolBarDx.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.toolBarDx.DockCol = 0;
            this.toolBarDx.DockRow = 0;
            this.toolBarDx.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.toolBarDx.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.button_ToggleGrids),
            new DevExpress.XtraBars.LinkPersistInfo(this.button_TogglePalette),
            new DevExpress.XtraBars.LinkPersistInfo(this.button_Inspect, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.label_IdentifierHeading, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.button_HideToolbar)});
            this.toolBarDx.OptionsBar.AllowQuickCustomization = false;
            this.toolBarDx.OptionsBar.DisableClose = true;
            this.toolBarDx.OptionsBar.DisableCustomization = true;
            this.toolBarDx.OptionsBar.DrawDragBorder = false;
            this.toolBarDx.OptionsBar.UseWholeRow = true;
            this.toolBarDx.Text = "Tools";
            // 
            // button_ToggleGrids
            // 
            this.button_ToggleGrids.Caption = "Beans";
            this.button_ToggleGrids.Id = 1;
            this.button_ToggleGrids.ImageOptions.ImageIndex = 0;
            this.button_ToggleGrids.Name = "button_ToggleGrids";
            this.button_ToggleGrids.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.button_ToggleGrids_ItemClick);
            // 
            // button_TogglePalette
            // 
            this.button_TogglePalette.Caption = "Hide Palette";
            this.button_TogglePalette.Id = 2;
            this.button_TogglePalette.ImageOptions.ImageIndex = 3;
            this.button_TogglePalette.Name = "button_TogglePalette";
            this.button_TogglePalette.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.button_TogglePalette_ItemClick);
            // 
            // button_Inspect
            // 
            this.button_Inspect.Caption = "Inspect";
            this.button_Inspect.Id = 6;
            this.button_Inspect.ImageOptions.ImageIndex = 4;
            this.button_Inspect.Name = "button_Inspect";
            this.button_Inspect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.button_Inspect_ItemClick);
            // 
            // label_IdentifierHeading
            // 
            this.label_IdentifierHeading.Caption = "Identifier(s) :";
            this.label_IdentifierHeading.Id = 3;
            this.label_IdentifierHeading.Name = "label_IdentifierHeading";
            // 
            // button_HideToolbar
            // 
            this.button_HideToolbar.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.button_HideToolbar.Caption = "Hide Toolbar";
            this.button_HideToolbar.Id = 7;
            this.button_HideToolbar.ImageOptions.ImageIndex = 5;
            this.button_HideToolbar.Name = "button_HideToolbar";
            this.button_HideToolbar.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.button_HideToolbar_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(1076, 31);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 742);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(1076, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 31);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 711);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1076, 31);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 711);
            // 
            // contextMenu_Text
            // 
            this.contextMenu_Text.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_Text.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteTextToolStripMenuItem});
            this.contextMenu_Text.Name = "contextMenu_Plots";
            this.contextMenu_Text.Size = new System.Drawing.Size(174, 26);
            // 
            // deleteTextToolStripMenuItem
            // 
            this.deleteTextToolStripMenuItem.Name = "deleteTextToolStripMenuItem";
            this.deleteTextToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.deleteTextToolStripMenuItem.Text = "Delete from Model";
            this.deleteTextToolStripMenuItem.Click += new System.EventHandler(this.deleteTextToolStripMenuItem_Click);
            // 
            // contextMenu_MultipleObjs
            // 
            this.contextMenu_MultipleObjs.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_MultipleObjs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutMultipleMenuItem,
            this.copyMultipleMenuItem,
            this.toolStripSeparator14,
            this.removeMultipleFromDiagramMenuItem,
            this.deleteMultipleFromModelMenuItem});
            this.contextMenu_MultipleObjs.Name = "contextMenu_MultiNodes";
            this.contextMenu_MultipleObjs.Size = new System.Drawing.Size(195, 98);
            // 
            // cutMultipleMenuItem
            // 
            this.cutMultipleMenuItem.Name = "cutMultipleMenuItem";
            this.cutMultipleMenuItem.Size = new System.Drawing.Size(194, 22);
            this.cutMultipleMenuItem.Text = "Cut";
            this.cutMultipleMenuItem.Click += new System.EventHandler(this.CutMenuItem_Click);
            // 
            // copyMultipleMenuItem
            // 
            this.copyMultipleMenuItem.Name = "copyMultipleMenuItem";
            this.copyMultipleMenuItem.Size = new System.Drawing.Size(194, 22);
            this.copyMultipleMenuItem.Text = "Copy";
            this.copyMultipleMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(191, 6);
            // 
            // removeMultipleFromDiagramMenuItem
            // 
            this.removeMultipleFromDiagramMenuItem.Name = "removeMultipleFromDiagramMenuItem";
            this.removeMultipleFromDiagramMenuItem.Size = new System.Drawing.Size(194, 22);
            this.removeMultipleFromDiagramMenuItem.Text = "Remove from Diagram";
            this.removeMultipleFromDiagramMenuItem.Click += new System.EventHandler(this.removeFromDiagramMenuItem_Click);
            // 
            // deleteMultipleFromModelMenuItem
            // 
            this.deleteMultipleFromModelMenuItem.Name = "deleteMultipleFromModelMenuItem";
            this.deleteMultipleFromModelMenuItem.Size = new System.Drawing.Size(194, 22);
            this.deleteMultipleFromModelMenuItem.Text = "Delete from Model";
            this.deleteMultipleFromModelMenuItem.Click += new System.EventHandler(this.deleteMultipleFromModelMenuItem_Click);
            // 
            // contextMenu_MultiChart
            // 
            this.contextMenu_MultiChart.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenu_MultiChart.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popOutMultiChartToolStripMenuItem,
            this.editMultiChartToolStripMenuItem,
            this.hideCaptionMultiChartMenuItem,
            this.deleteMultiChartlStripMenuItem});
            this.contextMenu_MultiChart.Name = "contextMenu_Plots";
            this.contextMenu_MultiChart.Size = new System.Drawing.Size(184, 92);
            // 
            // popOutMultiChartToolStripMenuItem
            // 
            this.popOutMultiChartToolStripMenuItem.Name = "popOutMultiChartToolStripMenuItem";
            this.popOutMultiChartToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.popOutMultiChartToolStripMenuItem.Text = "Pop Out Multi-Chart";
            this.popOutMultiChartToolStripMenuItem.Click += new System.EventHandler(this.popoutPlotMenuItem_Click);
            // 
            // editMultiChartToolStripMenuItem
            // 
            this.editMultiChartToolStripMenuItem.Name = "editMultiChartToolStripMenuItem";
            this.editMultiChartToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.editMultiChartToolStripMenuItem.Text = "Edit Multi-Chart";
            this.editMultiChartToolStripMenuItem.Click += new System.EventHandler(this.EditMultiChart_click);
            // 
            // deleteMultiChartlStripMenuItem
            // 
            this.deleteMultiChartlStripMenuItem.Name = "deleteMultiChartlStripMenuItem";
            this.deleteMultiChartlStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.deleteMultiChartlStripMenuItem.Text = "Delete from Model";
            this.deleteMultiChartlStripMenuItem.Click += new System.EventHandler(this.deleteMultiChartStripMenuItem_Click);
            // 
            // contextMenu_NoteOrLabel
            // 
            this.contextMenu_NoteOrLabel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editNoteOrLabelMenuItem,
            this.toolStripSeparator20,
            this.cutNodeOrLabelMenuItem,
            this.copyNoteOrLabelMenuItem,
            this.toolStripSeparator21,
            this.removeNoteOrLabelFromDiagramMenuItem});
            this.contextMenu_NoteOrLabel.Name = "contextMenu_NoteOrLabel";
            this.contextMenu_NoteOrLabel.Size = new System.Drawing.Size(195, 104);
            // 
            // editNoteOrLabelMenuItem
            // 
            this.editNoteOrLabelMenuItem.Name = "editNoteOrLabelMenuItem";
            this.editNoteOrLabelMenuItem.Size = new System.Drawing.Size(194, 22);
            this.editNoteOrLabelMenuItem.Text = "Edit";
            this.editNoteOrLabelMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
            // 
            // toolStripSeparator20
            // 
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            this.toolStripSeparator20.Size = new System.Drawing.Size(191, 6);
            // 
            // cutNodeOrLabelMenuItem
            // 
            this.cutNodeOrLabelMenuItem.Name = "cutNodeOrLabelMenuItem";
            this.cutNodeOrLabelMenuItem.Size = new System.Drawing.Size(194, 22);
            this.cutNodeOrLabelMenuItem.Text = "Cut";
            this.cutNodeOrLabelMenuItem.Click += new System.EventHandler(this.CutMenuItem_Click);
            // 
            // copyNoteOrLabelMenuItem
            // 
            this.copyNoteOrLabelMenuItem.Name = "copyNoteOrLabelMenuItem";
            this.copyNoteOrLabelMenuItem.Size = new System.Drawing.Size(194, 22);
            this.copyNoteOrLabelMenuItem.Text = "Copy";
            this.copyNoteOrLabelMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // toolStripSeparator21
            // 
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            this.toolStripSeparator21.Size = new System.Drawing.Size(191, 6);
            // 
            // removeNoteOrLabelFromDiagramMenuItem
            // 
            this.removeNoteOrLabelFromDiagramMenuItem.Name = "removeNoteOrLabelFromDiagramMenuItem";
            this.removeNoteOrLabelFromDiagramMenuItem.Size = new System.Drawing.Size(194, 22);
            this.removeNoteOrLabelFromDiagramMenuItem.Text = "Remove from Diagram";
            this.removeNoteOrLabelFromDiagramMenuItem.Click += new System.EventHandler(this.removeFromDiagramMenuItem_Click);
            // 
            // DiagramForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1076, 742);
            this.Controls.Add(this.splitContainer1_Header);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "DiagramForm";
            this.ShowIcon = false;
            this.Text = "DiagramForm";
            this.Activated += new System.EventHandler(this.DiagramForm_Activated);
            this.splitContainer1_Header.Panel1.ResumeLayout(false);
            this.splitContainer1_Header.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1_Header)).EndInit();
            this.splitContainer1_Header.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Attributes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.attributesDataTableBindingSource)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dg_References)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.referencesDataTableBindingSource1)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupContainerControl1)).EndInit();
            this.popupContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.attributesDataTableBindingSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.referencesDataTableBindingSource)).EndInit();
            this.contextMenu_DiagramViewBackground.ResumeLayout(false);
            this.contextMenu_VariableNode.ResumeLayout(false);
            this.contextMenu_Charts.ResumeLayout(false);
            this.contextMenu_CloudNode.ResumeLayout(false);
            this.contextMenu_AttributeNode.ResumeLayout(false);
            this.contextMenu_Groups.ResumeLayout(false);
            this.contextMenu_FlowNode.ResumeLayout(false);
            this.contextMenu_Plots.ResumeLayout(false);
            this.contextMenu_TriggerNode.ResumeLayout(false);
            this.contextMenu_Button.ResumeLayout(false);
            this.contextMenu_Image.ResumeLayout(false);
            this.contextMenu_Slider.ResumeLayout(false);
            this.contextMenu_MultiSlider.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.contextMenu_Text.ResumeLayout(false);
            this.contextMenu_MultipleObjs.ResumeLayout(false);
            this.contextMenu_MultiChart.ResumeLayout(false);
            this.contextMenu_NoteOrLabel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
