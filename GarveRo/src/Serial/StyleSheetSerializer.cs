/*
 * Writes a diagram style sheet to XML and reads one back. StyleSheetToElement emits up to four
 * group elements, for background, link, primary node and ghost node styles.
 * MakeStyleSheetFromElement reads each group that is present, passes every child to the matching
 * private converter and adds the results to a new sheet. Each writer and reader pair must use the
 * same element names. The readers drop any style whose type text is not a known enum value, and
 * the node reader first renames older type names so that files using them still load.
 */
using System.Xml.Linq;
using VenUtils;
using GarveRo.DiagramStyles;
using VenUtils.ExtensionMethods;

namespace GarveRo.Serial;

/// <summary>
/// Serialize and deserialize a style sheet.
/// </summary>
public static class StyleSheetSerializer {
	/// <summary>
	/// Extension for a Diagram Style file.
	/// </summary>
	public static readonly string STYLE_SHEET_EXT = "vstl";

	/// <summary>
	/// Convert the StyleSheet object to an XML element
	/// </summary>
	/// <param name="styleSheet"></param>
	/// <returns></returns>
	public static XElement StyleSheetToElement(DiagramStyleSheet styleSheet) {
		XElement element = new(Names_Styles.StyleSheet_El);
		element.Add(new XAttribute(Names.Name_At, styleSheet.Name));
		XElement backStylesEl = new(Names_Styles.DiagramStyles_El);
		// Styles are written in the order the sheet enumerates them, and the reader adds them back
		// in document order.
		foreach (DiagramBackgroundStyle bgStyle in styleSheet.AllBackgroundStyles) {
			backStylesEl.Add(BackgroundStyleToElement(bgStyle));
		}
		// A new element with no children reports IsEmpty, so a group is written only when the
		// sheet holds at least one style of that kind; the reader treats a missing group as no
		// styles.
		if (!backStylesEl.IsEmpty) {
			element.Add(backStylesEl);
		}
		XElement linkStylesEl = new(Names_Styles.LinkStyles_El);
		foreach (DiagramLinkStyle linkStyle in styleSheet.AllLinkTypeStyles) {
			linkStylesEl.Add(LinkStyleToElement(linkStyle));
		}
		if (!linkStylesEl.IsEmpty) {
			element.Add(linkStylesEl);
		}
		XElement primaryNodesEl = new(Names_Styles.NodeStyles_El);
		foreach (DiagramNodeStyle nodeStyle in styleSheet.AllPrimaryNodeStyles) {
			primaryNodesEl.Add(NodeStyleToElement(nodeStyle));
		}
		if (!primaryNodesEl.IsEmpty) {
			element.Add(primaryNodesEl);
		}
		// Ghost node styles use the same child element and converter as primary ones, so only the
		// enclosing group element tells them apart when reading.
		XElement ghostNodesEl = new(Names_Styles.GhostStyles_El);
		foreach (DiagramNodeStyle nodeStyle in styleSheet.AllGhostNodeStyles) {
			ghostNodesEl.Add(NodeStyleToElement(nodeStyle));
		}
		if (!ghostNodesEl.IsEmpty) {
			element.Add(ghostNodesEl);
		}
		return element;
	}

	/// <summary>
	/// Create a StyleSheet object from an XML element
	/// </summary>
	/// <param name="elem"></param>
	public static DiagramStyleSheet MakeStyleSheetFromElement(
			XElement elem) {
		// The name attribute is required; an element without one throws here before any style is
		// read.
		DiagramStyleSheet styleSheet = new(elem.
			   Attribute(Names.Name_At).Value);
		XElement? backStylesEl = elem.Element(Names_Styles.DiagramStyles_El);
		if (backStylesEl != null) {
			foreach (XElement el in backStylesEl.Elements(
								  Names_Styles.DiagramStyle_El)) {
				DiagramBackgroundStyle? backStyle =
					  MakeBackgroundStyleFromElement(el);
				// A null result means the type text was not recognised, so that style is skipped
				// and the rest of the sheet still loads.
				if (backStyle != null) {
					styleSheet.AddBackgroundStyle(backStyle);
				}
			}
		}
		XElement? linkStylesEl = elem.Element(Names_Styles.LinkStyles_El);
		if (linkStylesEl != null) {
			foreach (XElement el in linkStylesEl.Elements(
							   Names_Styles.LinkStyle_El)) {
				DiagramLinkStyle? linkStyle =
					   MakeLinkStyleFromElement(el);
				if (linkStyle != null) {
					// Initial links are forced to be non-orthogonal whatever the file says, so
					// editing a sheet cannot turn this setting on for that link type.
					if (linkStyle.LinkType == LinkTypes.Initial) {
						linkStyle.Orthogonal = false;
					}
					styleSheet.AddLinkStyle(linkStyle);
				}
			}
		}
		XElement? primaryNodesEl =
			  elem.Element(Names_Styles.NodeStyles_El);
		if (primaryNodesEl != null) {
			foreach (XElement el in primaryNodesEl.Elements(
							   Names_Styles.NodeStyle_El)) {
				DiagramNodeStyle? nodeStyle =
					   MakeNodeStyleFromElement(el);
				if (nodeStyle != null) {
					styleSheet.AddPrimaryNodeStyle(nodeStyle);
				}
			}
		}
		XElement? ghostNodesEl =
			  elem.Element(Names_Styles.GhostStyles_El);
		if (ghostNodesEl != null) {
			foreach (XElement el in ghostNodesEl.Elements(
							   Names_Styles.NodeStyle_El)) {
				DiagramNodeStyle? nodeStyle =
					   MakeNodeStyleFromElement(el);
				if (nodeStyle != null) {
					styleSheet.AddGhostNodeStyle(nodeStyle);
				}
			}
		}
		return styleSheet;
	}

	/// <summary>
	/// Convert a background element to an XML element
	/// </summary>
	/// <param name="diagLevel"></param>
	/// <returns></returns>
	private static XElement BackgroundStyleToElement(
			DiagramBackgroundStyle diagLevel) {
		// The diagram type is written as the enum's string form in the type attribute, and the
		// color is the element's text content rather than an attribute.
		XElement element = new(Names_Styles.DiagramStyle_El,
			new XAttribute(Names_Styles.Type_At, diagLevel.DiagramType));
		element.Add(new XElement(Names_Styles.BackgroundColor_El,
			SerialUtils.ColorToString(diagLevel.BackgroundColor)));
		return element;
	}

	/// <summary>
	/// Convert an XElement into a background step object
	/// </summary>
	/// <param name="elem"></param>
	/// <returns></returns>
	private static DiagramBackgroundStyle? MakeBackgroundStyleFromElement(
			XElement elem) {
		// The type attribute must exist. IsValidValue guards the Parse call, so an unknown type
		// yields null instead of an exception.
		string tstr = elem.Attribute(Names_Styles.Type_At).Value;
		if (!EnumUtils.IsValidValue<DiagramTypes>(tstr)) {
			return null;
		}
		DiagramBackgroundStyle result =
			new(EnumUtils.Parse<DiagramTypes>(tstr)) {
				BackgroundColor = SerialUtils.StringToColor(
				   (string)elem.Element(
					   Names_Styles.BackgroundColor_El))
			};
		return result;
	}

	/// <summary>
	/// Convert a link style to an element.
	/// </summary>
	/// <param name="linkStyle"></param>
	/// <returns></returns>
	private static XElement LinkStyleToElement(
			DiagramLinkStyle linkStyle) {
		XElement element = new(Names_Styles.LinkStyle_El,
			new XAttribute(Names_Styles.Type_At, linkStyle.LinkType));
		// Numbers and booleans are added as element content, which LINQ to XML formats
		// culture-invariantly; for example, a width of 1.5 is written as 1.5 and a flag as true or
		// false, matching the explicit casts in MakeLinkStyleFromElement.
		element.Add(new XElement(Names_Styles.PenColor_El,
			SerialUtils.ColorToString(linkStyle.PenColor)));
		element.Add(new XElement(Names_Styles.PenWidth_El,
			linkStyle.PenWidth));
		element.Add(new XElement(Names_Styles.ToArrowWidth_El,
			linkStyle.ToArrowWidth));
		element.Add(new XElement(Names_Styles.UseCompoundArray_El,
			linkStyle.UseCompoundArray));
		element.Add(new XElement(Names_Styles.Orthogonal_El,
			linkStyle.Orthogonal));
		element.Add(new XElement(Names_Styles.StrokeStyle_El,
			linkStyle.GoStrokeStyleType));
		element.Add(new XElement(Names_Styles.Curviness_El,
			linkStyle.Curviness));
		element.Add(new XElement(Names_Styles.ToArrow_El,
			linkStyle.ToArrow));
		element.Add(new XElement(Names_Styles.ArrowheadColor_El,
			SerialUtils.ColorToString(linkStyle.ArrowheadColor)));
		element.Add(new XElement(Names_Styles.ToArrowFilled_El,
			linkStyle.ToArrowFilled));
		return element;
	}

	/// <summary>
	/// Convert an XML element into a link style step object
	/// </summary>
	/// <param name="elem"></param>
	/// <returns></returns>
	private static DiagramLinkStyle? MakeLinkStyleFromElement(
			XElement elem) {
		string tstr = elem.Attribute(Names_Styles.Type_At).Value;
		if (!EnumUtils.IsValidValue<LinkTypes>(tstr)) {
			return null;
		}
		DiagramLinkStyle result = new(EnumUtils.Parse<LinkTypes>(tstr));
		result.PenColor = SerialUtils.StringToColor(
			(string)elem.Element(Names_Styles.PenColor_El));
		// The casts to float, bool and int throw when their child is missing, so the pen width,
		// arrow width, compound-array, orthogonal and curviness elements are required. A missing
		// pen color or stroke style element instead passes null text on.
		result.PenWidth = (float)elem.Element(
			Names_Styles.PenWidth_El);
		result.ToArrowWidth = (float)elem.Element(
			Names_Styles.ToArrowWidth_El);
		result.UseCompoundArray = (bool)elem.Element(
			Names_Styles.UseCompoundArray_El);
		result.Orthogonal = (bool)elem.Element(
			Names_Styles.Orthogonal_El);
		result.GoStrokeStyleType = (string)elem.Element(
			Names_Styles.StrokeStyle_El);
		result.Curviness = (int)elem.Element(
			Names_Styles.Curviness_El);
		// These three elements are optional; when one is absent, the value set by the
		// DiagramLinkStyle constructor stays in place.
		if (elem.Element(Names_Styles.ToArrow_El) != null) {
			result.ToArrow = (bool)elem.Element(
				Names_Styles.ToArrow_El);
		}
		if (elem.Element(Names_Styles.ArrowheadColor_El) != null) {
			result.ArrowheadColor = SerialUtils.StringToColor(
				(string)elem.Element(Names_Styles.ArrowheadColor_El));
		}
		if (elem.Element(Names_Styles.ToArrowFilled_El) != null) {
			result.ToArrowFilled = (bool)elem.Element(
				Names_Styles.ToArrowFilled_El);
		}
		return result;
	}

	/// <summary>
	/// Convert a node style to an XML element
	/// </summary>
	/// <param name="nodeStyle"></param>
	/// <returns></returns>
	private static XElement NodeStyleToElement(
			DiagramNodeStyle nodeStyle) {
		// Diagram styles are written with the type text Group, and MakeNodeStyleFromElement maps
		// that back to Diagram, so a Diagram style survives the round trip.
		string tstr = nodeStyle.NodeType.ToString();
		// "Diagram" used to be Group
		if (nodeStyle.NodeType == NodeTypes.Diagram) {
			tstr = "Group";
		}
		XElement element = new(Names_Styles.NodeStyle_El,
			new XAttribute(Names_Styles.Type_At, tstr));
		element.Add(new XElement(Names_Styles.ShapeIsVisible_El,
			nodeStyle.ShapeIsVisible));
		element.Add(new XElement(Names_Styles.PenColor_El,
			SerialUtils.ColorToString(nodeStyle.PenColor)));
		element.Add(new XElement(Names_Styles.PenIsCompound_El,
			nodeStyle.PenIsCompound));
		element.Add(new XElement(Names_Styles.BrushColor_El,
			SerialUtils.ColorToString(nodeStyle.BrushColor)));
		element.Add(new XElement(Names_Styles.BrushForeColor_El,
			SerialUtils.ColorToString(nodeStyle.BrushForeColor)));
		element.Add(new XElement(Names_Styles.BrushMidColor_El,
			SerialUtils.ColorToString(nodeStyle.BrushMidColor)));
		element.Add(new XElement(Names_Styles.TextColor_El,
			SerialUtils.ColorToString(nodeStyle.LabelTextColor)));
		element.Add(new XElement(Names_Styles.TextIsBold_El,
			nodeStyle.LabelTextIsBold));
		element.Add(new XElement(Names_Styles.TextIsItalic_El,
			nodeStyle.LabelTextIsItalic));
		element.Add(new XElement(Names_Styles.TextIsUnderlined_El,
			nodeStyle.LabelTextIsUnderlined));
		element.Add(new XElement(Names_Styles.BrushStyleName_El,
			nodeStyle.BrushStyleName));
		return element;
	}

	/// <summary>
	/// Convert an element into a node style
	/// </summary>
	/// <param name="elem"></param>
	/// <returns></returns>
	private static DiagramNodeStyle? MakeNodeStyleFromElement(
			XElement elem) {
		// Older type names are renamed before validation: PostIt becomes Note, Variable becomes
		// Auxiliary and Group becomes Diagram. Any other unknown text makes the method return
		// null.
		string tstr = elem.Attribute(
			Names_Styles.Type_At).Value;
		// File conversion for old stylesheets
		if (tstr == "PostIt") tstr = NodeTypes.Note.ToString();
		if (tstr == "Variable") tstr = NodeTypes.Auxiliary.ToString();
		if (tstr == "Group") tstr = NodeTypes.Diagram.ToString();
		if (!EnumUtils.IsValidValue<NodeTypes>(tstr)) {
			return null;
		}
		// The shape-visibility and compound-pen elements must be present, since their bool casts
		// throw on a missing element. The color children pass null text to StringToColor when they
		// are absent.
		DiagramNodeStyle result = new(EnumUtils.Parse<NodeTypes>(tstr)) {
			ShapeIsVisible = (bool)elem.Element(
				Names_Styles.ShapeIsVisible_El),
			PenColor = SerialUtils.StringToColor(
				(string)elem.Element(Names_Styles.PenColor_El)),
			PenIsCompound = (bool)elem.Element(
				Names_Styles.PenIsCompound_El),
			BrushColor = SerialUtils.StringToColor(
				(string)elem.Element(Names_Styles.BrushColor_El)),
			LabelTextColor = SerialUtils.StringToColor(
				(string)elem.Element(Names_Styles.TextColor_El))
		};
		// The bold, italic and underline flags are optional and default to false when their
		// element is missing.
		XElement? isBold = elem.Element(Names_Styles.TextIsBold_El);
		result.LabelTextIsBold = isBold is not null && (bool)isBold;
		XElement? isItalic = elem.Element(Names_Styles.TextIsItalic_El);
		result.LabelTextIsItalic = isItalic is not null && (bool)isItalic;
		XElement? isUnderline = elem.Element(
			Names_Styles.TextIsUnderlined_El);
		result.LabelTextIsUnderlined = isUnderline is not null && (bool)isUnderline;
		result.BrushForeColor = SerialUtils.StringToColor(
			(string)elem.Element(Names_Styles.BrushForeColor_El));
		result.BrushMidColor = SerialUtils.StringToColor(
			(string)elem.Element(Names_Styles.BrushMidColor_El));
		// Add the BrushStyle (may be missing)
		result.BrushStyleName = elem.StringElement(
			Names_Styles.BrushStyleName_El);
		return result;
	}
}
