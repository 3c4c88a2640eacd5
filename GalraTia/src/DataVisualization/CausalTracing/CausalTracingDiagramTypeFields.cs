/*
 * Extends EnumFieldAttribute with a single string label for causal tracing diagram types.
 */
using SynoLio.Utils;

namespace GalraTia.DataVisualization.CausalTracing
{
    #region Enum for CausalTracing Visualization Diagram Type
    public class CausalTracingDiagramTypeFields : EnumFieldAttribute
    {
        /// <summary>
        /// Stays null unless assigned, since it has no default or validation.
        /// </summary>
        public string CausalTracingDiagramTypeLabel { set; get; }
    }
    #endregion
}
