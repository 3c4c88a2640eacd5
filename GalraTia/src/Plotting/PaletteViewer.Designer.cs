namespace GalraTia.Plotting
{
    partial class PaletteViewer
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf mit dem Code-Editor nicht geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraCharts.XYDiagram xyDiagram1 = new DevExpress.XtraCharts.XYDiagram();
            DevExpress.XtraCharts.Series series1 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.SideBySideBarSeriesView sideBySideBarSeriesView1 = new DevExpress.XtraCharts.SideBySideBarSeriesView();
            this.controlPanel = new DevExpress.XtraEditors.PanelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.maxColorsSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.paletteComboBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.lineWidthSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.chartControl1 = new DevExpress.XtraCharts.ChartControl();

            ((System.ComponentModel.ISupportInitialize)(this.controlPanel)).BeginInit();
            this.controlPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxColorsSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.paletteComboBoxEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lineWidthSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sideBySideBarSeriesView1)).BeginInit();
            this.SuspendLayout();
            // 
            // controlPanel
            // 
            this.controlPanel.Controls.Add(this.labelControl3);
            this.controlPanel.Controls.Add(this.maxColorsSpinEdit);
            this.controlPanel.Controls.Add(this.labelControl2);
            this.controlPanel.Controls.Add(this.paletteComboBoxEdit);
            this.controlPanel.Controls.Add(this.labelControl1);
            this.controlPanel.Controls.Add(this.lineWidthSpinEdit);
            this.controlPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.controlPanel.Location = new System.Drawing.Point(0, 0);
            this.controlPanel.Name = "controlPanel";
            this.controlPanel.Size = new System.Drawing.Size(262, 742);
            this.controlPanel.TabIndex = 0;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(79, 118);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(66, 16);
            this.labelControl3.TabIndex = 5;
            this.labelControl3.Text = "Max colors:";
            // 
            // maxColorsSpinEdit
            // 
            this.maxColorsSpinEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.maxColorsSpinEdit.Location = new System.Drawing.Point(148, 118);
            this.maxColorsSpinEdit.Name = "maxColorsSpinEdit";
            this.maxColorsSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.maxColorsSpinEdit.Size = new System.Drawing.Size(100, 22);
            this.maxColorsSpinEdit.TabIndex = 4;
            this.maxColorsSpinEdit.EditValueChanged += new System.EventHandler(this.maxColorsSpinEdit_EditValueChanged);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(79, 69);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(44, 16);
            this.labelControl2.TabIndex = 3;
            this.labelControl2.Text = "Palette:";
            // 
            // paletteComboBoxEdit
            // 
            this.paletteComboBoxEdit.Location = new System.Drawing.Point(148, 66);
            this.paletteComboBoxEdit.Name = "paletteComboBoxEdit";
            this.paletteComboBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.paletteComboBoxEdit.Size = new System.Drawing.Size(100, 22);
            this.paletteComboBoxEdit.TabIndex = 2;
            this.paletteComboBoxEdit.SelectedValueChanged += new System.EventHandler(this.paletteComboBoxEdit_SelectedValueChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(79, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(63, 16);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "Line width:";
            // 
            // lineWidthSpinEdit
            // 
            this.lineWidthSpinEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.lineWidthSpinEdit.Location = new System.Drawing.Point(148, 12);
            this.lineWidthSpinEdit.Name = "lineWidthSpinEdit";
            this.lineWidthSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lineWidthSpinEdit.Size = new System.Drawing.Size(100, 22);
            this.lineWidthSpinEdit.TabIndex = 0;
            this.lineWidthSpinEdit.ValueChanged += new System.EventHandler(this.lineWidthSpinEdit_ValueChanged);
            // 
            // chartControl1
            // 
            xyDiagram1.AxisX.VisibleInPanesSerializable = "-1";
            xyDiagram1.AxisY.VisibleInPanesSerializable = "-1";
            xyDiagram1.EnableAxisXScrolling = true;
            xyDiagram1.EnableAxisXZooming = true;
            xyDiagram1.EnableAxisYScrolling = true;
            xyDiagram1.EnableAxisYZooming = true;
            this.chartControl1.Diagram = xyDiagram1;
            this.chartControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartControl1.Legend.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartControl1.Location = new System.Drawing.Point(262, 0);
            this.chartControl1.Name = "chartControl1";
            series1.Name = "Series 1";
            sideBySideBarSeriesView1.BarWidth = 0.9;
            series1.View = sideBySideBarSeriesView1;
            this.chartControl1.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
        series1};
            this.chartControl1.SideBySideBarDistanceFixed = 0;
            this.chartControl1.Size = new System.Drawing.Size(1105, 742);
            this.chartControl1.TabIndex = 1;
            // 
            // PaletteViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1367, 742);
            this.Controls.Add(this.chartControl1);
            this.Controls.Add(this.controlPanel);
            this.Name = "PaletteViewer";
            this.Text = "PaletteViewer";

            ((System.ComponentModel.ISupportInitialize)(this.controlPanel)).EndInit();
            this.controlPanel.ResumeLayout(false);
            this.controlPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maxColorsSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.paletteComboBoxEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lineWidthSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sideBySideBarSeriesView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl controlPanel;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SpinEdit lineWidthSpinEdit;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ComboBoxEdit paletteComboBoxEdit;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SpinEdit maxColorsSpinEdit;
        private DevExpress.XtraCharts.ChartControl chartControl1;
    }
}
