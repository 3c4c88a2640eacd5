/*
 * Keeps the major and minor grid line settings of an axis for storage: visibility, color and line
 * style for each. Colors are held as strings through SerialUtils, and line styles sit in nested
 * VLineStyle objects. An instance is built from defaults, from a DevExpress GridLines object or
 * from another instance. SetGridLines writes all six values back onto a GridLines.
 */
using DevExpress.XtraCharts;
using System;
using System.Drawing;
using GarveRo.Serial;
using System.Xml.Serialization;

namespace GarveRo.Charting
{
    [Serializable]
    public class VChartAxisGridLines
    {
        [XmlAttribute]
        public bool Visible { get; set; }
        [XmlAttribute]
        public string Color { get; set; }
        public VLineStyle LineStyle { get; set; }
        [XmlAttribute]
        public bool MinorVisible { get; set; }
        [XmlAttribute]
        public string MinorColor { get; set; }
        public VLineStyle MinorLineStyle { get; set; }

        public VChartAxisGridLines()
        {
            // The defaults show the major lines and hide the minor ones, with both light gray and
            // each given a default VLineStyle.
            Visible = true;
            LineStyle = new VLineStyle();
            Color = SerialUtils.ColorToString(System.Drawing.Color.LightGray);

            MinorVisible = false;
            MinorLineStyle = new VLineStyle();
            MinorColor = SerialUtils.ColorToString(System.Drawing.Color.LightGray);
        }

        public VChartAxisGridLines(GridLines gridLines)
        {
            Visible = gridLines.Visible;
            LineStyle = new VLineStyle(gridLines.LineStyle);
            Color = SerialUtils.ColorToString(gridLines.Color);

            MinorVisible = gridLines.MinorVisible;
            MinorLineStyle = new VLineStyle(gridLines.MinorLineStyle);
            MinorColor = SerialUtils.ColorToString(gridLines.MinorColor);
        }

        public VChartAxisGridLines(VChartAxisGridLines gridLines)
        {
            Visible = gridLines.Visible;
            LineStyle = new VLineStyle(gridLines.LineStyle);
            Color = gridLines.Color;

            MinorVisible = gridLines.MinorVisible;
            MinorLineStyle = new VLineStyle(gridLines.MinorLineStyle);
            MinorColor = gridLines.MinorColor;
        }

        /// <summary>
        /// LineStyle.Copy and MinorLineStyle.Copy are called without a null check, so both styles
        /// must be set.
        /// </summary>
        public VChartAxisGridLines Copy()
        {
            return new VChartAxisGridLines()
            {
                Visible = Visible,
                LineStyle = LineStyle.Copy(),
                Color = Color,

                MinorVisible = MinorVisible,
                MinorLineStyle = MinorLineStyle.Copy(),
                MinorColor = MinorColor,
            };
        }
        

        public void SetGridLines(GridLines gridLines)
        {
            gridLines.Visible = Visible;
            gridLines.Color = SerialUtils.StringToColor(Color);
            // The stored style is written into the GridLines' existing LineStyle object through
            // SetLineStyle; that object is not replaced.
            LineStyle.SetLineStyle(gridLines.LineStyle);

            // The minor lines follow the same steps as the major ones, with the minor color and
            // the minor style object.
            gridLines.MinorVisible = MinorVisible;
            gridLines.MinorColor = SerialUtils.StringToColor(MinorColor);
            MinorLineStyle.SetLineStyle(gridLines.MinorLineStyle);
        }

    }
}
