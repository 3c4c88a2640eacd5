/*
 * Shared serializer helpers: colors to and from six-digit hex text, objects to and from XML
 * through XmlSerializer, and conversion between XmlElement and XElement.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Drawing;

namespace GarveRo.Serial
{
	public static class SerialUtils
	{
		public static string ColorToString(this Color color)
		{
			if (color.Equals(Color.Empty)) // it's transparent
			{
				return string.Empty;
			}
			// Alpha is dropped. An opaque color with R 0x12, G 0x34 and B 0x56 gives ToArgb
			// 0xFF123456, which the mask turns into 0x123456, written as "123456".
			return (color.ToArgb() & 0x00ffffff).ToString("X6");
		}

		public static Color StringToColor(this string colorStr)
		{
			if (string.IsNullOrWhiteSpace(colorStr) || string.IsNullOrEmpty(colorStr))
			{
				return Color.Empty;
			}
			int val = int.Parse(colorStr, System.Globalization.NumberStyles.AllowHexSpecifier);
			// Parsing "123456" rebuilds R 0x12, G 0x34 and B 0x56 with alpha 255, so a partly
			// transparent color comes back opaque.
			return Color.FromArgb((val >> 16) & 0xFF, (val >> 8) & 0xFF, val & 0xFF);
		}

		public static XmlElement SerializeToXmlElement(object objectToSerialize)
		{
			XmlDocument xmlDoc = new XmlDocument();
			using (var xmlWriter = xmlDoc.CreateNavigator().AppendChild())
			{
				// The empty prefix and namespace pair keeps XmlSerializer from adding its default
				// namespace declarations to the root.
				new XmlSerializer(objectToSerialize.GetType()).Serialize(xmlWriter, objectToSerialize, RemoveNamespaces());
			}
			return xmlDoc.DocumentElement;
		}

		static XmlSerializerNamespaces RemoveNamespaces()
		{
			XmlSerializerNamespaces retValue = new XmlSerializerNamespaces();
			retValue.Add(string.Empty, string.Empty);
			return retValue;
		}

		public static T DeserializeFromXmlElement<T>(XmlElement element)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
			return (T)xmlSerializer.Deserialize(new XmlNodeReader(element));
		}

		public static XElement ToXElement(XmlElement xmlelement)
		{
			return XElement.Load(xmlelement.CreateNavigator().ReadSubtree());
		}

		public static XmlElement ToXmlElement(XElement xelement)
		{
			XmlDocument xdoc = new XmlDocument();
			return xdoc.ReadNode(xelement.CreateReader()) as XmlElement;
		}
	}
}
