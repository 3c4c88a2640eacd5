using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GarveRo;
using GarveRo.DiagramStyles;
using GarveRo.Parsing;
using GarveRo.Rename;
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
            var name = nodeType.ToString().CreateUniqueName(n => MyOwner.GetVariable(n) == null && MyOwner.GetAttribute(n) == null && MyOwner.GetTrigger(n) == null, false, 1, " ");
            UndoableOperation itemOp;
            switch (nodeType)
            {
                case NodeTypes.Stock: itemOp = new NewStockVarOp(TheModelDoc, MyOwner.MyTag, name); break;
                case NodeTypes.Flow: itemOp = new NewFlowVarOp(TheModelDoc, MyOwner.MyTag, name); break;
                case NodeTypes.TableFunction: itemOp = new NewTableFunctionOp(TheModelDoc, MyOwner.MyTag, name); break;
                case NodeTypes.Aggregate: itemOp = new NewAggregateVarOp(TheModelDoc, MyOwner.MyTag, name); break;
                case NodeTypes.Attribute: itemOp = new NewAttributeOp(TheModelDoc, MyOwner.MyTag, name); break;
                case NodeTypes.Trigger:
                    var t = new Trigger(name);
                    itemOp = new NewTriggerOp(TheModelDoc, MyOwner.MyTag, name, t.SequenceNumber, t.ConditionExpression, t.TimeToTrigger, t.ScheduleType, t.ActionRefToInvoke, t.Description);
                    break;
                default: itemOp = new NewAuxiliaryVarOp(TheModelDoc, MyOwner.MyTag, name); break;
            }
            var node = (BasicNode)CreateNode(nodeType, MyOwner.MyTag, name, "", center, false, SizeF.Empty);
            App.DoUndoableOperation(new CompoundUndoableOp("Create " + name, new List<UndoableOperation> { itemOp, new NewNodeOp(TheModelDoc, node.NodeToStruct(), MyDiagram.Name, MyOwner.MyTag) }));
            UpdateForModelChanges();
            return GetBasicNode(node.PartID);
        }

        /// <summary>Delete and cut take the selected nodes out of this diagram only; the items stay in the model.</summary>
        public override void DeleteSelection(GoSelection sel) => DeleteSelectedItems(false);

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
            ApplyStyleSheet(TheModelDoc.ModelObj.CurrentStyleSheet);
        }

        /// <summary>Styles the nodes and links the sheet has styles for, and the background as a stock-and-flow diagram's.</summary>
        private void ApplyStyleSheet(DiagramStyleSheet sheet)
        {
            if (sheet == null) return;
            BackColor = sheet.GetBackgroundStyle(DiagramTypes.Dynamics)?.BackgroundColor ?? BackColor;
            foreach (var node in Document.OfType<IDiagramNode>())
            {
                var style = node.IsGhost ? sheet.GetGhostNodeStyle(node.NodeType) : sheet.GetPrimaryNodeStyle(node.NodeType);
                if (style != null) node.ApplyNodeStyle(style);
            }
            foreach (var link in Document.OfType<DiagramLink>())
            {
                var style = sheet.GetLinkStyle(link.LinkType);
                if (style != null) link.ApplyLinkStyle(style);
            }
        }

        /// <summary>What the last copy took, for a paste into any diagram.</summary>
        private static List<IDiagramItemCopyData> _copiedItems;

        /// <summary>
        /// Records the selected nodes (a flow pipe stands for its flow's node) with their items, a
        /// flow's ends, and the links into them with the nodes they come from.
        /// </summary>
        public override void EditCopy()
        {
            var nodes = Selection.Select(o => o is DiagramLink l ? l.MidLabel : o).OfType<BasicNode>().Distinct().ToList();
            if (!nodes.Any()) return;
            var links = Document.OfType<DiagramLink>().ToList();
            SingleNodeCopyInfo Info(BasicNode n) => new SingleNodeCopyInfo(n, n.NodeType == NodeTypes.Auxiliary && (TheModelDoc.ModelObj.CapsuleByTag(n.OwnerTag).GetVariable(n.MemberName) as AuxiliaryVariable)?.IsConstant == true);
            NodeCopyData Data(BasicNode n) => new NodeCopyData
            {
                DiagramCapsuleTag = MyOwner.MyTag, DiagramName = MyDiagram.Name, Node = Info(n), NodeMemberOwnerTag = n.OwnerTag, Text = n.LabelText,
                Item = n.NodeType.HasCorrespondingModelItemType() ? TheModelDoc.ModelObj.GetModelItem(n.OwnerTag, n.NodeType, n.MemberName) : null,
            };
            _copiedItems = new List<IDiagramItemCopyData>();
            foreach (var node in nodes)
            {
                var data = Data(node);
                var pipe = links.FirstOrDefault(l => l.MidLabel == node);
                if (pipe != null) { data.FromNode = Info((BasicNode)pipe.FromNode); data.ToNode = Info((BasicNode)pipe.ToNode); }
                foreach (var link in links.Where(l => l.ToNode == node && l.MidLabel == null))
                {
                    data.SourceNodes.Add(Data((BasicNode)link.FromNode));
                    _copiedItems.Add(new LinkCopyData { DiagramCapsuleTag = MyOwner.MyTag, DiagramName = MyDiagram.Name, LinkType = link.LinkType, FromPartID = ((BasicNode)link.FromNode).PartID, ToPartID = node.PartID });
                }
                _copiedItems.Add(data);
            }
        }

        /// <summary>
        /// The ops making the copied items this capsule lacks, or all of them with pasteAsNew, under
        /// free names, their equations naming the new names; the copy data is pointed at the new items.
        /// </summary>
        private List<UndoableOperation> MakePastedItems(List<NodeCopyData> nodeDataList, bool pasteAsNew)
        {
            var model = TheModelDoc.ModelObj;
            var made = new Dictionary<IModelTreeNode, (CapsuleTag from, string name, NodeCopyData data)>();
            bool IsFree(string n) => made.Values.All(m => m.name != n) && MyOwner.GetVariable(n) == null && MyOwner.GetAttribute(n) == null && MyOwner.GetTrigger(n) == null;
            foreach (var data in nodeDataList.Where(d => d.Item != null && string.IsNullOrEmpty(d.Node.ReferenceName)))
            {
                if (!pasteAsNew && model.GetModelItem(MyOwner.MyTag, data.Node.NodeType, data.Item.Name) != null) continue;
                if (!made.ContainsKey(data.Item))
                    made[data.Item] = (data.NodeMemberOwnerTag, !pasteAsNew && IsFree(data.Item.Name) ? data.Item.Name
                        : data.Item.Name.TrimEnd("0123456789".ToCharArray()).Trim().CreateUniqueName(IsFree, false, 2, " "), data);
                data.Node.MemberName = data.Text = made[data.Item].name;
                data.NodeMemberOwnerTag = MyOwner.MyTag;
            }
            var descriptors = made.Where(m => m.Key.Name != m.Value.name).Select(m => new RenameDescriptor(m.Value.from, m.Key.TargetTreeNodeType, m.Key.Name, m.Value.name)).ToList();
            string EndStock(SingleNodeCopyInfo end) => end?.NodeType == NodeTypes.Stock ? nodeDataList.FirstOrDefault(d => d.Node.PartID == end.PartID)?.Node.MemberName : null;
            var ops = new List<UndoableOperation>();
            foreach (var m in made)
            {
                var (from, name, data) = m.Value;
                string Eq(string text) => RenamingEngine.UpdateExpression(text, descriptors, model, model.CapsuleByTag(from), ParseEngine.ParseForNumericExpression, out var renamed) ? renamed : text;
                switch (m.Key)
                {
                    case StockVariable s: ops.Add(new NewStockVarOp(TheModelDoc, MyOwner.MyTag, name, s.Units, Eq(s.EquationText), s.Description)); break;
                    case FlowVariable f: ops.Add(new NewFlowVarOp(TheModelDoc, MyOwner.MyTag, name, f.Units, EndStock(data.FromNode), EndStock(data.ToNode), Eq(f.EquationText), f.Description)); break;
                    case AuxiliaryVariable a: ops.Add(new NewAuxiliaryVarOp(TheModelDoc, MyOwner.MyTag, name, a.Units, Eq(a.EquationText), a.IsConstant, a.Description)); break;
                    case VAttribute a: ops.Add(new NewAttributeOp(TheModelDoc, MyOwner.MyTag, name, a.BaseTypeName, a.IsKey, a.AutoIncrement, a.IsUnique, a.IsMappingAttribute, a.Description, Eq(a.EquationText))); break;
                    case Trigger t: ops.Add(new NewTriggerOp(TheModelDoc, MyOwner.MyTag, name, t.SequenceNumber, t.ConditionExpression, t.TimeToTrigger, t.ScheduleType, t.ActionRefToInvoke, t.Description)); break;
                    case TableFunction t:
                        // the new table function takes the copied one's axes, points, units and description
                        ops.Add(new NewTableFunctionOp(TheModelDoc, MyOwner.MyTag, name));
                        ops.Add(new ChangeModelItemPropertyOp<TableFunction, TableFunction>(TheModelDoc, new ModelItemLocator(MyOwner.MyTag, ModelTreeNodeType.TableFunction, name), new TableFunction(name), t,
                            (copy, from) => { copy.EquationText = from.EquationText; copy.Units = from.Units; copy.UnitsOut = from.UnitsOut; copy.Description = from.Description; }));
                        break;
                    default: throw new NotImplementedException($"Pasting a copy of {m.Key.TargetTreeNodeType} \"{m.Key.Name}\" needs an undoable op that makes one with its contents.");
                }
            }
            return ops;
        }

        /// <summary>How far the copied nodes, their flows' ends and the nodes linked into them move to land together in
        /// the first empty space of this diagram.</summary>
        private SizeF CalculateProperOffset(IEnumerable<IDiagramNodeCopyData> nodeDataList)
        {
            var nodes = nodeDataList.Select(d => d.Node).Concat(nodeDataList.OfType<NodeCopyData>()
                .SelectMany(d => d.SourceNodes.Select(s => s.Node).Concat(new[] { d.FromNode, d.ToNode }))).Where(n => n != null);
            var rects = nodes.Select(d => new RectangleF(d.Center.X - d.Width / 2, d.Center.Y - d.Height / 2, d.Width, d.Height)).ToList();
            if (!rects.Any()) return SizeF.Empty;
            var bounds = rects.Aggregate(RectangleF.Union);
            var space = FindEmptySpace(bounds.Size);
            return new SizeF(space.X - bounds.X, space.Y - bounds.Y);
        }

        private static PointF OffsetCenter(SingleNodeCopyInfo node, SizeF offset) => node.Center + offset;

        /// <summary>A cloud at an end of a pasted flow whose node was not pasted with it.</summary>
        private BasicNode CreateFlowEndNode(NodeCopyData nodeData, bool isFrom, SizeF offset, List<UndoableOperation> undoableOps)
        {
            var node = (BasicNode)CreateNode(NodeTypes.Cloud, MyOwner.MyTag, "", "", OffsetCenter(isFrom ? nodeData.FromNode : nodeData.ToNode, offset), false, SizeF.Empty);
            Document.Add(node);
            undoableOps.Add(new NewNodeOp(TheModelDoc, node.NodeToStruct(), MyDiagram.Name, MyOwner.MyTag));
            return node;
        }

        /// <summary>
        /// The reference path for a node of an item shown on a diagram of another capsule: this
        /// capsule's reference to that capsule, made (with the ops) when there is none.
        /// </summary>
        private string GetReferenceName(CapsuleTag diagramCapsuleTag, string referenceName, List<UndoableOperation> undoableOps)
        {
            if (diagramCapsuleTag == MyOwner.MyTag || !string.IsNullOrEmpty(referenceName)) return referenceName;
            var name = MyOwner.AllReferences.FirstOrDefault(r => r.BaseTypeTag == diagramCapsuleTag)?.Name
                       ?? undoableOps.OfType<NewReferenceOp>().FirstOrDefault(op => op.BaseTypeTag == diagramCapsuleTag)?.ReferenceName;
            if (name != null) return name;
            name = diagramCapsuleTag.TargetName.CreateUniqueName(n => MyOwner.GetReference(n) == null && MyOwner.GetVariable(n) == null && MyOwner.GetAttribute(n) == null, true, 2, " ");
            undoableOps.Add(new NewReferenceOp(TheModelDoc, MyOwner.MyTag, name, diagramCapsuleTag));
            return name;
        }
    }
}
