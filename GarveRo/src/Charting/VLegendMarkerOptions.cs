/*
 * Keeps whether legend markers show and how big they are, reading from and writing to a DevExpress
 * Legend, with the size held as an XmlSize for serialization.
 */
using DevExpress.XtraCharts;
using System;
using System.Drawing;
using GarveRo.Serial;

namespace GarveRo.Charting
{
    [Serializable]
    public class VLegendMarkerOptions
    {
        [System.Xml.Serialization.XmlAttribute]
        public bool MarkerVisible { get; set; }

        public XmlSize MarkerSize { get; set; }


        /// <summary>
        /// A new instance means visible 10 by 10 markers, which stay in place for any value the XML
        /// leaves out.
        /// </summary>
        public VLegendMarkerOptions()
        {
            MarkerSize = new XmlSize(new Size(10, 10));

            MarkerVisible = true;
        }
        public VLegendMarkerOptions(Legend chartLegend) 
        {
            MarkerVisible = chartLegend.MarkerVisible;

            MarkerSize = new XmlSize(chartLegend.MarkerSize);
        }
        public VLegendMarkerOptions(VLegendMarkerOptions legendMarkerOptions) 
        {
            MarkerVisible = legendMarkerOptions.MarkerVisible;

            MarkerSize = new XmlSize(legendMarkerOptions.MarkerSize);
        }
        public VLegendMarkerOptions Copy()
        {
            return new VLegendMarkerOptions()
            {
                MarkerVisible = MarkerVisible,
                MarkerSize = MarkerSize.Copy()
            };
        }

        public void SetLegendMarkerOptions(Legend chartLegend) 
        {
            chartLegend.MarkerVisible = MarkerVisible;

            // Unlike the other legend option classes, no null check guards this call, so a null
            // MarkerSize throws here.
            chartLegend.MarkerSize = MarkerSize.ToSize();
        }
    }
}
