/*
 * Shows a checkable tree of entity types, their attributes and attribute values, plus scenario
 * nodes, and turns the user's checks into the model document's DataVisibilityCriteria. Derived
 * classes build the nodes in PopulateNodes, which Repopulate calls while it rebuilds the tree and
 * restores expansion, focus and scroll position. A check change comes in through
 * mTreeList_NodeChanged or a context-menu handler. It is copied to value nodes of matching
 * attributes in other entity types and written to the criteria; then parent check states are
 * recomputed and a criteria-changed event is raised through the app's selector manager. Subscribed
 * panes hear that event: the raiser resets its cursor and the others repopulate. The shared
 * _nodesLoading flag is raised around programmatic check changes so NodeChanged ignores them, and
 * the bulk helpers leave locked value nodes as they are.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Menu;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using System.Windows.Forms;
using System.Linq;
using GarveRo;
using SynoLio;
using SortOrder = System.Windows.Forms.SortOrder;
using DevExpress.XtraGrid;
using SynoLio.Results;
using SynoLio.Naming;
using VentityGlobals;

namespace GalraTia.DataVisualization
{
  public abstract partial class EntitySelectorPaneBase
    : UserControl, IDockableControl
  {
    #region IDockableControl

    /// <summary>
    /// Two panes count as equal when the other is also an EntitySelectorPaneBase and both expose
    /// the same scenario names. Both lists are sorted by name first, so their order does not
    /// matter. Any other IDockableControl, or null, gives false.
    /// </summary>
    public bool Equals(IDockableControl panel)
    {
      var other = panel as EntitySelectorPaneBase;
      return other != null && other.Scenarios.OrderBy(s => s.ScenarioName).SequenceEqual(Scenarios.OrderBy(s => s.ScenarioName));
    }

    public void UpdateWindowDressing()
    {
      var p = WinProxy;
    }

    IWinStyleProxy _winProxy;
    /// <summary>
    /// Once a non-null proxy is stored, any further assignment throws InvalidOperationException, so
    /// the proxy is effectively write-once.
    /// </summary>
    public IWinStyleProxy WinProxy
    {
      get
      {
        return this._winProxy;
      }
      set
      {
        if (null != this._winProxy)
          throw new InvalidOperationException("Already set!");
        this._winProxy = value;
        UpdateWindowDressing();
      }
    }
    #endregion

    #region App

    /// <summary>
    /// Subscribes to the criteria-changed event of the current app's selector manager. It does
    /// nothing while no app is set.
    /// </summary>
    void RegisterForAppEvents()
    {
      if (this._app != null)
      {
        this._app.GetEntityCriteriaSelectorManager().OnCriteriaChanged += this.EntitySelectorPaneBase_OnCriteriaChanged;
      }
    }


    void UnregisterFromAppEvents()
    {
      if (this._app != null)
      {
        this._app.GetEntityCriteriaSelectorManager().OnCriteriaChanged -= this.EntitySelectorPaneBase_OnCriteriaChanged;
      }
    }

    IAppCommandTarget _app;
    public IAppCommandTarget App
    {
      get
      {
        return this._app;
      }
      // Unsubscribes from the old app before storing and subscribing to the new one. Because of
      // this order, replacing the app, or assigning the same app again, never leaves two handlers
      // attached.
      set
      {
        UnregisterFromAppEvents();
        this._app = value;
        RegisterForAppEvents();
      }
    }

    #endregion


    #region Constructors
    /// <summary>
    /// Private, so every derived pane goes through the protected constructor, which also assigns
    /// the app. It builds the designer controls and the single context menu that every node popup
    /// reuses.
    /// </summary>
    private EntitySelectorPaneBase()
    {
      InitializeComponent();
      this.Disposed += EntitySelectorPaneBase_Disposed;

      // Lets the tree list itself carry a check on a parent node down to its children.
      this.mTreeList.OptionsBehavior.AllowRecursiveNodeChecking = true;
      _treeListMenu = new TreeListMenu(this.mTreeList);
      _treeListMenu.Items.Add(_muiShowUnchangingNodes = new DXMenuCheckItem() { Checked = false, Caption = "Show Unchanging Items" });
      _treeListMenu.Items.Add(_muiSelectAll = new DXMenuItem() { Caption = "Select All" });
      _treeListMenu.Items.Add(_muiClearAll = new DXMenuItem() { Caption = "Clear All" });
      _treeListMenu.Items.Add(_muiInvertSelection = new DXMenuItem() { Caption = "Invert Selection" });
      _treeListMenu.Items.Add(_muiOneEntitySelection = new DXMenuItem() { Caption = "Select Only This" });
      // Both "Next 100" items pass 100 to SelectNextNAttributeValues. The two random items match
      // the fixed count of 500 used in their click handlers.
      _treeListMenu.Items.Add(_muiOneAndNextNEntitiesSelection = new DXMenuItem() { Caption = "Select This And Next 100" });
      _treeListMenu.Items.Add(_muiNextNEntitiesSelection = new DXMenuItem() { Caption = "Select Next 100" });
      _treeListMenu.Items.Add(_muiRandomEntitieSelection = new DXMenuItem() { Caption = "Select Random 500" });
      _treeListMenu.Items.Add(_muiRandomEntitieSelectionFromDisjointSections = new DXMenuItem() { Caption = "Select Random 500 from 5 Disjoint Parts" });

      // Each handler reads its target node from the menu item's Tag, which
      // mTreeList_PopupMenuShowing sets just before the menu opens.
      this._muiShowUnchangingNodes.CheckedChanged += this.muiShowUnchangingNodes_CheckedChanged;
      this._muiSelectAll.Click += this.muiSelectAll_Click;
      this._muiClearAll.Click += this.muiClearAll_Click;
      this._muiInvertSelection.Click += this.muiInvertSelection_Click;
      this._muiOneEntitySelection.Click += this.muiOneEntitySelection_Click;
      this._muiOneAndNextNEntitiesSelection.Click += this.muiOneAndNextNEntitiesSelection_Click;
      this._muiNextNEntitiesSelection.Click += this.muiNextNEntitiesSelection_Click;
      this._muiRandomEntitieSelection.Click += this.muiRandomEntitieSelection_Click;
      this._muiRandomEntitieSelectionFromDisjointSections.Click += this.muiRandomEntitieSelectionFromDisjointSections_Click;
    }

    protected EntitySelectorPaneBase(IAppCommandTarget app)
        : this()
    {
      // Assigned after the menu is fully built, so RegisterForAppEvents runs on a complete
      // control.
      this.App = app;
    }

    #endregion

    #region Methods and Properties

    private ModelDocument _modelDocument;

    public ModelDocument ModelDocument
    {
      get { return _modelDocument; }
      set
      {
        // Only a different document triggers work: the nodes are cleared and rebuilt from the new
        // document. Setting the same instance again does nothing.
        if (this._modelDocument != value)
        {
          this._modelDocument = value;
          this.mTreeList.Nodes.Clear();
          Repopulate();
        }
      }
    }

    void RaiseCriteriaChanged()
    {
      // Set before raising, so the wait cursor shows while the handlers work; this pane's own
      // handler puts the default cursor back.
      bool handlersBound = App.GetEntityCriteriaSelectorManager().HasCriteriaChangedHandlers;
      this.Cursor = handlersBound ? Cursors.WaitCursor : Cursors.Default;
      App.GetEntityCriteriaSelectorManager().RaiseOnCriteriaChanged(this);
    }

    /// <summary>
    /// Replaces the default node menu with the shared one, first adjusting which items show for the
    /// clicked node's type.
    /// </summary>
    void mTreeList_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
    {
      if (e.Menu.MenuType == TreeListMenuType.Node)
      {
        TreeListNode node = ((TreeListNodeMenu)e.Menu).Node;
        IEntitySelectionTreeNodeTag tag = (IEntitySelectionTreeNodeTag)node.Tag;
        // For nodes that refuse checked query operations, every selection item is hidden. "Show
        // Unchanging Items" stays visible because it is not touched here.
        if (!node.AllowsCheckedQueryOperations())
        {
          this._muiClearAll.Visible = false;
          this._muiSelectAll.Visible = false;
          this._muiInvertSelection.Visible = false;
          this._muiOneEntitySelection.Visible = false;
          this._muiOneAndNextNEntitiesSelection.Visible = false;
          this._muiNextNEntitiesSelection.Visible = false;
          this._muiRandomEntitieSelection.Visible = false;
          this._muiRandomEntitieSelectionFromDisjointSections.Visible = false;
        }
        else
        {
          // The node is stored on every item so the click handlers know which node the menu was
          // opened on.
          this._muiClearAll.Tag = node;
          this._muiSelectAll.Tag = node;
          this._muiInvertSelection.Tag = node;
          this._muiOneEntitySelection.Tag = node;
          this._muiOneAndNextNEntitiesSelection.Tag = node;
          this._muiNextNEntitiesSelection.Tag = node;
          this._muiRandomEntitieSelection.Tag = node;
          this._muiRandomEntitieSelectionFromDisjointSections.Tag = node;

          switch (tag.NodeType)
          {
            // Results folders and attributes only offer the whole-group items: select, clear and
            // invert.
            case TreeNodeDataType.ResultsFolder:
              this._muiClearAll.Visible = true;
              this._muiSelectAll.Visible = true;
              this._muiInvertSelection.Visible = true;
              this._muiOneEntitySelection.Visible = false;
              this._muiOneAndNextNEntitiesSelection.Visible = false;
              this._muiNextNEntitiesSelection.Visible = false;
              this._muiRandomEntitieSelection.Visible = false;
              this._muiRandomEntitieSelectionFromDisjointSections.Visible = false;
              break;
            // Entity type nodes offer no selection items at all.
            case TreeNodeDataType.EntityType:
              this._muiClearAll.Visible = false;
              this._muiSelectAll.Visible = false;
              this._muiInvertSelection.Visible = false;
              this._muiOneEntitySelection.Visible = false;
              this._muiOneAndNextNEntitiesSelection.Visible = false;
              this._muiNextNEntitiesSelection.Visible = false;
              this._muiRandomEntitieSelection.Visible = false;
              this._muiRandomEntitieSelectionFromDisjointSections.Visible = false;
              break;
            case TreeNodeDataType.Attribute:
              this._muiClearAll.Visible = true;
              this._muiSelectAll.Visible = true;
              this._muiInvertSelection.Visible = true;
              this._muiOneEntitySelection.Visible = false;
              this._muiOneAndNextNEntitiesSelection.Visible = false;
              this._muiNextNEntitiesSelection.Visible = false;
              this._muiRandomEntitieSelection.Visible = false;
              this._muiRandomEntitieSelectionFromDisjointSections.Visible = false;
              break;
            case TreeNodeDataType.AttributeValue:
                this._muiClearAll.Visible = true;
                this._muiSelectAll.Visible = true;
                this._muiInvertSelection.Visible = true;
                this._muiOneEntitySelection.Visible = true;
                this._muiOneAndNextNEntitiesSelection.Visible = true;
                this._muiNextNEntitiesSelection.Visible = true;
                // Random items are offered only when the parent attribute has more than 500
                // values, the same test the click handlers apply before sampling. With 480 values,
                // for example, both random items are hidden.
                if (node.ParentNode.Nodes.Count > 500)
                {
                  this._muiRandomEntitieSelection.Visible = true;
                  this._muiRandomEntitieSelectionFromDisjointSections.Visible = true;
                }
                else
                {
                  this._muiRandomEntitieSelection.Visible = false;
                  this._muiRandomEntitieSelectionFromDisjointSections.Visible = false;
                }

              break;
          }
        }
        _treeListMenu.Tag = node;
        e.Menu = _treeListMenu;
      }
    }


    void muiShowUnchangingNodes_CheckedChanged(object sender, EventArgs e)
    {
      // Re-running the filter makes mTreeList_FilterNode re-evaluate the visibility of every
      // attribute node under the new checkbox state.
      mTreeList.FilterNodes();
    }

    /// <summary>
    /// Inverts the values of one attribute. A value node redirects to its parent attribute.
    /// Unlocked values flip, and locked values keep their state. Example: unlocked A checked,
    /// unlocked B unchecked and locked C checked give the set {B, C}.
    /// </summary>
    void muiInvertSelection_Click(object sender, EventArgs e)
    {
      TreeListNode attrNode = ((DXMenuItem)sender).Tag as TreeListNode;
      if ((attrNode.Tag as IEntitySelectionTreeNodeTag).NodeType == TreeNodeDataType.AttributeValue)
      {
        attrNode = attrNode.ParentNode;
      }
      // Nodes of any other type give an empty attribute name, so inverting them does nothing.
      if (string.IsNullOrEmpty(AttributeNameForNode(attrNode)))
        return;
      HashSet<String> valsToCheck = new HashSet<String>();
      foreach (TreeListNode childNode in attrNode.Nodes)
      {
        AttributeValueTreeNodeTag childTag = (AttributeValueTreeNodeTag)childNode.Tag;
        if (childNode.IsLocked() && childNode.Checked || !childNode.IsLocked() && !childNode.Checked)
        {
          valsToCheck.Add(childTag.Value);
        }
      }

      // The same value set is applied to the source attribute and to every matching attribute in
      // other entity types. Values are matched there by their string, and each node's own locks
      // still apply.
      SetSpecifiedStatesForAllChildren(attrNode, valsToCheck);
      foreach (TreeListNode match in FindMatchingNodes(attrNode))
      {
        SetSpecifiedStatesForAllChildren(match, valsToCheck);
      }
      // Parents are recomputed only after all children are set, so each parent sees the final
      // child states.
      UpdateParentNodeCheckStates();
      RaiseCriteriaChanged();
    }

    /// <summary>
    /// Leaves only the clicked value checked among the unlocked values, while locked values that
    /// are already checked stay checked. The pattern test returns early unless the menu target is a
    /// value node.
    /// </summary>
    private void muiOneEntitySelection_Click(object sender, EventArgs e)
    {
      TreeListNode attrValNode = ((DXMenuItem)sender).Tag as TreeListNode;
      if (attrValNode?.Tag as IEntitySelectionTreeNodeTag is not { NodeType: TreeNodeDataType.AttributeValue } tag)
        return;

      TreeListNode attrNode = attrValNode.ParentNode;
      AttributeValueTreeNodeTag sourceAttributeValueTag = (AttributeValueTreeNodeTag)tag;
      HashSet<String> valsToCheck = new HashSet<String>();
      if (attrNode != null)
      {
        foreach (TreeListNode childNode in attrNode.Nodes)
        {
          AttributeValueTreeNodeTag childTag = (AttributeValueTreeNodeTag)childNode.Tag;
          if (childNode.IsLocked())
          {
            if (childNode.Checked)
            {
              valsToCheck.Add(childTag.Value);
            }
          }
          //if this is the node that we need to set to attrib and others to not checked
          else if (childTag.Equals(sourceAttributeValueTag))
          {
            valsToCheck.Add(childTag.Value);
          }
        }

      }
      // Applied to the clicked value's attribute and to its matches in other entity types, in the
      // same way as Invert Selection.
      SetSpecifiedStatesForAllChildren(attrNode, valsToCheck);
      foreach (TreeListNode match in FindMatchingNodes(attrNode))
      {
        SetSpecifiedStatesForAllChildren(match, valsToCheck);
      }
      UpdateParentNodeCheckStates();
      RaiseCriteriaChanged();
    }

    /// <summary>
    /// Turns on the clicked value and the values after it, up to 100 positions further on.
    /// </summary>
    private void muiOneAndNextNEntitiesSelection_Click(object sender, EventArgs e)
    {
      TreeListNode attrValNode = ((DXMenuItem)sender).Tag as TreeListNode;
      SelectNextNAttributeValues(attrValNode, true, 100);
      RaiseCriteriaChanged();
    }

    /// <summary>
    /// Same as the handler above, except that the clicked value itself is only kept if it was
    /// already checked.
    /// </summary>
    private void muiNextNEntitiesSelection_Click(object sender, EventArgs e)
    {
      TreeListNode attrValNode = ((DXMenuItem)sender).Tag as TreeListNode;
      SelectNextNAttributeValues(attrValNode, false, 100);
      RaiseCriteriaChanged();
    }

    /// <summary>
    /// Checks 500 randomly chosen values of the clicked value's attribute and unchecks the other
    /// unlocked ones.
    /// </summary>
    private void muiRandomEntitieSelection_Click(object sender, EventArgs e)
    {
      TreeListNode attrValNode = ((DXMenuItem)sender).Tag as TreeListNode;
      TreeListNode attrNode = null;
      if (attrValNode?.Tag as IEntitySelectionTreeNodeTag is { NodeType: TreeNodeDataType.AttributeValue })
      {
        attrNode = attrValNode.ParentNode;
      }
      if (attrNode != null)
      {
        int totalNumberOfNodes = attrNode.Nodes.Count;
        int totalNumberOfNextNodesToBeSelected = 500;
        // Sampling only happens with more than 500 values. Otherwise the else branch checks the
        // attribute node itself, and through NodeChanged's Attribute case that checks all of its
        // unlocked values.
        if (totalNumberOfNodes > totalNumberOfNextNodesToBeSelected)
        {
          HashSet<int> randomIndexes = GetIndexesFromRandomSampling(attrNode, totalNumberOfNextNodesToBeSelected);
          HashSet<String> valsToCheck = new HashSet<String>();
          HashSet<String> valsNotToCheck = new HashSet<String>();
          mTreeList.BeginUpdate();
          // Suppresses NodeChanged for each child change. The criteria are written once afterwards
          // from the gathered sets.
          _nodesLoading = true;
          foreach (TreeListNode childNode in attrNode.Nodes)
          {
            AttributeValueTreeNodeTag childTag = (AttributeValueTreeNodeTag)childNode.Tag;
            // A node is picked by its index. Locked nodes, picked or not, keep their state and are
            // filed under whichever set matches that state.
            if (randomIndexes.Contains(mTreeList.GetNodeIndex(childNode)))
            {
              if (childNode.IsLocked())
              {
                if (!childNode.Checked)
                {
                  valsNotToCheck.Add(childTag.Value);
                }
                else
                {
                  valsToCheck.Add(childTag.Value);
                }
                continue;
              }
              childNode.Checked = true;
              valsToCheck.Add(childTag.Value);
              continue;
            }

            if (childNode.IsLocked())
            {
              if (!childNode.Checked)
              {
                valsNotToCheck.Add(childTag.Value);
              }
              else
              {
                valsToCheck.Add(childTag.Value);
              }
              continue;
            }
            childNode.Checked = false;
            valsNotToCheck.Add(childTag.Value);
          }

          _nodesLoading = false;
          UpdateParentNodeCheckStates();
          mTreeList.EndUpdate();
          // The two sets replace this attribute's select and ignore lists in the document's
          // criteria.
          UpdateCriteriaForAttribute(EntityTypeNameForNode(attrValNode), AttributeNameForNode(attrValNode), valsToCheck, valsNotToCheck);
          RaiseCriteriaChanged();
        }
        else
        {
          attrNode.Checked = true;
          _nodesLoading = false;
        }
      }
    }

    /// <summary>
    /// Works like the random selection above, but spreads the 500 samples evenly over five
    /// consecutive index sections of the attribute's values.
    /// </summary>
    private void muiRandomEntitieSelectionFromDisjointSections_Click(object sender, EventArgs e)
    {
      TreeListNode attrValNode = ((DXMenuItem)sender).Tag as TreeListNode;
      TreeListNode attrNode = null;
      if (attrValNode?.Tag as IEntitySelectionTreeNodeTag is { NodeType: TreeNodeDataType.AttributeValue })
      {
        attrNode = attrValNode.ParentNode;
      }
      if (attrNode != null)
      {
        int totalNumberOfNodes = attrNode.Nodes.Count;
        int totalNumberOfNextNodesToBeSelected = 500;
        int numberOfSections = 5;
        // 500 / 5 gives 100 samples per section. GetIndexesFromClusterSampling clips this when a
        // section is narrower.
        int totalNumberOfNextNodesInSectionToBeSelected = totalNumberOfNextNodesToBeSelected / numberOfSections;
        if (totalNumberOfNodes > totalNumberOfNextNodesToBeSelected)
        {
          HashSet<int> randomIndexes = GetIndexesFromClusterSampling(attrNode, numberOfSections, totalNumberOfNextNodesInSectionToBeSelected);
          HashSet<String> valsToCheck = new HashSet<String>();
          HashSet<String> valsNotToCheck = new HashSet<String>();
          mTreeList.BeginUpdate();
          _nodesLoading = true;
          foreach (TreeListNode childNode in attrNode.Nodes)
          {
            AttributeValueTreeNodeTag childTag = (AttributeValueTreeNodeTag)childNode.Tag;
            if (randomIndexes.Contains(mTreeList.GetNodeIndex(childNode)))
            {
              if (childNode.IsLocked())
              {
                if (!childNode.Checked)
                {
                  valsNotToCheck.Add(childTag.Value);
                }
                else
                {
                  valsToCheck.Add(childTag.Value);
                }
                continue;
              }
              childNode.Checked = true;
              valsToCheck.Add(childTag.Value);
              continue;
            }

            if (childNode.IsLocked())
            {
              if (!childNode.Checked)
              {
                valsNotToCheck.Add(childTag.Value);
              }
              else
              {
                valsToCheck.Add(childTag.Value);
              }
              continue;
            }
            childNode.Checked = false;
            valsNotToCheck.Add(childTag.Value);
          }

          _nodesLoading = false;
          UpdateParentNodeCheckStates();
          mTreeList.EndUpdate();
          UpdateCriteriaForAttribute(EntityTypeNameForNode(attrValNode), AttributeNameForNode(attrValNode), valsToCheck, valsNotToCheck);
          RaiseCriteriaChanged();
        }
        else
        {
          attrNode.Checked = true;
        }
      }
    }

    /// <summary>
    /// Clears through the attribute node's check state. A value node redirects to its parent. The
    /// resulting NodeChanged Attribute case then unchecks the unlocked values and carries the
    /// change to matching attributes.
    /// </summary>
    void muiClearAll_Click(object sender, EventArgs e)
    {
      TreeListNode node = ((DXMenuItem)sender).Tag as TreeListNode;
      IEntitySelectionTreeNodeTag tag = node?.Tag as IEntitySelectionTreeNodeTag;
      if (tag is { NodeType: TreeNodeDataType.AttributeValue })
      {
        node.ParentNode.Checked = false;
        return;
      }
      if (tag?.NodeType == TreeNodeDataType.Attribute)
      {
        node.Checked = false;
      }
    }

    /// <summary>
    /// Mirror of Clear All. Checking the attribute node lets NodeChanged check its unlocked values
    /// and update the criteria.
    /// </summary>
    void muiSelectAll_Click(object sender, EventArgs e)
    {
      TreeListNode node = ((DXMenuItem)sender).Tag as TreeListNode;
      IEntitySelectionTreeNodeTag tag = node?.Tag as IEntitySelectionTreeNodeTag;
      if (tag is { NodeType: TreeNodeDataType.AttributeValue })
      {
        node.ParentNode.Checked = true;
        return;
      }
      if (tag?.NodeType == TreeNodeDataType.Attribute)
      {
        node.Checked = true;
      }
    }

    void mTreeList_NodeChanged(object sender, NodeChangedEventArgs e)
    {
      // Programmatic changes made while _nodesLoading is set are ignored, which stops bulk updates
      // from re-entering this handler for every node.
      if (_nodesLoading)
        return;
      if (e.ChangeType == NodeChangeTypeEnum.CheckedState)
      {
        IEntitySelectionTreeNodeTag tag = e.Node.Tag as IEntitySelectionTreeNodeTag;
        if (tag == null)
          return;
        switch (tag.NodeType)
        {
          case TreeNodeDataType.EntityType:
            {
              break;
            }
          case TreeNodeDataType.ScenarioValue:
            {
              // Marks the scenario as tracked or not, and sets the visibility of every roster
              // scenario with the same name. An indeterminate state counts as not checked.
              ScenarioResult sr = ((ScenarioResultTreeNodeTag)tag).ScenarioResult;
              if (sr != null)
              {
                this.ModelDocument.DataVisibilityCriteria.SetScenarioTracked(sr.ScenarioName, e.Node.CheckState == CheckState.Checked);
                {
                  foreach (ModelScenario ms in this.ModelDocument.ModelObj.ScenarioRoster.ModelScenarios)
                  {
                    if (ms.Name == sr.ScenarioName)
                    {
                      ms.Visibility = (e.Node.CheckState == CheckState.Checked);
                    }
                  }
                }
                RaiseCriteriaChanged();
              }
              return;
            }
          case TreeNodeDataType.AttributeValue:
            {
              // A single value change is written to the criteria and copied to the matching values
              // of other entity types before the event is raised.
              UpdateCriteriaOnAttributeValueChange(e.Node);
              RaiseCriteriaChanged();
              return;
            }
          case TreeNodeDataType.Attribute:
            {
              // An attribute's new check state is pushed to all its unlocked values, and to those
              // of each matching attribute.
              bool check = e.Node.Checked;
              SetSameStateForAllChildren(e.Node, check);
              foreach (TreeListNode match in FindMatchingNodes(e.Node))
              {
                SetSameStateForAllChildren(match, check);
              }
              UpdateParentNodeCheckStates();
              RaiseCriteriaChanged();
              return;
            }
        }
      }
      else if (e.ChangeType == NodeChangeTypeEnum.Expanded)
      {
        // Expanded nodes are remembered by path string, so Repopulate can re-expand them after the
        // tree is rebuilt.
        if (e.Node.Expanded)
        {
          this._expandedNodePaths.Add(e.Node.GetPathString());
        }
        else
        {
          this._expandedNodePaths.Remove(e.Node.GetPathString());
        }
      }
    }

    /// <summary>
    /// Only attribute nodes are filtered here. They show when "Show Unchanging Items" is checked or
    /// when they have more than one value, so an attribute with the single value "Steel" is hidden
    /// by default. Entity type nodes, and any unhandled type, keep the tree list's default
    /// filtering.
    /// </summary>
    void mTreeList_FilterNode(object sender, FilterNodeEventArgs e)
    {
      switch (((IEntitySelectionTreeNodeTag)e.Node.Tag).NodeType)
      {
        case TreeNodeDataType.EntityType:
          {
            break;
          }
        case TreeNodeDataType.Attribute:
          {
            e.Node.Visible = this._muiShowUnchangingNodes.Checked || e.Node.Nodes.Count > 1;
            e.Handled = true;
            break;
          }
      }
    }

    /// <summary>
    /// Paints single-valued attributes and their lone value in RoyalBlue, which are the same
    /// "unchanging" nodes the filter hides. A count of zero also qualifies.
    /// </summary>
    void mTreeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
    {
      TreeListNode singleValueAttributeNode = null; //This is the attribute that may have been appliced the custom style
      IEntitySelectionTreeNodeTag tag = e.Node.Tag as IEntitySelectionTreeNodeTag;
      if (tag != null)
      {
        switch (tag.NodeType)
        {
          case TreeNodeDataType.EntityType:
            break;
          case TreeNodeDataType.Attribute:
            singleValueAttributeNode = e.Node;
            break;
          case TreeNodeDataType.AttributeValue:
            singleValueAttributeNode = e.Node.ParentNode;
            break;
        }
      }
      if (singleValueAttributeNode != null && singleValueAttributeNode.Nodes.Count <= 1)
        e.Appearance.ForeColor = System.Drawing.Color.RoyalBlue;
    }

    /// <summary>
    /// This method provides a logical sort of the values contained in the cells. 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void mTreeList_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
    {
      // Leaves nodes in their original order when the column is unsorted.
      if (e.SortOrder == SortOrder.None)
      {
        e.Result = 0;
        return;
      }

      // Two decimals are compared numerically.
      if (e.NodeValue1 is decimal && e.NodeValue2 is decimal)
      {
        e.Result = decimal.Compare((decimal)e.NodeValue1, (decimal)e.NodeValue2);
        return;
      }

      var s1 = e.NodeValue1 as string;
      var s2 = e.NodeValue2 as string;
      if (s1 != null && s2 != null)
      {
        string x = s1;
        string y = s2;
        // Both strings must contain a dash and end in a digit. "Pump-2" and "Pump-10" pass this
        // test: their prefixes match and 2 < 10 gives -1, whereas an ordinal compare would put
        // "Pump-10" first.
        if (x.Contains("-") && x.LastIndexOfAny("0123456789".ToCharArray()) == x.Length - 1 && y.Contains("-") && y.LastIndexOfAny("0123456789".ToCharArray()) == y.Length - 1)
        {
          //special case of naming convention  <Text>-#
          string[] itemsX;
          string[] itemsY;
          itemsX = x.Split('-');
          itemsY = y.Split('-');
          // Split yields more than two parts when there are extra dashes, and only the second part
          // is parsed. "A-B-3" parses "B", which fails, so the whole strings are compared
          // ordinally.
          if (itemsX[0] == itemsY[0])
          {
            //now sort numerically
            decimal xi, yi;
            if (decimal.TryParse(itemsX[1], out xi) && decimal.TryParse(itemsY[1], out yi))
              e.Result = decimal.Compare(xi, yi);
            else
              e.Result = String.CompareOrdinal(x, y);
          }
          else
          {
            e.Result = String.CompareOrdinal(itemsX[0], itemsY[0]);
          }
        }
        else
        {
          // A node labelled "Results" is pinned to one end. The sign depends on the sort
          // direction, and the y case mirrors the x case.
          if (x == "Results")
          {
            e.Result = e.SortOrder == SortOrder.Ascending ? -1 : 1;
          }
          else
          {
            if (y == "Results")
            {
              e.Result = e.SortOrder == SortOrder.Ascending ? 1 : -1;
            }
            else
            {
              e.Result = String.CompareOrdinal(x, y);
            }
          }
        }
      }
      else
      {
        // Values of other types fall back to IComparable. If either value is not comparable,
        // Result keeps whatever value the event supplied.
        var icp1 = e.NodeValue1 as IComparable;
        var icp2 = e.NodeValue2 as IComparable;
        if (icp1 != null && icp2 != null) e.Result = icp1.CompareTo(icp2);
      }
    }

    #endregion

    /// <summary>
    /// Used by Equals to compare panes, and passed on when ignore lists are replaced.
    /// </summary>
    protected abstract IEnumerable<ScenarioResult> Scenarios { get; }

    /// <summary>
    /// Called only from Repopulate, after ClearNodes and inside BeginUnboundLoad, with
    /// _nodesLoading set. The handlers here cast every node's Tag to IEntitySelectionTreeNodeTag,
    /// so each added node needs one.
    /// </summary>
    protected abstract void PopulateNodes();

    /// <summary>
    /// One menu instance serves every node popup, so item visibility and Tags always reflect the
    /// most recent popup.
    /// </summary>
    private readonly TreeListMenu _treeListMenu;
    private readonly DXMenuCheckItem _muiShowUnchangingNodes;
    private readonly DXMenuItem _muiSelectAll, _muiClearAll, _muiInvertSelection, _muiOneEntitySelection, _muiOneAndNextNEntitiesSelection, _muiNextNEntitiesSelection, _muiRandomEntitieSelection, _muiRandomEntitieSelectionFromDisjointSections;

    /// <summary>
    /// While true, mTreeList_NodeChanged ignores check and expansion changes. It is set around
    /// every programmatic bulk update.
    /// </summary>
    private bool _nodesLoading;
    /// <summary>
    /// Path strings of the nodes the user expanded, kept across rebuilds.
    /// </summary>
    private readonly HashSet<string> _expandedNodePaths = new HashSet<string>();

    /// <summary>
    /// Represents the entity types and their attributes that are currently displayed in the 
    /// tree list. The hash value for the Attributes is a table of attributes to hashsets of selected values.
    /// </summary>
    protected Dictionary<string, Dictionary<string, HashSet<string>>> AttributesInTree = new Dictionary<string, Dictionary<string, HashSet<string>>>();

    /// <summary>
    /// Represents the selected attribute values for the currently displayed attribute.
    /// </summary>
    protected Dictionary<string, HashSet<string>> AttributeValuesInTree = new Dictionary<string, HashSet<string>>();

    //Number of value nodes to populate per attribute
    protected int NumberOfValueNodes = 0;
    protected const int MaxNumberOfValueNodes = 1000;

    void EntitySelectorPaneBase_Disposed(object sender, EventArgs e)
    {
      // Detaches from the selector manager so a disposed pane no longer receives criteria events.
      UnregisterFromAppEvents();
    }

    void EntitySelectorPaneBase_OnCriteriaChanged(object sender)
    {
      // The pane that raised the event only restores its cursor, because its tree already shows
      // the change. Every other pane rebuilds from the updated criteria.
      if (sender == this)
        this.Cursor = Cursors.Default;
      else
        Repopulate();
    }

    protected TreeListColumn EntityTypeColumn
    {
      get
      {
        TreeListColumn col;
        // A new column is created when there are no columns or when the first visible one is not
        // named "EntityType". It uses custom sorting, which routes comparisons through
        // mTreeList_CompareNodeValues.
        if (mTreeList.Columns.Count == 0 || mTreeList.GetColumnByVisibleIndex(0).Name != "EntityType")
        {
          mTreeList.BeginUpdate();
          col = mTreeList.Columns.Add();
          col.Name = "EntityType";
          col.Caption = "Entity Type";
          col.VisibleIndex = 0;
          col.SortMode = ColumnSortMode.Custom;
          col.SortOrder = SortOrder.Ascending;
          mTreeList.EndUpdate();
        }
        else
        {
          col = mTreeList.GetColumnByVisibleIndex(0);
        }
        return col;
      }
    }

    // Get rid of extraneous characters that weren't accepted
    // by the scripting parser
    protected static string MakeLegalEntityTypeName(string entityType)
    {
      // Every occurrence of the prefix is removed. A remaining "Pumps_by_Zone" becomes
      // "Pumps[Zone]". Text without "_by_", or with more than one "_by_", keeps only its first
      // part and gets empty brackets, as in "Pumps[]".
      if (entityType.Contains(NamingService.COLLECTION_VAR_PREFIX))
      {
        string legal = entityType.Replace(NamingService.COLLECTION_VAR_PREFIX, "");
        string kcollectedBy = "";
        if (legal.Contains("_by_"))
        {
          var split = legal.Split(new string[] { "_by_" }, StringSplitOptions.RemoveEmptyEntries);
          legal = split[0];
          if (split.Length == 2)
            kcollectedBy = split[1];
        }
        //Make better collection label
        return string.Format("{0}[{1}]", legal, kcollectedBy);
      }
      return entityType;
    }

    /// <summary>
    /// Repopulates the tree list.
    /// </summary>
    public void Repopulate()
    {
      // Off the UI thread, the call re-enters itself through Invoke, which waits. The timing
      // therefore covers the whole rebuild, and it is logged with the private-memory growth in KB
      // only when it took more than 10 seconds.
      if (this.mTreeList.InvokeRequired)
      {
        System.DateTime start = System.DateTime.Now;
        long memBefore = System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64;

        Invoke(new System.Action(Repopulate));

        if (System.DateTime.Now > start + System.TimeSpan.FromSeconds(10))
          AppGlobals.ConsoleWriter.AppendWithTimestamp(string.Format("Entity Selector Pane loaded data in {0}, consuming {1} KB.", System.DateTime.Now - start, (System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64 - memBefore) / 1024));
      }
      else
      {

        _nodesLoading = true;
        try
        {
          // The selection path and scroll index are read before ClearNodes destroys the nodes they
          // refer to.
          string selPath = null;
          if (this.mTreeList.Selection.Count > 0)
          {
            selPath = this.mTreeList.Selection[0].GetPathString();
          }
          int topVisible = this.mTreeList.TopVisibleNodeIndex;
          this.mTreeList.BeginUnboundLoad();
          this.mTreeList.ClearNodes();
          PopulateNodes();
          // Runs after PopulateNodes so every parent is derived from its complete set of leaves.
          UpdateParentNodeCheckStates();

          // Expand previously expanded nodes; do not expand newly-added nodes.
          foreach (string path in this._expandedNodePaths)
          {
            // Paths that no longer exist give null and are skipped, and nodes added in this
            // rebuild stay collapsed.
            TreeListNode node = this.mTreeList.GetNodeByPath(path);
            if (node != null) node.Expanded = true;
          }
          // Restore the selection.
          if (selPath != null)
          {
            TreeListNode node = this.mTreeList.GetNodeByPath(selPath);
            if (node != null) this.mTreeList.FocusedNode = node;
          }
          else
          {
            // With no earlier selection, focus is cleared rather than left on whatever node the
            // rebuild focused.
            this.mTreeList.FocusedNode = null;
          }
          // Try to restore the scroll position.
          this.mTreeList.TopVisibleNodeIndex = topVisible;
        }
        finally
        {
          // Runs even if PopulateNodes throws, so the tree list leaves unbound-load mode and the
          // flag is always reset.
          this.mTreeList.EndUnboundLoad();
          _nodesLoading = false;
        }
      }
    }

    private void UpdateCriteriaForAttribute(string entityTypeName, string attributeName, HashSet<string> selectedValues, HashSet<string> ignoredValues)
    {
      // Nodes of other types yield empty names, so no criteria are written for them.
      if (string.IsNullOrWhiteSpace(entityTypeName) || string.IsNullOrWhiteSpace(attributeName))
        return;
      // Update the criteria.
      ModelDocument.DataVisibilityCriteria
          .ReplaceAttributeSelectList(entityTypeName, attributeName, selectedValues);
      // The ignore list is replaced together with the pane's Scenarios, right after the select
      // list.
      ModelDocument.DataVisibilityCriteria
          .ReplaceAttributeIgnoreList(entityTypeName, attributeName, ignoredValues, Scenarios);
    }

    /// <summary>
    /// Writes the changed value to the criteria first, then copies its check to the equal values
    /// under matching attributes and writes each of them.
    /// </summary>
    private void UpdateCriteriaOnAttributeValueChange(TreeListNode srcValNode)
    {
      var attrValTag1 = srcValNode?.Tag as IEntitySelectionTreeNodeTag;
      if (attrValTag1?.NodeType != TreeNodeDataType.AttributeValue)
        return;
      mTreeList.BeginUpdate();
      AttributeValueTreeNodeTag srcAttrVal = (AttributeValueTreeNodeTag)srcValNode.Tag;
      if (srcValNode.Checked)
      {
        ModelDocument.DataVisibilityCriteria.TrackAttributeValue(srcAttrVal.EntityTypeName, srcAttrVal.AttributeName, srcAttrVal.Value);
      }
      else
      {
        ModelDocument.DataVisibilityCriteria.IgnoreAttributeValue(srcAttrVal.EntityTypeName, srcAttrVal.AttributeName, srcAttrVal.Value);
      }

      // Each matchNode.Checked assignment would otherwise raise NodeChanged and recurse back into
      // this method.
      _nodesLoading = true;
      foreach (TreeListNode matchNode in FindMatchingNodes(srcValNode))
      {
        AttributeValueTreeNodeTag matchTag = (AttributeValueTreeNodeTag)matchNode.Tag;
        // Locked matches, and matches already in the same state, are left alone.
        if (matchNode.Checked != srcValNode.Checked && !matchNode.IsLocked())
        {
          matchNode.Checked = srcValNode.Checked;
          if (matchNode.Checked)
          {
            ModelDocument.DataVisibilityCriteria.TrackAttributeValue(matchTag.EntityTypeName, matchTag.AttributeName, matchTag.Value);
          }
          else
          {
            ModelDocument.DataVisibilityCriteria.IgnoreAttributeValue(matchTag.EntityTypeName, matchTag.AttributeName, matchTag.Value);
          }
        }
      }
      _nodesLoading = false;
      UpdateParentNodeCheckStates();
      mTreeList.EndUpdate();
    }

    /// <summary>
    /// Returns the attribute nodes, or value nodes, in other entity types that correspond to the
    /// given node. Any other node type gives an empty list.
    /// </summary>
    private IEnumerable<TreeListNode> FindMatchingNodes(TreeListNode srcNode)
    {
      Func<VAttribute, VAttribute, bool> areBaseTypesMatching = (a1, a2) =>
      {
        // Two attributes match by equal name. Failing that, they also match when either one is the
        // sole key attribute of its entity and their base type names agree, where an empty base
        // type name falls back to the name. A Pipe attribute with base type "JunctionID" thus
        // matches Junction's only key "JunctionID".
        if (a1.Name == a2.Name)
          return true;
        if (a1.IsKey && (a1.Parent as Capsule).KeyAttributes.Count() == 1
          || a2.IsKey && (a2.Parent as Capsule).KeyAttributes.Count() == 1)
        {
          string baseTypeName1 = string.IsNullOrEmpty(a1.BaseTypeName) ? a1.Name : a1.BaseTypeName;
          string baseTypeName2 = string.IsNullOrEmpty(a2.BaseTypeName) ? a2.Name : a2.BaseTypeName;
          return baseTypeName1 == baseTypeName2;
        }
        return false;
      };
      var matches = new List<TreeListNode>();
      IEntitySelectionTreeNodeTag srcTag = (IEntitySelectionTreeNodeTag)srcNode.Tag;
      if (srcTag.NodeType == TreeNodeDataType.Attribute)
      {
        TreeListNode entityNode = srcNode.ParentNode;
        VAttribute srcAttr = this._modelDocument.ModelObj.EntityTypeOrCollection((entityNode != null) ? entityNode.GetLabel() : null)?.GetAttribute(AttributeNameForNode(srcNode));
        if (srcAttr == null) return matches;
        // Only top-level entity type nodes and their direct attribute children are searched.
        foreach (TreeListNode entityTypeNode in this.mTreeList.Nodes.Where(nd => nd.Tag is EntityTypeTreeNodeTag))
        {
          Capsule c = this._modelDocument.ModelObj.EntityTypeOrCollection(entityTypeNode.GetLabel());
          if (c != null)
          {
            // The source node is excluded so that it never matches itself.
            foreach (TreeListNode attrNode in entityTypeNode.Nodes.Where(nd => nd != srcNode))
            {
              VAttribute matchAttr = c.GetAttribute(AttributeNameForNode(attrNode));
              if (matchAttr != null && areBaseTypesMatching(srcAttr, matchAttr))
              {
                matches.Add(attrNode);
              }
            }
          }
        }
      }
      else if (srcTag.NodeType == TreeNodeDataType.AttributeValue)
      {
        AttributeValueTreeNodeTag srcValTag = (AttributeValueTreeNodeTag)srcTag;
        // A value's matches come from its parent attribute's matches. Within each one, only the
        // first child whose value string is equal is taken.
        foreach (TreeListNode match in FindMatchingNodes(srcNode.ParentNode))
        {
          foreach (TreeListNode matchValNode in match.Nodes)
          {
            if (((AttributeValueTreeNodeTag)matchValNode.Tag).Value == srcValTag.Value)
            {
              matches.Add(matchValNode);
              break;
            }
          }
        }
      }
      return matches;
    }

    private void SetSpecifiedStatesForAllChildren(TreeListNode attrNode, HashSet<string> valsToCheck)
    {
      // Non-attribute nodes are ignored. Locked values keep their state, and every other value is
      // checked exactly when its string is in valsToCheck. Both resulting sets then replace this
      // attribute's criteria.
      if (attrNode.Tag is not IEntitySelectionTreeNodeTag { NodeType: TreeNodeDataType.Attribute })
        return;
      _nodesLoading = true;
      mTreeList.BeginUpdate();
      HashSet<string> checkedValues = new HashSet<string>();
      HashSet<string> uncheckedValues = new HashSet<string>();
      foreach (TreeListNode valNode in attrNode.Nodes)
      {
        AttributeValueTreeNodeTag valTag = (AttributeValueTreeNodeTag)valNode.Tag;
        if (valNode.IsLocked())
        {
          if (valNode.Checked)
          {
            checkedValues.Add(valTag.Value);
          }
          else
          {
            uncheckedValues.Add(valTag.Value);
          }
          continue;
        }

        valNode.Checked = valsToCheck.Contains(valTag.Value);
        if (valNode.Checked)
        {
          checkedValues.Add(valTag.Value);
        }
        else
        {
          uncheckedValues.Add(valTag.Value);
        }
      }
      _nodesLoading = false;
      mTreeList.EndUpdate();
      UpdateCriteriaForAttribute(EntityTypeNameForNode(attrNode), AttributeNameForNode(attrNode), checkedValues, uncheckedValues);
    }

    /// <summary>
    /// Draws indexes until 500 distinct ones are collected. Callers only use this with more than
    /// 500 children, so the range always holds enough distinct indexes.
    /// </summary>
    private HashSet<int> GetIndexesFromRandomSampling(TreeListNode parentNode, int totalNumberOfNodes)
    {
      HashSet<int> indexes = new HashSet<int>();
      int minSearchRange = mTreeList.GetNodeIndex(parentNode.Nodes.FirstNode);
      // Exclusive, as Random.Next's upper bound is.
      int maxSearchRange = mTreeList.GetNodeIndex(parentNode.Nodes.LastNode) + 1;
      Random r = new Random();
      while (indexes.Count < totalNumberOfNodes)
      {
        int index = r.Next(minSearchRange, maxSearchRange);
        indexes.Add(index);
      }
      return indexes;
    }

    /// <summary>
    /// Splits the index range into equal sections and samples up to totalNumberOfSectionNodes from
    /// each one. With first index 0, last 999 and 5 sections, sectionStep is ceil(1000 / 5) = 200.
    /// The sections are [0,200), [200,400) ... [800,1000), and each gives 100 indexes, for 500 in
    /// all.
    /// </summary>
    private HashSet<int> GetIndexesFromClusterSampling(TreeListNode parentNode, int sections, int totalNumberOfSectionNodes)
    {
      HashSet<int> indexes = new HashSet<int>();
      int minSearchRange = mTreeList.GetNodeIndex(parentNode.Nodes.FirstNode);
      // Exclusive, as Random.Next's upper bound is.
      int maxSearchRange = mTreeList.GetNodeIndex(parentNode.Nodes.LastNode) + 1;
      Random r = new Random();
      // With 1001 values, sectionStep is ceil(1001 / 5) = 201. The last section, [804, 1005), is
      // clipped to [804, 1001) and still gives 100. When the range is not positive, the step
      // equals the range size itself.
      int totalNumberOfNodes = maxSearchRange - minSearchRange;
      int sectionStep;
      if (totalNumberOfNodes > 0)
      {
        sectionStep = (int)Math.Ceiling((double)totalNumberOfNodes / (double)sections);
      }
      else
      {
        sectionStep = totalNumberOfNodes;
      }
      int min = minSearchRange, max = minSearchRange + sectionStep;
      for (int i = 0; i < sections; i++)
      {
        if (max > maxSearchRange)
        {
          max = maxSearchRange;
        }
        HashSet<int> sectionIndex = new HashSet<int>();
        // A section narrower than its quota yields all of its indexes instead of looping forever.
        int sectionTarget = Math.Min(totalNumberOfSectionNodes, max - min);
        while (sectionIndex.Count < sectionTarget)
        {
          int index = r.Next(min, max);
          sectionIndex.Add(index);
        }
        indexes.UnionWith(sectionIndex);
        // Each section starts where the previous one ended, so sections never overlap.
        min = max;
        max = max + sectionStep;
      }
      return indexes;
    }
    /// <summary>
    /// Covers the indexes from the clicked value to 100 positions after it, both ends included,
    /// clipped to the last sibling. Starting at index 40, values 41 to 140 are turned on.
    /// </summary>
    private void SelectNextNAttributeValues(TreeListNode node, bool isFirstNodeUpdated, int totalNumberOfNextNodes)
    {
      if ((node?.Tag as IEntitySelectionTreeNodeTag)?.NodeType != TreeNodeDataType.AttributeValue)
      {
        return;
      }

      TreeListNode attrNode = node.ParentNode;
      int rangeStart = mTreeList.GetNodeIndex(node);
      int rangeEnd = rangeStart + totalNumberOfNextNodes;
      int maxRangeEnd = mTreeList.GetNodeIndex(attrNode?.Nodes.LastNode);
      if (rangeEnd > maxRangeEnd)
      {
        rangeEnd = maxRangeEnd;
      }
      HashSet<String> valsToCheck = new HashSet<string>();
      if (attrNode != null)
      {
        foreach (TreeListNode childNode in attrNode.Nodes)
        {
          AttributeValueTreeNodeTag childTag = (AttributeValueTreeNodeTag)childNode.Tag;
          int childNodeIndex = mTreeList.GetNodeIndex(childNode);
          // Outside the range, already-checked values stay checked and the others stay off.
          if (childNodeIndex < rangeStart || childNodeIndex > rangeEnd)
          {
            if (childNode.Checked)
            {
              valsToCheck.Add(childTag.Value);
            }
            continue;
          }
          // The clicked value is turned on only for "Select This And Next", and only if it is
          // unlocked. Otherwise it is kept only if it was already checked.
          if (childNodeIndex == rangeStart)
          {
            if (childNode.Checked || (isFirstNodeUpdated && !childNode.IsLocked()))
            {
              valsToCheck.Add(childTag.Value);
            }
            continue;
          }
          // Inside the range, every unlocked value is turned on, and locked values keep their
          // current state.
          if (childNode.Checked || (!childNode.IsLocked() && !childNode.Checked))
          {
            valsToCheck.Add(childTag.Value);
          }
        }
      }

      // The set is applied to this attribute and to each matching attribute in other entity types.
      SetSpecifiedStatesForAllChildren(attrNode, valsToCheck);
      foreach (TreeListNode match in FindMatchingNodes(attrNode))
      {
        SetSpecifiedStatesForAllChildren(match, valsToCheck);
      }
      UpdateParentNodeCheckStates();
      RaiseCriteriaChanged();
    }
    private void SetSameStateForAllChildren(TreeListNode node, bool check)
    {
      // Non-attribute nodes are ignored. Unlocked values all take the given state and locked ones
      // keep theirs. Both resulting sets then replace the attribute's criteria.
      if (node.Tag is not IEntitySelectionTreeNodeTag { NodeType: TreeNodeDataType.Attribute })
        return;
      _nodesLoading = true;
      mTreeList.BeginUpdate();
      HashSet<string> checkedValues = new HashSet<string>();
      HashSet<string> uncheckedValues = new HashSet<string>();
      foreach (TreeListNode valNode in node.Nodes)
      {
        AttributeValueTreeNodeTag valTag = (AttributeValueTreeNodeTag)valNode.Tag;
        if (valNode.IsLocked())
        {
          if (valNode.Checked)
          {
            checkedValues.Add(valTag.Value);
          }
          else
          {
            uncheckedValues.Add(valTag.Value);
          }
          continue;
        }

        valNode.Checked = check;
        if (check)
        {
          checkedValues.Add(valTag.Value);
        }
        else
        {
          uncheckedValues.Add(valTag.Value);
        }
      }
      _nodesLoading = false;
      mTreeList.EndUpdate();
      UpdateCriteriaForAttribute(EntityTypeNameForNode(node), AttributeNameForNode(node), checkedValues, uncheckedValues);
    }

    /// <summary>
    /// Walks the tree bottom-up so each parent is computed from children that are already final.
    /// Leaves are never changed.
    /// </summary>
    private void UpdateParentNodeCheckStates()
    {
      Action<TreeListNode> updateNode = null;

      updateNode = node =>
      {
        if (node.Nodes.Count > 0)
        {


          foreach (TreeListNode child in node.Nodes)
          {
            updateNode.Invoke(child);
          }
          // The first child's state seeds the result, and any differing child makes it
          // Indeterminate. Checked, Checked and Unchecked children give Indeterminate, while three
          // Checked give Checked.
          CheckState checkState = CheckState.Indeterminate;
          checkState = node.Nodes[0].CheckState;
          foreach (TreeListNode child in node.Nodes)
          {
            if (child.CheckState != checkState)
            {
              checkState = CheckState.Indeterminate;
              break;
            }
          }
          // The state is written only when it differs.
          if (node.CheckState != checkState)
            node.CheckState = checkState;
        }
      };

      // Set so the parent state changes made here do not reach NodeChanged's handling.
      _nodesLoading = true;
      mTreeList.BeginUpdate();
      foreach (TreeListNode topLevelNode in mTreeList.Nodes)
      {
        updateNode.Invoke(topLevelNode);
      }
      mTreeList.EndUpdate();
      _nodesLoading = false;
    }
    private string EntityTypeNameForNode(TreeListNode node)
    {
      // Returns an empty string for node types that carry no entity type name, which callers treat
      // as "nothing to update".
      IEntitySelectionTreeNodeTag anyTag = node.Tag as IEntitySelectionTreeNodeTag;
      switch (anyTag.NodeType)
      {
        case TreeNodeDataType.EntityType:
          return ((EntityTypeTreeNodeTag)anyTag).EntityTypeName;
        case TreeNodeDataType.Attribute:
          return ((AttributeTreeNodeTag)anyTag).EntityTypeName;
        case TreeNodeDataType.AttributeValue:
          return ((AttributeValueTreeNodeTag)anyTag).EntityTypeName;
        default:
          return string.Empty;
      }
    }

    private string AttributeNameForNode(TreeListNode node)
    {
      // Entity type and scenario nodes have no attribute, so they give an empty string, which
      // makes Invert Selection and UpdateCriteriaForAttribute return early.
      IEntitySelectionTreeNodeTag anyTag = node.Tag as IEntitySelectionTreeNodeTag;
      switch (anyTag.NodeType)
      {
        case TreeNodeDataType.Attribute:
          return ((AttributeTreeNodeTag)anyTag).AttributeName;
        case TreeNodeDataType.AttributeValue:
          return ((AttributeValueTreeNodeTag)anyTag).AttributeName;
        default:
          return string.Empty;
      }
    }
  }
}
