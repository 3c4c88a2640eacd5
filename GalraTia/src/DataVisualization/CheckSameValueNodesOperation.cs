/*
 * Propagates a check state from one attribute value node to every other visited node whose
 * attribute value text is equal, skipping the source node itself and locked nodes.
 */
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using System.Windows.Forms;

namespace GalraTia.DataVisualization
{
    class CheckSameValueNodesOperation : TreeListOperation
    {
        private CheckState State { get; set; }

        private TreeListNode Node { get; set; }
        public CheckSameValueNodesOperation(TreeListNode node, CheckState state)
        {
            Node = node;
            State = state;
        }

        /// <summary>
        /// Returns early unless the source node and the visited node both carry attribute value
        /// tags.
        /// </summary>
        public override void Execute(TreeListNode node)
        {
            if (node == Node)
            {
                return;
            }

            if (node is LockableListTreeNode lockableListTreeNode && lockableListTreeNode.IsLocked)
            {
                return;
            }

            var nodeTag = Node.Tag as IEntitySelectionTreeNodeTag;
            if (nodeTag.NodeType != TreeNodeDataType.AttributeValue)
            {
                return;
            }

            var tag = node.Tag as IEntitySelectionTreeNodeTag;
            if (tag.NodeType == TreeNodeDataType.AttributeValue)
            {
                var thisTag = (AttributeValueTreeNodeTag) nodeTag;
                // Plain string equality, so case matters: a source value "Red" updates nodes
                // holding "Red" but not "red".
                if (((AttributeValueTreeNodeTag) tag).Value.Equals(thisTag.Value))
                {
                    node.CheckState = State;
                }
            }
        }
    }
}
