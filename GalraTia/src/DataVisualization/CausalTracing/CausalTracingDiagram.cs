/*
 * Draws an item's cause and use trees in a read-only GoView and keeps a history stack for Back.
 * Repopulate rebuilds the whole document from Item, DiagramType and the two depths: it asks the
 * app for each node's causes or uses recursively, then lays the nodes out in columns. ChangeView
 * and GoBack set those four values and call Repopulate; toolbar changes and double-clicks go
 * through ChangeView. The _isPopulating flag matters because Repopulate sets the toolbar boxes,
 * and their change events would otherwise call ChangeView in the middle of a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using GarveRo;
using SynoLio;
using GalraTia.GlobalMethods;
using GalraTia.ModelChangeDescriptors;
using GalraTia.DataVisualization.CausalTracing.CausalTracingGoElements;
using GalraTia.DataVisualization.CausalTracing.CausalTracingTreeNode;
using TreeNode = GalraTia.DataVisualization.CausalTracing.CausalTracingTreeNode.TreeNode;

namespace GalraTia.DataVisualization.CausalTracing
{
    /// <summary>
    /// The causes and/or uses of a model item drawn as trees: causes grow to the left of the item,
    /// uses to the right, each to its own depth. Double-clicking a node shows that node's trees;
    /// Back returns to the one shown before.
    /// </summary>
    public class CausalTracingDiagram : UserControl, IDockableControl, IUpdatableFromModel
    {
        /// <summary>
        /// ColumnGap is added to the widest node's width to give the column step. RowHeight is the
        /// vertical distance between consecutive leaves.
        /// </summary>
        private const float ColumnGap = 60, RowHeight = 40;

        private readonly ModelDocument _modelDoc;
        /// <summary>
        /// Each entry keeps the earlier root node, whose Tag is its item, together with the earlier
        /// type and depths, so GoBack can restore that view.
        /// </summary>
        private readonly Stack<CausalTracingHistoryObject> _history = new Stack<CausalTracingHistoryObject>();
        private readonly ToolStripComboBox _typeBox = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ToolStripComboBox _causesDepthBox = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AutoSize = false, Width = 40 };
        private readonly ToolStripComboBox _usesDepthBox = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AutoSize = false, Width = 40 };
        private readonly ToolStripButton _backButton = new ToolStripButton("Back") { Enabled = false };
        private ImageList _imageList;
        private IWinStyleProxy _winProxy;
        private bool _isPopulating;

        public CausalTracingDiagram(IAppCommandTarget app, ModelDocument modelDoc, IModelTreeNode item, CausalTracingDiagramType diagramType)
        {
            App = app;
            _modelDoc = modelDoc;
            // An item that does not implement ICausalTreeNode leaves Item null, and Repopulate
            // then draws nothing.
            Item = item as ICausalTreeNode;
            DiagramType = diagramType;

            View = new GoView { Dock = DockStyle.Fill, AllowMove = false, AllowDelete = false, AllowCopy = false, AllowEdit = false, AllowLink = false, BackColor = Color.White };
            View.ObjectDoubleClicked += View_ObjectDoubleClicked;
            foreach (CausalTracingDiagramType type in Enum.GetValues(typeof(CausalTracingDiagramType)))
                _typeBox.Items.Add(type.GetLabel());
            // The depth boxes list 1 to 10, so depth d sits at index d - 1, and an index i means
            // depth i + 1.
            for (int depth = 1; depth <= 10; depth++)
            {
                _causesDepthBox.Items.Add(depth);
                _usesDepthBox.Items.Add(depth);
            }
            // This runs before the change handlers are attached, so setting the initial selections
            // raises no ChangeView.
            SelectToolValues();
            // The type box's index is cast directly to the enum, so the order of the box's items
            // must match the order of the enum's values.
            _typeBox.SelectedIndexChanged += (s, e) => ChangeView(Item, (CausalTracingDiagramType)_typeBox.SelectedIndex, CausesTreeDepth, UsesTreeDepth);
            _causesDepthBox.SelectedIndexChanged += (s, e) => ChangeView(Item, DiagramType, _causesDepthBox.SelectedIndex + 1, UsesTreeDepth);
            _usesDepthBox.SelectedIndexChanged += (s, e) => ChangeView(Item, DiagramType, CausesTreeDepth, _usesDepthBox.SelectedIndex + 1);
            _backButton.Click += (s, e) => GoBack();

            var tools = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
            tools.Items.AddRange(new ToolStripItem[] { _backButton, new ToolStripSeparator(), _typeBox,
                new ToolStripLabel("Causes depth"), _causesDepthBox, new ToolStripLabel("Uses depth"), _usesDepthBox });
            Controls.Add(View);
            Controls.Add(tools);
            Size = new Size(800, 500);
            Repopulate();
        }

        public GoView View { get; }
        /// <summary>The item whose trees are shown.</summary>
        public ICausalTreeNode Item { get; private set; }
        public CausalTracingDiagramType DiagramType { get; private set; }
        public int CausesTreeDepth { get; private set; } = 3;
        public int UsesTreeDepth { get; private set; } = 3;
        public TreeNode RootNode { get; private set; }
        public IAppCommandTarget App { get; set; }

        public IWinStyleProxy WinProxy
        {
            get => _winProxy;
            set
            {
                if (_winProxy != null)
                    throw new InvalidOperationException("Already set!");
                _winProxy = value;
                UpdateWindowDressing();
            }
        }

        public void UpdateWindowDressing()
        {
            if (WinProxy == null || Item == null) return;
            string label = Item.Parent is Capsule owner ? owner.Name + "." + Item.Name : Item.Name;
            WinProxy.SetCaption(label + ": " + DiagramType.GetLabel());
            WinProxy.SetTabText(label);
        }

        public bool Equals(IDockableControl panel)
        {
            // Two windows match when they trace the same item with the same diagram type; the
            // depths are not compared.
            return panel is CausalTracingDiagram other && Item != null && Equals(other.Item, Item) && other.DiagramType == DiagramType;
        }

        public void UpdateForModelChanges(IEnumerable<IModelChangeDescriptor> changes)
        {
            if (_isPopulating || IsDisposed) return;
            Repopulate();
        }

        /// <summary>Shows the trees of another item or kind, keeping the current view for Back.</summary>
        public void ChangeView(ICausalTreeNode item, CausalTracingDiagramType diagramType, int causesTreeDepth, int usesTreeDepth)
        {
            // Returns without pushing history when nothing would change, so Back never lands on an
            // identical view. A null item is ignored.
            if (_isPopulating || item == null || (item == Item && diagramType == DiagramType && causesTreeDepth == CausesTreeDepth && usesTreeDepth == UsesTreeDepth))
                return;
            _history.Push(new CausalTracingHistoryObject(RootNode, DiagramType, CausesTreeDepth, UsesTreeDepth));
            Item = item;
            DiagramType = diagramType;
            CausesTreeDepth = causesTreeDepth;
            UsesTreeDepth = usesTreeDepth;
            Repopulate();
            UpdateWindowDressing();
        }

        /// <summary>Shows the view shown before the last change.</summary>
        public void GoBack()
        {
            if (_history.Count == 0) return;
            var previous = _history.Pop();
            // The item is recovered from the saved root node's Tag. The node still holds its Tag
            // even though the document it was in has since been cleared.
            Item = (ICausalTreeNode)previous.Node.Tag;
            DiagramType = previous.DiagramType;
            CausesTreeDepth = previous.CausesTreeDepth;
            UsesTreeDepth = previous.UsesTreeDepth;
            Repopulate();
            UpdateWindowDressing();
        }

        public void Repopulate()
        {
            _isPopulating = true;
            try
            {
                SelectToolValues();
                _backButton.Enabled = _history.Count > 0;
                View.Document.Clear();
                RootNode = null;
                if (Item == null) return;
                // The image list is made on the first rebuild that has an item and is reused after
                // that.
                _imageList ??= ImageKeeper.MakeImageList(this, CausalTracingTree.ImageIds);
                RootNode = AddNode(null, Item, TreeNodeType.Root);
                // Every type except Uses shows causes, and every type except Causes shows uses, so
                // any other type shows both trees.
                if (DiagramType != CausalTracingDiagramType.Uses)
                    AddBranch(RootNode, TreeNodeType.Cause, 1);
                if (DiagramType != CausalTracingDiagramType.Causes)
                    AddBranch(RootNode, TreeNodeType.Use, 1);
                LayoutTrees();
            }
            finally
            {
                _isPopulating = false;
            }
        }

        private void SelectToolValues()
        {
            _typeBox.SelectedIndex = (int)DiagramType;
            _causesDepthBox.SelectedIndex = CausesTreeDepth - 1;
            _usesDepthBox.SelectedIndex = UsesTreeDepth - 1;
        }

        private TreeNode AddNode(TreeNode parent, ICausalTreeNode item, TreeNodeType type)
        {
            // Items of another owner than the shown item's are named with their owner.
            string name = item.Parent != null && Item.Parent != null && !Equals(item.Parent, Item.Parent) ? item.Parent.Name + "." + item.Name : item.Name;
            var node = new TreeNode();
            node.InitializeNode(parent, name, item, _imageList, type);
            View.Document.Add(node);
            if (parent != null)
                View.Document.Add(new CausalTracingLink(parent, node));
            return node;
        }

        /// <summary>
        /// Adds the causes (or uses) of the node's item under it down to the depth. An item already
        /// on the path up to the root is shown in brackets and not followed again.
        /// </summary>
        private void AddBranch(TreeNode parent, TreeNodeType type, int depth)
        {
            // Depth 1 is the root's children. With CausesTreeDepth 3, causes are followed three
            // levels below the root, and the call at depth 4 returns at once.
            if (depth > (type == TreeNodeType.Cause ? CausesTreeDepth : UsesTreeDepth)) return;
            var item = (ICausalTreeNode)parent.Tag;
            var next = type == TreeNodeType.Cause ? App.DoGetAllCauses(item) : App.DoGetAllUses(item);
            foreach (var nextItem in next)
            {
                var node = AddNode(parent, nextItem, type);
                // Only ancestors of the new node are checked. This stops cycles such as A causes B
                // causes A; an item that repeats in another branch is expanded again in full.
                if (PathToRoot(parent).Any(n => Equals(n.Tag, nextItem)))
                    node.Text = "(" + node.Text + ")";
                else
                    AddBranch(node, type, depth + 1);
            }
        }

        private static IEnumerable<TreeNode> PathToRoot(TreeNode node)
        {
            // Walks up through each node's first incoming link. AddNode gives every non-root node
            // exactly one, and the root has none, which ends the walk.
            for (; node != null; node = node.SourceLinks.Select(l => l.FromNode).OfType<TreeNode>().FirstOrDefault())
                yield return node;
        }

        /// <summary>The node's children of the kind, in the order they were added.</summary>
        public static IEnumerable<TreeNode> Children(TreeNode node, TreeNodeType type)
        {
            return node.DestinationLinks.Select(l => l.ToNode).OfType<TreeNode>().Where(n => n.Type == type);
        }

        /// <summary>
        /// Each depth is a column (causes left of the root, uses right); a leaf takes the next row
        /// and a parent sits midway between its first and last child.
        /// </summary>
        private void LayoutTrees()
        {
            // The column step comes from the widest node in the whole document, so every column in
            // both trees has the same width.
            float columnWidth = View.Document.OfType<TreeNode>().Max(n => n.Width) + ColumnGap;
            // Separate row counters let the cause tree and the use tree each start at y 0, side by
            // side.
            float causesY = 0, usesY = 0;
            var ys = new List<float>();
            if (Children(RootNode, TreeNodeType.Cause).Any())
                ys.Add(Place(RootNode, TreeNodeType.Cause, -columnWidth, 0, ref causesY));
            if (Children(RootNode, TreeNodeType.Use).Any())
                ys.Add(Place(RootNode, TreeNodeType.Use, columnWidth, 0, ref usesY));
            // The root sits at x 0, at the mean of the y values returned for each tree it has. For
            // example, a causes centre of 40 and a uses centre of 100 put the root at y 70. With
            // no children at all, it sits at 0.
            RootNode.Location = new PointF(0, ys.Count == 0 ? 0 : ys.Average());
            // Scrolls so that the top-left of all objects shows with a 20-unit margin.
            View.DocPosition = new PointF(View.Document.Min(o => o.Left) - 20, View.Document.Min(o => o.Top) - 20);
        }

        /// <summary>
        /// Children are placed first so that the parent can centre on them. With RowHeight 40,
        /// three leaf children take y 0, 40 and 80, the parent gets (0 + 80) / 2 = 40, and the next
        /// leaf goes to 120. Depth 0 is the root, which LayoutTrees places itself.
        /// </summary>
        private static float Place(TreeNode node, TreeNodeType type, float columnStep, int depth, ref float nextY)
        {
            var childYs = new List<float>();
            foreach (var child in Children(node, type))
                childYs.Add(Place(child, type, columnStep, depth + 1, ref nextY));
            float y;
            if (childYs.Count == 0)
            {
                y = nextY;
                nextY += RowHeight;
            }
            else
            {
                y = (childYs.First() + childYs.Last()) / 2;
            }
            if (depth > 0)
                node.Location = new PointF(depth * columnStep, y);
            return y;
        }

        private void View_ObjectDoubleClicked(object sender, GoObjectEventArgs e)
        {
            // The root, and objects that are not part of a tree node, are ignored. Following a
            // node keeps the current type and depths.
            if (e.GoObject?.ParentNode is TreeNode node && node != RootNode && node.Tag is ICausalTreeNode item)
                ChangeView(item, DiagramType, CausesTreeDepth, UsesTreeDepth);
        }
    }
}
