/*
 * Holds five indent values, All plus each side, and writes them onto a legend's padding or
 * margins, a chart control's padding, or the margins of an XYDiagram, XYDiagram2D or
 * SimpleDiagram. The same instance can feed any of these targets, and the caller picks the target
 * by choosing which Set method to call.
 */
using System;
using DevExpress.XtraCharts;
using System.Windows.Forms;

namespace GarveRo.Charting
{
    [Serializable]
    public class VRectangleIndents
    {
        [System.Xml.Serialization.XmlAttribute]
        public int All { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int Bottom { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public int Left { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public int Right { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public int Top { get; set; }


        /// <summary>
        /// Chained assignment sets all five to 5, so a new or deserialized instance with no
        /// attributes gives 5 on every side.
        /// </summary>
        public VRectangleIndents() 
        {
            Top = Right = Left = Bottom = All = 5;
        }
        public VRectangleIndents(RectangleIndents rectangleIndents) 
        {
            All = rectangleIndents.All;
            Bottom = rectangleIndents.Bottom;
            Left = rectangleIndents.Left;
            Top = rectangleIndents.Top;
            Right = rectangleIndents.Right;
        }
        public VRectangleIndents(VRectangleIndents rectangleIndents) 
        {
            All = rectangleIndents.All;
            Bottom = rectangleIndents.Bottom;
            Left = rectangleIndents.Left;
            Top = rectangleIndents.Top;
            Right = rectangleIndents.Right;
        }
        public VRectangleIndents Copy()
        {
            return new VRectangleIndents()
            {
                All = All,
                Bottom = Bottom,
                Left = Left,
                Top = Top,
                Right = Right
            };
        }

        /// <summary>
        /// All is written before the four sides, so the side values are the last ones written; if
        /// assigning All also moves the sides, the stored sides still win. Example: with All 5 and
        /// Left 10, the last write to Left is 10.
        /// </summary>
        public void SetPadding(Legend legend) 
        {
            legend.Padding.All = All;
            legend.Padding.Bottom = Bottom;
            legend.Padding.Left = Left;
            legend.Padding.Top = Top;
            legend.Padding.Right = Right;
        }

        public void SetLegendMargins(Legend legend) 
        {
            legend.Margins.All = All;
            legend.Margins.Bottom = Bottom;
            legend.Margins.Left = Left;
            legend.Margins.Top = Top;
            legend.Margins.Right = Right;
        }

        /// <summary>
        /// Writes the chart control's own Padding in the same All-then-sides order.
        /// </summary>
        public void SetPadding(ChartControl chartControl)
        {
            chartControl.Padding.All = All;
            chartControl.Padding.Bottom = Bottom;
            chartControl.Padding.Left = Left;
            chartControl.Padding.Top = Top;
            chartControl.Padding.Right = Right;
        }

        /// <summary>
        /// Type tests run in order XYDiagram, XYDiagram2D, SimpleDiagram, so an object matching
        /// XYDiagram takes the first branch even if it would also match a later test. Any other
        /// diagram type, and null, fails every test and is left unchanged.
        /// </summary>
        public void SetDiagramMargins(DevExpress.XtraCharts.Diagram chartDiagram) 
        {
            if (chartDiagram is XYDiagram)
            {
                XYDiagram xyDiagram = (XYDiagram)chartDiagram;

                xyDiagram.Margins.All = All;
                xyDiagram.Margins.Bottom = Bottom;
                xyDiagram.Margins.Left = Left;
                xyDiagram.Margins.Top = Top;
                xyDiagram.Margins.Right = Right;
            }
            else if (chartDiagram is XYDiagram2D)
            {
                XYDiagram2D xyDiagram = (XYDiagram2D)chartDiagram;

                xyDiagram.Margins.All = All;
                xyDiagram.Margins.Bottom = Bottom;
                xyDiagram.Margins.Left = Left;
                xyDiagram.Margins.Top = Top;
                xyDiagram.Margins.Right = Right;
            }
            else if (chartDiagram is SimpleDiagram)
            {
                SimpleDiagram simpleDiagram = (SimpleDiagram)chartDiagram;

                simpleDiagram.Margins.All = All;
                simpleDiagram.Margins.Bottom = Bottom;
                simpleDiagram.Margins.Left = Left;
                simpleDiagram.Margins.Top = Top;
                simpleDiagram.Margins.Right = Right;
            }
        }
    }
}
