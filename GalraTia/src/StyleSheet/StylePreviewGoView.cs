/*
 * Shows a small read-only sample diagram so a stylesheet's background, node and link styles can be
 * previewed. Each Configure method clears the document, adds sample nodes (and a link for link
 * styles), styles them through Restyle, places them, and stores that placement as a callback that
 * OnLayout reruns so positions follow the view's size. Setting StyleSheet or NodesAreGhosts
 * restyles whatever is already shown. Restyle does nothing until a stylesheet has been set, so
 * objects configured before then stay unstyled.
 */
using Northwoods.Go;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalraTia.Diagrams;
using GarveRo;
using GarveRo.DiagramStyles;

namespace GalraTia.StyleSheet
{
    public class StylePreviewGoView : GoView
    {
        /// <summary>
        /// Placement routine chosen by the last Configure call; while null, OnLayout only does the
        /// base layout.
        /// </summary>
        private Action _layoutCallback = null;
        private DiagramStyleSheet _styleSheet = null;
        /// <summary>
        /// Picks the background style. ConfigureForBackgroundStyle and ConfigureForLinkStyle set
        /// it, but ConfigureForNodeStyle keeps whatever value was there before.
        /// </summary>
        private DiagramTypes _diagramType = DiagramTypes.Sketch;
        private bool _nodesAreGhosts = false;
        private IContainer components = null;

        public StylePreviewGoView()
        {
            InitializeComponent();
            // With keys and mouse off the sample can't be edited; scrollbars are hidden because
            // the layouts fit the objects inside the visible area.
            AllowKey = false;
            AllowMouse = false;
            ShowVerticalScrollBar = GoViewScrollBarVisibility.Hide;
            ShowHorizontalScrollBar = GoViewScrollBarVisibility.Hide;
        }

        public DiagramStyleSheet StyleSheet
        {
            set { _styleSheet = value; Restyle(); }
        }

        public bool NodesAreGhosts
        {
            set { _nodesAreGhosts = value; Restyle(); }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            // Placement runs before the base layout, so a resize re-centres the sample objects.
            if (_layoutCallback != null) { _layoutCallback(); }
            base.OnLayout(e);
        }

        private void LayoutNodesHorizontally()
        {
            var nodes = Document.Where(n => n is BasicNode).ToArray();
            if (nodes.Length == 0) { return; }

            // The nodes sit 20 apart and are centred as a group. For widths 40 and 60 in a
            // 200-wide view: combined 40+60+20=120, x starts at 40, the first centre is 60, x
            // becomes 120, and the second centre is 150.
            var combinedWidth = nodes.Sum(n => n.Width) + 20 * (nodes.Length - 1);
            var x = (Width - combinedWidth) / 2;
            foreach (var node in nodes)
            {
                node.Center = new PointF(x + node.Width / 2, (Height / 2));
                x += node.Width + 20;
            }
        }

        private void LayoutFirstNodeCentered()
        {
            var node = Document.Where(n => n is BasicNode).FirstOrDefault() as BasicNode;
            if (node == null) { return; }
            node.Center = new PointF(Width / 2, Height / 2);
        }

        private void LayoutNodesForLink(BasicNode node1, BasicNode node2)
        {
            // The first node goes to the top-left and the second to the bottom-right, each 15 in
            // from the edges, so the link crosses the view diagonally.
            node1.Center = new PointF(node1.Width / 2 + 15, node1.Height / 2 + 15);
            node2.Center = new PointF(Width - (node2.Width / 2 + 15), Height - (node2.Height / 2 + 15));
        }

        public void Restyle()
        {
            if (_styleSheet == null) { return; }
            var bgStyle = _styleSheet.GetBackgroundStyle(_diagramType);
            BackColor = bgStyle.BackgroundColor;
            foreach (var node in Document)
            {
                if (node is IDiagramNode diagramNode)
                {
                    StyleNode(diagramNode);
                }
                else if (node is DiagramLink link)
                {
                    // A link's middle label is styled as a node. The stroke is recalculated only
                    // for non-orthogonal links.
                    StyleLink(link);
                    if (!link.Orthogonal)
                    {
                        link.CalculateStroke();
                    }
                    if (link.MidLabel is IDiagramNode labelNode)
                    {
                        StyleNode(labelNode);
                    }
                }
            }
        }

        private void StyleNode(IDiagramNode node)
        {
            // If the stylesheet has no style for the node type, a new default style for that type
            // is applied instead.
            var nodeStyle = _nodesAreGhosts
                ? _styleSheet.GetGhostNodeStyle(node.NodeType)
                : _styleSheet.GetPrimaryNodeStyle(node.NodeType);
            if (nodeStyle == null) { nodeStyle = new DiagramNodeStyle(node.NodeType); }
            node.ApplyNodeStyle(nodeStyle);
        }

        private void StyleLink(DiagramLink link)
        {
            var linkType = link.LinkType;
            var linkStyle = _styleSheet.GetLinkStyle(linkType);
            // Same fallback as for nodes: a missing link style becomes a default style for the
            // link type.
            if (linkStyle == null) { linkStyle = new DiagramLinkStyle(linkType); }
            link.ApplyLinkStyle(linkStyle);
        }

        public void ConfigureForBackgroundStyle(DiagramTypes diagramType)
        {
            _diagramType = diagramType;
            // Clearing first makes each Configure call replace the sample instead of adding to it.
            Document.Clear();
            Document.Add(BasicNode.CreateAttributeNode());
            Document.Add(BasicNode.CreateStockNode());
            Restyle();
            // Placed now as well as stored, so positions are right without waiting for a layout
            // event.
            LayoutNodesHorizontally();
            _layoutCallback = new Action(LayoutNodesHorizontally);
        }

        public void ConfigureForNodeStyle(NodeTypes nodeType)
        {
            Document.Clear();
            var node = DiagramNode.CreateNode(nodeType);
            // If no node is created, the preview stays empty and LayoutFirstNodeCentered returns
            // early.
            if (node != null) { Document.Add(node as GoObject); }
            Restyle();
            LayoutFirstNodeCentered();
            _layoutCallback = new Action(LayoutFirstNodeCentered);
        }

        public void ConfigureForLinkStyle(LinkTypes linkType)
        {
            // Label links are previewed on the StructureSketch background and every other type on
            // Sketch.
            _diagramType = (linkType == LinkTypes.Label) ? DiagramTypes.StructureSketch : DiagramTypes.Sketch;
            Document.Clear();
            BasicNode node1 = null, node2 = null;
            switch (linkType)
            {
                case LinkTypes.OutflowValve:
                    node1 = BasicNode.CreateCloudNode();
                    node2 = BasicNode.CreateStockNode();
                    break;
                case LinkTypes.InflowValve:
                    node1 = BasicNode.CreateStockNode();
                    node2 = BasicNode.CreateAuxiliaryNode();
                    break;
                case LinkTypes.Flow:
                    node1 = BasicNode.CreateAuxiliaryNode();
                    node2 = BasicNode.CreateLabelNode();
                    break;
                case LinkTypes.Label:
                    node1 = BasicNode.CreateAttributeNode();
                    node2 = BasicNode.CreateStockNode();
                    break;
                case LinkTypes.ThoughtLink:
                    node1 = BasicNode.CreateNote();
                    node2 = BasicNode.CreateAuxiliaryNode();
                    break;
            }
            // For a link type not handled above, nothing is added and the earlier layout callback
            // is kept.
            if (node1 != null && node2 != null)
            {
                Document.Add(node1);
                Document.Add(node2);
                LayoutNodesForLink(node1, node2);
                // The lambda captures these two node objects, so later layouts move the same
                // nodes.
                _layoutCallback = () => LayoutNodesForLink(node1, node2);

                var link = new DiagramLink() { FromPort = node1.Port, ToPort = node2.Port };
                Document.Add(link);
                link.SetupNewLink(null, 0);
                link.AdjustingStyle = GoLinkAdjustingStyle.Calculate;
                // LinkType is set before the Restyle below, which reads it to look up the link
                // style.
                link.LinkType = linkType;
            }
            Restyle();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
