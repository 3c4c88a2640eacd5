/*
 * Node queries for the entity selector tree: shared root, whether checked query operations are
 * allowed, and lock state.
 */
using DevExpress.XtraTreeList.Nodes;

namespace GalraTia.DataVisualization
{
    public static class EntitySelectorTreeListExtensions
    {
        public static bool IsOnSameBranch(this TreeListNode node, TreeListNode otherNode)
        {
            return node.RootNode == otherNode.RootNode;
        }

        public static bool AllowsCheckedQueryOperations(this TreeListNode node)
        {
            if (node.Tag is AttributeTreeNodeTag)
            {
                // An attribute needs at least two value children; with exactly one, this returns
                // false.
                return node.Nodes.Count > 1;
            }

            if (node.Tag is AttributeValueTreeNodeTag)
            {
                // Counts the value node's siblings including itself, so a lone value yields false.
                return node.ParentNode.Nodes.Count > 1;
            }

            if (node.Tag is IEntitySelectionTreeNodeTag tag && tag.NodeType == TreeNodeDataType.ResultsFolder)
            {
                return false;
            }

            return true;
        }

        public static bool IsLocked(this TreeListNode node)
        {
            return node is LockableListTreeNode lockableListTreeNode && lockableListTreeNode.IsLocked;
        }
    }
}
