namespace GalraTia.Diagrams.DiagramCustomControls
{
    partial class MultiSliderControl
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraGrid.GridControl gridControl;
        public DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraGrid.Columns.GridColumn entityCol;
        private DevExpress.XtraGrid.Columns.GridColumn inputCol;
        private DevExpress.XtraGrid.Columns.GridColumn minCol;
        private DevExpress.XtraGrid.Columns.GridColumn maxCol;
        private DevExpress.XtraGrid.Columns.GridColumn sliderCol;
        private DevExpress.XtraEditors.Repository.RepositoryItemTrackBar repositoryItemTrackBar1;
        private DevExpress.Utils.ToolTipController toolTipController1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridControl = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.entityCol = new DevExpress.XtraGrid.Columns.GridColumn();
            this.sliderCol = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemTrackBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemTrackBar();
            this.inputCol = new DevExpress.XtraGrid.Columns.GridColumn();
            this.minCol = new DevExpress.XtraGrid.Columns.GridColumn();
            this.maxCol = new DevExpress.XtraGrid.Columns.GridColumn();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTrackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2);
            this.gridControl.Location = new System.Drawing.Point(0, 0);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Margin = new System.Windows.Forms.Padding(2);
            this.gridControl.Name = "gridControl";
            this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTrackBar1});
            this.gridControl.Size = new System.Drawing.Size(458, 418);
            this.gridControl.TabIndex = 0;
            this.gridControl.ToolTipController = this.toolTipController1;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.entityCol,
            this.sliderCol,
            this.inputCol,
            this.minCol,
            this.maxCol});
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.GridView_RowStyle);
            this.gridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.GridView_CustomRowCellEdit);
            this.gridView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.GridView_CellValueChanged);
            this.gridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GridView_MouseDown);
            // 
            // entityCol
            // 
            this.entityCol.AppearanceHeader.Options.UseTextOptions = true;
            this.entityCol.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.entityCol.Caption = "Entity";
            this.entityCol.FieldName = "Entity";
            this.entityCol.Name = "entityCol";
            this.entityCol.OptionsColumn.AllowEdit = false;
            this.entityCol.OptionsColumn.AllowShowHide = false;
            this.entityCol.OptionsColumn.ReadOnly = true;
            this.entityCol.Tag = "";
            this.entityCol.Visible = true;
            this.entityCol.VisibleIndex = 0;
            this.entityCol.Width = 150;
            // 
            // sliderCol
            // 
            this.sliderCol.AppearanceHeader.Options.UseTextOptions = true;
            this.sliderCol.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.sliderCol.AppearanceHeader.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.sliderCol.Caption = "Slider";
            this.sliderCol.ColumnEdit = this.repositoryItemTrackBar1;
            this.sliderCol.FieldName = "Slider";
            this.sliderCol.MinWidth = 10;
            this.sliderCol.Name = "sliderCol";
            this.sliderCol.OptionsColumn.AllowShowHide = false;
            this.sliderCol.Visible = true;
            this.sliderCol.VisibleIndex = 2;
            this.sliderCol.Width = 275;
            // 
            // repositoryItemTrackBar1
            // 
            this.repositoryItemTrackBar1.LabelAppearance.Options.UseTextOptions = true;
            this.repositoryItemTrackBar1.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.repositoryItemTrackBar1.Name = "repositoryItemTrackBar1";
            this.repositoryItemTrackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.repositoryItemTrackBar1.BeforeShowValueToolTip += new DevExpress.XtraEditors.TrackBarValueToolTipEventHandler(this.TrackBar_BeforeShowValueToolTip);
            this.repositoryItemTrackBar1.EditValueChanged += new System.EventHandler(this.TrackBar_EditValueChanged);
            this.repositoryItemTrackBar1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TrackBar_MouseDown);
            this.repositoryItemTrackBar1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TrackBar_MouseUp);
            // 
            // inputCol
            // 
            this.inputCol.Caption = "Input";
            this.inputCol.FieldName = "Value";
            this.inputCol.MinWidth = 10;
            this.inputCol.Name = "inputCol";
            this.inputCol.OptionsColumn.AllowShowHide = false;
            this.inputCol.Tag = "";
            this.inputCol.Visible = true;
            this.inputCol.VisibleIndex = 4;
            this.inputCol.Width = 65;
            // 
            // minCol
            // 
            this.minCol.Caption = "Min";
            this.minCol.FieldName = "Min";
            this.minCol.MinWidth = 10;
            this.minCol.Name = "minCol";
            this.minCol.OptionsColumn.AllowEdit = false;
            this.minCol.OptionsColumn.AllowShowHide = false;
            this.minCol.OptionsColumn.ReadOnly = true;
            this.minCol.Visible = true;
            this.minCol.VisibleIndex = 1;
            this.minCol.Width = 60;
            // 
            // maxCol
            // 
            this.maxCol.Caption = "Max";
            this.maxCol.FieldName = "Max";
            this.maxCol.MinWidth = 10;
            this.maxCol.Name = "maxCol";
            this.maxCol.OptionsColumn.AllowEdit = false;
            this.maxCol.OptionsColumn.AllowShowHide = false;
            this.maxCol.OptionsColumn.ReadOnly = true;
            this.maxCol.Visible = true;
            this.maxCol.VisibleIndex = 3;
            this.maxCol.Width = 59;
            // 
            // toolTipController1
            // 
            this.toolTipController1.AutoPopDelay = 10000;
            this.toolTipController1.InitialDelay = 250;
            this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.ToolTipController1_GetActiveObjectInfo);
            // 
            // MultiSliderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(20, 30);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.gridControl);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "MultiSliderControl";
            this.Size = new System.Drawing.Size(458, 418);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTrackBar1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
