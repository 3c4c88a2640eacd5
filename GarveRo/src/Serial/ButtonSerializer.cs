/*
 * Converts a VButton to and from an XElement. The name is stored as an attribute, and each other
 * property goes in a child element carrying one attribute of the same name. ToElement and
 * FromElement mirror each other: each child the writer adds is looked up by name in the reader,
 * which takes its value through LastAttribute, the only attribute the writer puts on it. Children
 * missing on reading leave the button's values as its constructor set them.
 */
using System;
using System.Xml.Linq;


namespace GarveRo.Serial {
    /// <summary>
    /// Stateless static class to serialize VButton
    /// </summary>
    static class ButtonSerializer {

        //
        // Methods
        //
        /// <summary>
        /// Convert a button to an element
        /// </summary>        
        public static XElement ToElement(VButton button) {
            XElement elem = new XElement(Names.Button_El);
            elem.Add(new XAttribute(Names.Name_At, button.Name));
            // The action child shares the root's element name, so FromElement's Element lookup
            // finds it as the first child of that name. A null action is stored as an empty string
            // and reads back as "" rather than null.
            XElement actionEl = new XElement(Names.Button_El, new XAttribute(Names.Button_El, button.Action ?? string.Empty));
            elem.Add(actionEl);
            // The tag and diagram-name children are written only when set, while both colour
            // children are always written.
            if (button.NaviCapsuleTag != null) {
                elem.Add(new XElement(Names.Button_Tag, new XAttribute(Names.Button_Tag, button.NaviCapsuleTag.ToStorableString() ?? string.Empty)));
            }
            if (!string.IsNullOrEmpty(button.NaviDiagName)) {
                elem.Add(new XElement(Names.Button_Name, new XAttribute(Names.Button_Name, button.NaviDiagName ?? string.Empty)));
            }
            elem.Add(new XElement(Names.Button_BackColor, new XAttribute(Names.Button_BackColor, SerialUtils.ColorToString(button.BackClr) ?? string.Empty)));
            elem.Add(new XElement(Names.Button_ForeColor, new XAttribute(Names.Button_ForeColor, SerialUtils.ColorToString(button.ForeClr) ?? string.Empty)));
            return elem;
        }

        /// <summary>
        /// Convert an element back to a button
        /// </summary>
        public static VButton FromElement(XElement elem) {
            // The name attribute is required here; an element without it fails at .Value.
            VButton button = new VButton(elem.Attribute(Names.Name_At).Value);
            XElement actionEl = elem.Element(Names.Button_El);
            if (actionEl != null) {
                button.Action = actionEl.LastAttribute.Value;
            }
            XElement tagEl = elem.Element(Names.Button_Tag);
            if (tagEl != null) {
                try {
                    // If the parser rejects the value, NaviCapsuleTag stays unset and the rest of
                    // the button still loads.
                    CapsuleTag ct = CapsuleTag.NewFromStorableString(tagEl.LastAttribute.Value);
                    button.NaviCapsuleTag = ct;
                } catch {   // just in case its legacy string "undefined"
                }
            }
            XElement nameEl = elem.Element(Names.Button_Name);
            if (nameEl != null) {
                button.NaviDiagName = nameEl.LastAttribute.Value;
            }
            XElement backColorEl = elem.Element(Names.Button_BackColor);
            if (backColorEl != null) {
                // Colour strings are read with StringToColor, the counterpart of the ColorToString
                // call used when writing.
                button.BackClr = SerialUtils.StringToColor(backColorEl.LastAttribute.Value);
            }
            XElement foreColorEl = elem.Element(Names.Button_ForeColor);
            if (foreColorEl != null) {
                button.ForeClr = SerialUtils.StringToColor(foreColorEl.LastAttribute.Value);
            }
            return button;
        }

    }

}
