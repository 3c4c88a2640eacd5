/*
 * Contracts for nodes and ports in causal tracing trees built on Northwoods.Go: a node carries a
 * name, a model tag, a port position and a TreeNodeType role of Root, Use or Cause.
 */
using System.Drawing;
using Northwoods.Go;
using SynoLio;

namespace GalraTia.DataVisualization.CausalTracing.CausalTracingTreeNode;

public interface ITreeNode
{
    string         Name         { get; set; }
    IModelTreeNode Tag          { get; set; }
    TreeNodeType   Type         { get; set; }
    int            PortPosition { get; set; }
}

public interface ITreeNodePort
{
    PointF GetFromLinkPoint(IGoLink link);
    float GetLinkDir(int spot);
}

public enum TreeNodeType
{
    Root  = 0,
    Use   = 1,
    Cause = 2,
}
