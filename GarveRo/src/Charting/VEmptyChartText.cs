/*
 * Stores the settings of a ChartControl's EmptyChartText and writes them back onto the control.
 * Capturing maps a Default antialiasing value to False, while the default constructor leaves it
 * Default. SetEmptyChartTextToControl maps Default to False again, so the control always receives
 * True or False.
 */
using System;
using SynoLio;
using System.Xml.Serialization;
using DevExpress.XtraCharts;
using DevExpress.Utils;
using System.Drawing;
using GarveRo.Serial;

namespace GarveRo.Charting {
    [Serializable]
    public class VEmptyChartText {

        #region Constants

        /// <summary>
        /// Text shown by a new instance until changed.
        /// </summary>
        public const string DEFAULT_TEXT = "--";

        #endregion

        #region Properties

        [XmlAttribute]
        public string Text { get; set; }

        [XmlAttribute]
        public string TextColor { get; set; }

        [XmlAttribute]
        public DefaultBoolean EnableAntialiasing { get; set; }

        public XmlFont Font { get; set; }

        [XmlAttribute]
        public string[] Lines { get; set; }

        [XmlAttribute]
        public bool Visible { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// New instances are hidden and use black Tahoma 16 regular. Antialiasing stays Default
        /// here, unlike the value the capture constructor stores.
        /// </summary>
        public VEmptyChartText() {
            this.Text = DEFAULT_TEXT;
            this.TextColor = GarveRo.Serial.SerialUtils.ColorToString(Color.Black);
            this.Font = new XmlFont(new Font("Tahoma", 16.0f, FontStyle.Regular));

            this.EnableAntialiasing = DefaultBoolean.Default;
            this.Visible = false;
        }

        public VEmptyChartText(EmptyChartText emptyChartText) {
            this.Text = emptyChartText.Text;
            this.TextColor = GarveRo.Serial.SerialUtils.ColorToString(emptyChartText.TextColor);
            this.Font = new XmlFont(emptyChartText.Font);
            this.EnableAntialiasing = (emptyChartText.EnableAntialiasing == DefaultBoolean.Default) ? DefaultBoolean.False : emptyChartText.EnableAntialiasing;
            this.Visible = emptyChartText.Visible;
        }

        /// <summary>
        /// Keeps Default antialiasing as it is and gives the copy its own XmlFont wrapper.
        /// </summary>
        public VEmptyChartText(VEmptyChartText emptyChartText) {
            this.Text = emptyChartText.Text;
            this.TextColor = emptyChartText.TextColor;
            this.Font = new XmlFont(emptyChartText.Font);
            this.EnableAntialiasing = emptyChartText.EnableAntialiasing;
            this.Visible = emptyChartText.Visible;
        }

        #endregion

        #region Methods

        public VEmptyChartText Copy() {
            var copy = new VEmptyChartText() {
                Text = this.Text,
                TextColor = this.TextColor,
                Font = this.Font.Copy(),
                EnableAntialiasing = this.EnableAntialiasing,
                Visible = this.Visible
            };

            return copy;
        }

        /// <summary>
        /// Writes onto the control's existing EmptyChartText object instead of assigning a new one,
        /// so the control's own instance is changed in place; the TextColor string goes back
        /// through SerialUtils.StringToColor.
        /// </summary>
        public void SetEmptyChartTextToControl(ChartControl chartControl) {
            EmptyChartText emptyChartText = chartControl.EmptyChartText;

            emptyChartText.Text = this.Text;
            emptyChartText.TextColor = GarveRo.Serial.SerialUtils.StringToColor(this.TextColor);
            emptyChartText.Font = this.Font.ToFont();
            emptyChartText.EnableAntialiasing = (this.EnableAntialiasing == DefaultBoolean.Default) ? DefaultBoolean.False : this.EnableAntialiasing;
            emptyChartText.Visible = this.Visible;
        }

        #endregion
    }
}
