namespace GalraTia.Diagrams.ModelMaps
{
    partial class ModelMapForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) ) {
                components.Dispose ( );
            }
            base.Dispose ( disposing );
        }
        
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ( )
        {
            this.components = new System.ComponentModel.Container();
            this.nodeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.viewDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inspectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteFromModelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addCollectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addActionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.causeUseSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.causesTreeDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usesTreeDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.causesUsesTreeDiagramMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backgroundContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.filterNodesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.newEntityTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newDataEntityTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainGoView = new GalraTia.Diagrams.ModelMaps.ModelMapGoView();
            this.nodeContextMenu.SuspendLayout();
            this.backgroundContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // nodeContextMenu
            // 
            this.nodeContextMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.nodeContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewDiagramMenuItem,
            this.inspectMenuItem,
            this.renameMenuItem,
            this.deleteFromModelMenuItem,
            this.addCollectionMenuItem,
            this.addActionMenuItem,
            this.causeUseSeparator,
            this.causesTreeDiagramMenuItem,
            this.usesTreeDiagramMenuItem,
            this.causesUsesTreeDiagramMenuItem});
            this.nodeContextMenu.Name = "contextMenuStrip1";
            this.nodeContextMenu.Size = new System.Drawing.Size(332, 334);
            // 
            // viewDiagramMenuItem
            // 
            this.viewDiagramMenuItem.Name = "viewDiagramMenuItem";
            this.viewDiagramMenuItem.Size = new System.Drawing.Size(331, 36);
            this.viewDiagramMenuItem.Text = "View Main Diagram";
            this.viewDiagramMenuItem.Click += new System.EventHandler(this.ViewMainDiagramMenuItem_Click);
            // 
            // inspectMenuItem
            // 
            this.inspectMenuItem.Name = "inspectMenuItem";
            this.inspectMenuItem.Size = new System.Drawing.Size(331, 36);
            this.inspectMenuItem.Text = "Inspect";
            this.inspectMenuItem.Click += new System.EventHandler(this.InspectMenuItem_Click);
            // 
            // renameMenuItem
            // 
            this.renameMenuItem.Name = "renameMenuItem";
            this.renameMenuItem.Size = new System.Drawing.Size(331, 36);
            this.renameMenuItem.Text = "Rename...";
            this.renameMenuItem.Click += new System.EventHandler(this.RenameMenuItem_Click);
            // 
            // deleteFromModelMenuItem
            // 
            this.deleteFromModelMenuItem.Name = "deleteFromModelMenuItem";
            this.deleteFromModelMenuItem.Size = new System.Drawing.Size(331, 36);
            this.deleteFromModelMenuItem.Text = "Delete from Model";
            this.deleteFromModelMenuItem.Click += new System.EventHandler(this.DeleteFromModelMenuItem_Click);
            // 
            // addCollectionMenuItem
            // 
            this.addCollectionMenuItem.Name = "addCollectionMenuItem";
            this.addCollectionMenuItem.Size = new System.Drawing.Size(331, 36);
            this.addCollectionMenuItem.Text = "Add Collection";
            this.addCollectionMenuItem.Click += new System.EventHandler(this.AddCollectionMenuItem_Click);
            // 
            // addActionMenuItem
            // 
            this.addActionMenuItem.Name = "addActionMenuItem";
            this.addActionMenuItem.Size = new System.Drawing.Size(331, 36);
            this.addActionMenuItem.Text = "Add Action";
            this.addActionMenuItem.Click += new System.EventHandler(this.AddActionMenuItem_Click);
            // 
            // causeUseSeparator
            // 
            this.causeUseSeparator.Name = "causeUseSeparator";
            this.causeUseSeparator.Size = new System.Drawing.Size(328, 6);
            // 
            // causesTreeDiagramMenuItem
            // 
            this.causesTreeDiagramMenuItem.Name = "causesTreeDiagramMenuItem";
            this.causesTreeDiagramMenuItem.Size = new System.Drawing.Size(331, 36);
            this.causesTreeDiagramMenuItem.Text = "Causes Tree Diagram";
            this.causesTreeDiagramMenuItem.Click += new System.EventHandler(this.CausesTreeDiagramMenuItem_Click);
            // 
            // usesTreeDiagramMenuItem
            // 
            this.usesTreeDiagramMenuItem.Name = "usesTreeDiagramMenuItem";
            this.usesTreeDiagramMenuItem.Size = new System.Drawing.Size(331, 36);
            this.usesTreeDiagramMenuItem.Text = "Uses Tree Diagram";
            this.usesTreeDiagramMenuItem.Click += new System.EventHandler(this.UsesTreeDiagramMenuItem_Click);
            // 
            // causesUsesTreeDiagramMenuItem
            // 
            this.causesUsesTreeDiagramMenuItem.Name = "causesUsesTreeDiagramMenuItem";
            this.causesUsesTreeDiagramMenuItem.Size = new System.Drawing.Size(331, 36);
            this.causesUsesTreeDiagramMenuItem.Text = "Causes-Uses Tree Diagram";
            this.causesUsesTreeDiagramMenuItem.Click += new System.EventHandler(this.CausesUsesTreeDiagramMenuItem_Click);
            // 
            // backgroundContextMenu
            // 
            this.backgroundContextMenu.ImageScalingSize = new System.Drawing.Size(28, 28);
            this.backgroundContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filterNodesMenuItem,
            this.toolStripSeparator1,
            this.newEntityTypeMenuItem,
            this.newDataEntityTypeMenuItem});
            this.backgroundContextMenu.Name = "backgroundContextMenu";
            this.backgroundContextMenu.Size = new System.Drawing.Size(301, 156);
            // 
            // filterNodesMenuItem
            // 
            this.filterNodesMenuItem.Name = "filterNodesMenuItem";
            this.filterNodesMenuItem.Size = new System.Drawing.Size(300, 36);
            this.filterNodesMenuItem.Text = "Filter Nodes...";
            this.filterNodesMenuItem.Click += new System.EventHandler(this.FilterNodesMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(297, 6);
            // 
            // newEntityTypeMenuItem
            // 
            this.newEntityTypeMenuItem.Name = "newEntityTypeMenuItem";
            this.newEntityTypeMenuItem.Size = new System.Drawing.Size(300, 36);
            this.newEntityTypeMenuItem.Text = "New Entity Type...";
            this.newEntityTypeMenuItem.Click += new System.EventHandler(this.NewEntityTypeMenuItem_Click);
            // 
            // newDataEntityTypeMenuItem
            // 
            this.newDataEntityTypeMenuItem.Name = "newDataEntityTypeMenuItem";
            this.newDataEntityTypeMenuItem.Size = new System.Drawing.Size(300, 36);
            this.newDataEntityTypeMenuItem.Text = "New Data Entity Type...";
            this.newDataEntityTypeMenuItem.Click += new System.EventHandler(this.NewDataEntityTypeMenuItem_Click);
            // 
            // mainGoView
            // 
            this.mainGoView.App = null;
            this.mainGoView.ArrowMoveLarge = 10F;
            this.mainGoView.ArrowMoveSmall = 1F;
            this.mainGoView.BackColor = System.Drawing.Color.White;
            this.mainGoView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainGoView.Location = new System.Drawing.Point(0, 0);
            this.mainGoView.Margin = new System.Windows.Forms.Padding(4);
            this.mainGoView.Name = "mainGoView";
            this.mainGoView.Size = new System.Drawing.Size(2232, 1292);
            this.mainGoView.TabIndex = 0;
            this.mainGoView.Text = "modelMapGoView1";
            // 
            // ModelMapForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(2232, 1292);
            this.Controls.Add(this.mainGoView);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ModelMapForm";
            this.Text = "ModelMapForm";
            this.nodeContextMenu.ResumeLayout(false);
            this.backgroundContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer generated code

        private ModelMapGoView mainGoView;
        private System.Windows.Forms.ContextMenuStrip nodeContextMenu;
        private System.Windows.Forms.ToolStripMenuItem viewDiagramMenuItem;
        private System.Windows.Forms.ToolStripMenuItem inspectMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteFromModelMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addCollectionMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addActionMenuItem;
        private System.Windows.Forms.ToolStripMenuItem causesTreeDiagramMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usesTreeDiagramMenuItem;
        private System.Windows.Forms.ToolStripMenuItem causesUsesTreeDiagramMenuItem;
        private System.Windows.Forms.ToolStripSeparator causeUseSeparator;
        private System.Windows.Forms.ContextMenuStrip backgroundContextMenu;
        private System.Windows.Forms.ToolStripMenuItem newEntityTypeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newDataEntityTypeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem filterNodesMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    }
}
