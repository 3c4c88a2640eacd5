/*
 * Lists the three causal tracing diagram kinds, and the CausalTracingDiagramTypeFields attribute
 * gives each one a display label.
 */
namespace GalraTia.DataVisualization.CausalTracing;

public enum CausalTracingDiagramType
{
    [CausalTracingDiagramTypeFields(CausalTracingDiagramTypeLabel = "Causes Tree Diagram")]
    Causes = 0,
    [CausalTracingDiagramTypeFields(CausalTracingDiagramTypeLabel = "Uses Tree Diagram")]
    Uses   = 1,
    [CausalTracingDiagramTypeFields(CausalTracingDiagramTypeLabel = "Causes-Uses Tree Diagram")]
    All    = 2,
}
