namespace GalraTia.StyleSheet
{
	partial class MultiNodeStyleEditPane
	{
		private System.ComponentModel.IContainer components;

		private NodeStyleEditPane primaryNodeStyleEditPane;

		private NodeStyleEditPane ghostNodeStyleEditPane;

		private DevExpress.XtraTab.XtraTabControl nodesEditTabControl;

		private DevExpress.XtraTab.XtraTabPage primaryXTabPage;

		private DevExpress.XtraTab.XtraTabPage ghostXTabPage;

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
			primaryNodeStyleEditPane = new GalraTia.StyleSheet.NodeStyleEditPane();
			ghostNodeStyleEditPane = new GalraTia.StyleSheet.NodeStyleEditPane();
			nodesEditTabControl = new DevExpress.XtraTab.XtraTabControl();
			primaryXTabPage = new DevExpress.XtraTab.XtraTabPage();
			ghostXTabPage = new DevExpress.XtraTab.XtraTabPage();
			((System.ComponentModel.ISupportInitialize)nodesEditTabControl).BeginInit();
			nodesEditTabControl.SuspendLayout();
			primaryXTabPage.SuspendLayout();
			ghostXTabPage.SuspendLayout();
			base.SuspendLayout();
			primaryNodeStyleEditPane.BackColor = System.Drawing.SystemColors.Control;
			primaryNodeStyleEditPane.Dock = System.Windows.Forms.DockStyle.Fill;
			primaryNodeStyleEditPane.Location = new System.Drawing.Point(0, 0);
			primaryNodeStyleEditPane.Name = "primaryNodeStyleEditPane";
			primaryNodeStyleEditPane.Size = new System.Drawing.Size(279, 325);
			primaryNodeStyleEditPane.TabIndex = 0;
			ghostNodeStyleEditPane.BackColor = System.Drawing.SystemColors.Control;
			ghostNodeStyleEditPane.Dock = System.Windows.Forms.DockStyle.Fill;
			ghostNodeStyleEditPane.Location = new System.Drawing.Point(0, 0);
			ghostNodeStyleEditPane.Name = "ghostNodeStyleEditPane";
			ghostNodeStyleEditPane.Size = new System.Drawing.Size(279, 325);
			ghostNodeStyleEditPane.TabIndex = 0;
			nodesEditTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			nodesEditTabControl.Location = new System.Drawing.Point(3, 3);
			nodesEditTabControl.Name = "nodesEditTabControl";
			nodesEditTabControl.SelectedTabPage = primaryXTabPage;
			nodesEditTabControl.Size = new System.Drawing.Size(285, 353);
			nodesEditTabControl.TabIndex = 1;
			nodesEditTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[2] { primaryXTabPage, ghostXTabPage });
			primaryXTabPage.Controls.Add(primaryNodeStyleEditPane);
			primaryXTabPage.Name = "primaryXTabPage";
			primaryXTabPage.Size = new System.Drawing.Size(279, 325);
			primaryXTabPage.Text = "Primary";
			ghostXTabPage.Controls.Add(ghostNodeStyleEditPane);
			ghostXTabPage.Name = "ghostXTabPage";
			ghostXTabPage.Size = new System.Drawing.Size(279, 325);
			ghostXTabPage.Text = "Ghost";
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(nodesEditTabControl);
			base.Name = "MultiNodeStyleEditPane";
			base.Padding = new System.Windows.Forms.Padding(3);
			base.Size = new System.Drawing.Size(291, 359);
			((System.ComponentModel.ISupportInitialize)nodesEditTabControl).EndInit();
			nodesEditTabControl.ResumeLayout(false);
			primaryXTabPage.ResumeLayout(false);
			ghostXTabPage.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
