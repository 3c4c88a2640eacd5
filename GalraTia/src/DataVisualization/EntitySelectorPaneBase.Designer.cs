using System.ComponentModel;

namespace GalraTia.DataVisualization
{
  partial class EntitySelectorPaneBase
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntitySelectorPaneBase));
      this.mTreeList = new LockableListTree();
      this.lockTreeImageList = new System.Windows.Forms.ImageList(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.mTreeList)).BeginInit();
      this.SuspendLayout();
      // 
      // mTreeList
      // 
      this.mTreeList.Cursor = System.Windows.Forms.Cursors.Default;
      this.mTreeList.Dock = System.Windows.Forms.DockStyle.Fill;
      this.mTreeList.Location = new System.Drawing.Point(0, 0);
      this.mTreeList.Name = "mTreeList";
      this.mTreeList.OptionsBehavior.Editable = false;
      this.mTreeList.OptionsCustomization.AllowColumnMoving = false;
      this.mTreeList.OptionsFilter.FilterMode = DevExpress.XtraTreeList.FilterMode.Smart;
      this.mTreeList.OptionsSelection.InvertSelection = true;
      this.mTreeList.OptionsView.CheckBoxStyle = DevExpress.XtraTreeList.DefaultNodeCheckBoxStyle.Check;
      this.mTreeList.OptionsView.ShowHorzLines = false;
      this.mTreeList.OptionsView.ShowIndicator = false;
      this.mTreeList.OptionsView.ShowVertLines = false;
      this.mTreeList.Size = new System.Drawing.Size(300, 600);
      this.mTreeList.StateImageList = this.lockTreeImageList;
      this.mTreeList.TabIndex = 2;
      this.mTreeList.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(this.mTreeList_CompareNodeValues);
      this.mTreeList.FilterNode += new DevExpress.XtraTreeList.FilterNodeEventHandler(this.mTreeList_FilterNode);
      this.mTreeList.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.mTreeList_NodeCellStyle);
      this.mTreeList.NodeChanged += new DevExpress.XtraTreeList.NodeChangedEventHandler(this.mTreeList_NodeChanged);
      this.mTreeList.PopupMenuShowing += new DevExpress.XtraTreeList.PopupMenuShowingEventHandler(this.mTreeList_PopupMenuShowing);
      // 
      // lockTreeImageList
      // 
      this.lockTreeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("lockTreeImageList.ImageStream")));
      this.lockTreeImageList.TransparentColor = System.Drawing.Color.Transparent;
      this.lockTreeImageList.Images.SetKeyName(0, "Unlocked");
      this.lockTreeImageList.Images.SetKeyName(1, "Locked");
      // 
      // EntitySelectorPaneBase
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.mTreeList);
      this.Name = "EntitySelectorPaneBase";
      this.Size = new System.Drawing.Size(300, 600);
      ((System.ComponentModel.ISupportInitialize)(this.mTreeList)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    protected LockableListTree mTreeList;
    private System.Windows.Forms.ImageList lockTreeImageList;
  }
}
