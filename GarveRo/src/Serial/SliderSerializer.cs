/*
 * Turns a VSlider's settings into an XML element and rebuilds a VSlider from such an element.
 * ToElement writes the name as an attribute and each other setting as a child element whose single
 * attribute has the same name as that child. FromElement looks those children up by name and
 * leaves a setting untouched when its child is absent, so the two methods must agree on every
 * name.
 */
using System.Xml.Linq;

namespace GarveRo.Serial;

//--------------------------------------------------------------------
// class SliderSerializer
//
// Convert a slider into an element for serialization or make a slider
// from a serialzed element.
//
// Note that the type (VSlider is the Zenrator control for holding the
// values that are set in the slider control.
//--------------------------------------------------------------------

internal static class SliderSerializer {
	//__________________________________________________________
	// ToElement
	//
	public static XElement ToElement(VSlider slider) {
		XElement el = new(Names.Slider_El);
		el.Add(new XAttribute(Names.Name_At, slider.Name));

		// The bound-variable child reuses the outer element's name. Null strings are written as
		// empty ones, so ToElement writes every child element on each call.
		XElement slide = new(Names.Slider_El, new XAttribute(Names.Slider_At, slider.BoundVar ?? string.Empty));
		el.Add(slide);

		el.Add(new XElement(Names.Slider_Val, new XAttribute(Names.Slider_Val, slider.InitialValue ?? string.Empty)));
		el.Add(new XElement(Names.Slider_Name, new XAttribute(Names.Slider_Name, slider.EntName ?? string.Empty)));  // Entity name
		el.Add(new XElement(Names.Slider_Type, new XAttribute(Names.Slider_Type, slider.EntType ?? string.Empty)));  // Entity type
		el.Add(new XElement(Names.Slider_BackColor, new XAttribute(Names.Slider_BackColor, SerialUtils.ColorToString(slider.BackClr) ?? string.Empty)));

		el.Add(new XElement(Names.Slider_ForeColor, new XAttribute(Names.Slider_ForeColor, SerialUtils.ColorToString(slider.ForeClr) ?? string.Empty)));
		el.Add(new XElement(Names.Slider_Precision, new XAttribute(Names.Slider_Precision, slider.Precision.ToString())));
		return el;
	}

	//__________________________________________________________
	// FromElement
	//
	public static VSlider FromElement(XElement elem) {
		// The name attribute must be present, because reading Value from a missing attribute
		// throws; the settings held in child elements are optional.
		VSlider slider = new(elem.Attribute(Names.Name_At).Value);
		// Element searches direct children only, so this finds the inner bound-variable child and
		// not the slider element itself.
		XElement? slide = elem.Element(Names.Slider_El);
		if (slide != null) {
			slider.BoundVar = slide.Attribute(Names.Slider_At).Value;
		}
		XElement? val = elem.Element(Names.Slider_Val);
		if (val != null) {
			slider.InitialValue = val.Attribute(Names.Slider_Val).Value;
		}
		XElement? name = elem.Element(Names.Slider_Name);
		if (name != null) {
			slider.EntName = name.Attribute(Names.Slider_Name).Value;
		}
		XElement? type = elem.Element(Names.Slider_Type);
		if (type != null) {
			slider.EntType = type.Attribute(Names.Slider_Type).Value;
		}
		XElement? backco = elem.Element(Names.Slider_BackColor);
		if (backco != null) {
			slider.BackClr = SerialUtils.StringToColor(backco.Attribute(Names.Slider_BackColor).Value);
		}
		XElement? frontco = elem.Element(Names.Slider_ForeColor);
		if (frontco != null) {
			slider.ForeClr = SerialUtils.StringToColor(frontco.Attribute(Names.Slider_ForeColor).Value);
		}
		XElement? preco = elem.Element(Names.Slider_Precision);
		if (preco != null) {
			// Precision is written with ToString and read back with Convert.ToInt32, so a value
			// such as "2" round-trips, while non-numeric text throws here.
			slider.Precision = Convert.ToInt32(preco.Attribute(Names.Slider_Precision).Value);
		}

		return slider;
	}
}
