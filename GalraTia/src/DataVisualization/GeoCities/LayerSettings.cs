/*
 * Holds a shape-file layer's name, fill and stroke styling and z-index, editable in a property
 * grid and saved to XML.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Imaging;

namespace GalraTia.DataVisualization.GeoCities
{
    [Serializable]
    public class LayerSettings : ICloneable, IZIndex
    {
        public string Name { get; set; }
        public string ShpFile { get; set; }

        /// <summary>
        /// Color is stored in XML as its ARGB integer; this hidden property converts in both
        /// directions for the XML-ignored Color property.
        /// </summary>
        [XmlElement("FillColor")]
        [Browsable(false)]
        public int FillColorAsArgb { get { return FillColor.ToArgb(); } set { FillColor = Color.FromArgb(value); } }

        [DisplayName("Fill Color")]
        [XmlIgnore]
        public Color FillColor { get; set; } = Color.Red;

        [DisplayName("Stroke Width")]
        public int StrokeWidth { get; set; } = 1;
        [DisplayName("Stroke Color")]
        [XmlIgnore]
        public Color StrokeColor { get; set; } = Color.Black;

        [XmlElement("StrokeColor")]
        [Browsable(false)]
        public int StrokeColorAsArgb { get { return StrokeColor.ToArgb(); } set { StrokeColor = Color.FromArgb(value); } }

        /// <summary>
        /// The layer name is what lists and editors show for this object.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public object Clone()
        {
            // The shallow copy is independent of the original here, because every member is a
            // string, an int or a Color struct.
            return MemberwiseClone();
        }
        [Browsable(false)]
        public int ZIndex { get; set; }
    }
}
