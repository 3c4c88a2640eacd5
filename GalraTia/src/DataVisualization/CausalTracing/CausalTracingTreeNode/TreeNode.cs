using System;
using System.Collections;
using Northwoods.Go;
using System.Windows.Forms;
using System.Drawing;

using SynoLio;
using GarveRo; // reference for ICausalTreeNode
using TreeNodeType = GalraTia.DataVisualization.CausalTracing.CausalTracingTreeNode.TreeNodeType;

using VentityGlobals;

using GalraTia.GlobalMethods;
using GalraTia.DataVisualization.CausalTracing.CausalTracingGoElements;


namespace GalraTia.DataVisualization.CausalTracing.CausalTracingTreeNode
{
    /// <remarks xml:space="preserve">
    /// Designates a point with a node to which a goLink object can attach.
    /// <seealso cref="GoLink"/>
    /// </remarks>
    public class TreeNode : GoBasicNode, IGoCollapsible, ITreeNode
    {
        /// <summary>visual changed</summary>
        public const int ChangedCollapsible = 1235;
        /// <summary>visual changed</summary>
        public const int ChangedExpanded = 1236;

        public string Name { get; set; }
        public IModelTreeNode Tag { get; set; }
        public int PortPosition { get; set; }

        public TreeNodeType Type { get; set; }

        /// <summary>visual property</summary>
        private bool myExpanded = true;
        /// <summary>visual property</summary>
        private bool myCollapsible = true;
        /// <summary>true while Expand or ExpandAll is running on this node</summary>
        private bool myExpanding = false;

        public TreeNode()
        {
            Shape = new GoRoundedRectangle();
            Shape.BrushMidColor = Color.White;

            Shape.BrushForeColor = Color.White;
            Shape.BrushStyle = GoBrushStyle.LinearGradient;
            Shape.PenColor = Color.DarkSlateBlue;

            LabelSpot = GoObject.Middle;
            Text = "";
            Label.Multiline = true;

            Shadowed = false;
            Movable = false;
            Copyable = false;
        }

        public void InitializeNode(TreeNode parent,
                                    string currentNodeName, 
                                    IModelTreeNode currentNodeTag,
                                    ImageList imageList,
                                    TreeNodeType type)
        {
            // The expand/collapse handle is added to the parent, not to this node, because the
            // parent is the one that gains children. The FindHandle check stops a second handle
            // being added when several children are initialized under the same parent.
            if (parent != null && parent.FindHandle() == null)
            {
                GoObject handle = new TreeNodeHandle();
                parent.Add(handle);
            }

            Name = currentNodeName;
            this.Type = type;
            this.Tag = currentNodeTag;
            // UserFlags holds the node type as an int, so code that only sees a GoObject can still
            // read the role.
            this.UserFlags = (int)type;

            if(type.Equals(TreeNodeType.Use))
            {
                Port.FromSpot = GoObject.MiddleRight;
                Port.ToSpot = GoObject.MiddleLeft;
            }
            else if (type.Equals(TreeNodeType.Cause))
            {
                Port.FromSpot = GoObject.MiddleLeft;
                Port.ToSpot = GoObject.MiddleRight;
            }
            else if(type.Equals(TreeNodeType.Root))
            {
                Port.FromSpot = GoObject.MiddleBottom;
                Port.ToSpot = GoObject.MiddleTop;
            }
            

            PortPosition = Port.FromSpot;

            this.Text = currentNodeName;

            this.UserObject = currentNodeTag;

            this.Port.EndSegmentLength = 18f;

            GoImage image = new GoImage();
            image.Selectable = false;

            // only certain node types get icons. and shape color set appropriately
            if (currentNodeTag is ICausalTreeNode tree)
            {
                int id = CausalTracingTree.IconForVariable(tree);

                if (id >= 0)
                {
                    image.Image = imageList.Images[id];
                    Add(image);
                    switch (tree.TargetTreeNodeType)
                    {
                        case ModelTreeNodeType.Action:
                            Shape.BrushColor = CausalTracingTree.CTDCOLOR_ACTION;
                            break;
                        case ModelTreeNodeType.Trigger:
                            Shape.BrushColor = CausalTracingTree.CTDCOLOR_TRIGGER;
                            break;
                        case ModelTreeNodeType.EntityType:
                            Shape.BrushColor = CausalTracingTree.CTDCOLOR_ENTITTY;
                            break;
                        case ModelTreeNodeType.Collection:
                            Shape.BrushColor = CausalTracingTree.CTDCOLOR_COLLECTION;
                            break;
                    }
                }
            }
        }

        
        public GoCollapsibleHandle FindHandle()
        {
            foreach (GoObject n in this)
            {
                if (n is GoCollapsibleHandle)
                    return (GoCollapsibleHandle)n;
            }
            return null;
        }

        public GoImage FindImage()
        {
            foreach (GoObject n in this)
            {
                if (n is GoImage)
                    return (GoImage)n;
            }
            return null;
        }
        public GoImage Image { get { return FindImage(); } }

        public override void LayoutChildren(GoObject childchanged)
        {
            // protect against re-entrancy
            if (Initializing)
                return;

            GoShape shape = this.Shape;
            if (shape == null)
                return;

            GoText label = Label;
            GoImage image = Image;
            if (label != null)
            {
                PointF center = shape.Center;

                SizeF margin = MiddleLabelMargin;

                // Example: a 60x14 label with a 10x6 margin and a 16x16 icon gives w = 60 + 10 +
                // 16 + 10 = 96 and h = 16 + 6 = 22. The taller of icon and label sets the height.
                float w = label.Width + margin.Width;
                float h = label.Height + margin.Height;

                if (image != null)
                {
                    w += image.Width + 10;
                    if (image.Height > label.Height)
                        h = image.Height + margin.Height;
                }

                // The shape is resized about its old center, so growing the text does not shift
                // the node.
                shape.Bounds = new RectangleF(center.X - (w / 2), center.Y - (h / 2), w, h);

                // place the image to the left, a few pixels inwards
                if(image == null)
                {
                    label.Center = center;
                }
                else
                {              
                    // image is top left
                    image.SetSpotLocation(GoObject.TopLeft, shape, GoObject.TopLeft, margin.Width / 2, margin.Height / 2);
                    // after image is placed, the label's location to the right of it
                    label.SetSpotLocation(GoObject.MiddleRight, shape, GoObject.MiddleRight, -(margin.Width / 2), 0);
                }

                // make the port large enough to enclose the node
                if (Port != null) Port.Bounds = shape.Bounds;
            }

            // The port is centered in every case, including when there is no label. The handle is
            // placed last so it follows the final shape bounds.
            if (Port != null) Port.SetSpotLocation(GoObject.Middle, shape, GoObject.Middle);

            SetSpotLocation();
        }

        public virtual void SetSpotLocation()
        {
            GoObject handle = FindHandle();
            if (handle != null)
            {
                handle.SetSpotLocation(GoObject.Middle, Shape, PortPosition);
            }
        }

        public void UpdateHandle()
        {
            GoObject handle = FindHandle();
            if (handle != null)
            {
                // The handle shows only when there is something to fold. It is also left out of
                // printing when hidden, so printed diagrams carry no empty toggles.
                handle.Visible = HasChildren();
                handle.Printable = handle.Visible;
            }
        }

        /// <summary>
        /// If no children exist, node should have no expand option
        /// </summary>
        /// <returns></returns>
        public virtual bool HasChildren()
        {
            // Only outgoing links count. A leaf or a non-collapsible node therefore reports no
            // children.
            return Collapsible && (Port.DestinationLinksCount > 0);
        }

        /// <summary>
        /// This node generates children when collapsed, but doesn't have any children
        /// displayed.
        /// </summary>
        /// <returns></returns>
        public virtual bool HasAnyChildrenUnseen()
        {
            // A non-collapsible node never reports hidden children, so Toggle always collapses it,
            // and Collapse then does nothing.
            if (!Collapsible)
                return false;
            bool hidden = false;
            // One hidden direct child is enough to count the node as partly shown, and Toggle then
            // expands it instead of collapsing it.
            foreach (IGoNode n in Destinations)
            {
                if (!n.GoObject.CanView())
                {
                    hidden = true;
                    break;
                }
            }
            return hidden;
        }

        /// <summary>
        /// Adds the subtree of each node in 'sel' to 'sel'.
        /// </summary>
        /// <param name="sel"></param>
        public static void AddSubtrees(IGoCollection sel)
        {
            // The Hashtable works as a visited set keyed by object, so shared or cyclic paths are
            // added once and recursion ends. The new objects are added to sel only after the walk,
            // because changing sel while iterating it would break the enumeration.
            Hashtable coll = new Hashtable();
            foreach (GoObject obj in sel)
            {
                AddReachable(coll, obj as IGoNode);
            }
            foreach (GoObject obj in coll.Keys)
            {
                sel.Add(obj);
            }
        }

        private static void AddReachable(Hashtable coll, IGoNode inode)
        {
            if (inode == null)
                return;
            GoObject node = inode.GoObject;
            if (!coll.ContainsKey(node))
            {
                coll.Add(node, node);
                foreach (IGoLink l in inode.DestinationLinks)
                {
                    GoObject link = l.GoObject;
                    if (!coll.ContainsKey(link))
                        coll.Add(link, link);
                    // ToNode may not be an IGoNode, and in that case AddReachable returns at once
                    // on null.
                    AddReachable(coll, l.ToNode);
                }
            }
        }

        public virtual void Collapse()
        {
            if (!Collapsible)
                return;
            // The expanded flag is cleared first, so the change is recorded for undo before any
            // visibility edits.
            SetExpanded(false);
            GoCollection col = new GoCollection();
            col.Add(this);
            // Everything reachable downstream is hidden, not only the direct children. Each node's
            // incoming links are hidden with it, so no link dangles toward a hidden node.
            AddSubtrees(col);
            foreach (GoObject obj in col)
            {
                if (obj != this)
                {
                    TreeNode child = obj as TreeNode;
                    if (child != null)
                    {
                        child.Visible = false;
                        child.Printable = false;
                        foreach (IGoLink l in child.SourceLinks)
                        {
                            l.GoObject.Visible = false;
                            l.GoObject.Printable = false;
                        }
                    }
                }
            }
        }

        public virtual void Expand()
        {
            if (!Collapsible)
                return;
            SetExpanded(true);
            myExpanding = true;
            foreach (IGoNode n in Destinations)
            {
                // Only direct children are shown. A child's own subtree comes back only if that
                // child was still marked expanded, so nested collapsed state survives a parent
                // collapse and expand.
                GoObject obj = (GoObject)n;
                if (obj != this)
                {
                    TreeNode child = obj as TreeNode;
                    if (child != null)
                    {
                        child.Visible = true;
                        child.Printable = true;
                        foreach (IGoLink l in child.SourceLinks)
                        {
                            l.GoObject.Visible = true;
                            l.GoObject.Printable = true;
                        }
                        if (child.IsExpanded && !child.myExpanding)
                            child.Expand();
                    }
                }
            }
            myExpanding = false;
        }

        public virtual void ExpandAll()
        {
            // Unlike Expand, this sets every descendant's expanded flag too, so earlier nested
            // collapses are discarded.
            Expand();
            myExpanding = true;
            // recursively expand, too
            foreach (IGoNode n in Destinations)
            {
                TreeNode child = n as TreeNode;
                if (child != null && !child.myExpanding)
                    child.ExpandAll();
            }
            myExpanding = false;
        }

        public virtual void Toggle()
        {
            if (HasAnyChildrenUnseen())
                Expand();
            else
                Collapse();
        }

        /// <summary>
        /// Gets a value indicating whether or not the node is expanded.
        /// </summary>
        public bool IsExpanded { get { return myExpanded; } }
        /// <summary>
        /// Sets a value indicating whether or not the node is expanded.
        /// </summary>
        protected void SetExpanded(bool e)
        {
            bool exp = myExpanded;
            if (exp != e)
            {
                myExpanded = e;
                // The subhint and the old and new values are recorded so ChangeValue can replay
                // either direction during undo and redo.
                Changed(ChangedExpanded, 0, exp, NullRect, 0, e, NullRect);
                UpdateHandle();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the node is collapsible.
        /// This is normally the same as the <see cref="GoGroup.Handle"/>.Visible property.
        /// </summary>
        public virtual bool Collapsible
        {
            get { return myCollapsible; }
            set
            {
                bool col = myCollapsible;
                if (col != value)
                {
                    myCollapsible = value;
                    // The previous value is recorded before UpdateHandle so undo can restore the
                    // handle's visibility through the same setter.
                    Changed(ChangedCollapsible, 0, col, NullRect, 0, value, NullRect);
                    UpdateHandle();
                }
            }
        }

        #region Context Menu Operations
        public void Cut_Command(object sender, EventArgs e)
        {
            GoView view = GoContextMenu.FindView(sender as ToolStripMenuItem);
            if (view != null)
                view.EditCut();
        }

        public void Add_DirectReport(object sender, EventArgs e)
        {
            GoView view = GoContextMenu.FindView(sender as ToolStripMenuItem);
        }


        #endregion

        #region Port Implementation Methods
        protected override GoPort CreatePort()
        {
            return new TreeNodePort();
        }
        /// <remarks xml:space="preserve">
        /// All links attach to the same port that covers the entire node.
        /// </remarks>
        /// <returns>
        /// The port used for either end of a link that is connected to this node.
        /// </returns>
        public GoPort FromPort { get { return this.Port; } }
        /// <remarks xml:space="preserve">
        /// All links attach to the same port that covers the entire node.
        /// </remarks>
        /// <returns>
        /// The port used for either end of a link that is connected to this node.
        /// </returns>
        public GoPort ToPort { get { return this.Port; } }

        #endregion


        #region Undo Support
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            switch (e.SubHint)
            {
                // Undo and redo go through the normal setters, which record a change and refresh
                // the handle again. The equality checks keep a repeated value from raising a
                // second change.
                case ChangedCollapsible: Collapsible = (bool)e.GetValue(undo); break;
                case ChangedExpanded: SetExpanded((bool)e.GetValue(undo)); break;
                default: base.ChangeValue(e, undo); break;
            }
        }
        #endregion
    }

    #region TreeNodeHandle
    /// <remarks xml:space="preserve">
    /// The default handle object for a <see cref="TreeNode"/>.  The outside of a handle does not respond
    /// to mouse events.  A single click on the circle inside a handle expands or collapses the node.
    /// Control-single-click on the circle inside a handle expands or collapses the entire subtree.
    /// </remarks>
    [Serializable]
    public class TreeNodeHandle : GoCollapsibleHandle
    {
        public TreeNodeHandle() : base() { }

        public override bool OnSingleClick(GoInputEventArgs evt, GoView view)
        {
            TreeNode node = FindCollapsible() as TreeNode;
            if (node == null || !node.Collapsible)
                return false;
            // All visibility changes from one click go into a single transaction, so a single undo
            // reverses the whole collapse or expand. With no view, the changes are made without a
            // transaction.
            if (view != null) view.StartTransaction();
            string transkind = null;
            // Control only matters when expanding. Control-clicking an expanded node collapses it
            // the same as a plain click.
            if (node.IsExpanded)
            {
                node.Collapse();
                transkind = "Collapsed Tree";
            }
            else if (evt.Control)
            {
                node.ExpandAll();
                transkind = "Expanded All Tree";
            }
            else
            {
                node.Expand();
                transkind = "Expanded Tree";
            }
            if (view != null) view.FinishTransaction(transkind);
            // Returning true even after collapsing marks the click as handled, so the view does
            // not also treat it as a selection click.
            return true;
        }
    }

    #endregion
}
