// Stand-in for DevExpress.XtraTreeList.Nodes (TreeListNode, TreeListNodes, TreeListOperation),
// written from this program's callers. A node keeps its cell values and shows itself through a
// WinForms TreeNode of its TreeList.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        int _imageIndex = -1, _selectImageIndex = -1, _stateImageIndex = -1;
        bool _visible = true;
        CheckState _checkState;
        internal readonly TreeNode Shown = new TreeNode();

        public TreeListNode(int id, TreeListNodes owner)
        {
            Id = id;
            Owner = owner;
            Nodes = new TreeListNodes(owner.TreeList, this);
            Shown.Tag = this;
        }

        public int Id { get; }
        public TreeListNodes Owner { get; }
        public TreeList TreeList => Owner.TreeList;
        public TreeListNodes Nodes { get; }
        public TreeListNode ParentNode => Owner.ParentNode;
        public TreeListNode RootNode => ParentNode == null ? this : ParentNode.RootNode;
        public bool HasChildren => Nodes.Count > 0;
        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;
        public object Tag { get; set; }

        public object GetValue(int columnIndex) => _values.TryGetValue(columnIndex, out var v) ? v : null;
        public object GetValue(TreeListColumn column) => GetValue(TreeList.Columns.IndexOf(column));
        public object GetValue(string fieldName) => GetValue(TreeList.Columns.IndexOfField(fieldName));
        public void SetValue(int columnIndex, object value) { _values[columnIndex] = value; Refresh(); }
        public void SetValue(TreeListColumn column, object value) => SetValue(TreeList.Columns.IndexOf(column), value);
        public void SetValue(object columnIdOrName, object value) =>
            SetValue(columnIdOrName is int i ? i : TreeList.Columns.IndexOfField(columnIdOrName as string), value);
        public string GetDisplayText(int columnIndex) => GetValue(columnIndex)?.ToString() ?? string.Empty;
        public string GetDisplayText(TreeListColumn column) => GetDisplayText(TreeList.Columns.IndexOf(column));

        public bool Expanded
        {
            get => Shown.IsExpanded;
            set { if (value) Shown.Expand(); else Shown.Collapse(); }
        }
        public void ExpandAll() => Shown.ExpandAll();

        public bool Checked { get => CheckState != CheckState.Unchecked; set => CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        public CheckState CheckState
        {
            get => _checkState;
            set
            {
                if (_checkState == value) return;
                _checkState = value;
                // The WinForms check box has only two states, so Indeterminate is shown as checked
                // in this stub, while the DevExpress TreeList draws a separate indeterminate mark.
                TreeList.SetShownChecked(this, value != CheckState.Unchecked);
                TreeList.RaiseNodeChanged(this, NodeChangeTypeEnum.CheckedState);
            }
        }

        public int ImageIndex { get => _imageIndex; set { _imageIndex = value; Refresh(); } }
        public int SelectImageIndex { get => _selectImageIndex; set { _selectImageIndex = value; Refresh(); } }
        public int StateImageIndex
        {
            get => _stateImageIndex;
            set { _stateImageIndex = value; Refresh(); TreeList.RaiseNodeChanged(this, NodeChangeTypeEnum.StateImageIndex); }
        }

        /// <summary>A hidden node keeps its place among its siblings but leaves the shown tree.</summary>
        public bool Visible { get => _visible; set { _visible = value; Owner.Reshow(); } }
        public bool Selected => TreeList.FocusedNode == this;

        /// <summary>Puts the values, images and cell style into the shown TreeNode.</summary>
        internal void Refresh() => TreeList?.RefreshNode(this);

        public override string ToString() => GetDisplayText(0);
    }

    /// <summary>The children of a node (or the roots of a tree); a node is made by TreeList.CreateNode.</summary>
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        readonly List<TreeListNode> _list = new List<TreeListNode>();

        public TreeListNodes(TreeList treeList, TreeListNode parentNode = null)
        {
            TreeList = treeList;
            ParentNode = parentNode;
        }

        public TreeList TreeList { get; }
        public TreeListNode ParentNode { get; }
        public int Count => _list.Count;
        public TreeListNode this[int index] => _list[index];
        public TreeListNode FirstNode => _list.FirstOrDefault();
        public TreeListNode LastNode => _list.LastOrDefault();
        public int IndexOf(TreeListNode node) => _list.IndexOf(node);

        /// <summary>Adds a node whose cells are the given values (an object[]) or whose first cell is the given value.</summary>
        public TreeListNode Add(object nodeData) => Add(nodeData as object[] ?? new[] { nodeData }, null);

        internal TreeListNode Add(object[] values, object tag)
        {
            var node = TreeList.NewNode(this, tag);
            node.Tag = tag;
            for (int i = 0; i < values.Length; i++) node.SetValue(i, values[i]);
            _list.Add(node);
            ShownCollection.Add(node.Shown);
            node.Refresh();
            return node;
        }

        public void Remove(TreeListNode node)
        {
            if (_list.Remove(node)) node.Shown.Remove();
        }

        public void Clear()
        {
            _list.Clear();
            ShownCollection.Clear();
        }

        TreeNodeCollection ShownCollection => ParentNode == null ? ((TreeView)TreeList).Nodes : ParentNode.Shown.Nodes;

        internal void Reshow()
        {
            ShownCollection.Clear();
            foreach (var n in _list.Where(n => n.Visible)) ShownCollection.Add(n.Shown);
        }

        public IEnumerator<TreeListNode> GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    /// <summary>Work done on every node by TreeList.NodesIterator.DoOperation.</summary>
    public abstract class TreeListOperation
    {
        /// <summary>
        /// Only Execute is given in this stub, and NodesIterator always visits every node, while
        /// the DevExpress TreeListOperation also lets an operation skip a node's children or stop
        /// the walk early.
        /// </summary>
        public abstract void Execute(DevExpress.XtraTreeList.Nodes.TreeListNode node);
    }
}
