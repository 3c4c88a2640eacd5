/*
 * Stores a legend's background color as a string and its fill as a VFillStyle, copied in from a
 * DevExpress Legend or another instance and written back by SetLegendAppearanceOptions.
 */
using DevExpress.XtraCharts;
using System;
using GarveRo.Serial;

namespace GarveRo.Charting
{
    [Serializable]
    public class VLegendAppearanceOptions
    {
        [System.Xml.Serialization.XmlAttribute]
        public string BackColor { get; set; }

        public VFillStyle FillStyle { get; set; }


        public VLegendAppearanceOptions() 
        {
            BackColor = SerialUtils.ColorToString(System.Drawing.Color.White);
            FillStyle = new VFillStyle();
        }
        public VLegendAppearanceOptions(Legend chartLegend) 
        {
            BackColor = SerialUtils.ColorToString(chartLegend.BackColor);
            FillStyle = new VFillStyle(chartLegend.FillStyle);
        }
        /// <summary>
        /// The FillStyle argument has type VFillStyle, so the VFillStyle copy constructor is
        /// chosen; a null FillStyle on the source makes it throw NullReferenceException.
        /// </summary>
        public VLegendAppearanceOptions(VLegendAppearanceOptions legendAppearanceOptions) 
        {
            BackColor = legendAppearanceOptions.BackColor;
            FillStyle = new VFillStyle(legendAppearanceOptions.FillStyle);
        }

        public void SetLegendAppearanceOptions(Legend chartLegend) 
        {
            chartLegend.BackColor = SerialUtils.StringToColor(BackColor);
            // A null FillStyle leaves the legend's fill untouched, while BackColor is still
            // applied.
            FillStyle?.SetFillStyle(chartLegend);
        }
    }
}
