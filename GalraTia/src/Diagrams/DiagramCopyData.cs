using System.Collections.Generic;
using System.Drawing;
using GarveRo;
using SynoLio;

namespace GalraTia.Diagrams
{
    /// <summary>What a paste reads of one copied node: kind, item, label, size and place.</summary>
    public class SingleNodeCopyInfo
    {
        public SingleNodeCopyInfo(BasicNode node, bool isConstant)
        {
            PartID = node.PartID;
            NodeType = node.NodeType;
            MemberName = node.MemberName;
            ReferenceName = node.ReferenceName;
            LabelText = node.LabelText;
            CaptionHidden = node.CaptionHidden;
            Width = node.Width;
            Height = node.Height;
            Center = node.Center;
            IsConstant = isConstant;
        }

        public int PartID { get; }
        public NodeTypes NodeType { get; }
        public string MemberName { get; set; }
        public string ReferenceName { get; }
        public string LabelText { get; }
        public bool CaptionHidden { get; }
        public float Width { get; }
        public float Height { get; }
        public PointF Center { get; }
        /// <summary>The node shows a constant auxiliary.</summary>
        public bool IsConstant { get; }

        public SingleNodeCopyInfo Clone() => (SingleNodeCopyInfo)MemberwiseClone();
    }

    /// <summary>A copied node of a model item; a flow's node also has its flow's ends, and any node the nodes linked into it.</summary>
    internal class NodeCopyData : IDiagramNodeCopyData
    {
        public CapsuleTag DiagramCapsuleTag { get; set; }
        public string DiagramName { get; set; }
        public SingleNodeCopyInfo Node { get; set; }
        public CapsuleTag NodeMemberOwnerTag { get; set; }
        /// <summary>The item the node shows, kept so that a cut item can be pasted back.</summary>
        public IModelTreeNode Item { get; set; }
        public string Text { get; set; }
        public SingleNodeCopyInfo FromNode { get; set; }
        public SingleNodeCopyInfo ToNode { get; set; }
        public List<NodeCopyData> SourceNodes { get; } = new List<NodeCopyData>();

        public NodeCopyData Clone()
        {
            var copy = (NodeCopyData)MemberwiseClone();
            copy.Node = Node.Clone();
            return copy;
        }
    }

    /// <summary>A copied node of a control (button, slider, image, chart, rich text).</summary>
    internal class CustomNodeCopyData : IDiagramNodeCopyData
    {
        public CapsuleTag DiagramCapsuleTag { get; set; }
        public string DiagramName { get; set; }
        public SingleNodeCopyInfo Node { get; set; }
        public CapsuleTag NodeMemberOwnerTag { get; set; }
    }

    /// <summary>A copied link into a copied node, by the part ids of its ends.</summary>
    internal class LinkCopyData : IDiagramItemCopyData
    {
        public CapsuleTag DiagramCapsuleTag { get; set; }
        public string DiagramName { get; set; }
        public LinkTypes LinkType { get; set; }
        public int FromPartID { get; set; }
        public int ToPartID { get; set; }
    }
}
