/*
 * Turns a finished drag between two node ports into one undoable model change. The link is typed
 * as a flow or as information by the flag fixed at construction. For a flow, a uniquely named flow
 * node is first placed midway between the two ends, and the new flow variable, that node and the
 * link all go into a single compound operation, so one undo reverses them together. The view then
 * refreshes from the model.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Northwoods.Go;
using GalraTia.Undoable;
using GarveRo;
using VenUtils;

namespace GalraTia.Diagrams.DiagramTools
{
    /// <summary>
    /// Armed by the palette's arrow and flow tools: draws a link from node to node and adds it to
    /// the diagram through an undoable op; a flow also makes its flow variable and its valve label.
    /// </summary>
    public class CreateLinkTool : GoToolLinkingNew
    {
        private readonly bool _isFlow;

        public CreateLinkTool(GoView view, bool isFlow) : base(view)
        {
            _isFlow = isFlow;
        }

        public override void DoNewLink(IGoPort from, IGoPort to)
        {
            var view = (DiagramGoView)View;
            var fromNode = ((GoObject)from).Parent as BasicNode;
            var toNode = ((GoObject)to).Parent as BasicNode;
            var link = new DiagramLink { FromPort = from, ToPort = to, LinkType = _isFlow ? LinkTypes.FlowDirection : LinkTypes.Information, OwnerTag = view.MyOwner.MyTag };
            var ops = new List<UndoableOperation>();
            BasicNode midLabel = null;
            if (_isFlow)
            {
                // The name must be free among both the owner's variables and its attributes, since
                // a flow variable shares that namespace.
                var name = "Flow".CreateUniqueName(n => view.MyOwner.GetVariable(n) == null && view.MyOwner.GetAttribute(n) == null, false, 1, " ");
                // The node sits at the midpoint of the two centres, so centres (0,0) and (100,40)
                // give (50,20).
                midLabel = (BasicNode)view.CreateNode(NodeTypes.Flow, view.MyOwner.MyTag, name, "", new PointF((fromNode.Center.X + toNode.Center.X) / 2, (fromNode.Center.Y + toNode.Center.Y) / 2), false, SizeF.Empty);
                midLabel.IsMidLabel = true;
                // The node is added to the document at once, so the part-id maximum taken below
                // also counts it.
                view.Document.Add(midLabel);
                ops.Add(new NewFlowVarOp(view.TheModelDoc, view.MyOwner.MyTag, name,
                    fromStock: fromNode.NodeType == NodeTypes.Stock ? fromNode.MemberName : null, toStock: toNode.NodeType == NodeTypes.Stock ? toNode.MemberName : null));
                ops.Add(new NewNodeOp(view.TheModelDoc, midLabel.NodeToStruct(), view.MyDiagram.Name, view.MyOwner.MyTag));
            }
            // The new link's part id is one more than the largest id in the document. This assumes
            // the document already holds at least one identifiable part.
            link.SetupNewLink(midLabel, view.Document.OfType<IGoIdentifiablePart>().Max(p => p.PartID) + 1);
            ops.Add(new NewLinkOp(view.TheModelDoc, link.LinkToStruct(), view.MyDiagram.Name, view.MyOwner.MyTag));
            view.App.DoUndoableOperation(new CompoundUndoableOp(_isFlow ? "Create " + midLabel.MemberName : "Create Link", ops));
            view.UpdateForModelChanges();
        }
    }
}
