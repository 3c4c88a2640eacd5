using System.Drawing;
using Northwoods.Go;
using GalraTia.DataVisualization.CausalTracing.CausalTracingTreeNode;

namespace GalraTia.DataVisualization.CausalTracing.CausalTracingGoElements
{
    /// <summary>
    /// A link from a node to one of its children in a causes/uses diagram. It always runs from
    /// parent to child (so the parent's handle folds the child), while its arrow points from the
    /// cause to what it causes.
    /// </summary>
    public class CausalTracingLink : GoLink
    {
        public CausalTracingLink(TreeNode parent, TreeNode child)
        {
            Selectable = false;
            PenColor = Color.DarkSlateBlue;
            FromArrow = child.Type == TreeNodeType.Cause;
            ToArrow = child.Type == TreeNodeType.Use;
            FromPort = parent.FromPort;
            ToPort = child.ToPort;
        }
    }
}
