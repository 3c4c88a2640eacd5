using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarveRo;
using GarveRo.Charting;
using GarveRo.Checking;
using GalraTia.Diagrams.Palette;
using GalraTia.Plotting;
using GalraTia.Undoable;
using Northwoods.Go;
using Northwoods.Go.Svg;
using SynoLio;
using VenUtils;

namespace GalraTia.Diagrams
{
    /// <summary>
    /// The view's window-side members: its form and palette, application and SyntheSim modes,
    /// deleting from the model or the diagram, new flows and control nodes, reversing flows,
    /// primary nodes, context menus, export to a file.
    /// </summary>
    public partial class DiagramGoView
    {
        public DiagramForm MyForm { get; set; }

        public DiagramGoPalette MyPaletteView { get; set; }

        public bool InSynthesimMode { get; set; }

        /// <summary>True in application mode: the diagram is run, not edited.</summary>
        public bool AppMode { get; set; }

        public void UpdateNodesForModeChange()
        {
            foreach (var node in Document.OfType<ICustomControlNode>())
                node.NotifyAppModeChanged(AppMode);
        }

        /// <summary>A node of this kind shows a model item, which can be deleted from the model.</summary>
        public bool CanDeleteNodeTypeFromModel(NodeTypes nodeType) => nodeType.HasCorrespondingModelItemType();

        /// <summary>Deletes the variables, attributes and triggers of the selected nodes from the model, with all their nodes, undoably.</summary>
        public void DeleteSelectedItems(bool fromModel)
        {
            if (!fromModel)
            {
                RemoveSelectionFromDiagram();
                return;
            }
            var ops = new List<UndoableOperation>();
            foreach (var n in Selection.OfType<BasicNode>().Where(n => CanDeleteNodeTypeFromModel(n.NodeType)).GroupBy(n => n.MemberName).Select(g => g.First()))
            {
                if (MyOwner.GetVariable(n.MemberName) != null)
                    ops.Add(new DeleteVariableOp(TheModelDoc, MyOwner.MyTag, n.MemberName));
                else if (n.NodeType == NodeTypes.Attribute && MyOwner.GetAttribute(n.MemberName) != null)
                    ops.Add(new DeleteAttributeOp(TheModelDoc, MyOwner.MyTag, n.MemberName));
                else if (n.NodeType == NodeTypes.Trigger && MyOwner.GetTrigger(n.MemberName) != null)
                    ops.Add(new DeleteTriggerOp(TheModelDoc, MyOwner.MyTag, n.MemberName));
            }
            if (ops.Any()) App.DoUndoableOperation(new CompoundUndoableOp("Delete", ops));
            UpdateForModelChanges();
        }

        /// <summary>
        /// Takes the selected nodes and links out of this diagram only, with the links at those
        /// nodes and the links' label nodes; the model items stay. One undoable step.
        /// </summary>
        private void RemoveSelectionFromDiagram()
        {
            var nodeIDs = new HashSet<int>(Selection.OfType<IDiagramNode>().Select(n => n.PartID));
            var linkIDs = new HashSet<int>(Selection.OfType<DiagramLink>().Select(l => l.PartID));
            var links = MyDiagram.AllLinks.Where(l => linkIDs.Contains(l.PartID) || nodeIDs.Contains(l.FromNode) || nodeIDs.Contains(l.ToNode) || nodeIDs.Contains(l.LabelNodeID)).ToList();
            nodeIDs.UnionWith(links.Select(l => l.LabelNodeID));
            var removed = new Diagram(MyDiagram.Name);
            foreach (var id in nodeIDs.Where(MyDiagram.HasNode))
                removed.AddNode(MyDiagram.GetNode(id));
            links.ForEach(removed.AddLink);
            App.DoUndoableOperation(new CompoundUndoableOp("Remove from Diagram", new[] { new ChangeModelItemPropertyOp<Diagram, bool>(TheModelDoc, MyDiagram.ToLocator(), false, true,
                (diagram, remove) => { if (remove) diagram.RemoveContent(removed); else diagram.UpdateContent(removed); }) }));
            UpdateForModelChanges();
        }

        /// <summary>A node that shows no model item (cloud, label, note), added undoably.</summary>
        public void AddDiagramOnlyNode(NodeTypes nodeType, PointF center)
        {
            var node = CreateNode(nodeType, MyOwner.MyTag, "", "", center, false, SizeF.Empty);
            App.DoUndoableOperation(new NewNodeOp(TheModelDoc, ((BasicNode)node).NodeToStruct(), MyDiagram.Name, MyOwner.MyTag));
            UpdateForModelChanges();
        }

        /// <summary>
        /// A new flow between two nodes; a missing end is a new cloud at its point. The flow
        /// variable (running from and to the stocks among the ends), the flow's label node, the
        /// clouds and the flow link are made in one undoable step.
        /// </summary>
        public void CreateNewFlowAndLink(IDiagramNode fromNode, IDiagramNode toNode, string flowName, Point fromPt, Point toPt)
        {
            var ops = new List<UndoableOperation>();
            int partID = NextPartID();
            Func<NodeTypes, string, PointF, IDiagramNode> addNode = (nodeType, name, pt) =>
            {
                var node = CreateNode(nodeType, MyOwner.MyTag, name, "", pt, false, SizeF.Empty);
                node.PartID = partID++;
                ops.Add(new NewNodeOp(TheModelDoc, ((BasicNode)node).NodeToStruct(), MyDiagram.Name, MyOwner.MyTag));
                return node;
            };
            var from = fromNode ?? addNode(NodeTypes.Cloud, "", fromPt);
            var to = toNode ?? addNode(NodeTypes.Cloud, "", toPt);
            var label = addNode(NodeTypes.Flow, flowName, new PointF((fromPt.X + toPt.X) / 2f, (fromPt.Y + toPt.Y) / 2f));
            ops.Insert(0, new NewFlowVarOp(TheModelDoc, MyOwner.MyTag, flowName,
                fromStock: from.NodeType == NodeTypes.Stock ? from.MemberName : null, toStock: to.NodeType == NodeTypes.Stock ? to.MemberName : null));
            ops.Add(new NewLinkOp(TheModelDoc, new Link { PartID = partID, LinkType = LinkTypes.FlowDirection, FromNode = from.PartID, ToNode = to.PartID, LabelNodeID = label.PartID }, MyDiagram.Name, MyOwner.MyTag));
            App.DoUndoableOperation(new CompoundUndoableOp("Create " + flowName, ops));
            UpdateForModelChanges();
        }

        /// <summary>Swaps the ends of a flow link and the from and to stocks of its flow, in one undoable step.</summary>
        public void DoReverseFlowDirection(int partID)
        {
            var link = MyDiagram.GetLink(partID);
            var reversed = link;
            reversed.FromNode = link.ToNode;
            reversed.ToNode = link.FromNode;
            reversed.FromPort = link.ToPort;
            reversed.ToPort = link.FromPort;
            var ops = new List<UndoableOperation> { new ChangeModelItemPropertyOp<Diagram, Link>(TheModelDoc, MyDiagram.ToLocator(), link, reversed, (diagram, l) => diagram.UpdateLink(l)) };
            if (MyOwner.GetVariable(MyDiagram.GetNode(link.LabelNodeID).MemberName) is FlowVariable flow)
            {
                ops.Add(new ChangeModelItemPropertyOp<FlowVariable, string>(TheModelDoc, flow.ToLocator(), flow.FromStock, flow.ToStock, (v, p) => v.FromStock = p));
                ops.Add(new ChangeModelItemPropertyOp<FlowVariable, string>(TheModelDoc, flow.ToLocator(), flow.ToStock, flow.FromStock, (v, p) => v.ToStock = p));
            }
            App.DoUndoableOperation(new CompoundUndoableOp("Reverse Flow", ops));
            UpdateForModelChanges();
        }

        /// <summary>
        /// Pastes the copied nodes in one undoable step. Items this capsule lacks (all of them with
        /// pasteAsNew) are made here under free names; the other nodes show the items already here.
        /// </summary>
        public void DoPaste(bool pasteAsNew)
        {
            if (_copiedItems == null) return;
            var dataList = _copiedItems.Select(d => d is NodeCopyData n ? n.Clone() : d).ToList();
            PasteToSameCapsule(dataList, MakePastedItems(dataList.OfType<NodeCopyData>().ToList(), pasteAsNew));
            UpdateForModelChanges();
        }

        /// <summary>
        /// Pins a chart to this diagram: a plot node at pos showing a chart definition in this capsule, a copy of the
        /// chart's definition (else its kind) with the variables it charts, made in one undoable step.
        /// </summary>
        public void EmbedControl(VLineChartView chart, PointF pos)
        {
            AddControlNode(NodeTypes.Plot, name =>
            {
                var chartDef = chart.ChartDefinition != null ? new VChartDefinition(name, chart.ChartDefinition) : new VChartDefinition(name, chart.ChartType);
                chartDef.AddChartedItemRange(chart.ChartedItems);
                return chartDef;
            }, pos);
            chart.PartID = 0;
        }

        /// <summary>
        /// Makes this diagram's node the item's primary node, so the item's home is this diagram;
        /// the item's other primary nodes stop being primary. One undoable step.
        /// </summary>
        public void ConvertToPrimary(IDiagramNode node)
        {
            UndoableOperation SetPrimary(Diagram diagram, Node old, bool isPrimary)
            {
                var changed = old;
                changed.IsPrimary = isPrimary;
                return new ChangeModelItemPropertyOp<Diagram, Node>(TheModelDoc, diagram.ToLocator(), old, changed, (d, n) => d.UpdateNode(n));
            }
            var ops = (from diagram in TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag).AllDiagrams
                       from old in diagram.GetCapsuleItemNodes(node.OwnerTag, node.MemberName, new[] { node.NodeType })
                       where old.IsPrimary && !(diagram == MyDiagram && old.PartID == node.PartID)
                       select SetPrimary(diagram, old, false)).ToList();
            ops.Add(SetPrimary(MyDiagram, MyDiagram.GetNode(node.PartID), true));
            App.DoUndoableOperation(new CompoundUndoableOp("Convert to Primary", ops));
            UpdateForModelChanges();
        }

        /// <summary>
        /// A new control (button, image, multi-slider) with a free name: its definition in the
        /// capsule and its node here, made in one undoable step.
        /// </summary>
        public void AddControlNode(NodeTypes nodeType, Func<string, IModelTreeNode> makeDefinition, PointF center)
        {
            var name = nodeType.ToString().CreateUniqueName(nn => TheModelDoc.ModelObj.GetModelItem(MyOwner.MyTag, nodeType, nn) == null);
            var node = CreateNode(nodeType, MyOwner.MyTag, name, "", center, false, SizeF.Empty);
            App.DoUndoableOperation(new CompoundUndoableOp("Create " + name, new List<UndoableOperation>
            {
                new AddControlDefinitionToCapsuleOp(TheModelDoc, MyOwner.MyTag, makeDefinition(name)),
                new NewNodeOp(TheModelDoc, node.NodeToStruct(), MyDiagram.Name, MyOwner.MyTag)
            }));
            UpdateForModelChanges();
        }

        /// <summary>Moved or resized nodes are written to the model's diagram as one undoable step.</summary>
        protected override void OnSelectionMoved(EventArgs evt)
        {
            base.OnSelectionMoved(evt);
            StoreSelectedNodes("Move");
        }

        protected override void OnObjectResized(GoSelectionEventArgs evt)
        {
            base.OnObjectResized(evt);
            StoreSelectedNodes("Resize");
        }

        private void StoreSelectedNodes(string opName)
        {
            var ops = Selection.OfType<BasicNode>().Where(n => MyDiagram.HasNode(n.PartID))
                .Select(n => (UndoableOperation)new ChangeModelItemPropertyOp<Diagram, Node>(TheModelDoc, MyDiagram.ToLocator(), MyDiagram.GetNode(n.PartID), n.NodeToStruct(), (d, node) => d.UpdateNode(node))).ToList();
            if (ops.Any()) App.DoUndoableOperation(new CompoundUndoableOp(opName, ops));
        }

        /// <summary>
        /// Tools dragged in from the palette (its nodes, which belong to no capsule) are made here as
        /// a click of the tool and then one on the canvas makes them.
        /// </summary>
        protected override void OnExternalObjectsDropped(GoInputEventArgs e)
        {
            var tools = Selection.Where(o => o is ISurrogateIconicNode || o is BasicNode n && n.OwnerTag == null).ToList();
            foreach (var tool in tools)
            {
                Document.Remove(tool);
                LastInput.DocPoint = tool.Center;
                new DiagramTools.CreateNodeTool(this, tool).DoMouseUp();
            }
            base.OnExternalObjectsDropped(e);
        }

        /// <summary>A right click on an object selects it, if it is not selected, and shows its menu.</summary>
        protected override void OnObjectContextClicked(GoObjectEventArgs e)
        {
            base.OnObjectContextClicked(e);
            var obj = PickObject(true, false, e.DocPoint, true) ?? e.GoObject;
            if (!Selection.Contains(obj))
                Selection.Select(obj);
            MyForm?.ShowContextMenu(obj, e.ViewPoint);
        }

        protected override void OnBackgroundContextClicked(GoInputEventArgs e)
        {
            base.OnBackgroundContextClicked(e);
            MyForm?.ShowContextMenu(null, e.ViewPoint);
        }

        /// <summary>Each node of a model item shows the worst error the model's last check found for that item.</summary>
        public void UpdateErrorGlyphs()
        {
            var errors = TheModelDoc.ModelObj.ErrorKeeper.ErrorsOfType<VModelDefinitionError>();
            foreach (var node in Document.OfType<BasicNode>().Where(n => n.NodeType.HasCorrespondingModelItemType()))
            {
                var item = TheModelDoc.ModelObj.GetModelItem(node.OwnerTag, node.NodeType, node.MemberName);
                node.ErrorStatus = errors.Where(e => item != null && e.SourceItem == item).Select(e => e.Severity).DefaultIfEmpty(VErrorStatus.None).Max();
            }
            Invalidate();
        }

        /// <summary>Saves the diagram as SVG, or the view as a PNG image, to a file the user picks.</summary>
        public void ExportDiagramToFile(string defaultName)
        {
            using (var dlg = new SaveFileDialog { FileName = defaultName, Filter = "Png Image (.png)|*.png|Svg (.svg)|*.svg" })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                if (dlg.FilterIndex == 2)
                {
                    new GoSvgWriter { View = this }.Generate(dlg.FileName);
                    return;
                }
                using (var bmp = new Bitmap(ClientSize.Width, ClientSize.Height))
                {
                    DrawToBitmap(bmp, ClientRectangle);
                    bmp.Save(dlg.FileName, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
        }
    }
}
