/*
 * Shows a tree of the causes or the uses of one selected model variable, built recursively through
 * the application command target. The four-argument constructor stores the variable and calls
 * Repopulate, which clears the DevExpress tree list inside an unbound load, grows it from the
 * variable with AddNode (causes) or AddNodeOfUse (uses), restores the scroll position and expands
 * every node. A branch stops growing at a node whose label repeats an ancestor's label, and that
 * node is shown in parentheses. Opening a node's context menu stores that node's element, which
 * the highlight, edit and show handlers then read, and the highlight is painted by the cell style
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Menu;
using DevExpress.Utils.Menu;
using VentityGlobals;
using GarveRo;
using GalraTia.MenuBuilding;

using System.Drawing;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GalraTia.ItemEditor;


namespace GalraTia.DataVisualization.CausalTracing
{
   public partial class CausalTracingTree : UserControl, IDockableControl, IModelItemEditor, IUpdatableFromModel
   {
      /// <summary>
      /// Set only by the constructors; used for the results check in the context menu and the
      /// lookup in TargetExistsInModel.
      /// </summary>
      private readonly ModelDocument _modelDocument;
      /// <summary>
      /// Root of the tree, set only by the four-argument constructor; its owner's name decides
      /// whether child labels get an owner prefix.
      /// </summary>
      private readonly ICausalTreeNode _selectedVariable;
      private readonly ICausalTreeNode _parentOfSelectedVariable;
      /// <summary>
      /// Written when a node's context menu opens and read later by the menu click handlers, so it
      /// always refers to the last right-clicked node.
      /// </summary>
      private VCausalElement _contextMenuVariable;
      /// <summary>
      /// Compared with every node's Tag while cells are styled, so all nodes for that element are
      /// painted.
      /// </summary>
      private VCausalElement _highlightedVariable;
      /// <summary>
      /// True while Repopulate runs, so that UpdateForModelChanges does not start a second rebuild.
      /// </summary>
      private bool _isPopulating = false;
      /// <summary>
      /// True builds the causes tree from DoGetVariablesOfCauses; false builds the uses tree from
      /// DoGetVariablesOfUses.
      /// </summary>
      private readonly bool _isCausalTree;
      private IWinStyleProxy _winProxy;

      /// <summary>
      /// The list order fixes the image list indices, because the image list is built from this
      /// same list; for example, Action maps to index 8 and EntityType to index 10.
      /// </summary>
      public static readonly List<ImageKeeper.ImageID> ImageIds = new List<ImageKeeper.ImageID> { ImageKeeper.MI16_AGGREGATE, ImageKeeper.MI16_ATTRIBUTE, ImageKeeper.MI16_AUXILIARY,
                                                                           ImageKeeper.MI16_DATA_VARIABLE, ImageKeeper.MI16_FLOW, ImageKeeper.MI16_STOCK,
                                                                           ImageKeeper.MI16_TRIGGER, ImageKeeper.MI16_TABLE_FUNC,
                                                                           ImageKeeper.MI16_ACTION, ImageKeeper.MI16_COLLECTION, ImageKeeper.MI16_ENTITY_TYPE };

      /// <summary>
      /// Returns the node type's position in ImageIds, with Action and kActionGroup sharing the
      /// action icon, and -1 for any type not listed.
      /// </summary>
      public static int IconForVariable(ICausalTreeNode modelTreeNode)
      {
         switch (modelTreeNode.TargetTreeNodeType)
         {
            case ModelTreeNodeType.Action:
               return ImageIds.IndexOf(ImageKeeper.MI16_ACTION);
            case ModelTreeNodeType.kActionGroup:
               return ImageIds.IndexOf(ImageKeeper.MI16_ACTION);
            case ModelTreeNodeType.Aggregate:
               return ImageIds.IndexOf(ImageKeeper.MI16_AGGREGATE);
            case ModelTreeNodeType.Attribute:
               return ImageIds.IndexOf(ImageKeeper.MI16_ATTRIBUTE);
            case ModelTreeNodeType.Auxiliary:
               return ImageIds.IndexOf(ImageKeeper.MI16_AUXILIARY);
            case ModelTreeNodeType.Collection:
               return ImageIds.IndexOf(ImageKeeper.MI16_COLLECTION);
            case ModelTreeNodeType.DataVariable:
               return ImageIds.IndexOf(ImageKeeper.MI16_DATA_VARIABLE);
            case ModelTreeNodeType.EntityType:
               return ImageIds.IndexOf(ImageKeeper.MI16_ENTITY_TYPE);
            case ModelTreeNodeType.Flow:
               return ImageIds.IndexOf(ImageKeeper.MI16_FLOW);
            case ModelTreeNodeType.Stock:
               return ImageIds.IndexOf(ImageKeeper.MI16_STOCK);
            case ModelTreeNodeType.TableFunction:
               return ImageIds.IndexOf(ImageKeeper.MI16_TABLE_FUNC);
            case ModelTreeNodeType.Trigger:
               return ImageIds.IndexOf(ImageKeeper.MI16_TRIGGER);
         }

         return -1;
      }

      private TreeListColumn textColumn;
      public static Color CTDCOLOR_BASE = Color.Aquamarine;
      public static Color CTDCOLOR_ACTION = Color.Red;
      public static Color CTDCOLOR_ENTITTY = Color.LimeGreen;
      public static Color CTDCOLOR_TRIGGER = Color.Yellow;
      public static Color CTDCOLOR_COLLECTION = Color.MediumSeaGreen;


      /// <summary>
      /// Only Action, Collection, EntityType and Trigger get a color; null and every other type
      /// give Color.Empty.
      /// </summary>
      public static Color CausalTracingDiagramColors(ICausalTreeNode modelTreeNode)
      {
         if (modelTreeNode == null)
         {
            return Color.Empty;
         }   
         switch (modelTreeNode.TargetTreeNodeType)
         {
            case ModelTreeNodeType.Action:
               return CTDCOLOR_ACTION;
            case ModelTreeNodeType.Collection:
               return CTDCOLOR_COLLECTION;
            case ModelTreeNodeType.EntityType:
               return CTDCOLOR_ENTITTY;
            case ModelTreeNodeType.Trigger:
               return CTDCOLOR_TRIGGER;
         }
         return Color.Empty;
      }

      public CausalTracingTree()
      {
         InitializeComponent();
         // Built from ImageIds so that the indices from IconForVariable point at the matching
         // icons.
         causalTreeView.SelectImageList = ImageKeeper.MakeImageList(this, ImageIds);
      }
      
      public CausalTracingTree(IAppCommandTarget appCommandTarget, ModelDocument modelDoc) : this()
      {
         App = appCommandTarget;
         _modelDocument = modelDoc;
      }

      
      public CausalTracingTree (IAppCommandTarget appCommandTarget, ModelDocument modelDoc, ICausalTreeNode variable, bool isCausalTree) : this()
      {
         App = appCommandTarget;
         _modelDocument = modelDoc;
         _selectedVariable = variable;
         // Read once here; TargetExistsInModel later looks up the variable under this owner's
         // name.
         _parentOfSelectedVariable = variable.Parent as ICausalTreeNode;
         _isCausalTree = isCausalTree;
         Repopulate();
      }

      #region Context Menu

      private void causalTreeView_PopupMenuShowing(object sender, DevExpress.XtraTreeList.PopupMenuShowingEventArgs e)
      {
         if (e.Menu is TreeListNodeMenu)
         {
            // Focuses the right-clicked node so the menu reflects it, then takes its element from
            // the node's Tag.
            causalTreeView.FocusedNode = (e.Menu as TreeListNodeMenu).Node;
            _contextMenuVariable = causalTreeView.FocusedNode.Tag as VCausalElement;
            var highlightItem = new DXMenuItem("Highlight \"" + _contextMenuVariable.Name + "\"", Highlight_ItemClick);
            e.Menu.Items.Add(highlightItem);

            var editItem = new DXMenuItem("Edit " + _contextMenuVariable.TargetTreeNodeType.ToString(), Edit_ItemClick);
            e.Menu.Items.Add(editItem);

            var showInDiagramItem = new DXMenuItem("Show In Diagram", ShowInDiagram_ItemClick);
            e.Menu.Items.Add(showInDiagramItem);

            // Plot, data table and causal tracing table items are added only when the results hold
            // this variable; the causal tree items are added in either case.
            bool resultsContain = _modelDocument.ResultsContain(_contextMenuVariable);

            if (resultsContain)
            {
               
               MenuBuilder.AddPlotMenuItems(App, _modelDocument, _contextMenuVariable, e.Menu, resultsContain);
               MenuBuilder.AddDataTableMenuItems(App, _modelDocument, _contextMenuVariable, e.Menu);
               MenuBuilder.AddCausalTracingTableMenuItem(App, _modelDocument, _contextMenuVariable, e.Menu);
            }
            MenuBuilder.AddCausalTreeMenuItems(App, _contextMenuVariable, e.Menu);
         }
      }

      #endregion Context Menu

      #region Custom Colors
      private void causalTreeView_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
      {
         // Equals runs on every node's Tag, so each node showing the highlighted element is
         // painted, not only the clicked one.
         if (e.Node.Tag.Equals(_highlightedVariable))
         {
            e.Appearance.BackColor = Color.GreenYellow;
         }
      }
      #endregion Custom Colors

      #region TreeListControl
      private void ExpandNodes()
      {
         // Repopulate appends exactly one root, so expanding node 0 opens the whole tree.
         causalTreeView.Nodes[0].ExpandAll();
      }

      private void ClearNodes()
      {
         causalTreeView.ClearNodes();
      }

      /// <summary>
      /// Appends the node, and for a VCausalElement tag also sets its icon and recurses into its
      /// causes; any other tag stays a leaf. If an ancestor has the same label, ignoring case, the
      /// node gets a parenthesized label and no children, so a cycle A caused by B caused by A ends
      /// with "(A)" at the third level.
      /// </summary>
      private void AddNode(TreeListNode parent, string currentNodeName, ICausalTreeNode currentNodeTag)
      {
         TreeListNode newNode = causalTreeView.AppendNode(new object[] { currentNodeName }, parent, currentNodeTag);
         if (!(currentNodeTag is VCausalElement)) return;
         newNode.ImageIndex = IconForVariable(currentNodeTag);
         newNode.SelectImageIndex = IconForVariable(currentNodeTag);

         if (HasAncestorNode(newNode, currentNodeName))
         {
            TreeListUtils.SetLabel(newNode, "(" + currentNodeName + ")");
            return;
         }

         List<Variable> variableList = App.DoGetVariablesOfCauses(currentNodeTag);


         foreach (Variable variable in variableList)
         {
            string variableName = variable.Name;
            // A variable owned by something other than the selected variable's owner is labelled
            // "Owner.Name", and that full label is what the ancestor check compares.
            if (!_selectedVariable.Parent.Name.Equals(variable.Parent.Name))
            {
               variableName = variable.Parent.Name + '.' + variable.Name;
            }
            AddNode(newNode, variableName, variable);
         }
      }

      /// <summary>
      /// Same steps as AddNode, but children come from the variables that use the element, so the
      /// tree shows where a value flows to.
      /// </summary>
      private void AddNodeOfUse(TreeListNode parent, string currentNodeName, ICausalTreeNode currentNodeTag)
      {
         TreeListNode newNode = causalTreeView.AppendNode(new object[] { currentNodeName }, parent, currentNodeTag);
         if (!(currentNodeTag is VCausalElement)) return;
         newNode.ImageIndex = IconForVariable(currentNodeTag);
         newNode.SelectImageIndex = IconForVariable(currentNodeTag);

         if (HasAncestorNode(newNode, currentNodeName))
         {
            TreeListUtils.SetLabel(newNode, "(" + currentNodeName + ")");
            return;
         }

         List<Variable> variableList = App.DoGetVariablesOfUses(currentNodeTag);

         foreach (Variable variable in variableList)
         {
            string variableName = variable.Name;
            if (!_selectedVariable.Parent.Name.Equals(variable.Parent.Name))
            {
               variableName = variable.Parent.Name + '.' + variable.Name;
            }
            AddNodeOfUse(newNode, variableName, variable);
         }
      }

      /// <summary>
      /// Walks up from the node's parent, without checking the node itself, and reports whether any
      /// ancestor has that label. A limit of zero or less searches up to the root; with a limit of
      /// 2 it checks the parent and the grandparent, then returns.
      /// </summary>
      private static bool HasAncestorNode(TreeListNode node, string ancestorNodeName, int maxNumberOfLevelsToSearch = -1)
      {
         bool result = false;
         TreeListNode parent = node;
         int level = 0;
         while (parent?.ParentNode != null)
         {
            parent = parent.ParentNode;
            level++;
            if (TreeListUtils.IsLabeled(parent, ancestorNodeName, StringComparison.InvariantCultureIgnoreCase))
            {
               result = true;
            }
            if (maxNumberOfLevelsToSearch > 0 && (maxNumberOfLevelsToSearch - 1) < level)
            {
               return result;
            }
         }

         return result;
      }
      #endregion TreeListControl

      #region Event Handlers

      void Highlight_ItemClick(object sender, EventArgs e)
      {
         // LayoutChanged makes the tree repaint, so the cell style handler runs again with the new
         // highlight.
         _highlightedVariable = _contextMenuVariable;
         causalTreeView.LayoutChanged();
      }

      void Edit_ItemClick(object sender, EventArgs e)
      {
         App.EditItemAndShowInInspectorAndDiagram(_contextMenuVariable.Name, _contextMenuVariable.TargetTreeNodeType, _contextMenuVariable.Parent);
      }

      void ShowInDiagram_ItemClick(object sender, EventArgs e)
      {
         App.ShowItemInInspectorAndDiagram(_contextMenuVariable.Name, _contextMenuVariable.TargetTreeNodeType, _contextMenuVariable.Parent);
      }
      #endregion Event Handlers


      public IWinStyleProxy WinProxy
      {
         get => _winProxy;
         // Can be set once only; a second set throws, and the first applies the caption and tab
         // text straight away.
         set
         {
            if (_winProxy != null)
               throw new InvalidOperationException("Already set!");
            _winProxy = value;
            UpdateWindowDressing();
         }
      }

      public IAppCommandTarget App {get; set;}

      /// <summary>
      /// With owner "Model" and variable "Pop", the caption is "Model.Pop: Causes Tree" or
      /// "Model.Pop: Uses Tree", and the tab text is "Model.Pop" in both cases.
      /// </summary>
      public void UpdateWindowDressing()
      {
         if (WinProxy != null)
         {
            string label = $@"{_selectedVariable.Parent.Name}.{_selectedVariable.Name}";
            if (_isCausalTree)
            {
               WinProxy.SetCaption($@"{label}: Causes Tree");
               WinProxy.SetTabText(label);
            }
            else
            {
               WinProxy.SetCaption($@"{label}: Uses Tree");
               WinProxy.SetTabText(label);
            }
         }
      }

      public bool Equals(IDockableControl panel)
      {
         // Two panels match when their selected variables share a name and owner and both show the
         // same direction, causes or uses.
         if (panel is CausalTracingTree ctt && _selectedVariable != null && ctt._selectedVariable != null &&
             ctt._selectedVariable.Name.Equals(_selectedVariable.Name) && ctt._isCausalTree == _isCausalTree &&
             string.Equals(ctt._selectedVariable.Parent?.Name, _selectedVariable.Parent?.Name))
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// Rebuilds the tree for any change set, whatever it contains, unless a rebuild is already
      /// running or the control is disposed.
      /// </summary>
      public void UpdateForModelChanges(IEnumerable<IModelChangeDescriptor> changes)
      {
         if (_isPopulating || IsDisposed) 
            return;
         Repopulate();
         UpdateWindowDressing();
      }

      public void Repopulate()
      {
         // Set before the thread check; the marshalled call sets it again and clears it in its
         // finally block, and Invoke waits for that call to finish.
         _isPopulating = true;
         if (causalTreeView.InvokeRequired)
         {
            causalTreeView.Invoke(new MethodInvoker(Repopulate));
            return;
         }

         // The top visible row is saved before the nodes are cleared and restored after
         // rebuilding, so the view keeps its scroll position.
         int topIndex = causalTreeView.TopVisibleNodeIndex;
         causalTreeView.BeginUnboundLoad();
         try
         {
            ClearNodes();
            if (_isCausalTree)
            {
               AddNode(null, _selectedVariable.Name, _selectedVariable);
            }
            else
            {
               AddNodeOfUse(null, _selectedVariable.Name, _selectedVariable);
            }

            causalTreeView.TopVisibleNodeIndex = topIndex;
            ExpandNodes();
         }
         catch (Exception E)
         {
            // Errors are logged with a timestamp and not rethrown, so the tree can be left partly
            // built; the finally block still ends the unbound load and clears the flag.
            AppGlobals.ConsoleWriter.AppendWithTimestamp(E.Message);
         }
         finally
         {
            causalTreeView.EndUnboundLoad();
            _isPopulating = false;
         }
         causalTreeView.InvalidateNodes();
      }

      /// <summary>
      /// Returns false for any item, so this control never counts as the editor for a model item.
      /// </summary>
      public bool IsEditorFor(IModelTreeNode item)
      {
         return false;
      }

      public bool TargetExistsInModel()
      {
         // True when the entity type or collection named after the stored owner has a variable
         // with the selected variable's name.
         return (_modelDocument.ModelObj.EntityTypeOrCollection(_parentOfSelectedVariable.Name).GetVariable(_selectedVariable.Name) != null);
      }

      /// <summary>
      /// Does nothing, because the tree is read-only and holds no pending edits.
      /// </summary>
      public void CommitChanges()
      {
      }
   }
}
