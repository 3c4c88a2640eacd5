namespace GalraTia.DataVisualization
{
    partial class PivotDataGrid_ScenarioViewControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mScenarioEntitiesPivotGridControl = new DevExpress.XtraPivotGrid.PivotGridControl();
            ((System.ComponentModel.ISupportInitialize)(this.mScenarioEntitiesPivotGridControl)).BeginInit();
            this.SuspendLayout();
            // 
            // mScenarioEntitiesPivotGridControl
            // 
            this.mScenarioEntitiesPivotGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mScenarioEntitiesPivotGridControl.Location = new System.Drawing.Point(0, 0);
            this.mScenarioEntitiesPivotGridControl.Name = "mScenarioEntitiesPivotGridControl";
            this.mScenarioEntitiesPivotGridControl.Size = new System.Drawing.Size(717, 540);
            this.mScenarioEntitiesPivotGridControl.TabIndex = 0;
            this.mScenarioEntitiesPivotGridControl.CustomCellDisplayText += new DevExpress.XtraPivotGrid.PivotCellDisplayTextEventHandler(this.mScenarioEntitiesPivotGridControl_CustomCellDisplayText);
            // 
            // PivotDataGrid_ScenarioViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mScenarioEntitiesPivotGridControl);
            this.Name = "PivotDataGrid_ScenarioViewControl";
            this.Size = new System.Drawing.Size(717, 540);
            ((System.ComponentModel.ISupportInitialize)(this.mScenarioEntitiesPivotGridControl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraPivotGrid.PivotGridControl mScenarioEntitiesPivotGridControl;
    }
}
