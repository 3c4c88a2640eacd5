/*
 * Holds chart appearance settings in XML-serializable form so they can be saved and later put back
 * onto a DevExpress chart. Each class pairs with one DevExpress settings object. A constructor
 * reads that object, and a Set method writes the stored values back onto a live control, legend,
 * pane or axis collection. Colors are kept as strings, converted with SerialUtils.ColorToString on
 * capture and SerialUtils.StringToColor on apply. Parameterless constructors supply defaults,
 * while copy constructors and Copy build separate instances.
 */
using System;
using System.Collections.Generic;
using GarveRo.Serial;

namespace GarveRo.Charting
{
    [Serializable]
    public class VScrollBarOptions
    {
        /// <summary>
        /// Each scalar setting is written as an XML attribute on the element for this object.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool XAxisScrollBarVisible { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public bool YAxisScrollBarVisible { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public DevExpress.XtraCharts.ScrollBarAlignment XAxisScrollBarAlignment { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public DevExpress.XtraCharts.ScrollBarAlignment YAxisScrollBarAlignment { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string BarColor { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public string BackColor { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public string BorderColor { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int BarThickness { get; set; }

        #region Constructors

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor. The defaults are both bars
        /// visible, Near alignment, the same light gray for bar and border, a white background and
        /// a thickness of 7.
        /// </summary>
        public VScrollBarOptions()
        {
            XAxisScrollBarVisible = YAxisScrollBarVisible = true;
            XAxisScrollBarAlignment = YAxisScrollBarAlignment = DevExpress.XtraCharts.ScrollBarAlignment.Near;
            BarColor = BorderColor = SerialUtils.ColorToString(System.Drawing.Color.LightGray);
            BackColor = SerialUtils.ColorToString(System.Drawing.Color.White);
            BarThickness = 7;
        }

        /// <summary>
        /// Captures a live ScrollBarOptions, turning each Color into its string form.
        /// </summary>
        public VScrollBarOptions(DevExpress.XtraCharts.ScrollBarOptions scrollBarOptions)
        {
            XAxisScrollBarVisible = scrollBarOptions.XAxisScrollBarVisible;
            YAxisScrollBarVisible = scrollBarOptions.YAxisScrollBarVisible;
            XAxisScrollBarAlignment = scrollBarOptions.XAxisScrollBarAlignment;
            YAxisScrollBarAlignment = scrollBarOptions.YAxisScrollBarAlignment;
            BarColor = SerialUtils.ColorToString(scrollBarOptions.BarColor);
            BackColor = SerialUtils.ColorToString(scrollBarOptions.BackColor);
            BorderColor = SerialUtils.ColorToString(scrollBarOptions.BorderColor);
            BarThickness = scrollBarOptions.BarThickness;
        }

        /// <summary>
        /// Field-by-field copy. The color strings are shared, which is harmless since strings are
        /// immutable.
        /// </summary>
        public VScrollBarOptions(VScrollBarOptions scrollBarOptions)
        {
            XAxisScrollBarVisible = scrollBarOptions.XAxisScrollBarVisible;
            YAxisScrollBarVisible = scrollBarOptions.YAxisScrollBarVisible;
            XAxisScrollBarAlignment = scrollBarOptions.XAxisScrollBarAlignment;
            YAxisScrollBarAlignment = scrollBarOptions.YAxisScrollBarAlignment;
            BarColor = scrollBarOptions.BarColor;
            BackColor = scrollBarOptions.BackColor;
            BorderColor = scrollBarOptions.BorderColor;
            BarThickness = scrollBarOptions.BarThickness;
        }

        #endregion

        /// <summary>
        /// Starts from the defaults and overwrites all eight properties, so the result matches what
        /// the copy constructor produces.
        /// </summary>
        public VScrollBarOptions Copy()
        {
            VScrollBarOptions copy = new VScrollBarOptions();
            copy.XAxisScrollBarVisible = XAxisScrollBarVisible;
            copy.YAxisScrollBarVisible = YAxisScrollBarVisible;
            copy.XAxisScrollBarAlignment = XAxisScrollBarAlignment;
            copy.YAxisScrollBarAlignment = YAxisScrollBarAlignment;
            copy.BarColor = BarColor;
            copy.BackColor = BackColor;
            copy.BorderColor = BorderColor;
            copy.BarThickness = BarThickness;
            return copy;
        }

        /// <summary>
        /// Writes the stored values onto the given DevExpress object in place, parsing each color
        /// string back into a Color.
        /// </summary>
        public void SetScrollBarOptions(DevExpress.XtraCharts.ScrollBarOptions scrollBarOptions)
        {
            scrollBarOptions.XAxisScrollBarVisible = XAxisScrollBarVisible;
            scrollBarOptions.YAxisScrollBarVisible = YAxisScrollBarVisible;
            scrollBarOptions.XAxisScrollBarAlignment = XAxisScrollBarAlignment;
            scrollBarOptions.YAxisScrollBarAlignment = YAxisScrollBarAlignment;
            scrollBarOptions.BarColor = SerialUtils.StringToColor(BarColor);
            scrollBarOptions.BackColor = SerialUtils.StringToColor(BackColor);
            scrollBarOptions.BorderColor = SerialUtils.StringToColor(BorderColor);
            scrollBarOptions.BarThickness = BarThickness;
        }


    }

    /// <summary>
    /// Holds secondary axes as a list of VChartAxis, so one collection type serves both X and Y
    /// secondary axes.
    /// </summary>
    [Serializable]
    public class VSecondaryAxisCollection
    {
        #region Constructor

        public VSecondaryAxisCollection()
        {
            VSecondaryAxes = new List<VChartAxis>();
        }

        /// <summary>
        /// Each DevExpress Axis is wrapped in a new VChartAxis, keeping the control's order.
        /// </summary>
        public VSecondaryAxisCollection(DevExpress.XtraCharts.SecondaryAxisCollection secondaryAxisCollection)
        {
            VSecondaryAxes = new List<VChartAxis>();
            foreach (DevExpress.XtraCharts.Axis axis in secondaryAxisCollection)
            {
                VChartAxis newaxis = new VChartAxis(axis);
                VSecondaryAxes.Add(newaxis);
            }
        }

        /// <summary>
        /// Builds new VChartAxis instances through their copy constructor, so the new list holds
        /// none of the source's axis objects.
        /// </summary>
        public VSecondaryAxisCollection(VSecondaryAxisCollection secondaryAxisCollection)
        {
            VSecondaryAxes = new List<VChartAxis>();
            foreach (VChartAxis axis in secondaryAxisCollection.VSecondaryAxes)
            {
                VChartAxis newaxis = new VChartAxis(axis);
                VSecondaryAxes.Add(newaxis);
            }
        }

        #endregion

        /// <summary>
        /// Duplicates each axis through VChartAxis.Copy, leaving the source list untouched.
        /// </summary>
        public VSecondaryAxisCollection Copy()
        {
            VSecondaryAxisCollection copy = new VSecondaryAxisCollection();
            foreach (VChartAxis axis in VSecondaryAxes)
            {
                copy.VSecondaryAxes.Add(axis.Copy());
            }
            return copy;
        }

        /// <summary>
        /// XmlElement on a list writes each item directly as an Axis element, without a wrapping
        /// list element.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Axis")]
        public List<VChartAxis> VSecondaryAxes { get; set; }

        public void SetSecondaryAxesX(DevExpress.XtraCharts.SecondaryAxisXCollection secondaryAxisCollection)
        {
            // Clearing first leaves the control with exactly the stored axes, in list order. Any
            // axis already on the control is removed.
            secondaryAxisCollection.Clear();
            foreach (VChartAxis axis in VSecondaryAxes)
            {
                // The new axis gets the stored name and is configured by SetChartAxis before it is
                // added to the collection.
                DevExpress.XtraCharts.SecondaryAxisX newx = new DevExpress.XtraCharts.SecondaryAxisX(axis.Name);
                axis.SetChartAxis(newx);
                secondaryAxisCollection.Add(newx);
            }
        }

        public void SetSecondaryAxesY(DevExpress.XtraCharts.SecondaryAxisYCollection secondaryAxisCollection)
        {
            // Same sequence as SetSecondaryAxesX, building SecondaryAxisY objects from the same
            // list.
            secondaryAxisCollection.Clear();
            foreach (VChartAxis axis in VSecondaryAxes)
            {
                DevExpress.XtraCharts.SecondaryAxisY newy = new DevExpress.XtraCharts.SecondaryAxisY(axis.Name);
                axis.SetChartAxis(newy);
                secondaryAxisCollection.Add(newy);
            }
        }

    }

    /// <summary>
    ///  This is an object holding the settings used for the shadow
    /// </summary>
    [Serializable]
    public class VShadow
    {
        #region Properties
        [System.Xml.Serialization.XmlAttribute]
        public int Size { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool Visible {get;set;}

        [System.Xml.Serialization.XmlAttribute]
        public string Color { get; set; }


        #endregion

        #region Constructors

        /// <summary>
        /// Defaults are hidden, size 2 and white.
        /// </summary>
        public VShadow()
        {
            Visible = false;
            Size = 2;
            Color = SerialUtils.ColorToString(System.Drawing.Color.White);
        }

        /// <summary>
        /// Captures a DevExpress Shadow, converting its color to a string.
        /// </summary>
        public VShadow(DevExpress.XtraCharts.Shadow shadow)
        {
            Visible = shadow.Visible;
            Size = shadow.Size;
            Color = SerialUtils.ColorToString(shadow.Color);
        }

        public VShadow(VShadow shadow)
        {
            Visible = shadow.Visible;
            Size = shadow.Size;
            Color = shadow.Color;
        }

        #endregion

        public VShadow Copy()
        {
            VShadow copy = new VShadow();
            copy.Visible = Visible;
            copy.Size = Size;
            copy.Color = Color;
            return copy;
        }

        /// <summary>
        /// Applies the stored shadow to a legend. The pane overload below writes the same three
        /// settings.
        /// </summary>
        public void SetShadow(DevExpress.XtraCharts.Legend legend)
        {
            legend.Shadow.Visible = Visible;
            legend.Shadow.Color = SerialUtils.StringToColor(Color);
            legend.Shadow.Size = Size;
        }

        /// <summary>
        /// Same three settings, written to an XY diagram pane's shadow.
        /// </summary>
        public void SetShadow(DevExpress.XtraCharts.XYDiagramPaneBase pane)
        {
            pane.Shadow.Visible = Visible;
            pane.Shadow.Color = SerialUtils.StringToColor(Color);
            pane.Shadow.Size = Size;
        }
    }

    /// <summary>
    /// This is an object holding the settings of the text shown on a ChartControl when the chart is too small to be displayed
    /// </summary>
    [Serializable]
    public class VSmallChartText
    {
        #region Properties

        [System.Xml.Serialization.XmlAttribute]
        public string Text { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string TextColor { get; set; }

        /// <summary>
        /// Without XmlAttribute, the font is written as a child element through XmlFont.
        /// </summary>
        public XmlFont Font { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public DevExpress.Utils.DefaultBoolean EnableAntialiasing { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string[] Lines { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool Visible { get; set; }


        #endregion

        #region Constructors

        /// <summary>
        /// By default the text is black 16-point regular Tahoma, drawn without antialiasing, and
        /// kept hidden.
        /// </summary>
        public VSmallChartText()
        {
            Text = "Increase the chart's size, to view its layout.";
            TextColor = SerialUtils.ColorToString(System.Drawing.Color.Black);
            Font = new XmlFont(new System.Drawing.Font("Tahoma", 16f, System.Drawing.FontStyle.Regular));
            EnableAntialiasing = DevExpress.Utils.DefaultBoolean.False;
            Visible = false;
        }

        /// <summary>
        /// Captures the control's small-chart text, including a new XmlFont built from its Font.
        /// </summary>
        public VSmallChartText(DevExpress.XtraCharts.SmallChartText smallChartText)
        {
            Text = smallChartText.Text;
            TextColor = SerialUtils.ColorToString(smallChartText.TextColor);
            Font = new XmlFont(smallChartText.Font);
            // DefaultBoolean.Default is mapped to False, so a captured value is only ever True or
            // False.
            EnableAntialiasing = smallChartText.EnableAntialiasing == DevExpress.Utils.DefaultBoolean.Default ? DevExpress.Utils.DefaultBoolean.False : smallChartText.EnableAntialiasing;
            Visible = smallChartText.Visible;
        }

        public VSmallChartText(VSmallChartText smallChartText)
        {
            Text = smallChartText.Text;
            TextColor = smallChartText.TextColor;
            // A new XmlFont is built from the source font, so the copy and the source do not share
            // a font object.
            Font = new XmlFont(smallChartText.Font);
            EnableAntialiasing = smallChartText.EnableAntialiasing;
            Visible = smallChartText.Visible;
        }

        #endregion

        public VSmallChartText Copy()
        {
            VSmallChartText copy = new VSmallChartText();
            copy.Text = Text;
            copy.TextColor = TextColor;
            // Font is duplicated through Font.Copy(), so Font must not be null at this point.
            copy.Font = Font.Copy();
            copy.EnableAntialiasing = EnableAntialiasing;
            copy.Visible = Visible;
            return copy;
        }

        public void SetSmallChartTextToControl(DevExpress.XtraCharts.ChartControl chartControl)
        {
            // The control's existing SmallChartText object is updated in place rather than
            // replaced.
            DevExpress.XtraCharts.SmallChartText smallChartText = chartControl.SmallChartText;
            smallChartText.Text = Text;
            smallChartText.TextColor = SerialUtils.StringToColor(TextColor);
            smallChartText.Font = Font.ToFont();
            // The same Default-to-False mapping runs again on apply, covering values set after
            // construction or read from XML.
            smallChartText.EnableAntialiasing = EnableAntialiasing == DevExpress.Utils.DefaultBoolean.Default ? DevExpress.Utils.DefaultBoolean.False : EnableAntialiasing;
            smallChartText.Visible = Visible;
        }
    }

}
