/*
 * A model tree node that also exposes its causal links: the nodes and Cause records feeding it,
 * those using it, and its full name.
 */
using System.Collections.Generic;
using SynoLio;
using SynoLio.Naming;
using SynoLio.Utils;
using ModelTreeNodeType = SynoLio.ModelTreeNodeType;
using NodeUsageType = SynoLio.NodeUsageType;

namespace GarveRo
{
    public interface ICausalTreeNode : IModelTreeNode
    {
        List<ICausalTreeNode> AllCauseNodes { get; }
        List<ICausalTreeNode> AllUseNodes { get; }
        List<Cause> AllCauses { get; }
        IEnumerable<Cause> AllUses { get; }
        string FullName { get; }
    }
}
