using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarveRo;
using GalraTia.Diagrams.Palette;
using GalraTia.Plotting;
using GalraTia.Undoable;
using Northwoods.Go;
using Northwoods.Go.Svg;

namespace GalraTia.Diagrams
{
    /// <summary>
    /// The view's window-side members: its form and palette, application and SyntheSim modes,
    /// deleting from the model, new flows, export to a file.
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
                throw new NotImplementedException("Removing nodes from the diagram only needs an undoable op that takes a node out of a diagram.");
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

        public void DoReverseFlowDirection(int partID) =>
            throw new NotImplementedException("Reversing a flow needs an undoable op that swaps the flow link's ends and the flow's from and to stocks.");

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

        public void EmbedControl(VLineChartView chart, PointF pos) =>
            throw new NotImplementedException("Embedding a chart needs the results windows' line chart and a plot node made from the model.");

        public void ConvertToPrimary(IDiagramNode node) =>
            throw new NotImplementedException("Making a node primary needs an undoable op that moves the item's home to this diagram.");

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
