/*
 * Treats the first column of a DevExpress tree as each node's label and addresses nodes by
 * backslash-joined label paths; GetPathString builds such a path and GetNodeByPath walks it back
 * down from the roots.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Linq;

namespace GalraTia
{
    public static class TreeListUtils
    {
        private const int TEXT_COL = 0;
        private const char PATH_SEPARATOR = '\\';

        public static void SetLabel(this TreeListNode node, string value) => node.SetValue(TEXT_COL, value);
        public static string GetLabel(this TreeListNode node) => node?.GetValue(TEXT_COL)?.ToString();
        public static bool IsLabeled(this TreeListNode node, string text, StringComparison comparison = StringComparison.InvariantCultureIgnoreCase) => string.Equals(node.GetLabel(), text, comparison);

        public static string GetPathString(this TreeListNode node)
        {
            string label = node.GetLabel();
            // Recurses up to the root, so node "B" under root "A" yields "A\B".
            return node.ParentNode == null ? label : $"{node.ParentNode.GetPathString()}{PATH_SEPARATOR}{label}";
        }
        public static TreeListNode GetNodeByPath(this TreeList treeList, string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            var nodes = treeList.Nodes;
            TreeListNode node = null;
            foreach (var label in path.Split(PATH_SEPARATOR))
            {
                if (nodes == null)
                {
                    node = null;
                    break;
                }
                // Matches the first child whose label is exactly equal, case-sensitive unlike
                // IsLabeled; a miss sets node and nodes to null, and the next segment then ends
                // the search with null.
                node = nodes.FirstOrDefault(n => n.GetLabel() == label);
                nodes = node?.Nodes;
            }

            return node;
        }
    }
}
