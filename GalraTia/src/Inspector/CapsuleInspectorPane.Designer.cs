using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalraTia.Inspector
{
	partial class CapsuleInspectorPane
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CapsuleInspectorPane));
			this.nameLabel = new System.Windows.Forms.Label();
			this.itemTabImages = new System.Windows.Forms.ImageList(this.components);
			this.itemsTabControl = new System.Windows.Forms.TabControl();
			this.variablesTabPage = new System.Windows.Forms.TabPage();
			this.attributesTabPage = new System.Windows.Forms.TabPage();
			this.referencesTabPage = new System.Windows.Forms.TabPage();
			this.actionsTabPage = new System.Windows.Forms.TabPage();
			this.collectionsTabPage = new System.Windows.Forms.TabPage();
			this.diagramsTabPage = new System.Windows.Forms.TabPage();
			this.componentsTabPage = new System.Windows.Forms.TabPage();
			this.propertiesTabPage = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.subscriptLabel = new System.Windows.Forms.Label();
			this.headerIconLabel = new System.Windows.Forms.Label();
			this.headerIconImages = new System.Windows.Forms.ImageList(this.components);
			this.buttonIcons = new System.Windows.Forms.ImageList(this.components);
			this.variableListPane = new VariableListPane();
			this.attributeListPane = new AttributeListPane();
			this.referenceListPane = new ReferenceTreeListPane();
			this.actionListPane = new ActionListPane();
			this.collectionListPane = new CollectionListPane();
			this.diagramListPane = new DiagramListPane();
			this.componentInclusionListPane = new ComponentInclusionListPane();
			this.itemsTabControl.SuspendLayout();
			this.variablesTabPage.SuspendLayout();
			this.attributesTabPage.SuspendLayout();
			this.referencesTabPage.SuspendLayout();
			this.actionsTabPage.SuspendLayout();
			this.collectionsTabPage.SuspendLayout();
			this.diagramsTabPage.SuspendLayout();
			this.componentsTabPage.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// nameLabel
			// 
			this.nameLabel.AutoEllipsis = true;
			this.nameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.nameLabel.Location = new System.Drawing.Point(41, 3);
			this.nameLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(184, 20);
			this.nameLabel.TabIndex = 1;
			this.nameLabel.Text = "Name";
			this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// itemTabImages
			// 
			this.itemTabImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("itemTabImages.ImageStream")));
			this.itemTabImages.TransparentColor = System.Drawing.Color.Transparent;
			this.itemTabImages.Images.SetKeyName(0, "attributes");
			this.itemTabImages.Images.SetKeyName(1, "variables");
			this.itemTabImages.Images.SetKeyName(2, "diagrams");
			this.itemTabImages.Images.SetKeyName(3, "collections");
			this.itemTabImages.Images.SetKeyName(4, "references");
			this.itemTabImages.Images.SetKeyName(5, "actions");
			this.itemTabImages.Images.SetKeyName(6, "properties");
			this.itemTabImages.Images.SetKeyName(7, "components");
			// 
			// itemsTabControl
			// 
			this.itemsTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel1.SetColumnSpan(this.itemsTabControl, 2);
			this.itemsTabControl.Controls.Add(this.variablesTabPage);
			this.itemsTabControl.Controls.Add(this.attributesTabPage);
			this.itemsTabControl.Controls.Add(this.referencesTabPage);
			this.itemsTabControl.Controls.Add(this.actionsTabPage);
			this.itemsTabControl.Controls.Add(this.collectionsTabPage);
			this.itemsTabControl.Controls.Add(this.diagramsTabPage);
			this.itemsTabControl.Controls.Add(this.componentsTabPage);
			this.itemsTabControl.Controls.Add(this.propertiesTabPage);
			this.itemsTabControl.ImageList = this.itemTabImages;
			this.itemsTabControl.ItemSize = new System.Drawing.Size(24, 22);
			this.itemsTabControl.Location = new System.Drawing.Point(3, 44);
			this.itemsTabControl.Name = "itemsTabControl";
			this.itemsTabControl.Padding = new System.Drawing.Point(0, 3);
			this.itemsTabControl.SelectedIndex = 0;
			this.itemsTabControl.ShowToolTips = true;
			this.itemsTabControl.Size = new System.Drawing.Size(222, 553);
			this.itemsTabControl.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
			this.itemsTabControl.TabIndex = 3;
			// 
			// variablesTabPage
			// 
			this.variablesTabPage.Controls.Add(this.variableListPane);
			this.variablesTabPage.ImageKey = "variables";
			this.variablesTabPage.Location = new System.Drawing.Point(4, 26);
			this.variablesTabPage.Name = "variablesTabPage";
			this.variablesTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.variablesTabPage.Size = new System.Drawing.Size(214, 523);
			this.variablesTabPage.TabIndex = 1;
			this.variablesTabPage.ToolTipText = "Variables";
			this.variablesTabPage.UseVisualStyleBackColor = true;
			// 
			// attributesTabPage
			// 
			this.attributesTabPage.Controls.Add(this.attributeListPane);
			this.attributesTabPage.ImageKey = "attributes";
			this.attributesTabPage.Location = new System.Drawing.Point(4, 26);
			this.attributesTabPage.Name = "attributesTabPage";
			this.attributesTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.attributesTabPage.Size = new System.Drawing.Size(214, 523);
			this.attributesTabPage.TabIndex = 0;
			this.attributesTabPage.ToolTipText = "Attributes";
			this.attributesTabPage.UseVisualStyleBackColor = true;
			// 
			// referencesTabPage
			// 
			this.referencesTabPage.Controls.Add(this.referenceListPane);
			this.referencesTabPage.ImageKey = "references";
			this.referencesTabPage.Location = new System.Drawing.Point(4, 26);
			this.referencesTabPage.Name = "referencesTabPage";
			this.referencesTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.referencesTabPage.Size = new System.Drawing.Size(214, 523);
			this.referencesTabPage.TabIndex = 4;
			this.referencesTabPage.ToolTipText = "References";
			this.referencesTabPage.UseVisualStyleBackColor = true;
			// 
			// actionsTabPage
			// 
			this.actionsTabPage.Controls.Add(this.actionListPane);
			this.actionsTabPage.ImageKey = "actions";
			this.actionsTabPage.Location = new System.Drawing.Point(4, 26);
			this.actionsTabPage.Name = "actionsTabPage";
			this.actionsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.actionsTabPage.Size = new System.Drawing.Size(214, 523);
			this.actionsTabPage.TabIndex = 5;
			this.actionsTabPage.ToolTipText = "Actions";
			this.actionsTabPage.UseVisualStyleBackColor = true;
			// 
			// collectionsTabPage
			// 
			this.collectionsTabPage.Controls.Add(this.collectionListPane);
			this.collectionsTabPage.ImageKey = "collections";
			this.collectionsTabPage.Location = new System.Drawing.Point(4, 26);
			this.collectionsTabPage.Name = "collectionsTabPage";
			this.collectionsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.collectionsTabPage.Size = new System.Drawing.Size(214, 523);
			this.collectionsTabPage.TabIndex = 3;
			this.collectionsTabPage.ToolTipText = "Collections";
			this.collectionsTabPage.UseVisualStyleBackColor = true;
			// 
			// diagramsTabPage
			// 
			this.diagramsTabPage.Controls.Add(this.diagramListPane);
			this.diagramsTabPage.ImageKey = "diagrams";
			this.diagramsTabPage.Location = new System.Drawing.Point(4, 26);
			this.diagramsTabPage.Name = "diagramsTabPage";
			this.diagramsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.diagramsTabPage.Size = new System.Drawing.Size(214, 523);
			this.diagramsTabPage.TabIndex = 2;
			this.diagramsTabPage.ToolTipText = "Diagrams";
			this.diagramsTabPage.UseVisualStyleBackColor = true;
			// 
			// componentsTabPage
			// 
			this.componentsTabPage.Controls.Add(this.componentInclusionListPane);
			this.componentsTabPage.ImageKey = "components";
			this.componentsTabPage.Location = new System.Drawing.Point(4, 26);
			this.componentsTabPage.Name = "componentsTabPage";
			this.componentsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.componentsTabPage.Size = new System.Drawing.Size(214, 523);
			this.componentsTabPage.TabIndex = 7;
			this.componentsTabPage.ToolTipText = "Components";
			this.componentsTabPage.UseVisualStyleBackColor = true;
			// 
			// propertiesTabPage
			// 
			this.propertiesTabPage.ImageKey = "properties";
			this.propertiesTabPage.Location = new System.Drawing.Point(4, 26);
			this.propertiesTabPage.Name = "propertiesTabPage";
			this.propertiesTabPage.Size = new System.Drawing.Size(214, 523);
			this.propertiesTabPage.TabIndex = 6;
			this.propertiesTabPage.ToolTipText = "Properties";
			this.propertiesTabPage.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.nameLabel, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.subscriptLabel, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.headerIconLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.itemsTabControl, 0, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(228, 600);
			this.tableLayoutPanel1.TabIndex = 4;
			// 
			// subscriptLabel
			// 
			this.subscriptLabel.AutoEllipsis = true;
			this.subscriptLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.subscriptLabel.Location = new System.Drawing.Point(43, 23);
			this.subscriptLabel.Margin = new System.Windows.Forms.Padding(5, 0, 3, 5);
			this.subscriptLabel.Name = "subscriptLabel";
			this.subscriptLabel.Size = new System.Drawing.Size(182, 13);
			this.subscriptLabel.TabIndex = 3;
			this.subscriptLabel.Text = "subscript";
			this.subscriptLabel.Visible = false;
			// 
			// headerIconLabel
			// 
			this.headerIconLabel.AutoSize = true;
			this.headerIconLabel.ImageKey = "EntityType";
			this.headerIconLabel.ImageList = this.headerIconImages;
			this.headerIconLabel.Location = new System.Drawing.Point(3, 0);
			this.headerIconLabel.MinimumSize = new System.Drawing.Size(32, 32);
			this.headerIconLabel.Name = "headerIconLabel";
			this.tableLayoutPanel1.SetRowSpan(this.headerIconLabel, 2);
			this.headerIconLabel.Size = new System.Drawing.Size(32, 32);
			this.headerIconLabel.TabIndex = 4;
			// 
			// headerIconImages
			// 
			this.headerIconImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("headerIconImages.ImageStream")));
			this.headerIconImages.TransparentColor = System.Drawing.Color.Transparent;
			this.headerIconImages.Images.SetKeyName(0, "EntityType");
			this.headerIconImages.Images.SetKeyName(1, "Collection");
			this.headerIconImages.Images.SetKeyName(2, "Action");
			this.headerIconImages.Images.SetKeyName(3, "DataEntityType");
			this.headerIconImages.Images.SetKeyName(4, "Component");
			this.headerIconImages.Images.SetKeyName(5, "Macro");
			// 
			// buttonIcons
			// 
			this.buttonIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("buttonIcons.ImageStream")));
			this.buttonIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.buttonIcons.Images.SetKeyName(0, "CloseAll");
			// 
			// variableListPane
			// 
			this.variableListPane.Dock = System.Windows.Forms.DockStyle.Fill;
			this.variableListPane.Location = new System.Drawing.Point(3, 3);
			this.variableListPane.Name = "variableListPane";
			this.variableListPane.Size = new System.Drawing.Size(208, 517);
			this.variableListPane.TabIndex = 0;
			// 
			// attributeListPane
			// 
			this.attributeListPane.Dock = System.Windows.Forms.DockStyle.Fill;
			this.attributeListPane.Location = new System.Drawing.Point(3, 3);
			this.attributeListPane.Name = "attributeListPane";
			this.attributeListPane.Size = new System.Drawing.Size(208, 517);
			this.attributeListPane.TabIndex = 0;
			// 
			// referenceListPane
			// 
			this.referenceListPane.Dock = System.Windows.Forms.DockStyle.Fill;
			this.referenceListPane.Location = new System.Drawing.Point(3, 3);
			this.referenceListPane.Name = "referenceListPane";
			this.referenceListPane.Size = new System.Drawing.Size(208, 517);
			this.referenceListPane.TabIndex = 0;
			// 
			// actionListPane
			// 
			this.actionListPane.Dock = System.Windows.Forms.DockStyle.Fill;
			this.actionListPane.Location = new System.Drawing.Point(3, 3);
			this.actionListPane.Name = "actionListPane";
			this.actionListPane.Size = new System.Drawing.Size(208, 517);
			this.actionListPane.TabIndex = 0;
			// 
			// collectionListPane
			// 
			this.collectionListPane.Dock = System.Windows.Forms.DockStyle.Fill;
			this.collectionListPane.Location = new System.Drawing.Point(3, 3);
			this.collectionListPane.Name = "collectionListPane";
			this.collectionListPane.Size = new System.Drawing.Size(208, 517);
			this.collectionListPane.TabIndex = 0;
			// 
			// diagramListPane
			// 
			this.diagramListPane.Dock = System.Windows.Forms.DockStyle.Fill;
			this.diagramListPane.Location = new System.Drawing.Point(3, 3);
			this.diagramListPane.Name = "diagramListPane";
			this.diagramListPane.Size = new System.Drawing.Size(208, 517);
			this.diagramListPane.TabIndex = 0;
			// 
			// componentInclusionListPane
			// 
			this.componentInclusionListPane.Dock = System.Windows.Forms.DockStyle.Fill;
			this.componentInclusionListPane.Location = new System.Drawing.Point(3, 3);
			this.componentInclusionListPane.Name = "componentInclusionListPane";
			this.componentInclusionListPane.Size = new System.Drawing.Size(208, 517);
			this.componentInclusionListPane.TabIndex = 0;
			// 
			// CapsuleInspectorPane
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "CapsuleInspectorPane";
			this.Size = new System.Drawing.Size(228, 600);
			this.itemsTabControl.ResumeLayout(false);
			this.variablesTabPage.ResumeLayout(false);
			this.attributesTabPage.ResumeLayout(false);
			this.referencesTabPage.ResumeLayout(false);
			this.actionsTabPage.ResumeLayout(false);
			this.collectionsTabPage.ResumeLayout(false);
			this.diagramsTabPage.ResumeLayout(false);
			this.componentsTabPage.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private ImageList itemTabImages;
		private TabControl itemsTabControl;
		private TabPage attributesTabPage;
		private TabPage variablesTabPage;
		private TableLayoutPanel tableLayoutPanel1;
		private TabPage diagramsTabPage;
		private TabPage collectionsTabPage;
		private TabPage referencesTabPage;
		private TabPage actionsTabPage;
		private VariableListPane variableListPane;
		protected Label nameLabel;
		protected Label subscriptLabel;
		protected ImageList headerIconImages;
		protected Label headerIconLabel;
		private ImageList buttonIcons;
		private ReferenceTreeListPane referenceListPane;
		protected TabPage propertiesTabPage;
		private AttributeListPane attributeListPane;
		private ActionListPane actionListPane;
		private CollectionListPane collectionListPane;
		private DiagramListPane diagramListPane;
		private TabPage componentsTabPage;
		private ComponentInclusionListPane componentInclusionListPane;
	}
}
