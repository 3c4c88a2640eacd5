/*
 * Flattens an axis label's DevExpress settings into one serializable object. It covers visibility,
 * staggering, angle, antialiasing, text color, font, alignment, size limits, text pattern and the
 * four overlap options that DevExpress keeps in a nested ResolveOverlappingOptions. The font is
 * held in an XmlFont wrapper and the color as a string through SerialUtils. Instances come from
 * defaults, from a live AxisLabel or from another VChartAxisLabel. SetLabel writes every value
 * back.
 */
using DevExpress.Utils;
using DevExpress.XtraCharts;
using System;
using System.Drawing;
using System.Xml.Serialization;
using GarveRo.Serial;

namespace GarveRo.Charting
{
    [Serializable]
    public class VChartAxisLabel
    {
        [XmlAttribute]
        public bool Visible { get; set; }
        [XmlAttribute]
        public bool Staggered { get; set; }
        [XmlAttribute]
        public int Angle { get; set; }
        [XmlAttribute]
        public DefaultBoolean EnableAntialiasing { get; set; }
        [XmlAttribute]
        public string TextColor { get; set; }

        /// <summary>
        /// The font is stored through XmlFont, and SetLabel turns it back into a Font with ToFont.
        /// </summary>
        public XmlFont Font { get; set; }

        [XmlAttribute]
        public StringAlignment TextAlignment { get; set; }
        [XmlAttribute]
        public int MaxWidth { get; set; }
        [XmlAttribute]
        public int MaxLineCount { get; set; }

        [XmlAttribute]
        public string TextPattern { get; set; }

        /// <summary>
        /// These four properties mirror label.ResolveOverlappingOptions and are copied to and from
        /// it one field at a time.
        /// </summary>
        [XmlAttribute]
        public bool AllowHide { get; set; }
        [XmlAttribute]
        public bool AllowRotate { get; set; }
        [XmlAttribute]
        public bool AllowStagger { get; set; }
        [XmlAttribute]
        public int MinIndent { get; set; }

        /// <summary>
        /// The defaults give a visible, upright, unstaggered label with antialiasing off and black
        /// 8-point regular Tahoma text. The text is centered, MaxWidth is 0, at most two lines are
        /// allowed, and there is no text pattern. All overlap resolution is allowed, with a minimum
        /// indent of 5.
        /// </summary>
        public VChartAxisLabel()
        {
            Visible = true;
            Staggered = false;
            Angle = 0;
            EnableAntialiasing = DefaultBoolean.False;

            TextColor = SerialUtils.ColorToString(Color.Black);
            Font = new XmlFont(new Font("Tahoma", 8, FontStyle.Regular));

            TextAlignment = StringAlignment.Center;
            MaxWidth = 0;
            MaxLineCount = 2;

            TextPattern = string.Empty;

            AllowRotate = AllowStagger = AllowHide = true;
            MinIndent = 5;
        }

        public VChartAxisLabel(AxisLabel label)
        {
            Visible = label.Visible;
            Staggered = label.Staggered;
            Angle = label.Angle;
            // A Default antialiasing value is saved as False, and SetLabel maps it the same way,
            // so Default never reaches the label from this class.
            EnableAntialiasing = label.EnableAntialiasing == DefaultBoolean.Default ? DefaultBoolean.False : label.EnableAntialiasing;

            TextColor = SerialUtils.ColorToString(label.TextColor);
            Font = new XmlFont(label.Font);

            TextAlignment = label.TextAlignment;
            MaxWidth = label.MaxWidth;
            MaxLineCount = label.MaxLineCount;

            TextPattern = label.TextPattern;

            AllowHide = label.ResolveOverlappingOptions.AllowHide;
            AllowRotate = label.ResolveOverlappingOptions.AllowRotate;
            AllowStagger = label.ResolveOverlappingOptions.AllowStagger;
            MinIndent = label.ResolveOverlappingOptions.MinIndent;
        }

        public VChartAxisLabel(VChartAxisLabel label)
        {
            Visible = label.Visible;
            Staggered = label.Staggered;
            Angle = label.Angle;
            EnableAntialiasing = label.EnableAntialiasing;

            TextColor = label.TextColor;
            // The copy constructor builds a new XmlFont from the source wrapper. Copy below calls
            // Font.Copy instead, and so needs Font to be set.
            Font = new XmlFont(label.Font);

            TextAlignment = label.TextAlignment;
            MaxWidth = label.MaxWidth;
            MaxLineCount = label.MaxLineCount;

            TextPattern = label.TextPattern;

            AllowHide = label.AllowHide;
            AllowRotate = label.AllowRotate;
            AllowStagger = label.AllowStagger;
            MinIndent = label.MinIndent;
        }

        public VChartAxisLabel Copy()
        {
            return new VChartAxisLabel()
            {
                Visible = Visible,
                Staggered = Staggered,
                Angle = Angle,
                EnableAntialiasing = EnableAntialiasing,

                TextColor = TextColor,
                Font = Font.Copy(),

                TextAlignment = TextAlignment,
                MaxWidth = MaxWidth,
                MaxLineCount = MaxLineCount,

                TextPattern = TextPattern,

                AllowHide = AllowHide,
                AllowRotate = AllowRotate,
                AllowStagger = AllowStagger,
                MinIndent = MinIndent,
            };
        }

        public void SetLabel(AxisLabel label)
        {
            label.Visible = Visible;
            label.Staggered = Staggered;
            label.Angle = Angle;
            label.EnableAntialiasing = EnableAntialiasing == DefaultBoolean.Default ? DefaultBoolean.False : EnableAntialiasing;

            label.TextColor = SerialUtils.StringToColor(TextColor);
            label.Font = Font.ToFont();

            label.TextAlignment = TextAlignment;
            label.MaxWidth = MaxWidth;
            label.MaxLineCount = MaxLineCount;

            label.TextPattern = TextPattern;

            // The overlap options go into the label's existing ResolveOverlappingOptions object
            // field by field.
            label.ResolveOverlappingOptions.AllowHide = AllowHide;
            label.ResolveOverlappingOptions.AllowRotate = AllowRotate;
            label.ResolveOverlappingOptions.AllowStagger = AllowStagger;
            label.ResolveOverlappingOptions.MinIndent = MinIndent;
        }

    }
}
