/*
 * Holds the XML names used for style sheets: the selected sheet, the diagram, node, link and ghost
 * style lists, and the pen, brush, gradient, arrow, shape and text settings inside them. All but
 * one are element names, and most values equal the field name without its _El suffix. Matching is
 * case-sensitive, and changing a value changes what is both written and searched for.
 */
namespace GarveRo.Serial
{
	internal static class Names_Styles
	{
		public readonly static string SelectedStyleSheet_El = "SelectedStyleSheet";
        public readonly static string StyleSheet_El = "StyleSheet";
        public readonly static string DiagramStyles_El = "DiagramStyles";
        public readonly static string DiagramStyle_El = "DiagramStyle";
        public readonly static string NodeStyles_El = "NodeStyles";
        public readonly static string NodeStyle_El = "NodeStyle";
        public readonly static string LinkStyles_El = "LinkStyles";
        public readonly static string LinkStyle_El = "LinkStyle";
        public readonly static string GhostStyles_El = "GhostStyles";
        /// <summary>
        /// BackgroundColor_El has the same text as Names.Chart_BackColor.
        /// </summary>
        public readonly static string BackgroundColor_El = "BackgroundColor";
        public readonly static string PenColor_El = "PenColor";
        public readonly static string PenWidth_El = "PenWidth";
        public readonly static string PenIsCompound_El = "PenIsCompound";
        public readonly static string BrushColor_El = "BrushColor";
        public readonly static string BrushIsGradient_El = "BrushIsGradient";
        public readonly static string GradientColor_El = "GradientColor";
        public readonly static string GradientStyle_El = "GradientStyle";
        public readonly static string ToArrowWidth_El = "ToArrowWidth";
        public readonly static string UseCompoundArray_El = "UseCompoundArray";
        public readonly static string Orthogonal_El = "Orthogonal";
        public readonly static string StrokeStyle_El = "StrokeStyle";
        public readonly static string Curviness_El = "Curviness";
        public readonly static string ShapeIsVisible_El = "ShapeIsVisible";
        /// <summary>
        /// ToArrow_El is stored as "HasToArrow" and ArrowheadColor_El as "ToArrowColor", not under
        /// their field names.
        /// </summary>
        public readonly static string ToArrow_El = "HasToArrow";
        public readonly static string ArrowheadColor_El = "ToArrowColor";
        public readonly static string ToArrowFilled_El = "ToArrowFilled";
        public readonly static string GoShape_El = "GoShape";
        public readonly static string ShapePenColor_El = "ShapePenColor";
        public readonly static string ShapeBrushColor_El = "ShapeBrushColor";
        public readonly static string TextColor_El = "TextColor";
        public readonly static string TextIsBold_El = "TextIsBold";
        public readonly static string TextIsItalic_El = "TextIsItalic";
        public readonly static string TextIsUnderlined_El = "TextIsUnderlined";
        public readonly static string BrushStyleName_El = "BrushStyleName";
        public readonly static string BrushForeColor_El = "BrushForeColor";
        public readonly static string BrushMidColor_El = "BrushMidColor";
        public readonly static string MidLabelMargin_El = "MidLabelMargin";
        /// <summary>
        /// Type_At is the only attribute name here. It is lowercase "type", so an attribute spelled
        /// "Type" would not match.
        /// </summary>
        public readonly static string Type_At = "type";
	}
}
