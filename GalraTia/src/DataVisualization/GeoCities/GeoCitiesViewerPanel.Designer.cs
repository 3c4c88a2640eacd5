namespace GalraTia.DataVisualization.GeoCities
{
	partial class GeoCitiesViewerPanel
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._timer = new System.Windows.Forms.Timer(this.components);
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.resultsDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.addDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.addBubblesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addAreasMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addShapeLayerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeButton = new System.Windows.Forms.ToolStripButton();
			this.playButton = new System.Windows.Forms.ToolStripButton();
			this.stopButton = new System.Windows.Forms.ToolStripButton();
			this.loopButton = new System.Windows.Forms.ToolStripButton();
			this.speedComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.timeLabel = new System.Windows.Forms.ToolStripLabel();
			this.settingsButton = new System.Windows.Forms.ToolStripButton();
			this.runTrackBar = new System.Windows.Forms.TrackBar();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.mapControl = new DevExpress.XtraMap.MapControl();
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.layersListBox = new System.Windows.Forms.ListBox();
			((System.ComponentModel.ISupportInitialize)(this.runTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.resultsDropDownButton, this.addDropDownButton, this.removeButton, new System.Windows.Forms.ToolStripSeparator(),
			this.playButton, this.stopButton, this.loopButton, this.speedComboBox, this.timeLabel, this.settingsButton});
			this.toolStrip.Name = "toolStrip";
			// 
			// resultsDropDownButton
			// 
			this.resultsDropDownButton.Name = "resultsDropDownButton";
			this.resultsDropDownButton.Text = "Results";
			// 
			// addDropDownButton
			// 
			this.addDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.addBubblesMenuItem, this.addAreasMenuItem, this.addShapeLayerMenuItem});
			this.addDropDownButton.Name = "addDropDownButton";
			this.addDropDownButton.Text = "Add";
			this.addBubblesMenuItem.Name = "addBubblesMenuItem";
			this.addBubblesMenuItem.Text = "Entities as Bubbles";
			this.addAreasMenuItem.Name = "addAreasMenuItem";
			this.addAreasMenuItem.Text = "Entities as Areas";
			this.addShapeLayerMenuItem.Name = "addShapeLayerMenuItem";
			this.addShapeLayerMenuItem.Text = "Shape Layer...";
			this.addShapeLayerMenuItem.Click += new System.EventHandler(this.addShapeLayerMenuItem_Click);
			// 
			// removeButton
			// 
			this.removeButton.Name = "removeButton";
			this.removeButton.Text = "Remove";
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// playButton, stopButton, loopButton, speedComboBox
			// 
			this.playButton.Name = "playButton";
			this.playButton.Text = "Play";
			this.playButton.Click += new System.EventHandler(this.playButton_Click);
			this.stopButton.Name = "stopButton";
			this.stopButton.Text = "Stop";
			this.stopButton.Visible = false;
			this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
			this.loopButton.CheckOnClick = true;
			this.loopButton.Name = "loopButton";
			this.loopButton.Text = "Loop";
			this.speedComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.speedComboBox.Items.AddRange(new object[] { "1", "2", "4", "8", "16" });
			this.speedComboBox.Name = "speedComboBox";
			this.speedComboBox.Size = new System.Drawing.Size(50, 25);
			this.speedComboBox.ToolTipText = "Steps per second";
			this.speedComboBox.SelectedIndexChanged += new System.EventHandler(this.speedComboBox_SelectedIndexChanged);
			this.timeLabel.Name = "timeLabel";
			// 
			// settingsButton
			// 
			this.settingsButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.settingsButton.Name = "settingsButton";
			this.settingsButton.Text = "Settings";
			this.settingsButton.Click += new System.EventHandler(this.settingsButton_Click);
			// 
			// runTrackBar
			// 
			this.runTrackBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.runTrackBar.Name = "runTrackBar";
			this.runTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
			this.runTrackBar.ValueChanged += new System.EventHandler(this.RunTrackBarValueChanged);
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this.mapControl);
			this.splitContainer.Panel2.Controls.Add(this.propertyGrid);
			this.splitContainer.Panel2.Controls.Add(this.layersListBox);
			this.splitContainer.Size = new System.Drawing.Size(900, 560);
			this.splitContainer.SplitterDistance = 620;
			// 
			// mapControl
			// 
			this.mapControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mapControl.Name = "mapControl";
			// 
			// layersListBox
			// 
			this.layersListBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.layersListBox.Height = 110;
			this.layersListBox.Name = "layersListBox";
			this.layersListBox.SelectedIndexChanged += new System.EventHandler(this.layersListBox_SelectedIndexChanged);
			// 
			// propertyGrid
			// 
			this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.ToolbarVisible = false;
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			// 
			// GeoCitiesViewerPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.runTrackBar);
			this.Controls.Add(this.toolStrip);
			this.Name = "GeoCitiesViewerPanel";
			this.Size = new System.Drawing.Size(900, 640);
			((System.ComponentModel.ISupportInitialize)(this.runTrackBar)).EndInit();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Timer _timer;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripDropDownButton resultsDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton addDropDownButton;
		private System.Windows.Forms.ToolStripMenuItem addBubblesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addAreasMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addShapeLayerMenuItem;
		private System.Windows.Forms.ToolStripButton removeButton;
		private System.Windows.Forms.ToolStripButton playButton;
		private System.Windows.Forms.ToolStripButton stopButton;
		private System.Windows.Forms.ToolStripButton loopButton;
		private System.Windows.Forms.ToolStripComboBox speedComboBox;
		private System.Windows.Forms.ToolStripLabel timeLabel;
		private System.Windows.Forms.ToolStripButton settingsButton;
		private System.Windows.Forms.TrackBar runTrackBar;
		private System.Windows.Forms.SplitContainer splitContainer;
		private DevExpress.XtraMap.MapControl mapControl;
		private System.Windows.Forms.ListBox layersListBox;
		private System.Windows.Forms.PropertyGrid propertyGrid;
	}
}
