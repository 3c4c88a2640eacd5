using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GarveRo;
using SynoLio;
using VenUtils;
using GalraTia.Undoable;
using Northwoods.Go;

namespace GalraTia.Diagrams
{
    /// <summary>
    /// The view of one diagram of a capsule. It shows the diagram's nodes and links, and turns
    /// the user's additions and deletions into undoable operations on the model.
    /// </summary>
    public partial class DiagramGoView : GoView
    {
        public IAppCommandTarget App { get; set; }
        public ModelDocument TheModelDoc { get; set; }
        public Capsule MyOwner { get; set; }
        public Diagram MyDiagram { get; set; }

        /// <summary>Makes a node of a kind for a member of a capsule, centred on a point.</summary>
        public IDiagramNode CreateNode(NodeTypes nodeType, CapsuleTag ownerTag, string memberName, string referenceName, PointF center, bool isNonPositional, SizeF size, bool captionHidden = false)
        {
            var node = DiagramNode.CreateNode(nodeType, ownerTag);
            node.PartID = NextPartID();
            node.MemberName = memberName;
            node.LabelText = memberName;
            node.ReferenceName = referenceName;
            node.IsPrimary = string.IsNullOrEmpty(referenceName);
            node.CaptionHidden = captionHidden;
            node.NodeDiagramCapsuleTag = MyOwner.MyTag;
            node.UpdateLabelText();
            if (!size.IsEmpty) { node.Width = size.Width; node.Height = size.Height; }
            ((GoObject)node).Center = center;
            return node;
        }

        private int NextPartID() => System.Math.Max(MyDiagram.LastPartID, Document.OfType<IGoIdentifiablePart>().Select(p => p.PartID).DefaultIfEmpty(0).Max()) + 1;

        public BasicNode GetBasicNode(int partID) => Document.OfType<BasicNode>().FirstOrDefault(n => n.PartID == partID);

        public IEnumerable<BasicNode> GetItemNodes(CapsuleTag itemOwnerTag, string itemName, ModelTreeNodeType itemType) =>
            Document.OfType<BasicNode>().Where(n => n.OwnerTag == itemOwnerTag && n.MemberName == itemName && n.NodeType.ToString() == itemType.ToString());

        /// <summary>
        /// A stock, flow or auxiliary dropped on the diagram: a new variable with a free name and
        /// its node, made together through one undoable operation.
        /// </summary>
        public BasicNode AddNewNode(NodeTypes nodeType, PointF center)
        {
            var name = nodeType.ToString().CreateUniqueName(n => MyOwner.GetVariable(n) == null && MyOwner.GetAttribute(n) == null, false, 1, " ");
            UndoableOperation itemOp;
            switch (nodeType)
            {
                case NodeTypes.Stock: itemOp = new NewStockVarOp(TheModelDoc, MyOwner.MyTag, name); break;
                case NodeTypes.Flow: itemOp = new NewFlowVarOp(TheModelDoc, MyOwner.MyTag, name); break;
                default: itemOp = new NewAuxiliaryVarOp(TheModelDoc, MyOwner.MyTag, name); break;
            }
            var node = (BasicNode)CreateNode(nodeType, MyOwner.MyTag, name, "", center, false, SizeF.Empty);
            App.DoUndoableOperation(new CompoundUndoableOp("Create " + name, new List<UndoableOperation> { itemOp, new NewNodeOp(TheModelDoc, node.NodeToStruct(), MyDiagram.Name, MyOwner.MyTag) }));
            UpdateForModelChanges();
            return GetBasicNode(node.PartID);
        }

        /// <summary>Deleting a variable's node deletes the variable with all its nodes, undoably.</summary>
        public override void DeleteSelection(GoSelection sel)
        {
            var ops = sel.OfType<BasicNode>().Where(n => MyOwner.GetVariable(n.MemberName) != null).Select(n => n.MemberName).Distinct()
                .Select(name => (UndoableOperation)new DeleteVariableOp(TheModelDoc, MyOwner.MyTag, name)).ToList();
            if (ops.Any()) App.DoUndoableOperation(new CompoundUndoableOp("Delete", ops));
            UpdateForModelChanges();
        }

        /// <summary>Shows the diagram's nodes and links as the model now holds them.</summary>
        public void UpdateForModelChanges()
        {
            Selection.Clear();
            Document.Clear();
            foreach (var nodestruct in MyDiagram.AllNodes)
            {
                var node = DiagramNode.CreateNode(nodestruct.NodeType, nodestruct.OwnerTag);
                if (node == null) continue;
                node.LoadStruct(nodestruct, this);
                Document.Add((GoObject)node);
            }
            foreach (var linkstruct in MyDiagram.AllLinks)
            {
                var from = GetBasicNode(linkstruct.FromNode);
                var to = GetBasicNode(linkstruct.ToNode);
                if (from == null || to == null) continue;
                var link = new DiagramLink { FromPort = from.Port, ToPort = to.Port, LinkType = linkstruct.LinkType, OwnerTag = MyOwner.MyTag };
                Document.Add(link);
                link.SetupNewLink(GetBasicNode(linkstruct.LabelNodeID), linkstruct.PartID);
            }
        }
    }
}
