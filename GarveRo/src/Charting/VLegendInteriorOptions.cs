/*
 * Moves a legend's inner spacing, meaning the horizontal and vertical indents plus padding,
 * between a DevExpress Legend and an XML-serializable form; Padding is handled by
 * VRectangleIndents.
 */
using DevExpress.XtraCharts;
using System;

namespace GarveRo.Charting
{
    [Serializable]
    public class VLegendInteriorOptions
    {
        [System.Xml.Serialization.XmlAttribute]
        public int HorizontalIndent { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public int VerticalIndent { get; set; }

        public VRectangleIndents Padding { get; set; }


        /// <summary>
        /// Defaults XmlSerializer leaves for absent attributes: both indents are 5 and Padding gets
        /// the VRectangleIndents defaults.
        /// </summary>
        public VLegendInteriorOptions() 
        {
            HorizontalIndent = 5;
            VerticalIndent = 5;

            Padding = new VRectangleIndents();
        }
        public VLegendInteriorOptions(Legend chartLegend) 
        {
            HorizontalIndent = chartLegend.HorizontalIndent;
            VerticalIndent = chartLegend.VerticalIndent;

            Padding = new VRectangleIndents(chartLegend.Padding);
        }
        public VLegendInteriorOptions(VLegendInteriorOptions legendInteriorOptions) 
        {
            HorizontalIndent = legendInteriorOptions.HorizontalIndent;
            VerticalIndent = legendInteriorOptions.VerticalIndent;

            Padding = new VRectangleIndents(legendInteriorOptions.Padding);
        }
        /// <summary>
        /// Padding.Copy() runs without a null check, so a null Padding makes Copy throw.
        /// </summary>
        public VLegendInteriorOptions Copy()
        {
            return new VLegendInteriorOptions() 
            { 
                HorizontalIndent = HorizontalIndent,
                VerticalIndent = VerticalIndent,

                Padding = Padding.Copy()
            };
        }

        public void SetLegendInteriorOptions(Legend chartLegend) 
        {
            chartLegend.HorizontalIndent = HorizontalIndent;
            chartLegend.VerticalIndent = VerticalIndent;

            // SetPadding(Legend) writes to the legend's Padding, not its Margins; a null Padding
            // skips it.
            Padding?.SetPadding(chartLegend);
        }
    }
}
