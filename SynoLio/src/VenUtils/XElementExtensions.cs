using System;
using System.Globalization;
using System.Xml.Linq;

namespace VenUtils.ExtensionMethods
{
    /// <summary>
    /// Typed attribute and element access on XElement. Numbers are written and read with the
    /// invariant culture, so model files do not depend on the machine's culture.
    /// </summary>
    public static class XElementExtensions
    {
        /// <summary>
        /// Adds the attribute with the text; a null text adds nothing (an empty text is kept).
        /// </summary>
        public static void AddStringAttribute(this XElement element, XName name, string value)
        {
            if (value != null)
                element.Add(new XAttribute(name, value));
        }

        /// <summary>
        /// Adds the attribute as "true" or "false".
        /// </summary>
        public static void AddBooleanAttribute(this XElement element, XName name, bool value)
        {
            element.Add(new XAttribute(name, value ? "true" : "false"));
        }

        /// <summary>
        /// Adds the attribute as an invariant-culture integer.
        /// </summary>
        public static void AddIntegerAttribute(this XElement element, XName name, int value)
        {
            element.Add(new XAttribute(name, value.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Adds the attribute as an invariant-culture number that reads back to the same float.
        /// </summary>
        public static void AddFloatAttribute(this XElement element, XName name, float value)
        {
            element.Add(new XAttribute(name, value.ToString("R", CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// The attribute's text, or null when it is missing.
        /// </summary>
        public static string StringAttribute(this XElement element, XName name)
        {
            return element.Attribute(name)?.Value;
        }

        /// <summary>
        /// The attribute as an integer, 0 when it is missing; throws FormatException for text
        /// that is not an integer.
        /// </summary>
        public static int IntegerAttribute(this XElement element, XName name)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? 0 : int.Parse(attribute.Value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The attribute as a float, 0 when it is missing; throws FormatException for text that
        /// is not a number.
        /// </summary>
        public static float FloatAttribute(this XElement element, XName name)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? 0f : float.Parse(attribute.Value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The attribute as a boolean, false when it is missing.
        /// </summary>
        public static bool BooleanAttributeDefaultFalse(this XElement element, XName name)
        {
            return element.BooleanAttributeWithDefault(name, false);
        }

        /// <summary>
        /// The attribute as a boolean, true when it is missing.
        /// </summary>
        public static bool BooleanAttributeDefaultTrue(this XElement element, XName name)
        {
            return element.BooleanAttributeWithDefault(name, true);
        }

        /// <summary>
        /// The attribute as a boolean ("true"/"false" in any case, or "1"/"0"), defaultValue when
        /// it is missing; throws FormatException for other text.
        /// </summary>
        public static bool BooleanAttributeWithDefault(this XElement element, XName name, bool defaultValue)
        {
            XAttribute attribute = element.Attribute(name);
            if (attribute == null)
                return defaultValue;
            string text = attribute.Value.Trim();
            if (bool.TryParse(text, out bool result))
                return result;
            if (text == "1")
                return true;
            if (text == "0")
                return false;
            throw new FormatException("Attribute \"" + name + "\" is not a boolean: \"" + attribute.Value + "\".");
        }

        /// <summary>
        /// The text of the first child element with the name, or null when there is none.
        /// </summary>
        public static string StringElement(this XElement element, XName name)
        {
            return element.Element(name)?.Value;
        }
    }
}
