/*
 * Holds a chart border's visibility, color and thickness in a form that XmlSerializer writes as
 * attributes, with the color kept as a string through SerialUtils. An instance is filled from
 * defaults, from a DevExpress BorderBase or from another VBorder. SetBorder pushes the stored
 * values back onto a legend, a chart control or a diagram pane. On both the read and the write, a
 * Default visibility is turned into False.
 */
using DevExpress.Utils;
using DevExpress.XtraCharts;
using System;
using System.Drawing;
using GarveRo.Serial;
using System.Xml.Serialization;

namespace GarveRo.Charting
{
    [Serializable]
    public class VBorder
    {
        [XmlAttribute]
        public DefaultBoolean Visibility { get; set; }
        [XmlAttribute]
        public string Color { get; set; }
        [XmlAttribute]
        public int Thickness { get; set; }

        public VBorder()
        {
            Visibility = DefaultBoolean.True;
            Color = SerialUtils.ColorToString(System.Drawing.Color.LightGray);
            Thickness = 1;
        }

        public VBorder(BorderBase border)
        {
            // A Default visibility is stored as False, so a saved border holds only True or False.
            Visibility = border.Visibility == DefaultBoolean.Default ? DefaultBoolean.False : border.Visibility;
            Thickness = border.Thickness;
            Color = SerialUtils.ColorToString(border.Color);
        }

        public VBorder(VBorder border)
        {
            Visibility = border.Visibility;
            Color = border.Color;
            Thickness = border.Thickness;
        }


        public VBorder Copy()
        {
            return new VBorder() { Visibility = Visibility, Color = Color, Thickness = Thickness };
        }


        public void SetBorder(Legend legend)
        {
            legend.Border.Visibility = Visibility == DefaultBoolean.Default ? DefaultBoolean.False : Visibility;
            legend.Border.Color = SerialUtils.StringToColor(Color);
            legend.Border.Thickness = Thickness;
        }

        public void SetBorder(ChartControl chartControl)
        {
            chartControl.BorderOptions.Visibility = Visibility == DefaultBoolean.Default ? DefaultBoolean.False : Visibility;
            chartControl.BorderOptions.Color = SerialUtils.StringToColor(Color);
            chartControl.BorderOptions.Thickness = Thickness;
        }

        public void SetBorder(XYDiagramPaneBase pane)
        {
            // A pane takes a plain bool, so only True shows the border, and Default and False both
            // hide it; Thickness is not applied to panes.
            pane.BorderVisible = Visibility == DefaultBoolean.True;
            pane.BorderColor = SerialUtils.StringToColor(Color);
        }
    }
}
