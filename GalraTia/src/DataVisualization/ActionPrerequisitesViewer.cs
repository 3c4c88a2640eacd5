/*
 * Shows the model's action prerequisites in a grid that fills the control and is bound once, at
 * construction, to the document's collection. Docking code sets WinProxy before
 * UpdateWindowDressing sets the caption, and Equals treats two viewers as the same panel when they
 * share one model document.
 */
using System;
using System.Collections.Generic;
using DevExpress.Spreadsheet;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;

namespace GalraTia.DataVisualization
{
    public class ActionPrerequisitesViewer : UserControl, IDockableControl
    {
        private ModelDocument _modelDoc;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraGrid.GridControl ActionPrerequisitesGrdiControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;

        public IWinStyleProxy WinProxy { get; set; }
        public IAppCommandTarget App { get; set; }

        public ActionPrerequisitesViewer(ModelDocument modelDoc)
        {
            InitializeComponent();
            _modelDoc = modelDoc;

            // This must follow InitializeComponent, because the grid control is created there.
            ActionPrerequisitesGrdiControl.DataSource = _modelDoc.ModelObj.ActionPrerequisites;
        }

        public void UpdateWindowDressing()
        {
            // With no proxy set, the call does nothing.
            if (WinProxy != null)
            {
                WinProxy.SetCaption("Action Prerequisites Viewer");
            }
        }
        public bool Equals(IDockableControl panel)
        {
            // Matches by model document reference, so two viewers on one document count as equal.
            if (panel is ActionPrerequisitesViewer == true && (_modelDoc == (panel as ActionPrerequisitesViewer)._modelDoc))
                return true;

            return false;
        }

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
            ActionPrerequisitesGrdiControl = new DevExpress.XtraGrid.GridControl();
            gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)ActionPrerequisitesGrdiControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).BeginInit();
            SuspendLayout();
            // 
            // ActionPrerequisitesGrdiControl
            // 
            ActionPrerequisitesGrdiControl.Dock = DockStyle.Fill;
            ActionPrerequisitesGrdiControl.Location = new System.Drawing.Point(0, 0);
            ActionPrerequisitesGrdiControl.MainView = gridView1;
            ActionPrerequisitesGrdiControl.Name = "ActionPrerequisitesGrdiControl";
            ActionPrerequisitesGrdiControl.Size = new System.Drawing.Size(1455, 666);
            ActionPrerequisitesGrdiControl.TabIndex = 0;
            ActionPrerequisitesGrdiControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView1 });
            // 
            // gridView1
            // 
            gridView1.GridControl = ActionPrerequisitesGrdiControl;
            gridView1.Name = "gridView1";
            // 
            // ActionPrerequisitesViewer
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9f, 20f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(ActionPrerequisitesGrdiControl);
            Name = "ActionPrerequisitesViewer";
            Size = new System.Drawing.Size(1455, 666);
            ((System.ComponentModel.ISupportInitialize)ActionPrerequisitesGrdiControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).EndInit();
            ResumeLayout(false);
        }
    }
}
