/*
 * Holds a chart pane's settings in XML-serializable form. Scalar settings are XML attributes, and
 * the background colour is kept as a string, converted with ColorToString when read and with
 * SerialUtils.StringToColor when written. Panes can be read from an XYDiagramDefaultPane or an
 * XYDiagramPane, copied, and written back to either kind through SetDefaultPane or SetPane, which
 * mirror each other. Fill, border, shadow and scroll bar settings live in their own objects, and
 * those objects do their own reading and writing.
 */
using System;
using System.Xml.Serialization;
using DevExpress.XtraCharts;
using GarveRo.Serial;

namespace GarveRo.Charting
{
    [Serializable]
    public class VChartPane
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public PaneSizeMode SizeMode { get; set; }
        [XmlAttribute]
        public double Weight { get; set; }
        [XmlAttribute]
        public int SizeInPixels { get; set; }
        [XmlAttribute]
        public string BackColor { get; set; }
        public VFillStyle FillStyle { get; set; }
        public VBorder Border { get; set; }
        public VShadow Shadow { get; set; }
        public VScrollBarOptions ScrollBarOptions { get; set; }

        public VChartPane()
        {
            // Defaults to weight-based sizing with weight 1 and a white background; SizeInPixels
            // is given a value as well, even though UseWeight is the selected mode.
            Name = "Pane 1";
            SizeMode = PaneSizeMode.UseWeight;
            Weight = 1;
            SizeInPixels = 613;
            BackColor = System.Drawing.Color.White.ColorToString();
            FillStyle = new VFillStyle();
            Border = new VBorder();
            Shadow = new VShadow();
            ScrollBarOptions = new VScrollBarOptions();
        }

        public VChartPane(XYDiagramDefaultPane pane)
        {
            Name = pane.Name;
            SizeMode = pane.SizeMode;
            Weight = pane.Weight;
            SizeInPixels = pane.SizeInPixels;
            BackColor = pane.BackColor.ColorToString();
            FillStyle = new VFillStyle(pane.FillStyle);
            // The control's pane keeps border colour and border visibility as separate properties,
            // so a VBorder is assembled from them; the visibility becomes DefaultBoolean True or
            // False, never Default.
            Border = new VBorder()
            {
                Color = pane.BorderColor.ColorToString(),
                Visibility = pane.BorderVisible ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False
            };
            Shadow = new VShadow(pane.Shadow);
            ScrollBarOptions = new VScrollBarOptions(pane.ScrollBarOptions);
        }

        /// <summary>
        /// Creates a new VChartPane from the XYDiagramPane
        /// </summary>
        /// <param name="pane"></param>
        public VChartPane(XYDiagramPane pane)
        {
            Name = pane.Name;
            SizeMode = pane.SizeMode;
            Weight = pane.Weight;
            SizeInPixels = pane.SizeInPixels;
            BackColor = pane.BackColor.ColorToString();
            FillStyle = new VFillStyle(pane.FillStyle);
            // Reads the same values as the default-pane constructor, but from a secondary pane.
            Border = new VBorder()
            {
                Color = pane.BorderColor.ColorToString(),
                Visibility = pane.BorderVisible ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False
            };
            Shadow = new VShadow(pane.Shadow);
            ScrollBarOptions = new VScrollBarOptions(pane.ScrollBarOptions);
        }

        /// <summary>
        /// Create a new VChartPane from VChartPane
        /// </summary>
        /// <param name="pane"></param>
        public VChartPane(VChartPane pane)
        {
            // Sub-objects go to their copy constructors without null checks; BackColor is a
            // string, so it can be shared between the two panes.
            Name = pane.Name;
            SizeMode = pane.SizeMode;
            Weight = pane.Weight;
            SizeInPixels = pane.SizeInPixels;
            BackColor = pane.BackColor;
            FillStyle = new VFillStyle(pane.FillStyle);
            Border = new VBorder(pane.Border);
            Shadow = new VShadow(pane.Shadow);
            ScrollBarOptions = new VScrollBarOptions(pane.ScrollBarOptions);
        }

        public VChartPane Copy()
        {
            // Built on the default constructor and then overwritten. Unlike in the setters below,
            // each sub-object must be non-null here, because Copy is called on it directly.
            var clone = new VChartPane
            {
                Name = Name,
                SizeMode = SizeMode,
                Weight = Weight,
                SizeInPixels = SizeInPixels,
                BackColor = BackColor,
                FillStyle = FillStyle.Copy(),
                Border = Border.Copy(),
                Shadow = Shadow.Copy(),
                ScrollBarOptions = ScrollBarOptions.Copy()
            };
            return clone;
        }

        public void SetDefaultPane(XYDiagramDefaultPane pane)
        {
            // Scalar values are written every time, while a null sub-object is skipped and the
            // pane keeps its own fill, border, shadow or scroll bar settings.
            pane.Name = Name;
            pane.SizeMode = SizeMode;
            pane.Weight = Weight;
            pane.SizeInPixels = SizeInPixels;
            pane.BackColor = SerialUtils.StringToColor(BackColor);
            if (FillStyle != null)
                FillStyle.SetFillStyle(pane);

            if (Border != null)
                Border.SetBorder(pane);

            if (Shadow != null)
                Shadow.SetShadow(pane);

            if (ScrollBarOptions != null)
                ScrollBarOptions.SetScrollBarOptions(pane.ScrollBarOptions);
        }

        /// <summary>
        /// Writes the same values as SetDefaultPane, but to a secondary pane.
        /// </summary>
        public void SetPane(XYDiagramPane pane)
        {
            pane.Name = Name;
            pane.SizeMode = SizeMode;
            pane.Weight = Weight;
            pane.SizeInPixels = SizeInPixels;
            pane.BackColor = SerialUtils.StringToColor(BackColor);
            if (FillStyle != null)
                FillStyle.SetFillStyle(pane);

            if (Border != null)
                Border.SetBorder(pane);

            if (Shadow != null)
                Shadow.SetShadow(pane);

            if (ScrollBarOptions != null)
                ScrollBarOptions.SetScrollBarOptions(pane.ScrollBarOptions);
        }
    }
}
