using System.Collections.Generic;

namespace SynoLio
{
    public interface IHasName
    {
        string Name { get; }
    }

    /// <summary>
    /// A node of the model tree as readers see it.
    /// </summary>
    public interface IReadOnlyModelTreeNode : IHasName
    {
        IModelTreeNode Parent { get; }
        IModelTreeNode Root { get; }
        IEnumerable<IModelTreeNode> Children { get; }
        ModelTreeNodeType TargetTreeNodeType { get; }
        IModelTreeNode SecondaryTreeNode { get; }
        bool IsBuiltIn { get; }
        VErrorStatus ErrorStatus { get; set; }
        string RuntimeName { get; }
        IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn = NodeUsageType.All);
        IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage = NodeUsageType.All);
    }

    /// <summary>
    /// A node of the model tree that can be moved to another parent.
    /// </summary>
    public interface IModelTreeNode : IReadOnlyModelTreeNode
    {
        new IModelTreeNode Parent { get; set; }
        string Lineage { get; }
    }
}
