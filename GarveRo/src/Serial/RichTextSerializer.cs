/*
 * Writes a VRichText as an Rtf element that has a name attribute and an RtfText child holding the
 * text, then reads it back. Null text is written as empty, so it comes back as an empty string.
 */
using System;
using System.Xml.Linq;

// consumer code should not import this namespace.
namespace GarveRo.Serial
{
	internal static class RichTextSerializer
	{
		public static XElement ToElement(VRichText richText)
		{
			XElement retval = new XElement(Names.Rtf_El);
			retval.Add(new XAttribute(Names.Name_At, richText.Name));
            XElement node = new XElement(Names.RtfText_El, new XAttribute(Names.RtfText_At, richText.RtfText ?? string.Empty));
			retval.Add(node);
			return retval;
		}

		public static VRichText FromElement(XElement elem)
		{
			VRichText rtf = new VRichText(elem.Attribute(Names.Name_At).Value);

			XElement rtfnode = elem.Element(Names.RtfText_El);
			if (rtfnode != null)
			{
				rtf.RtfText = rtfnode.Attribute(Names.RtfText_At).Value;
			}
			return rtf;
		}
	}
}
