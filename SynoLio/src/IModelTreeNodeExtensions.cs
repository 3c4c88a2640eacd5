using System.Collections.Generic;
using System.Linq;


namespace SynoLio
{
    public static class IModelTreeNodeExtensions
    {

        /// <summary>
        /// Traverses up the tree until it finds a model
        /// </summary>
        public static IModelTreeNode ParentModel(this IModelTreeNode modelTreeNode)
        {
            // Starts at the parent, so the node itself is never returned. Returns null when no
            // ancestor is a Model.
            while ((modelTreeNode = modelTreeNode.Parent) != null)
            {
                if (modelTreeNode.TargetTreeNodeType == ModelTreeNodeType.Model)
                    break;
            }
            return modelTreeNode;
        }

        public static IModelTreeNode ParentEntityType(this IModelTreeNode modelTreeNode)
        {
            // Same walk, stopping at the first EntityType ancestor, or null if there is none.
            while ((modelTreeNode = modelTreeNode.Parent) != null)
            {
                if (modelTreeNode.TargetTreeNodeType == ModelTreeNodeType.EntityType)
                    break;
            }
            return modelTreeNode;
        }

        /// <summary>
        /// Set the status to None
        /// This is what happens when you paste and replace
        /// </summary>
        public static void ClearErrorStatus(this IModelTreeNode modelTreeNode)
        {
            // Only this node changes. Ancestors keep any status raised through them.
            modelTreeNode.ErrorStatus = VErrorStatus.None;
        }


        /// <summary>
        /// Full depth-recursive enumeration of the descendants of a node.
        /// </summary>
        /// <param name="modelTreeNode"></param>
        /// <returns>An enumerable containing all descendants.</returns>
        public static IEnumerable<IModelTreeNode> GetAllDescendants(this IModelTreeNode modelTreeNode)
        {
            // Depth-first with a stack, excluding the start node, and the last child is visited
            // first. Children are read lazily as enumeration proceeds.
            var toSearch = new Stack<IModelTreeNode>(modelTreeNode.Children);
            while (toSearch.Any())
            {
                IModelTreeNode next = toSearch.Pop();
                yield return next;
                foreach (var child in next.Children)
                {
                    toSearch.Push(child);
                }
            }
        }

        /// <summary>
        /// Sets the error status to the highest severity - EX: pass in warning, currently error, no change.
        /// </summary>
        public static void UpdateErrorStatus(this IModelTreeNode modelTreeNode, VErrorStatus status)
        {
            // Only ever raises the status. Propagation stops at the first node already at that
            // level, so ancestors are never lowered and ClearErrorStatus is the only way down.
            VErrorStatus newStatus = VErrorStatusUtil.MaxStatus(status, modelTreeNode.ErrorStatus);
            if (modelTreeNode.ErrorStatus != newStatus)
            {
                modelTreeNode.ErrorStatus = newStatus;
                if (modelTreeNode.Parent != null)
                    UpdateErrorStatus(modelTreeNode.Parent, newStatus);
            }
        }


        public static string MyLineage(this IModelTreeNode modelTreeNode)
        {
            // The root comes first, so an EntityType named E under a Model named M gives
            // "->(Model)M->(EntityType)E".
            string parentage = modelTreeNode.Parent == null ? "" : MyLineage(modelTreeNode.Parent);
            return parentage + "->(" + modelTreeNode.TargetTreeNodeType.ToString() + ")" + modelTreeNode.Name;

        }
    }
}
