/*
 * Stores a chart line's dash style, join and thickness for XML, filled from a DevExpress LineStyle
 * or another instance and pushed back by SetLineStyle.
 */
using DevExpress.XtraCharts;
using System.Drawing.Drawing2D;
using System;
using GarveRo;
using DashStyle = DevExpress.XtraCharts.DashStyle;

namespace GarveRo.Charting
{
    [Serializable]
    public class VLineStyle
    {
        [System.Xml.Serialization.XmlAttribute]
        public DashStyle DashStyle { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public LineJoin LineJoin { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int Thickness { get; set; }


        /// <summary>
        /// New and deserialized instances start as a solid, round-joined line of thickness 1.
        /// </summary>
        public VLineStyle()
        {
            DashStyle = DashStyle.Solid;
            LineJoin = LineJoin.Round;
            Thickness = 1;
        }
        public VLineStyle(LineStyle lineStyle)
        {
            DashStyle = lineStyle.DashStyle;
            LineJoin = lineStyle.LineJoin;
            Thickness = lineStyle.Thickness;
        }
        public VLineStyle(VLineStyle lineStyle)
        {
            DashStyle = lineStyle.DashStyle;
            LineJoin = lineStyle.LineJoin;
            Thickness = lineStyle.Thickness;
        }
        public VLineStyle Copy()
        {
            return new VLineStyle()
            {
                DashStyle = DashStyle,
                LineJoin = LineJoin,
                Thickness = Thickness
            };
        }

        public void SetLineStyle(LineStyle lineStyle)
        {
            lineStyle.DashStyle = DashStyle;
            lineStyle.LineJoin = LineJoin;
            lineStyle.Thickness = Thickness;
        }
    }
}
