/*
 * Mirrors DevExpress chart titles in a form XmlSerializer can store, and rebuilds them. A
 * VChartTitle is filled from a live ChartTitle, from another VChartTitle or from defaults, and
 * ToChartTitle creates a new ChartTitle from it. Colors travel as strings through SerialUtils and
 * fonts through XmlFont. VChartTitleCollection applies the same three sources to a whole list, and
 * SetTitlesToControl replaces a control's titles with rebuilt ones in list order.
 */
using System;
using System.Collections.Generic;
using SynoLio;
using System.Xml.Serialization;
using DevExpress.XtraCharts;
using DevExpress.Utils;
using System.Drawing;
using GarveRo.Serial;

namespace GarveRo.Charting {
    [Serializable]
    public class VChartTitle {

        #region Constants

        public static readonly string DEFAULT_TEXT = string.Empty;

        #endregion

        #region Properties

        [XmlAttribute]
        public string Text { get; set; }

        [XmlAttribute]
        public DefaultBoolean Visibility { get; set; }

        /// <summary>
        /// Having no XmlAttribute, the font is written as a child element rather than an attribute.
        /// </summary>
        public XmlFont Font { get; set; }

        [XmlAttribute]
        public string TextColor { get; set; }

        [XmlAttribute]
        public DefaultBoolean EnableAntialiasing { get; set; }

        [XmlAttribute]
        public StringAlignment Alignment { get; set; }

        [XmlAttribute]
        public DevExpress.XtraCharts.ChartTitleDockStyle Dock { get; set; }

        [XmlAttribute]
        public bool WordWrap { get; set; }

        [XmlAttribute]
        public int Indent { get; set; }

        [XmlAttribute]
        public int MaxLineCount { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// A new title is visible, black Tahoma 12 bold on one line, docked at the top with near
        /// alignment and an indent of 5, without word wrap or antialiasing.
        /// </summary>
        public VChartTitle() {
            this.Text = DEFAULT_TEXT;
            this.Visibility = DefaultBoolean.True;
            this.TextColor = GarveRo.Serial.SerialUtils.ColorToString(Color.Black);
            this.Font = new XmlFont(new Font("Tahoma", 12.0f, FontStyle.Bold));
            this.MaxLineCount = 1;

            this.EnableAntialiasing = DefaultBoolean.False;
            this.Alignment = StringAlignment.Near;
            this.Dock = DevExpress.XtraCharts.ChartTitleDockStyle.Top;
            this.WordWrap = false;
            this.Indent = 5;
        }

        /// <summary>
        /// Captures a live title. A Default visibility becomes True and a Default antialiasing becomes
        /// False, so the stored value never depends on the control's own default.
        /// </summary>
        public VChartTitle(ChartTitle chartTitle) {
            this.Text = chartTitle.Text;
            this.Visibility = (chartTitle.Visibility == DefaultBoolean.Default) ? DefaultBoolean.True : chartTitle.Visibility;
            // The control's font is wrapped in a new XmlFont so it can be stored as an element.
            this.Font = new XmlFont(chartTitle.Font);
            this.TextColor = GarveRo.Serial.SerialUtils.ColorToString(chartTitle.TextColor);
            this.EnableAntialiasing = (chartTitle.EnableAntialiasing == DefaultBoolean.Default) ? DefaultBoolean.False : chartTitle.EnableAntialiasing;
            this.Alignment = chartTitle.Alignment;
            this.Dock = chartTitle.Dock;
            this.WordWrap = chartTitle.WordWrap;
            this.Indent = chartTitle.Indent;
            this.MaxLineCount = chartTitle.MaxLineCount;
        }

        /// <summary>
        /// Unlike the ChartTitle constructor, this one keeps Default values as they are; they are
        /// only mapped when ToChartTitle runs.
        /// </summary>
        public VChartTitle(VChartTitle chartTitle) {
            this.Text = chartTitle.Text;
            this.Visibility = chartTitle.Visibility;
            this.Font = new XmlFont(chartTitle.Font);
            this.TextColor = chartTitle.TextColor;
            this.EnableAntialiasing = chartTitle.EnableAntialiasing;
            this.Alignment = chartTitle.Alignment;
            this.Dock = chartTitle.Dock;
            this.WordWrap = chartTitle.WordWrap;
            this.Indent = chartTitle.Indent;
            this.MaxLineCount = chartTitle.MaxLineCount;
        }

        #endregion

        #region Copiers and Converters

        /// <summary>
        /// Font.Copy gives the copy its own XmlFont, so replacing or changing one title's font
        /// object leaves the other alone; a null Font throws here.
        /// </summary>
        public VChartTitle Copy() {
            var copy = new VChartTitle() {
                Text = this.Text,
                Visibility = this.Visibility,
                Font = this.Font.Copy(),
                TextColor = this.TextColor,
                EnableAntialiasing = this.EnableAntialiasing,
                Alignment = this.Alignment,
                Dock = this.Dock,
                WordWrap = this.WordWrap,
                Indent = this.Indent,
                MaxLineCount = this.MaxLineCount
            };

            return copy;
        }

        /// <summary>
        /// Default is again mapped here, visibility to True and antialiasing to False, since values
        /// loaded from XML or set in code may still hold Default.
        /// </summary>
        public ChartTitle ToChartTitle() {
            // Each call creates a separate ChartTitle, so the same VChartTitle can be applied to
            // several controls.
            var chartTitle = new ChartTitle();

            chartTitle.Text = this.Text;
            chartTitle.Visibility = (this.Visibility == DefaultBoolean.Default) ? DefaultBoolean.True : this.Visibility;
            chartTitle.Font = this.Font.ToFont();
            // The TextColor string is converted back to a Color through SerialUtils.StringToColor.
            chartTitle.TextColor = GarveRo.Serial.SerialUtils.StringToColor(this.TextColor);
            chartTitle.EnableAntialiasing = (this.EnableAntialiasing == DefaultBoolean.Default) ? DefaultBoolean.False : this.EnableAntialiasing;
            chartTitle.Alignment = this.Alignment;
            chartTitle.Dock= this.Dock;
            chartTitle.WordWrap = this.WordWrap;
            chartTitle.Indent = this.Indent;
            chartTitle.MaxLineCount = this.MaxLineCount;

            return chartTitle;
        }

        #endregion
    }

    /// <summary>
    /// Wraps a list of titles. The XmlElement name makes each entry a repeated VChartTitle element
    /// directly inside the collection element, with no extra wrapper.
    /// </summary>
    [Serializable]
    public class VChartTitleCollection {

        #region Properties

        [XmlElement(ElementName = "VChartTitle")]
        public List<VChartTitle> VChartTitles { get; set; }

        #endregion

        #region Constructors

        public VChartTitleCollection() {
            VChartTitles = new List<VChartTitle>();
        }

        /// <summary>
        /// Captures every title of the control in enumeration order; an empty control collection
        /// gives an empty list.
        /// </summary>
        public VChartTitleCollection(ChartTitleCollection chartTitleCollection) {
            VChartTitles = new List<VChartTitle>();

            foreach (ChartTitle title in chartTitleCollection) {
                var vTitle = new VChartTitle(title);

                VChartTitles.Add(vTitle);
            }
        }

        /// <summary>
        /// Each title goes through the VChartTitle copy constructor, so Default values carry over
        /// unmapped.
        /// </summary>
        public VChartTitleCollection(VChartTitleCollection chartTitleCollection) {
            VChartTitles = new List<VChartTitle>();

            foreach (VChartTitle vTitle in chartTitleCollection.VChartTitles) {
                var vTitleCopy = new VChartTitle(vTitle);

                VChartTitles.Add(vTitleCopy);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Uses VChartTitle.Copy per entry, so the result shares no title objects with this list.
        /// </summary>
        public VChartTitleCollection Copy() {
            var copy = new VChartTitleCollection();

            foreach (VChartTitle vTitle in VChartTitles) {
                copy.VChartTitles.Add(vTitle.Copy());
            }

            return copy;
        }

        /// <summary>
        /// Clearing first makes this a replacement, not an append. With an empty VChartTitles list
        /// the control ends up with no titles, and calling it twice does not duplicate them.
        /// </summary>
        public void SetTitlesToControl(ChartControl chartControl) {
            chartControl.Titles.Clear();

            foreach (VChartTitle vTitle in VChartTitles) {
                chartControl.Titles.Add(vTitle.ToChartTitle());
            }
        }

        #endregion
    }
}
