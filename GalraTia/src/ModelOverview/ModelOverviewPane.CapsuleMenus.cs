/*
 * Handles the mouse, focus and drag events of the model overview tree, and runs the commands
 * behind its context menus. A right-click stores the clicked node in _rightClickedNode, focuses
 * it, and then picks a menu by where the node sits relative to the built-in folder nodes returned
 * by GetBuiltinNode. For capsule nodes it also enables or hides menu items according to the
 * capsule's kind and whether the model is encrypted. The click handlers later read that node's Tag
 * or label and pass the work to _app, either as a Do... command or as an undoable operation. A
 * double-click opens the focused node's item directly, and drag and drop reorders files within a
 * single data set node.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VentityGlobals;
using GalraTia.DataVisualization;
using GalraTia.MenuBuilding;
using GalraTia.Undoable;
using GalraTia.Undoable.InputData;
using GarveRo;
using GarveRo.DataEntityTypes;
using SynoLio;
namespace GalraTia.ModelOverview
{
  public partial class ModelOverviewPane : UserControl
  {
    /// <summary>
    /// Picks a context menu by walking an ordered chain of tests, and the first match wins. Exact
    /// folder matches come before the tests on descendants. A node that has its own entry in
    /// _nodeMenus skips every folder rule.
    /// </summary>
    private void ModelTreeView_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        // The node is stored before the null check, so a right-click on empty space sets
        // _rightClickedNode to null.
        TreeListNode clickedNode = modelTreeView.CalcHitInfo(e.Location).Node;
        this._rightClickedNode = clickedNode;
        if (clickedNode == null)
          return;
        // Focusing the node first gives the user visible feedback on which node the menu commands
        // will act on.
        this.modelTreeView.FocusedNode = clickedNode;
        if (this._nodeMenus.ContainsKey(clickedNode))
          this._nodeMenus[clickedNode].Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Reports))
          this.reportsContextMenu.Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.ModelMaps))
          this.modelMapsFolderContextMenu.Show((Control) this.modelTreeView, e.Location);
        else if (this.GetTopParent(clickedNode) == this.GetBuiltinNode(ModelOverviewPane.NodeKey.ModelMaps))
          this.modelMapContextMenu.Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Entitytypes))
        {
          // In an encrypted model, no menu is shown for the entity types folder. The data entity
          // types, components and macros folders, and their children, follow the same rule below.
          if (this._modelDoc.IsEncryptedModel)
            return;
          this.enttypesFolderContextMenu.Show((Control) this.modelTreeView, e.Location);
        }
        else if (this.GetTopParent(clickedNode) == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Entitytypes))
        {
          // The cast requires every node under the entity types folder to carry a CapsuleTag in
          // its Tag.
          GarveRo.Capsule cap = this._modelDoc.ModelObj.CapsuleByTag((CapsuleTag) clickedNode.Tag);
          // The trailing ellipsis in the label is used only for entity types.
          this.deleteCapsuleContextItem.Text = cap is EntityType ? "Delete..." : "Delete";
          // Built-in capsules and any capsule whose name ends in "[]" cannot be deleted.
          // Collections can be deleted but cannot be renamed, as the next line shows.
          this.deleteCapsuleContextItem.Enabled = !cap.IsBuiltIn && !cap.Name.EndsWith("[]");
          this.renameCapsuleContextItem.Enabled = !cap.IsBuiltIn && !(cap is VCollection);
          // New collections are allowed only on a non-singular entity type that reports
          // CanHaveCollections.
          this.newCollectionContextItem.Enabled = cap.CanHaveCollections && cap is EntityType && !(cap as EntityType).IsSingular;
          this.newActionContextItem.Enabled = cap.CanHaveActions;
          this.makeSingularContextItem.Visible = cap is EntityType;
          // The pattern variable entityType narrows the capsule so that IsSingular can be read. An
          // entity type that is already singular, or any type in an encrypted model, leaves this
          // item disabled.
          this.makeSingularContextItem.Enabled = cap is EntityType entityType && !entityType.IsSingular && !this._modelDoc.IsEncryptedModel;
          this.includeComponentMenuItem.Visible = cap is EntityType;
          // Including a component needs at least one component in the model.
          this.includeComponentMenuItem.Enabled = cap is EntityType && this._modelDoc.ModelObj.Components.Any<VComponent>();
          this.preIncludeCompSeparator.Visible = cap is EntityType;
          this.editSubscriptsMenuItem.Visible = cap is VCollection;
          // Editing subscripts is offered only for a collection that has at least one index name.
          this.editSubscriptsMenuItem.Enabled = cap is VCollection && (cap as VCollection).IndexNames.Any<string>();
          // This runs after the rules for each kind, so in an encrypted model it overrides them.
          // The edit subscripts item is not affected here.
          if (this._modelDoc.IsEncryptedModel)
          {
            this.deleteCapsuleContextItem.Enabled = false;
            this.renameCapsuleContextItem.Enabled = false;
            this.newCollectionContextItem.Enabled = false;
            this.newActionContextItem.Enabled = false;
            this.includeComponentMenuItem.Enabled = false;
          }
          // Adds the causal tree entries for this capsule to the shared capsuleContextMenu just
          // before it is shown.
          MenuBuilder.AddCausalTreeMenuItems(this._app, cap, this.capsuleContextMenu);
          this.capsuleContextMenu.Show((Control) this.modelTreeView, e.Location);
        }
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.DataEntitytypes))
        {
          if (this._modelDoc.IsEncryptedModel)
            return;
          this.dataEntityTypesFolderContextMenu.Show((Control) this.modelTreeView, e.Location);
        }
        else if (this.GetTopParent(clickedNode) == this.GetBuiltinNode(ModelOverviewPane.NodeKey.DataEntitytypes))
        {
          // Data entity types share capsuleContextMenu with entity types, but they always hide or
          // disable the action, make singular and include component items.
          GarveRo.Capsule cap = this._modelDoc.ModelObj.CapsuleByTag((CapsuleTag) clickedNode.Tag);
          this.deleteCapsuleContextItem.Text = cap is EntityType ? "Delete..." : "Delete";
          this.deleteCapsuleContextItem.Enabled = !cap.IsBuiltIn && !cap.Name.EndsWith("[]");
          this.renameCapsuleContextItem.Enabled = !cap.IsBuiltIn && !(cap is VCollection);
          this.newCollectionContextItem.Enabled = cap.CanHaveCollections && cap is EntityType && !(cap as EntityType).IsSingular;
          this.newActionContextItem.Enabled = false;
          this.makeSingularContextItem.Visible = false;
          this.includeComponentMenuItem.Enabled = false;
          this.includeComponentMenuItem.Visible = false;
          this.preIncludeCompSeparator.Visible = false;
          if (this._modelDoc.IsEncryptedModel)
          {
            this.deleteCapsuleContextItem.Enabled = false;
            this.renameCapsuleContextItem.Enabled = false;
            this.newCollectionContextItem.Enabled = false;
            this.newActionContextItem.Enabled = false;
            this.includeComponentMenuItem.Enabled = false;
          }
          this.capsuleContextMenu.Show((Control) this.modelTreeView, e.Location);
        }
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Components))
        {
          if (this._modelDoc.IsEncryptedModel)
            return;
          this.componentsFolderContextMenu.Show((Control) this.modelTreeView, e.Location);
        }
        else if (clickedNode.ParentNode != null && clickedNode.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Components))
        {
          if (this._modelDoc.IsEncryptedModel)
            return;
          GarveRo.VComponent component = this._modelDoc.ModelObj.CapsuleByTag((CapsuleTag) clickedNode.Tag) as GarveRo.VComponent;
          // Enabled only when some entity type's AllComponentInclusions holds an inclusion whose
          // ComponentName equals this component's name. For example, if component "Pump" is
          // included by no entity type, the item stays disabled. It is also disabled when the tag
          // does not resolve to a VComponent.
          this.updateComponentUsesMenuItem.Enabled = component != null && this._modelDoc.ModelObj.EntityTypes.Any<EntityType>((Func<EntityType, bool>) (et => ((Capsule) et).AllComponentInclusions.Any<ComponentInclusion>((Func<ComponentInclusion, bool>) (incl => incl.ComponentName == ((Capsule) component).Name))));
          this.componentContextMenu.Show((Control) this.modelTreeView, e.Location);
        }
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Macros))
        {
          if (this._modelDoc.IsEncryptedModel)
            return;
          this.macrosFolderContextMenu.Show((Control) this.modelTreeView, e.Location);
        }
        else if (clickedNode.ParentNode != null && clickedNode.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Macros))
        {
          if (this._modelDoc.IsEncryptedModel)
            return;
          this.macroContextMenu.Show((Control) this.modelTreeView, e.Location);
        }
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.RunControl))
          this.runControlContextMenu.Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.ScenarioRoster))
          this.runRosterContextMenu.Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.DataSets))
          this.dataContextMenu.Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.DataSources))
          this.dataSetContextMenu.Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.TimeSeriesDataSets))
          this.timeSeriesDataContextMenu.Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.TimeSeriesDataSources))
          this.timeSeriesDataSetContextMenu.Show((Control) this.modelTreeView, e.Location);
        else if (ModelOverviewPane.HasAncestorNode(clickedNode, this.GetBuiltinNode(ModelOverviewPane.NodeKey.TimeSeriesData), 3) && !TreeListUtils.IsLabeled(clickedNode, "No Data", StringComparison.InvariantCultureIgnoreCase))
        {
          // The depth below each folder selects the menu, and nodes labeled "No Data" are already
          // excluded. A direct child of TimeSeriesDataSets gets the data set menu, and a
          // grandchild gets the remove-file menu. A direct child of TimeSeriesDataSources gets the
          // file menu, and a grandchild gets the mapping menu.
          if (ModelOverviewPane.HasAncestorNode(clickedNode, this.GetBuiltinNode(ModelOverviewPane.NodeKey.TimeSeriesDataSets), 1))
            this.timeSeriesDataSetContextMenu.Show((Control) this.modelTreeView, e.Location);
          else if (ModelOverviewPane.HasAncestorNode(clickedNode, this.GetBuiltinNode(ModelOverviewPane.NodeKey.TimeSeriesDataSets), 2))
            this.timeSeriesDataFileContextMenuRemove.Show((Control) this.modelTreeView, e.Location);
          else if (ModelOverviewPane.HasAncestorNode(clickedNode, this.GetBuiltinNode(ModelOverviewPane.NodeKey.TimeSeriesDataSources), 1))
            this.timeSeriesDataFileContextMenu.Show((Control) this.modelTreeView, e.Location);
          else if (ModelOverviewPane.HasAncestorNode(clickedNode, this.GetBuiltinNode(ModelOverviewPane.NodeKey.TimeSeriesDataSources), 2))
            this.timeSeriesMappingContextMenu.Show((Control) this.modelTreeView, e.Location);
        }
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Results))
          this.scenarioResultContextMenu.Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Optimization))
          this.optimizationContextMenuStrip.Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Sensitivity))
          this.sensitivityContextMenuStrip.Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Savelists))
          this.saveListContextMenu.Show((Control) this.modelTreeView, e.Location);
        else if (clickedNode.ParentNode != null && clickedNode.ParentNode.ParentNode != null)
        {
          // Any node at depth two or more that reaches this point is handled here. The chart
          // manager branches below therefore only see nodes closer to the root. Inside, only nodes
          // within three levels of the Data folder get a menu.
          if (ModelOverviewPane.HasAncestorNode(clickedNode, this.GetBuiltinNode(ModelOverviewPane.NodeKey.Data), 3))
          {
            // A grandparent equal to Data means the node is a direct child of one of its folders:
            // a data set, or a data source file.
            if (clickedNode.ParentNode.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Data))
            {
              if (clickedNode.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.DataSets))
              {
                if (!(this._rightClickedNode.Tag is DefaultModelDataSet))
                  this.dataSetContextMenu.Show((Control) this.modelTreeView, e.Location);
              }
              else if (clickedNode.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.DataSources))
                this.dataFileContextMenu.Show((Control) this.modelTreeView, e.Location);
            }
            else if (clickedNode.ParentNode.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.DataSets) && !TreeListUtils.IsLabeled(clickedNode.ParentNode, "No Data", StringComparison.InvariantCultureIgnoreCase))
              this.dataFileContextMenuRemove.Show((Control) this.modelTreeView, e.Location);
          }
        }
        else if (clickedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.ChartManagers))
          this.chartManagersFolderContextMenu.Show((Control) this.modelTreeView, e.Location);
        else
        {
          // Only direct children of the ChartManagers folder get the chart manager menu. Every
          // other unmatched node gets no menu.
          if (clickedNode.ParentNode == null || !(clickedNode.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.ChartManagers)))
            return;
          this.chartManagerContextMenu.Show((Control) this.modelTreeView, e.Location);
        }
      }
    }

    /// <summary>
    /// Walks up from the parent of descendant, counting levels from 1, and stops after maxLevel
    /// levels. For example, take file F under set S under folder D. With maxLevel 1, only S is
    /// checked, so the result is false. With maxLevel 2, S and then D are checked, so the result is
    /// true. The default makes the walk unbounded. A null ancestor gives false, while descendant
    /// must not be null.
    /// </summary>
    private static bool HasAncestorNode(
      TreeListNode descendant,
      TreeListNode ancestor,
      int maxLevel = 2147483647)
    {
      if (ancestor == null)
        return false;
      TreeListNode parentNode = descendant.ParentNode;
      int num = 1;
      while (parentNode != null)
      {
        if (parentNode == ancestor)
          return true;
        if (num != maxLevel)
        {
          parentNode = parentNode.ParentNode;
          ++num;
        }
        else
          break;
      }
      return false;
    }

    /// <summary>
    /// Acts on the focused node, which MouseDown has already moved under the cursor. The order of
    /// branches matters: built-in folders come first, then any node tagged with a CapsuleTag, and
    /// then the nodes matched by their parent or top-level folder.
    /// </summary>
    private void ModelTreeView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      TreeListNode focusedNode = this.modelTreeView.FocusedNode;
      if (focusedNode == null)
        return;
      if (focusedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.RunControl))
        this._app.ShowModelConfigControl();
      else if (focusedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.ScenarioRoster))
        this._app.DoShowScenarioRoster();
      else if (focusedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Optimization))
        this._app.DoViewOptimizations();
      else if (focusedNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Sensitivity))
        this._app.DoViewSensitivities();
      else if (focusedNode.Tag is CapsuleTag)
        this._app?.DoInspectCapsuleCmd((CapsuleTag) focusedNode.Tag, true);
      else if (focusedNode.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.ModelMaps))
        this._app.DoOpenModelMap((string) focusedNode.Tag);
      else if (this.GetTopParent(focusedNode) == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Reports))
        this._app.DoViewReport((string) focusedNode.Tag);
      else if (this.GetTopParent(focusedNode) == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Savelists))
        this._app?.DoEditSaveList((string) focusedNode.Tag);
      else if (this.GetTopParent(focusedNode) == this.GetBuiltinNode(ModelOverviewPane.NodeKey.Visualizations))
      {
        // A visualization opens only when the parent's Tag is the adapter factory. The node's own
        // Tag must then be a VisualizationViewerDefinition, and the new panel is built from the
        // document's CurrentResult.
        if (focusedNode.ParentNode?.Tag is DataVisualization.VisualizationManager.DataVisualizationsAdapterFactory)
        {
          DataVisualization.VisualizationManager.DataVisualizationsAdapterFactory tag = (DataVisualization.VisualizationManager.DataVisualizationsAdapterFactory) focusedNode.ParentNode?.Tag;
          VisualizationViewerDefinition tag1 = (VisualizationViewerDefinition) focusedNode.Tag;
          this._app.RegisterNewDockablePanel(tag.CreateNewVisualizationPanel(this._modelDoc.CurrentResult, this._modelDoc, tag1));
        }
      }
      else if (focusedNode.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.DataSources) || focusedNode.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.TimeSeriesDataSources) || focusedNode.ParentNode?.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.DataSets) || focusedNode.ParentNode?.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.TimeSeriesDataSets))
      {
        // Built-in data set files are activated, or closed, as a control found by their UniqueID.
        // External files are opened from disk, and other tags are ignored.
        if (focusedNode.Tag is BuiltinDataSetFile)
        {
          BuiltinDataSetFile tag = focusedNode.Tag as BuiltinDataSetFile;
          this._app.ActivateOrCloseControlByGuid(typeof (DataSourceBuiltinControl), tag.UniqueID, true, false);
        }
        else if (focusedNode.Tag is ExternalDataSetFile)
          this.OpenExternalDataset(focusedNode.Tag as ExternalDataSetFile);
      }
      else if (focusedNode.Tag is IModelDataFileMapping)
      {
        ModelDataFileMapping tag = (ModelDataFileMapping) focusedNode.Tag;
        this._app.DoShowDataSourceMappingControl((IModelDataFileMapping) tag);
      }
      else
      {
        // Chart managers are looked up by the node's displayed label, not by its Tag.
        if (focusedNode.ParentNode == null || !(focusedNode.ParentNode == this.GetBuiltinNode(ModelOverviewPane.NodeKey.ChartManagers)))
          return;
        this._app?.DoViewChartManager(TreeListUtils.GetLabel(focusedNode));
      }
    }

    /// <summary>
    /// Resolves the file name against the model's storage directory. For example, a StorageDirPath
    /// of C:\m and the name data\x.xlsx give C:\m\data\x.xlsx. Path.Combine returns a rooted name
    /// unchanged, and GetFullPath normalizes any ".." parts. If the file is missing, an error box
    /// shows the full path and nothing is opened.
    /// </summary>
    private void OpenExternalDataset(ExternalDataSetFile datasetFile)
    {
      string fullPath = Path.GetFullPath(Path.Combine(this._modelDoc.StorageDirPath, datasetFile.Name));
      if (!File.Exists(fullPath))
        MessageBox.Show((IWin32Window) this, "File missing:\r\n" + fullPath, AppInfo.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
      else
        ExcelUtility.OpenFile(fullPath);
    }

    private void NewEntityTypeMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoNewEntityTypeCmd(null);
    }

    private void ImportEntityTypesMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoImportEntityTypesCmd();
    }

    private void NewComponentMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoNewComponentCmd();
    }

    private void ImportComponentsMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoImportComponentsCmd();
    }

    private void NewMacroMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoNewMacroCmd();
    }

    private void ImportMacrosMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoImportMacrosCmd();
    }

    /// <summary>
    /// Chooses the delete command by the capsule's runtime kind. Entity types are deleted by their
    /// node label, while collections and actions are deleted by their parent's tag and their own
    /// name. Any other kind does nothing.
    /// </summary>
    private void DeleteCapsuleContextItem_Click(object sender, EventArgs e)
    {
      GarveRo.Capsule capsule = this._modelDoc.ModelObj.CapsuleByTag((CapsuleTag) this._rightClickedNode.Tag);
      if (capsule is EntityType)
        this._app?.DoDeleteEntityTypeCmd(TreeListUtils.GetLabel(this._rightClickedNode));
      else if (capsule is VCollection)
        this._app?.DoDeleteCollectionCmd(capsule.MyTag.ParentTag, capsule.Name);
      else if (capsule is VAction)
        this._app?.DoDeleteActionCmd(capsule.MyTag.ParentTag, capsule.Name);
    }

    private void NewCollectionContextItem_Click(object sender, EventArgs e)
    {
      // This handler and those below act on _rightClickedNode, which is set by right-click, by
      // MouseDown focus and by keyboard focus.
      this._app?.DoNewCollectionCmd((CapsuleTag) this._rightClickedNode.Tag);
    }

    private void EditSubscriptsMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoEditSubscriptsCmd((CapsuleTag) this._rightClickedNode.Tag);
    }

    private void NewActionContextItem_Click(object sender, EventArgs e)
    {
      this._app.DoNewActionCmd((CapsuleTag) this._rightClickedNode.Tag);
    }

    private void MakeSingularContextItem_Click(object sender, EventArgs e)
    {
      // The command receives the tag's TargetName rather than the tag itself.
      this._app.DoMakeEntityTypeSingular(((CapsuleTag) this._rightClickedNode.Tag).TargetName);
    }

    private void IncludeComponentMenuItem_Click(object sender, EventArgs e)
    {
      this._app.DoIncludeComponentCmd((CapsuleTag) this._rightClickedNode.Tag);
    }

    private void ModelTreeView_AfterExpandOrCollapse(object sender, NodeEventArgs e)
    {
      // Skipped while the tree is being populated, so expansions made during a rebuild do not
      // overwrite the saved state.
      if (this._isPopulating)
        return;
      this.SaveExpandState();
    }

    private void InspectCapsuleContetxtItem_Click(object sender, EventArgs e)
    {
      this._app?.DoInspectCapsuleCmd((CapsuleTag) this._rightClickedNode.Tag, false);
    }

    private void RenameCapsuleContextItem_Click(object sender, EventArgs e)
    {
      this._app?.DoRenameCapsuleCmd((CapsuleTag) this._rightClickedNode.Tag);
    }

    private void InspectComponentMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoInspectCapsuleCmd((CapsuleTag) this._rightClickedNode.Tag, false);
    }

    private void RenameComponentMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoRenameCapsuleCmd((CapsuleTag) this._rightClickedNode.Tag);
    }

    private void DeleteComponentMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoDeleteComponentCmd(TreeListUtils.GetLabel(this._rightClickedNode));
    }

    private void UpdateComponentUsesMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoUpdateComponentUsesCmd(TreeListUtils.GetLabel(this._rightClickedNode));
    }

    private void InspectMacroMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoInspectCapsuleCmd((CapsuleTag) this._rightClickedNode.Tag, false);
    }

    private void RenameMacroMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoRenameCapsuleCmd((CapsuleTag) this._rightClickedNode.Tag);
    }

    private void DeleteMacroMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoDeleteMacroCmd(TreeListUtils.GetLabel(this._rightClickedNode));
    }

    private void NewChartManagerMenuItem_Click(object sender, EventArgs e)
    {
      this._app?.DoNewChartManagerCmd();
    }

    private void ViewChartManagerMenuItem_Click(object sender, EventArgs e)
    {
      string label = TreeListUtils.GetLabel(this._rightClickedNode);
      this._app?.DoViewChartManager(label);
    }

    private void RenameChartManagerMenuItem_Click(object sender, EventArgs e)
    {
      if (this._app == null)
        return;
      string label = TreeListUtils.GetLabel(this._rightClickedNode);
      // The validator accepts a name only when GetChartManager finds no chart manager by that
      // name. The rename runs as an undoable operation from the old label to the new name.
      using (ItemNameEditDialog itemNameEditDialog = new ItemNameEditDialog("Rename " + label, label, true, false, (Func<string, bool>) (name => this._modelDoc.ModelObj.GetChartManager(name) == null)))
      {
        itemNameEditDialog.ShowDialog((IWin32Window) this);
        if (itemNameEditDialog.DialogResult != DialogResult.OK)
          return;
        this._app?.DoUndoableOperation((UndoableOperation) new RenameChartManagerOp(this._modelDoc, label, itemNameEditDialog.ItemName));
      }
    }

    private void DeleteChartManagerMenuItem_Click(object sender, EventArgs e)
    {
      if (this._app == null)
        return;
      string label = TreeListUtils.GetLabel(this._rightClickedNode);
      // Only OK proceeds. Cancel or closing the box leaves the chart manager in place.
      if (MessageBox.Show((IWin32Window) this, "Are you sure you want to delete Chart Manager \"" + label + "\"?", AppInfo.AppName, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
        return;
      this._app?.DoUndoableOperation((UndoableOperation) new DeleteChartManagerOp(this._modelDoc, label));
    }

    private void NewDataSetMenuItem_Click(object sender, EventArgs e)
    {
      this._app.DoUndoableOperation((UndoableOperation) new NewBuiltinDataSetOp(this._modelDoc));
      // The flag is set after the new data set operation has been submitted.
      this._forceExpandDataFilesFolder = true;
    }

    private void DeleteDataSetMenuItem_Click(object sender, EventArgs e)
    {
      ModelDataSet tag = this._rightClickedNode.Tag as ModelDataSet;
      // Only an explicit Yes deletes the data set.
      if (DialogResult.Yes != MessageBox.Show((IWin32Window) this, "Are you sure you want to delete data set \"" + tag.Name + "\"?", AppInfo.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
        return;
      List<UndoableOperation> undoableOperationList = new List<UndoableOperation>();
      undoableOperationList.Add((UndoableOperation) new DeleteDataSetOp(this._modelDoc, tag.Name));
      // If the deleted set was active, the "No Data" DefaultModelDataSet node, found by both label
      // and tag type, is switched to Enable. Both steps are submitted as one CompoundUndoableOp.
      if (tag.IsActive)
        undoableOperationList.Add((UndoableOperation) new ChangeDataSetOp(this._modelDoc, (IModelDataSet) (this.modelTreeView.FindNode((Predicate<TreeListNode>) (node => TreeListUtils.IsLabeled(node, "No Data", StringComparison.InvariantCultureIgnoreCase) && node.Tag is DefaultModelDataSet)).Tag as DefaultModelDataSet), DataNodeEnabledStatus.Enable));
      CompoundUndoableOp undoableOperation = new CompoundUndoableOp((string) null, (IEnumerable<UndoableOperation>) undoableOperationList, false);
      this._app.DoUndoableOperation((UndoableOperation) undoableOperation);
    }

    private void RenameDataSetMenuItem_Click(object sender, EventArgs e)
    {
      ModelDataSet tag = this._rightClickedNode.Tag as ModelDataSet;
      // A new name is accepted only if no input data set already has it. The comparison uses
      // string.Equals, so it is ordinal and case-sensitive.
      using (ItemNameEditDialog itemNameEditDialog = new ItemNameEditDialog("Rename " + tag.Name, tag.Name, true, false, (Func<string, bool>) (name => this._modelDoc.ModelObj.InputDataSets.All<IModelDataSet>((Func<IModelDataSet, bool>) (s => !s.Name.Equals(name))))))
      {
        itemNameEditDialog.ShowDialog((IWin32Window) this);
        if (itemNameEditDialog.DialogResult != DialogResult.OK)
          return;
        RenameInputDataSetOp undoableOperation = new RenameInputDataSetOp(this._modelDoc, tag.Name, itemNameEditDialog.ItemName);
        this._app.DoUndoableOperation((UndoableOperation) undoableOperation);
      }
    }

    private void EditToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // This handler and the ones after it forward menu clicks straight to _app without reading
      // the clicked node.
      this._app.ShowModelConfigControl();
    }

    private void LoadResultToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this._app.DoLoadScenarioResult();
    }

    private void OverviewToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this._app.DoOverviewResults();
    }

    private void LoadReportToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this._app.DoLoadReport();
    }

    private void RunRosterToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this._app.DoShowScenarioRoster();
    }

    /// <summary>
    /// A node focused from the keyboard is the one the context menu commands act on.
    /// </summary>
    private void ModelTreeView_AfterFocusNode(object sender, NodeEventArgs e)
    {
      this._rightClickedNode = e.Node;
    }

    private void ModelTreeView_MouseDown(object sender, MouseEventArgs e)
    {
      // Focusing on mouse-down makes the node under the pointer the focused node before MouseUp or
      // a double-click reads it.
      TreeListNode node = this.modelTreeView.CalcHitInfo(e.Location).Node;
      if (node != null)
        this.modelTreeView.FocusedNode = node;
    }

    /// <summary>
    /// Only the files of a data set are dragged: dropped on another file of the same set, they take
    /// its place.
    /// </summary>
    private void ModelTreeView_BeforeDragNode(object sender, BeforeDragNodeEventArgs e)
    {
      // DataSetOf is non-null only for a node whose Tag is a data set file and whose parent's Tag
      // is a data set.
      e.CanDrag = this.DataSetOf(e.Node) != null;
    }

    private void ModelTreeView_DragOver(object sender, DragEventArgs e)
    {
      TreeListNode target = this.DropTarget(e);
      // Move is offered only over a valid sibling target. Everywhere else the drop is refused.
      e.Effect = target != null ? DragDropEffects.Move : DragDropEffects.None;
    }

    private void ModelTreeView_DragDrop(object sender, DragEventArgs e)
    {
      // The target is checked again at drop time, because the pointer may have moved since the
      // last DragOver.
      TreeListNode target = this.DropTarget(e);
      if (target == null)
        return;
      var dragged = (TreeListNode) e.Data.GetData(typeof (TreeListNode));
      // The target shares its parent with the dragged node, so its data set is also the dragged
      // file's set.
      IModelDataSet dataSet = this.DataSetOf(target);
      var from = (IModelDataSetFile) dragged.Tag;
      var to = (IModelDataSetFile) target.Tag;
      // Files under the TimeSeriesData folder use the time-series reorder operation, and all
      // others use the plain data set operation.
      if (this.GetTopParent(target) == this.GetBuiltinNode(ModelOverviewPane.NodeKey.TimeSeriesData))
        this._app.DoUndoableOperation(new Undoable.TimeSeriesData.ReorderFileInTimeSeriesDataSetOp(this._modelDoc, dataSet.Name, from, to));
      else
        this._app.DoUndoableOperation(new ReorderFileInDataSetOp(this._modelDoc, dataSet.Name, from, to));
    }

    private IModelDataSet DataSetOf(TreeListNode node)
    {
      // For example, a file node under a data set node returns that data set. A data set node, or
      // a file whose parent is not tagged with a data set, returns null.
      return node?.Tag is IModelDataSetFile ? node.ParentNode?.Tag as IModelDataSet : null;
    }

    private TreeListNode DropTarget(DragEventArgs e)
    {
      var dragged = e.Data.GetData(typeof (TreeListNode)) as TreeListNode;
      // DragEventArgs gives screen coordinates, so they are converted to tree client coordinates
      // before the hit test.
      TreeListNode target = this.modelTreeView.CalcHitInfo(this.modelTreeView.PointToClient(new System.Drawing.Point(e.X, e.Y))).Node;
      // A drop is valid only when the dragged object is a tree node belonging to a data set, and
      // the target is a different node with the same parent.
      return dragged != null && target != dragged && this.DataSetOf(dragged) != null && target?.ParentNode == dragged.ParentNode ? target : null;
    }
  }
}
