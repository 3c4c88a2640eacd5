/*
 * Stores how one chart series is drawn: line color, dash style and thickness, marker settings,
 * legend text and whether numbers show. Colors are kept as strings produced by
 * SerialUtils.ColorToString, so XmlSerializer can write every property as an attribute.
 */
using System;
using SynoLio;
using System.Xml.Serialization;
using System.Drawing;
using DevExpress.XtraCharts;
using DevExpress.Utils;
using GarveRo.Serial;

namespace GarveRo.Charting {
    [Serializable]
    public class VChartSeriesStyle {

        #region Properties

        [XmlAttribute]
        public string Color { get; set; }

        [XmlAttribute]
        public DevExpress.XtraCharts.DashStyle DashStyle { get; set; }

        [XmlAttribute]
        public int Thickness { get; set; }

        [XmlAttribute]
        public bool MarkerVisibility { get; set; }

        [XmlAttribute]
        public MarkerKind MarkerKind { get; set; }

        [XmlAttribute]
        public int MarkerSize { get; set; }

        [XmlAttribute]
        public string MarkerColor { get; set; }

        [XmlAttribute]
        public string LegendText { get; set; }

        [XmlAttribute]
        public bool ShowNumbers { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults draw a thin solid light gray line. Markers are hidden, though their kind, size
        /// 3 and color are preset for when MarkerVisibility is switched on.
        /// </summary>
        public VChartSeriesStyle() {
            Color = GarveRo.Serial.SerialUtils.ColorToString(System.Drawing.Color.LightGray);
            Thickness = 1;
            DashStyle = DevExpress.XtraCharts.DashStyle.Solid;
            MarkerVisibility = false;
            MarkerKind = DevExpress.XtraCharts.MarkerKind.Circle;
            MarkerSize = 3;
            MarkerColor = GarveRo.Serial.SerialUtils.ColorToString(System.Drawing.Color.LightGray);
            LegendText = string.Empty;
            ShowNumbers = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies all nine properties onto a freshly defaulted instance; the string members are
        /// shared, which is harmless because strings cannot change.
        /// </summary>
        public VChartSeriesStyle Copy() {
            var copy = new VChartSeriesStyle() {
                Color = this.Color,
                Thickness = this.Thickness,
                DashStyle = this.DashStyle,
                MarkerVisibility = this.MarkerVisibility,
                MarkerKind = this.MarkerKind,
                MarkerSize = this.MarkerSize,
                MarkerColor = this.MarkerColor,
                LegendText = this.LegendText,
                ShowNumbers = this.ShowNumbers,
            };

            return copy;
        }

        #endregion
    }
}
