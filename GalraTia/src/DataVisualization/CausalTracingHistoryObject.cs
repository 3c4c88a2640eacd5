/*
 * Bundles a causal-tracing tree node with its diagram type and the depths of its causes and uses
 * trees into one record.
 */
using GalraTia.DataVisualization.CausalTracing;
using GalraTia.DataVisualization.CausalTracing.CausalTracingTreeNode;

namespace GalraTia.DataVisualization
{
    public class CausalTracingHistoryObject
    {
        public TreeNode Node { get; set; }
        public CausalTracingDiagramType DiagramType { get; set; }
        public int CausesTreeDepth { get; set; }
        public int UsesTreeDepth { get; set; }

        /// <summary>
        /// Leaves the node null and the other properties at their defaults until the public setters
        /// fill them.
        /// </summary>
        public CausalTracingHistoryObject()
        {
        }

        public CausalTracingHistoryObject(TreeNode node, CausalTracingDiagramType diagramType, int causesTreeDepth, int usesTreeDepth)
        {
            Node = node;
            DiagramType = diagramType;
            CausesTreeDepth = causesTreeDepth;
            UsesTreeDepth = usesTreeDepth;
        }
    }
}
