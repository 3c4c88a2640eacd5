using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace GalraTia.DataVisualization.GeoCities
{
    /// <summary>
    /// How a layer colours its items: one fixed colour, a colour per key (the colour value of each
    /// item) or a colour scale over the values. With Explicit the key/stop colours come from
    /// KeyColorPairs, unless UsePalette asks for the palette's colours.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ColorSettings
    {
        public bool Fixed { get; set; } = true;

        /// <summary>ARGB of the fixed colour.</summary>
        [DisplayName("Fixed Color")]
        public int FixedColor { get; set; } = Color.SteelBlue.ToArgb();

        [DisplayName("Key Colorizer")]
        public bool KeyColorizer { get; set; }

        [DisplayName("Use Palette")]
        public bool UsePalette { get; set; }

        public bool Explicit { get; set; }
        public bool Gradient { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public Dictionary<double, Color> KeyColorPairs { get; set; } = new Dictionary<double, Color>();

        /// <summary>
        /// KeyColorPairs as text, e.g. "0=Red; 10=#0000FF", in order of key; how they are edited and stored.
        /// </summary>
        [DisplayName("Key Colors")]
        public string KeyColors
        {
            get => string.Join("; ", KeyColorPairs.OrderBy(p => p.Key).Select(p => p.Key.ToString(CultureInfo.InvariantCulture) + "=" + ColorTranslator.ToHtml(p.Value)));
            set => KeyColorPairs = (value ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(pair => pair.Split('='))
                .ToDictionary(pair => double.Parse(pair[0], CultureInfo.InvariantCulture), pair => ColorTranslator.FromHtml(pair[1].Trim()));
        }

        public override string ToString() => Fixed ? "Fixed" : KeyColorizer ? "By key" : "By value";
    }
}
