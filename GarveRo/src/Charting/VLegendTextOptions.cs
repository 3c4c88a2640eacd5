/*
 * Holds a legend's text settings and moves them between a DevExpress Legend, other instances and
 * XML: visibility, color as a string, offset, font as an XmlFont, and antialiasing.
 * SetLegendTextProperties writes them back onto a legend, and unlike VLegendGeneralOptions it
 * passes DefaultBoolean values through unchanged.
 */
using DevExpress.XtraCharts;
using DevExpress.Utils;
using System;
using System.Drawing;
using GarveRo.Serial;

namespace GarveRo.Charting
{
    [Serializable]
    public class VLegendTextOptions
    {
        [System.Xml.Serialization.XmlAttribute]
        public bool TextVisible { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string TextColor { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public int TextOffset { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public DefaultBoolean EnableAntialiasing { get; set; }

        public XmlFont Font { get; set; }


        /// <summary>
        /// Starting values for new and deserialized instances are visible black text, offset 5,
        /// 8-point regular Tahoma, and antialiasing off.
        /// </summary>
        public VLegendTextOptions() 
        {
            TextVisible = true;
            TextColor = SerialUtils.ColorToString(Color.Black);
            TextOffset = 5;
            Font = new XmlFont(new Font("Tahoma", 8, FontStyle.Regular));
            EnableAntialiasing = DefaultBoolean.False;
        }
        /// <summary>
        /// EnableAntialiasing is taken as is, so DefaultBoolean.Default survives here, unlike
        /// legend Visibility.
        /// </summary>
        public VLegendTextOptions(Legend chartLegend) 
        {
            TextVisible = chartLegend.TextVisible;
            TextColor = SerialUtils.ColorToString(chartLegend.TextColor);
            TextOffset = chartLegend.TextOffset;
            Font = new XmlFont(chartLegend.Font);
            EnableAntialiasing = chartLegend.EnableAntialiasing;
        }
        public VLegendTextOptions(VLegendTextOptions legendTextOptions) 
        {
            TextVisible = legendTextOptions.TextVisible;
            TextColor = legendTextOptions.TextColor;
            TextOffset = legendTextOptions.TextOffset;
            Font = new XmlFont(legendTextOptions.Font);
            EnableAntialiasing = legendTextOptions.EnableAntialiasing;
        }
        /// <summary>
        /// Font.Copy() here and Font.ToFont() below have no null check, so a null Font makes Copy
        /// or SetLegendTextProperties throw.
        /// </summary>
        public VLegendTextOptions Copy()
        {
            return new VLegendTextOptions()
            {
                TextVisible = TextVisible,
                TextColor = TextColor,
                TextOffset = TextOffset,
                Font = Font.Copy(),
                EnableAntialiasing = EnableAntialiasing
            };
        }

        public void SetLegendTextProperties(Legend chartLegend) 
        {
            chartLegend.TextVisible = TextVisible;

            // TextColor is turned back from its string form with SerialUtils, the reverse of the
            // call in the Legend constructor.
            chartLegend.TextColor = SerialUtils.StringToColor(TextColor);
            chartLegend.TextOffset = TextOffset;
            chartLegend.Font = Font.ToFont();
            chartLegend.EnableAntialiasing = EnableAntialiasing;
        }

    }
}
