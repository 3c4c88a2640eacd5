using System.Collections.Generic;
using System.Windows.Forms;

namespace GalraTia.DataVisualization
{
    partial class ScenarioEntitySelectorDialog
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mAttrbiuteSelectionGridControl = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.mAttrbiuteSelectionGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // mAttrbiuteSelectionGridControl
            // 
            this.mAttrbiuteSelectionGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mAttrbiuteSelectionGridControl.Location = new System.Drawing.Point(0, 0);
            this.mAttrbiuteSelectionGridControl.MainView = this.gridView1;
            this.mAttrbiuteSelectionGridControl.Name = "mAttrbiuteSelectionGridControl";
            this.mAttrbiuteSelectionGridControl.Size = new System.Drawing.Size(816, 487);
            this.mAttrbiuteSelectionGridControl.TabIndex = 0;
            this.mAttrbiuteSelectionGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.mAttrbiuteSelectionGridControl;
            this.gridView1.Name = "gridView1";
            // 
            // ScenarioEntitySelectorDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(816, 487);
            this.Controls.Add(this.mAttrbiuteSelectionGridControl);
            this.Name = "ScenarioEntitySelectorDialog";
            this.Text = "ScenarioEntitySelectorDialog";
            ((System.ComponentModel.ISupportInitialize)(this.mAttrbiuteSelectionGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl mAttrbiuteSelectionGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
    }
}
