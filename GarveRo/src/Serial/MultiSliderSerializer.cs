/*
 * Turns a VMultiSlider into an XML element and back. ToElement puts the name in an attribute and
 * each other setting in its own child element carrying one attribute. FromElement looks up each
 * child by name and sets a property only when that child exists, so anything absent keeps the
 * value the VMultiSlider constructor gave it. Colors pass through SerialUtils as hex text,
 * booleans as True or False, and min and max through ParseDouble.
 */
using System;
using System.Xml.Linq;
using System.Globalization;


namespace GarveRo.Serial
{
	internal static class MultiSliderSerializer
	{
		public static XElement ToElement(VMultiSlider multislider)
		{
			XElement retval = new XElement(Names.MultiSlider_El);
			retval.Add(new XAttribute(Names.Name_At, multislider.Name));
			// The inner element has the same name as the outer one. Element searches direct
			// children only, so FromElement finds this child and not its parent. A null bound
			// variable is written as empty and read back as an empty string, not null.
			XElement captioned = new XElement(Names.MultiSlider_El, new XAttribute(Names.MultiSlider_At, multislider.BoundVar ?? string.Empty));
			retval.Add(captioned);
			retval.Add(new XElement(Names.MultiSlider_Val, new XAttribute(Names.MultiSlider_Val, multislider.InitialValue ?? string.Empty)));
			retval.Add(new XElement(Names.MultiSlider_EntType, new XAttribute(Names.MultiSlider_EntType, multislider.EntityTypeName ?? string.Empty)));
			retval.Add(new XElement(Names.MultiSlider_BackColor, new XAttribute(Names.MultiSlider_BackColor, SerialUtils.ColorToString(multislider.BackClr) ?? string.Empty)));
			retval.Add(new XElement(Names.MultiSlider_ForeColor, new XAttribute(Names.MultiSlider_ForeColor, SerialUtils.ColorToString(multislider.ForeClr) ?? string.Empty)));
			// Precision is read back with Convert.ToInt32 under the current culture, so only
			// integer text round-trips.
			retval.Add(new XElement(Names.MultiSlider_Precision, new XAttribute(Names.MultiSlider_Precision, multislider.Precision.ToString() ?? string.Empty)));
			// Written as True or False; Convert.ToBoolean accepts either in any letter case.
			retval.Add(new XElement(Names.MultiSlider_AutoSetMinMax, new XAttribute(Names.MultiSlider_AutoSetMinMax, multislider.AutoSetMinMax.ToString() ?? string.Empty)));
			retval.Add(new XElement(Names.MultiSlider_Min, new XAttribute(Names.MultiSlider_Min, multislider.GlobalMin.ToString() ?? string.Empty)));
			retval.Add(new XElement(Names.MultiSlider_Max, new XAttribute(Names.MultiSlider_Max, multislider.GlobalMax.ToString() ?? string.Empty)));
			retval.Add(new XElement(Names.MultiSlider_IgnoreBase, new XAttribute(Names.MultiSlider_IgnoreBase, multislider.IgnoreBaseRun.ToString() ?? string.Empty)));
			retval.Add(new XElement(Names.Caption_At, new XAttribute(Names.Caption_At, multislider.SliderCaption ?? string.Empty)));
			return retval;
		}

		public static VMultiSlider FromElement(XElement elem)
		{
			// The name attribute must be present, and so must the attribute of each child element
			// that exists.
			VMultiSlider multislider = new VMultiSlider(elem.Attribute(Names.Name_At).Value);

			XElement captioned = elem.Element(Names.MultiSlider_El);
			if (captioned != null)
			{
				multislider.BoundVar = captioned.Attribute(Names.MultiSlider_At).Value;
			}
			XElement init = elem.Element(Names.MultiSlider_Val);
			if (init != null)
			{
				multislider.InitialValue = init.Attribute(Names.MultiSlider_Val).Value;
			}
			XElement ent = elem.Element(Names.MultiSlider_EntType);
			if (ent != null)
			{
				multislider.EntityTypeName = ent.Attribute(Names.MultiSlider_EntType).Value;
			}
			XElement back = elem.Element(Names.MultiSlider_BackColor);
			if (back != null)
			{
				// An empty attribute gives Color.Empty, which matches the empty text written for
				// Color.Empty.
				multislider.BackClr = SerialUtils.StringToColor(back.Attribute(Names.MultiSlider_BackColor).Value);
			}
			XElement fore = elem.Element(Names.MultiSlider_ForeColor);
			if (fore != null)
			{
				multislider.ForeClr = SerialUtils.StringToColor(fore.Attribute(Names.MultiSlider_ForeColor).Value);
			}
			XElement precision = elem.Element(Names.MultiSlider_Precision);
			if(precision != null)
			{
				multislider.Precision = Convert.ToInt32(precision.Attribute(Names.MultiSlider_Precision).Value);
			}
			XElement autosetminmax = elem.Element(Names.MultiSlider_AutoSetMinMax);
			if(autosetminmax != null)
			{
				multislider.AutoSetMinMax = Convert.ToBoolean(autosetminmax.Attribute(Names.MultiSlider_AutoSetMinMax).Value);
			}
			XElement globalmin = elem.Element(Names.MultiSlider_Min);
			if (globalmin != null)
			{
				// The min and max are written with the current culture's decimal separator and read
				// back under any culture.
				multislider.GlobalMin = ParseDouble(globalmin.Attribute(Names.MultiSlider_Min).Value);
			}
			XElement globalmax = elem.Element(Names.MultiSlider_Max);
			if (globalmax != null)
			{
				multislider.GlobalMax = ParseDouble(globalmax.Attribute(Names.MultiSlider_Max).Value);
			}
			XElement ignorebase = elem.Element(Names.MultiSlider_IgnoreBase);
			if (ignorebase != null)
			{
				multislider.IgnoreBaseRun = Convert.ToBoolean(ignorebase.Attribute(Names.MultiSlider_IgnoreBase).Value);
			}
			XElement caption = elem.Element(Names.Caption_At);
			if (caption != null)
			{
				multislider.SliderCaption = caption.Attribute(Names.Caption_At).Value;
			}
			return multislider;
		}

		private static double ParseDouble(string text)
		{
			// Written without group separators, so a comma is always the decimal separator.
			double value;
			if (double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return Convert.ToDouble(text);
		}
	}
}
