using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GalraTia.Plotting
{
    /// <summary>How a palette gives more colours than it holds.</summary>
    public enum PaletteScaleMode
    {
        /// <summary>The palette's colours over again.</summary>
        Repeat = 0,
        /// <summary>MaxColors colours blended along the palette.</summary>
        Extrapolate = 1,
    }

    /// <summary>The named colour palettes charts draw their series with.</summary>
    public static class Palettes
    {
        private static readonly Dictionary<string, Color[]> _palettes = new Dictionary<string, Color[]>
        {
            ["Default"] = new[] { Color.FromArgb(79, 129, 189), Color.FromArgb(192, 80, 77), Color.FromArgb(155, 187, 89), Color.FromArgb(128, 100, 162), Color.FromArgb(75, 172, 198), Color.FromArgb(247, 150, 70) },
            ["Bright"] = new[] { Color.RoyalBlue, Color.OrangeRed, Color.ForestGreen, Color.Gold, Color.DarkViolet, Color.DeepSkyBlue, Color.DeepPink },
            ["Earth"] = new[] { Color.SaddleBrown, Color.OliveDrab, Color.Peru, Color.DarkSlateGray, Color.DarkKhaki, Color.Sienna },
            ["Pastel"] = new[] { Color.LightSteelBlue, Color.LightSalmon, Color.PaleGreen, Color.Plum, Color.PaleTurquoise, Color.Khaki },
            ["Grayscale"] = new[] { Color.Black, Color.DimGray, Color.Gray, Color.DarkGray, Color.Silver },
        };

        public static string[] GetNames() => _palettes.Keys.ToArray();

        /// <summary>The palette's colours; the first palette's for an unknown name.</summary>
        public static Color[] GetColors(string name) => name != null && _palettes.TryGetValue(name, out var colors) ? colors : _palettes.Values.First();
    }

    /// <summary>
    /// The colours given to chart series in turn. By the chart settings they are random, a golden-angle walk around
    /// the hue circle, or a palette's colours (repeated or blended to MaxColors).
    /// </summary>
    public static class VChartPaletteHelper
    {
        private static List<Color> _colors;
        private static int _next;

        public static int MaxColors { get; set; } = GalraTiaSettings.Settings.ChartSettings.MaxNumberOfColors;

        /// <summary>The colours of the settings' palette (else the first one), for series numbered from the first colour.</summary>
        public static void CreateColors()
        {
            MaxColors = GalraTiaSettings.Settings.ChartSettings.MaxNumberOfColors;
            Init(GalraTiaSettings.Settings.ChartSettings.PaletteName, PaletteScaleMode.Repeat);
        }

        /// <summary>
        /// Starts the colours over from the first. paletteOnly takes the palette's colours whatever the settings ask
        /// (random or golden-angle colours).
        /// </summary>
        public static void Init(string paletteName, PaletteScaleMode scaleMode, bool paletteOnly = false)
        {
            var settings = GalraTiaSettings.Settings.ChartSettings;
            int count = Math.Max(1, MaxColors);
            if (!paletteOnly && settings.RandomColors)
            {
                var random = new Random(count);
                _colors = Enumerable.Range(0, count).Select(_ => Color.FromArgb(random.Next(30, 226), random.Next(30, 226), random.Next(30, 226))).ToList();
            }
            else if (!paletteOnly && settings.HsvGoldenAngleColors)
                _colors = Enumerable.Range(0, count).Select(i => FromHue(i * 137.508 % 360)).ToList();
            else
            {
                var palette = Palettes.GetColors(paletteName);
                _colors = scaleMode == PaletteScaleMode.Repeat || palette.Length < 2 ? palette.ToList()
                    : Enumerable.Range(0, count).Select(i => Blend(palette, count == 1 ? 0 : i * (palette.Length - 1.0) / (count - 1))).ToList();
            }
            _next = 0;
        }

        public static Color GetNextColor() => GetColor(_next++);

        /// <summary>The colour a series numbered index gets.</summary>
        public static Color GetColor(int index)
        {
            if (_colors == null)
                CreateColors();
            return _colors[Math.Abs(index) % _colors.Count];
        }

        private static Color Blend(Color[] palette, double position)
        {
            int i = Math.Min((int)position, palette.Length - 2);
            double f = position - i;
            Color a = palette[i], b = palette[i + 1];
            return Color.FromArgb((int)(a.R + (b.R - a.R) * f), (int)(a.G + (b.G - a.G) * f), (int)(a.B + (b.B - a.B) * f));
        }

        private static Color FromHue(double hue)
        {
            double x = 1 - Math.Abs(hue / 60 % 2 - 1);
            var (r, g, b) = hue < 60 ? (1.0, x, 0.0) : hue < 120 ? (x, 1.0, 0.0) : hue < 180 ? (0.0, 1.0, x) : hue < 240 ? (0.0, x, 1.0) : hue < 300 ? (x, 0.0, 1.0) : (1.0, 0.0, x);
            return Color.FromArgb((int)(r * 200 + 20), (int)(g * 200 + 20), (int)(b * 200 + 20));
        }
    }
}
