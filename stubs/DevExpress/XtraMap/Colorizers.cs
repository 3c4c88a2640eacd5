// Stand-in for DevExpress.XtraMap's colorizers (GraphColorizer, KeyColorColorizer,
// ChoroplethColorizer, their color and key items, PredefinedColorSchema and the provider
// interfaces), written from this program's callers. A colorizer gives each item of a layer its
// fill colour and lists the colours its legend shows.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace DevExpress.Map
{
    public interface ISupportObjectChanged
    {
        event EventHandler Changed;
    }
}

namespace DevExpress.XtraMap
{
    public enum PredefinedColorSchema { None, Palette }

    public interface IColorizerValueProvider
    {
        double GetValue(object item);
    }

    /// <summary>The key colorizer's key provider; the stand-in takes a bubble's Group as its key.</summary>
    public interface IColorizerItemKeyProvider { }

    public class ColorizerColorItem
    {
        public ColorizerColorItem(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class ColorizerKeyItem
    {
        public object Key { get; set; }
        public string Name { get; set; }
    }

    public abstract class MapColorizer
    {
        internal static readonly Color[] Palette =
        {
            Color.FromArgb(0x4E, 0x79, 0xA7), Color.FromArgb(0xF2, 0x8E, 0x2B), Color.FromArgb(0xE1, 0x57, 0x59),
            Color.FromArgb(0x76, 0xB7, 0xB2), Color.FromArgb(0x59, 0xA1, 0x4F), Color.FromArgb(0xED, 0xC9, 0x48),
            Color.FromArgb(0xB0, 0x7A, 0xA1), Color.FromArgb(0xFF, 0x9D, 0xA7), Color.FromArgb(0x9C, 0x75, 0x5F)
        };

        /// <summary>The colour of items[index], or Color.Empty for none.</summary>
        internal abstract Color ColorOf(IList<MapItem> items, int index);

        internal abstract IEnumerable<(string Name, Color Color)> LegendItems(IList<MapItem> items);
    }

    /// <summary>Gives the items its colours in turn.</summary>
    public class GraphColorizer : MapColorizer
    {
        public PredefinedColorSchema PredefinedColorSchema { get; set; }
        public List<ColorizerColorItem> ColorItems { get; } = new List<ColorizerColorItem>();

        Color[] Colors => PredefinedColorSchema == PredefinedColorSchema.Palette || ColorItems.Count == 0 ? Palette : ColorItems.Select(c => c.Color).ToArray();

        internal override Color ColorOf(IList<MapItem> items, int index) => Colors[index % Colors.Length];

        internal override IEnumerable<(string, Color)> LegendItems(IList<MapItem> items) => Colors.Distinct().Select(c => ("", c));
    }

    /// <summary>One colour per key: the keys listed first, then the others in the order met.</summary>
    public class KeyColorColorizer : MapColorizer
    {
        public IColorizerItemKeyProvider ItemKeyProvider { get; set; }
        public PredefinedColorSchema PredefinedColorSchema { get; set; }
        public List<Color> Colors { get; } = new List<Color>();
        public List<ColorizerKeyItem> Keys { get; } = new List<ColorizerKeyItem>();

        static string KeyOf(MapItem item) => Convert.ToString((item as MapBubble)?.Group, CultureInfo.CurrentCulture);

        List<string> AllKeys(IList<MapItem> items) =>
            Keys.Select(k => Convert.ToString(k.Key, CultureInfo.CurrentCulture)).Concat(items.Select(KeyOf).Where(k => k != null)).Distinct().ToList();

        Color ColorAt(int index)
        {
            var colors = PredefinedColorSchema == PredefinedColorSchema.None && Colors.Count > 0 ? Colors.ToArray() : Palette;
            return colors[index % colors.Length];
        }

        internal override Color ColorOf(IList<MapItem> items, int index)
        {
            var key = KeyOf(items[index]);
            return key == null ? Color.Empty : ColorAt(AllKeys(items).IndexOf(key));
        }

        internal override IEnumerable<(string, Color)> LegendItems(IList<MapItem> items) =>
            AllKeys(items).Select((k, i) => (Keys.FirstOrDefault(item => Convert.ToString(item.Key, CultureInfo.CurrentCulture) == k)?.Name ?? k, ColorAt(i)));
    }

    /// <summary>
    /// Colours by value: a value from one range stop up to the next takes that stop's colour, or with
    /// ApproximateColors a blend toward the next. Without stops the values' span is cut into as many
    /// ranges as there are colours. A value that is not a number gets no colour.
    /// </summary>
    public class ChoroplethColorizer : MapColorizer
    {
        public IColorizerValueProvider ValueProvider { get; set; }
        public PredefinedColorSchema PredefinedColorSchema { get; set; }
        public List<double> RangeStops { get; } = new List<double>();
        public List<ColorizerColorItem> ColorItems { get; } = new List<ColorizerColorItem>();
        public bool ApproximateColors { get; set; }

        Color[] Colors => PredefinedColorSchema == PredefinedColorSchema.Palette || ColorItems.Count == 0 ? Palette : ColorItems.Select(c => c.Color).ToArray();

        double ValueOf(MapItem item) => ValueProvider?.GetValue(item) ?? double.NaN;

        List<double> Stops(IList<MapItem> items)
        {
            if (RangeStops.Count > 0)
                return RangeStops.OrderBy(s => s).ToList();
            var values = items.Select(ValueOf).Where(v => !double.IsNaN(v)).ToList();
            if (values.Count == 0)
                return new List<double> { 0 };
            double min = values.Min(), step = (values.Max() - min) / Colors.Length;
            return step > 0 ? Enumerable.Range(0, Colors.Length).Select(i => min + i * step).ToList() : new List<double> { min };
        }

        internal override Color ColorOf(IList<MapItem> items, int index)
        {
            var value = ValueOf(items[index]);
            if (double.IsNaN(value))
                return Color.Empty;
            var stops = Stops(items);
            var colors = Colors;
            var i = Math.Max(0, stops.FindLastIndex(s => s <= value));
            var color = colors[Math.Min(i, colors.Length - 1)];
            if (!ApproximateColors || i + 1 >= stops.Count || i + 1 >= colors.Length || value < stops[i])
                return color;
            var share = (value - stops[i]) / (stops[i + 1] - stops[i]);
            var next = colors[i + 1];
            return Color.FromArgb((int)(color.R + share * (next.R - color.R)), (int)(color.G + share * (next.G - color.G)), (int)(color.B + share * (next.B - color.B)));
        }

        internal override IEnumerable<(string, Color)> LegendItems(IList<MapItem> items)
        {
            var stops = Stops(items);
            return stops.Take(Colors.Length).Select((s, i) => ((i + 1 < stops.Count ? $"{s:G4} – {stops[i + 1]:G4}" : $"≥ {s:G4}"), Colors[i]));
        }
    }
}
