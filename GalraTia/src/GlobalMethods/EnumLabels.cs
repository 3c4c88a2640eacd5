using System;
using GalraTia.DataVisualization.CausalTracing;

namespace GalraTia.GlobalMethods
{
    /// <summary>Display labels that enum members carry in their field attributes.</summary>
    public static class EnumLabels
    {
        /// <summary>The member's label, or its name when it has none.</summary>
        public static string GetLabel(this CausalTracingDiagramType value)
        {
            var fields = (CausalTracingDiagramTypeFields)Attribute.GetCustomAttribute(typeof(CausalTracingDiagramType).GetField(value.ToString()), typeof(CausalTracingDiagramTypeFields));
            return fields?.CausalTracingDiagramTypeLabel ?? value.ToString();
        }
    }
}
