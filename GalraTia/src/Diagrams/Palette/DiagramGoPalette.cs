/*
 * Shows the diagram editor's tool palette: a row of template nodes, two link tools and a pointer
 * tool, laid out left to right by LayoutItems. Setting DiagramView binds the palette to one
 * diagram view and removes tools that do not fit that view's owner. Clicking an entry installs a
 * matching tool on the bound view. Whenever that view falls back to its default tool, the pointer
 * entry is selected again, so the highlighted entry follows the active tool. Dragging entries out
 * goes through PaletteDraggingTool.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using GalraTia.Diagrams.DiagramTools;
using GarveRo;

namespace GalraTia.Diagrams.Palette
{
    public class DiagramGoPalette : GoPalette
    {
        private DiagramGoView _diagramView;

        public DiagramGoPalette()
        {
            // Delete is disabled so a key press cannot remove tool entries from the palette.
            DisableKeys |= GoViewDisableKeys.Delete;

            GridCellSizeHeight = 75.0f;
            GridCellSizeWidth = 90.0f;

            // Dragging is handled by PaletteDraggingTool, and passing null for rubber banding
            // removes area selection from the palette.
            ReplaceMouseTool(typeof(GoToolDragging), new PaletteDraggingTool(this));
            ReplaceMouseTool(typeof(GoToolRubberBanding), null);

            // Now populate palette tool nodes...
            Document.Add(new PointerToolNode());
            Document.Add(BasicNode.CreateStockNode());
            Document.Add(BasicNode.CreateCloudNode());
            Document.Add(BasicNode.CreateAuxiliaryNode());
            Document.Add(BasicNode.CreateDataNode());
            Document.Add(BasicNode.CreateTableFunctionNode());
            Document.Add(BasicNode.CreateAggregateNode());
            Document.Add(BasicNode.CreateAttributeNode());
            Document.Add(new LinkToolNode("Arrow", LinkTypes.UniArrow));
            Document.Add(new LinkToolNode("Flow", LinkTypes.Flow));
            Document.Add(BasicNode.CreateTriggerNode());
            Document.Add(BasicNode.CreateDiagramNavNode());
            Document.Add(BasicNode.CreateLabelNode());
            Document.Add(BasicNode.CreateNote());
            Document.Add(BasicNode.CreateIconicPlotNode());
            Document.Add(BasicNode.CreateIconicButtonNode());
            Document.Add(BasicNode.CreateIconicImageNode());
            Document.Add(BasicNode.CreateIconicMultiSliderNode());

            ShowVerticalScrollBar = GoViewScrollBarVisibility.Hide;
            // The palette is drawn at 71% scale, and only one entry can be selected at a time,
            // matching the single active tool.
            DocScale = 0.71f;
            MaximumSelectionCount = 1;
            PrimarySelectionColor = Color.LimeGreen;
            NoFocusSelectionColor = Color.LimeGreen;
            BoundingHandlePenWidth = 3;

            // This runs last because the pointer entry must already be in the document before it
            // can be selected.
            SelectPointerNode();
        }

        /// <summary>
        /// The DiagramGoPalette is bound to a <see cref="DiagramGoView"/> to which it is logically linked.
        /// When the DiagramView is set, palette tools which do not apply to the DiagramView's owner
        /// (<see cref="DiagramGoView.MyOwner"/>) are removed.
        /// </summary>
        public DiagramGoView DiagramView
        {
            get
            {
                return _diagramView;
            }
            set
            {
                // Tools are only ever removed here and never added back, so binding to a view with
                // a different owner later keeps the earlier removals.
                _diagramView = value;

                // A null view, or a view without an owner, leaves every tool in place; otherwise
                // the stock tool stays only when the owner is a VCollection.
                var o = _diagramView?.MyOwner;
                if (o == null)
                    return;

                // Remove palette tools that do not apply to the DiagramView's owner.
                if (!(o is VCollection))
                    RemoveNodeOfType(NodeTypes.Stock);
                // For Data Entities...
                if (o.IsDataEntity)
                {
                    // Data entities lose the auxiliary, table function and flow tools but keep the
                    // cloud; every other owner loses the cloud instead.
                    RemoveNodeOfType(NodeTypes.Auxiliary);
                    RemoveNodeOfType(NodeTypes.TableFunction);
                    RemoveLinkToolNodeOfType(LinkTypes.Flow);
                }
                // For everything else besides Data Entities...
                else
                    RemoveNodeOfType(NodeTypes.Cloud);

                // For VComponents and VUserMacros...
                if (o is VComponent || o is VUserMacro)
                {
                    RemoveNodeOfType(NodeTypes.Aggregate);
                    RemoveNodeOfType(NodeTypes.Attribute);
                    RemoveNodeOfType(NodeTypes.Trigger);
                    RemoveNodeOfType(NodeTypes.Diagram);
                    RemoveNodeOfType(NodeTypes.Plot);
                    RemoveNodeOfType(NodeTypes.Button);
                    RemoveNodeOfType(NodeTypes.ImageNode);
                    RemoveNodeOfType(NodeTypes.MultiSlider);
                    RemoveNodeOfType(NodeTypes.Note);
                }

                // The bounds are recomputed so the document area fits the entries that remain.
                Document.Bounds = ComputeDocumentBounds();
            }
        }

        // Remove the specified node type from the tools available in this palette.
        private void RemoveNodeOfType(NodeTypes nodeType)
        {
            // This looks first for a BasicNode of the given type, then for an iconic surrogate
            // whose ReplacementNodeType matches. Only the first match is removed, and if nothing
            // matches, nothing is removed.
            var viewObj =
                (from node in Document.OfType<BasicNode>()
                 where node.NodeType == nodeType
                 select node).FirstOrDefault()
                 ??
                 (from iconic in Document.OfType<ISurrogateIconicNode>()
                  where iconic.ReplacementNodeType == nodeType
                  select iconic).FirstOrDefault() as GoObject;

            if (viewObj != null)
                Document.Remove(viewObj);
        }

        // Remove the specified link type tool from the tools available in this palette.
        private void RemoveLinkToolNodeOfType(LinkTypes linkType)
        {
            // This works the same way as RemoveNodeOfType, matched on the link tool's LinkType.
            var viewObj =
                (from node in Document.OfType<LinkToolNode>()
                 where node.LinkType == linkType
                 select node).FirstOrDefault();

            if (viewObj != null)
                Document.Remove(viewObj);
        }

        public void SelectPointerNode()
        {
            var viewObj =
                (from node in Document.OfType<PointerToolNode>()
                 select node).FirstOrDefault();

            if (viewObj != null)
                Selection.Select(viewObj);
        }

        public override void DoWheel(GoInputEventArgs evt)
        {
            // Wheel turns made while Control is held are dropped here and never reach the base
            // handling.
            if (LastInput.Control)
                return;
            base.DoWheel(evt);
        }

        public override void LayoutItems()
        {
            if (Document.IsEmpty)
                return;

            // Entries sit in one row, centred vertically on half the tallest height, with 8 units
            // of space before and after each. Example: widths 86 then 40 give centres at
            // 0+8+43=51, then, after lft grows by 86+16=102, at 102+8+20=130.
            var maxHeight = Document.Max(obj => obj.Height);
            var lft = 0.0f;

            foreach (var obj in Document)
            {
                obj.Location = new PointF(lft + 8 + obj.Width / 2, maxHeight / 2);
                lft += obj.Width + 16;
            }
        }

        protected override void OnMouseDown(MouseEventArgs evt)
        {
            // Pressing in the palette cancels any tool that is pending on the diagram view.
            if (DiagramView != null)
                DiagramView.Tool = DiagramView.DefaultTool;
            if (PickObject(true, false, LastInput.DocPoint, true) is PaletteToolNode)
                AllowDragOut = false;
            if (PickObject(true, false, LastInput.DocPoint, true) is TriggerTextLabel)
                AllowDragOut = false;
            else
                AllowDragOut = true;

            base.OnMouseDown(evt);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (DiagramView != null)
            {
                var pickedObj = PickObject(true, false, LastInput.DocPoint, true);
                // A node template becomes the source of a CreateNodeTool on the diagram view. A
                // tool entry supplies its own tool through GetTool. A click on anything else
                // returns the view to its default tool.
                if (pickedObj is BasicNode || pickedObj is ISurrogateIconicNode)
                {
                    Selection.Clear();
                    Selection.Add(pickedObj);
                    var createNodeTool = new CreateNodeTool(DiagramView, pickedObj);
                    DiagramView.Tool = createNodeTool;
                }
                else if (pickedObj is PaletteToolNode)
                {
                    Selection.Clear();
                    Selection.Add(pickedObj);
                    DiagramView.Tool = ((PaletteToolNode) pickedObj).GetTool(DiagramView);
                }
                else
                    DiagramView.Tool = DiagramView.DefaultTool;
            }
            base.OnMouseClick(e);

            // BeginInvoke puts off reselecting the pointer until this click's handling, including
            // the base call, has finished.
            if (DiagramView != null && DiagramView.Tool == DiagramView.DefaultTool)
                BeginInvoke(new Action(SelectPointerNode));
        }

        protected override void OnKeyDown(KeyEventArgs evt)
        {
            base.OnKeyDown(evt);
            // Escape resets the view's tool and the palette selection together.
            if (evt.KeyCode == Keys.Escape)
            {
                if (DiagramView != null)
                    DiagramView.Tool = DiagramView.DefaultTool;
                SelectPointerNode();
            }
        }
    }
}
