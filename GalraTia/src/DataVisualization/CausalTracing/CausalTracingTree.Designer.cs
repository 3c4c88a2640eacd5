namespace GalraTia.DataVisualization.CausalTracing
{
   partial class CausalTracingTree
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

      #region Windows Form Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.causalTreeView = new DevExpress.XtraTreeList.TreeList();
         this.textColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
         ((System.ComponentModel.ISupportInitialize)(this.causalTreeView)).BeginInit();
         this.SuspendLayout();
         // 
         // causalTreeView
         // 
         this.causalTreeView.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.textColumn});
         this.causalTreeView.Cursor = System.Windows.Forms.Cursors.Default;
         this.causalTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
         this.causalTreeView.Location = new System.Drawing.Point(0, 0);
         this.causalTreeView.Name = "causalTreeView";
         this.causalTreeView.OptionsBehavior.AllowExpandOnDblClick = false;
         this.causalTreeView.OptionsBehavior.Editable = false;
         this.causalTreeView.OptionsSelection.InvertSelection = true;
         this.causalTreeView.OptionsView.ShowColumns = false;
         this.causalTreeView.OptionsView.ShowHorzLines = false;
         this.causalTreeView.OptionsView.ShowIndicator = false;
         this.causalTreeView.OptionsView.ShowVertLines = false;
         this.causalTreeView.Size = new System.Drawing.Size(348, 516);
         this.causalTreeView.TabIndex = 0;
         this.causalTreeView.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.causalTreeView_NodeCellStyle);
         this.causalTreeView.PopupMenuShowing += new DevExpress.XtraTreeList.PopupMenuShowingEventHandler(this.causalTreeView_PopupMenuShowing);
         // 
         // textColumn
         // 
         this.textColumn.Caption = "textColumn";
         this.textColumn.FieldName = "textColumn";
         this.textColumn.Name = "textColumn";
         this.textColumn.Visible = true;
         this.textColumn.VisibleIndex = 0;
         // 
         // CausalTracingTree
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.causalTreeView);
         this.Name = "CausalTracingTree";
         this.Size = new System.Drawing.Size(348, 516);
         ((System.ComponentModel.ISupportInitialize)(this.causalTreeView)).EndInit();
         this.ResumeLayout(false);

      }

       #endregion

       private DevExpress.XtraTreeList.TreeList causalTreeView;
   }
}
