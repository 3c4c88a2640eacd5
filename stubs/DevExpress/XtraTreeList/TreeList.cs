// Stand-in for DevExpress.XtraTreeList.TreeList, written from this program's callers: a tree of
// TreeListNodes with cell values per column, shown by the WinForms TreeView it derives from (the
// first column's text, the select image, the state image and check boxes); focus, hit testing,
// node iteration, dragging a node (as a TreeListNode in the drag data) and the events the
// program handles.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Derives from the WinForms TreeView, unlike the DevExpress TreeList, which is a control of
    /// its own, so TreeView members such as the inherited Nodes, SelectedNode and check boxes are
    /// reachable here that the real control does not offer.
    /// </summary>
    public class TreeList : TreeView, ISupportInitialize
    {
        int _nextId, _unboundLoads;
        bool _settingCheck;
        object _selectImageList, _stateImageList;
        TreeListNode _lastFocused;

        public TreeList()
        {
            Nodes = new TreeListNodes(this);
            HideSelection = false;
            NodesIterator = new TreeListNodesIterator(this);
            OptionsView = new TreeListOptionsView(this);
        }

        public new TreeListNodes Nodes { get; }
        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
        public TreeListNodesIterator NodesIterator { get; }
        public TreeListOptionsView OptionsView { get; }
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsDragAndDrop OptionsDragAndDrop { get; } = new TreeListOptionsDragAndDrop();
        public TreeListOptionsCustomization OptionsCustomization { get; } = new TreeListOptionsCustomization();
        public TreeListOptionsFilter OptionsFilter { get; } = new TreeListOptionsFilter();
        public int FixedLineWidth { get; set; }
        public int HorzScrollStep { get; set; }
        public int MinWidth { get; set; }
        public int TreeLevelWidth { get => Indent; set => Indent = value; }

        /// <summary>Images shown before each node's text (an ImageList or ImageCollection).</summary>
        public object SelectImageList { get => _selectImageList; set { _selectImageList = value; ImageList = AsImageList(value); } }
        /// <summary>Images shown before the select image (an ImageList or ImageCollection).</summary>
        public new object StateImageList { get => _stateImageList; set { _stateImageList = value; base.StateImageList = AsImageList(value); } }
        static ImageList AsImageList(object images) => images as ImageList ?? (images as ImageCollection)?.ImageList;

        public event GetStateImageEventHandler GetStateImage;
        public event GetSelectImageEventHandler GetSelectImage;
        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
        public event NodeChangedEventHandler NodeChanged;
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event NodeEventHandler AfterFocusNode;
        public new event NodeEventHandler AfterExpand;
        public new event NodeEventHandler AfterCollapse;
        public event NodeClickEventHandler SelectImageClick;
        public event NodeClickEventHandler StateImageClick;
        public event BeforeDragNodeEventHandler BeforeDragNode;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event FilterNodeEventHandler FilterNode;
        /// <summary>
        /// Nothing in this stub raises CompareNodeValues, and it never sorts nodes by a column's
        /// SortOrder, while the DevExpress TreeList sorts its nodes by the sorted columns and
        /// raises this event to let handlers compare them.
        /// </summary>
        public event CompareNodeValuesEventHandler CompareNodeValues;

        /// <summary>Makes every node of this tree; a derived tree returns its own node type.</summary>
        protected virtual TreeListNode CreateNode(int nodeID, TreeListNodes owner, object tag) => new TreeListNode(nodeID, owner);
        internal TreeListNode NewNode(TreeListNodes owner, object tag) => CreateNode(_nextId++, owner, tag);

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag = null) =>
            (parentNode?.Nodes ?? Nodes).Add(nodeData as object[] ?? new[] { nodeData }, tag);
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, CheckState checkState)
        {
            var node = AppendNode(nodeData, parentNode);
            node.CheckState = checkState;
            return node;
        }
        public TreeListNode AppendNode(object nodeData, int parentNodeId) =>
            AppendNode(nodeData, FindNodeByID(parentNodeId));

        public TreeListNode FindNodeByID(int id) => FindNode(n => n.Id == id);
        public TreeListNode FindNode(Predicate<TreeListNode> match) => GetNodeList().FirstOrDefault(n => match(n));

        /// <summary>All nodes, depth first, parents before their children.</summary>
        public List<TreeListNode> GetNodeList()
        {
            var list = new List<TreeListNode>();
            void Walk(TreeListNodes nodes) { foreach (var n in nodes) { list.Add(n); Walk(n.Nodes); } }
            Walk(Nodes);
            return list;
        }

        public int GetNodeIndex(TreeListNode node) => node?.Owner.IndexOf(node) ?? -1;
        public TreeListColumn GetColumnByVisibleIndex(int visibleIndex) => Columns.FirstOrDefault(c => c.Visible && c.VisibleIndex == visibleIndex);

        public void ClearNodes() { Nodes.Clear(); FocusedNode = null; }
        /// <summary>Nodes added until EndUnboundLoad are shown, with their images and cell styles asked for, at its end.</summary>
        public void BeginUnboundLoad() { _unboundLoads++; BeginUpdate(); }
        public void EndUnboundLoad() { _unboundLoads--; EndUpdate(); InvalidateNodes(); }

        public TreeListNode FocusedNode
        {
            get => SelectedNode?.Tag as TreeListNode;
            set { SelectedNode = value?.Shown; if (value == null) OnFocusMoved(); }
        }

        /// <summary>The selected nodes: the focused one, as the tree selects one node at a time.</summary>
        public IList<TreeListNode> Selection => FocusedNode == null ? new TreeListNode[0] : new[] { FocusedNode };

        /// <summary>
        /// Fills in only the node, unlike the DevExpress hit info, which also reports the column
        /// and the kind of element under the point.
        /// </summary>
        public TreeListHitInfo CalcHitInfo(Point point) => new TreeListHitInfo { Node = GetNodeAt(point)?.Tag as TreeListNode };

        /// <summary>Index of the first shown node among the nodes that can be scrolled to.</summary>
        public int TopVisibleNodeIndex
        {
            get => VisibleNodes().IndexOf(TopNode?.Tag as TreeListNode);
            set { var list = VisibleNodes(); if (value >= 0 && value < list.Count) TopNode = list[value].Shown; }
        }
        List<TreeListNode> VisibleNodes() => GetNodeList().Where(n => n.Visible && (n.ParentNode == null || n.ParentNode.Shown.IsExpanded)).ToList();

        public void SetNodeCheckState(TreeListNode node, CheckState state, bool checkChildren = false)
        {
            node.CheckState = state;
            if (checkChildren) foreach (var child in node.Nodes) SetNodeCheckState(child, state, true);
        }

        /// <summary>Shows every node anew, asking the handlers again for images and cell styles.</summary>
        public void InvalidateNodes() { foreach (var n in GetNodeList()) RefreshNode(n); Invalidate(); }
        public void LayoutChanged() => InvalidateNodes();
        public override void Refresh() { InvalidateNodes(); base.Refresh(); }

        /// <summary>Hides the nodes the FilterNode handlers reject (and shows the others).</summary>
        public void FilterNodes()
        {
            foreach (var n in GetNodeList())
            {
                var e = new FilterNodeEventArgs(n);
                FilterNode?.Invoke(this, e);
                if (e.Handled) n.Visible = e.NodeVisible;
            }
        }

        internal void RefreshNode(TreeListNode node)
        {
            if (_unboundLoads > 0) return;
            var shown = node.Shown;
            // All visible columns are joined into the one text of a TreeView node, two spaces
            // apart, while the DevExpress TreeList draws each column's cell in its own column.
            shown.Text = string.Join("  ", Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex)
                .Select(c => node.GetDisplayText(Columns.IndexOf(c))).DefaultIfEmpty(node.GetDisplayText(0)));
            var state = new GetStateImageEventArgs(node) { NodeImageIndex = node.StateImageIndex };
            GetStateImage?.Invoke(this, state);
            var select = new GetSelectImageEventArgs(node) { NodeImageIndex = node.ImageIndex };
            GetSelectImage?.Invoke(this, select);
            shown.StateImageIndex = state.NodeImageIndex;
            shown.ImageIndex = select.NodeImageIndex;
            shown.SelectedImageIndex = GetSelectImage != null || node.SelectImageIndex < 0 ? select.NodeImageIndex : node.SelectImageIndex;
            var style = new GetCustomNodeCellStyleEventArgs(node, GetColumnByVisibleIndex(0)) { Appearance = { Font = Font, ForeColor = ForeColor, BackColor = BackColor } };
            NodeCellStyle?.Invoke(this, style);
            shown.NodeFont = style.Appearance.Font == Font ? null : style.Appearance.Font;
            shown.ForeColor = style.Appearance.ForeColor == ForeColor ? Color.Empty : style.Appearance.ForeColor;
            shown.BackColor = style.Appearance.BackColor == BackColor ? Color.Empty : style.Appearance.BackColor;
        }

        internal void SetShownChecked(TreeListNode node, bool value)
        {
            _settingCheck = true;
            try { node.Shown.Checked = value; } finally { _settingCheck = false; }
        }

        internal void RaiseNodeChanged(TreeListNode node, NodeChangeTypeEnum change)
        {
            if (node.TreeList == this) NodeChanged?.Invoke(this, new NodeChangedEventArgs(node, change));
        }

        static TreeListNode Of(TreeViewEventArgs e) => e.Node?.Tag as TreeListNode;

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            var node = Of(e);
            if (_settingCheck || node == null) return;
            node.CheckState = e.Node.Checked ? CheckState.Checked : CheckState.Unchecked;
            // Recursive checking here only copies the state down to the children, while the
            // DevExpress TreeList also updates the parents, showing a parent as indeterminate when
            // its children differ.
            if (OptionsBehavior.AllowRecursiveNodeChecking) SetNodeCheckState(node, node.CheckState, true);
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            AfterExpand?.Invoke(this, new NodeEventArgs(Of(e)));
            RaiseNodeChanged(Of(e), NodeChangeTypeEnum.Expanded);
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            AfterCollapse?.Invoke(this, new NodeEventArgs(Of(e)));
            RaiseNodeChanged(Of(e), NodeChangeTypeEnum.Expanded);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            OnFocusMoved();
        }

        void OnFocusMoved()
        {
            var old = _lastFocused;
            _lastFocused = FocusedNode;
            if (old == _lastFocused) return;
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, _lastFocused));
            AfterFocusNode?.Invoke(this, new NodeEventArgs(_lastFocused));
        }

        /// <summary>A click left of a node's text lands on its select image, and further left on its state image.</summary>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            var node = e.Node?.Tag as TreeListNode;
            if (node == null || e.X >= e.Node.Bounds.Left) return;
            int imageWidth = ImageList != null && e.Node.ImageIndex >= 0 ? ImageList.ImageSize.Width + 3 : 0;
            if (e.X >= e.Node.Bounds.Left - imageWidth) SelectImageClick?.Invoke(this, new NodeClickEventArgs(node, e.Location));
            else if (base.StateImageList != null) StateImageClick?.Invoke(this, new NodeClickEventArgs(node, e.Location));
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            var node = (e.Item as TreeNode)?.Tag as TreeListNode;
            var args = new BeforeDragNodeEventArgs(node) { CanDrag = OptionsDragAndDrop.DragNodesMode != DragNodesMode.None };
            BeforeDragNode?.Invoke(this, args);
            if (!args.CanDrag) return;
            base.OnItemDrag(e);
            // The drop handlers read the dragged node from the data as a TreeListNode.
            var data = new DataObject();
            data.SetData(typeof(TreeListNode), node);
            DoDragDrop(data, DragDropEffects.Move | DragDropEffects.Copy);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // The WinForms tree toggles a node on double click; the option says whether to keep that.
            var node = GetNodeAt(e.Location);
            bool wasExpanded = node?.IsExpanded ?? false;
            base.OnMouseDoubleClick(e);
            if (node != null && !OptionsBehavior.AllowExpandOnDblClick && node.IsExpanded != wasExpanded)
            {
                if (wasExpanded) node.Expand(); else node.Collapse();
            }
        }

        /// <summary>A right click focuses the node under the mouse and offers the PopupMenuShowing handlers a node menu.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right || PopupMenuShowing == null) return;
            var node = CalcHitInfo(e.Location).Node;
            var menu = node == null ? new TreeListMenu(this) : new TreeListNodeMenu(this, node);
            var args = new PopupMenuShowingEventArgs(menu, e.Location);
            PopupMenuShowing(this, args);
            if (args.Allow && args.Menu != null && args.Menu.Items.Count > 0) args.Menu.Show(this, e.Location);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class TreeListNodesIterator
    {
        readonly TreeList _treeList;
        internal TreeListNodesIterator(TreeList treeList) { _treeList = treeList; }
        public void DoOperation(Action<TreeListNode> operation) { foreach (var n in _treeList.GetNodeList()) operation(n); }
        public void DoOperation(TreeListOperation operation) { foreach (var n in _treeList.GetNodeList()) operation.Execute(n); }
    }

    public class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
        public new TreeListColumn Add() { var c = new TreeListColumn { Visible = true, VisibleIndex = Count }; Add(c); return c; }
        public TreeListColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
        internal int IndexOfField(string fieldName) => FindIndex(c => c.FieldName == fieldName || c.Name == fieldName);
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public int MinWidth { get; set; }
        public int Width { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public DevExpress.XtraTreeList.ColumnSortMode SortMode { get; set; }
        public SortOrder SortOrder { get; set; }
        public DevExpress.XtraTreeList.Data.UnboundColumnType UnboundType { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
    }

    public class TreeListOptionsColumn
    {
        public bool AllowMove { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowEdit { get; set; } = true;
    }
}

namespace DevExpress.XtraTreeList.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}
