// Stand-in for DevExpress.XtraMap's map items (GeoPoint, MapItem and its attributes, MapBubble,
// MapPath, MapCallout, MarkerType, the item style), written from this program's callers. Items
// hold their places in latitude and longitude; MapControl paints them.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DevExpress.XtraMap
{
    public class GeoPoint
    {
        public GeoPoint(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public override string ToString() => $"({Latitude}, {Longitude})";
    }

    public class MapItemAttribute
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    /// <summary>The item's attributes; the indexer gives the one of that name, or null.</summary>
    public class MapItemAttributeCollection : List<MapItemAttribute>
    {
        public MapItemAttribute this[string name] => this.FirstOrDefault(a => a.Name == name);
    }

    public abstract class MapItem
    {
        public MapItemAttributeCollection Attributes { get; } = new MapItemAttributeCollection();
    }

    public enum MarkerType { Circle, Cross, Diamond, Hexagon, InvertedTriangle, Pentagon, Plus, Square, Star5, Star6, Star8, Triangle }

    /// <summary>A marker of Size pixels at Location; Group is the value the colorizers read.</summary>
    public class MapBubble : MapItem
    {
        public GeoPoint Location { get; set; }
        public object Group { get; set; }
        public double Value { get; set; }
        public double Size { get; set; }
        public MarkerType MarkerType { get; set; }
    }

    /// <summary>A filled shape of one or more rings of points.</summary>
    public class MapPath : MapItem
    {
        public List<GeoPoint[]> Segments { get; } = new List<GeoPoint[]>();

        /// <summary>The middle of the shape's bounding box.</summary>
        public GeoPoint GetCenter()
        {
            var points = Segments.SelectMany(s => s).ToArray();
            if (points.Length == 0)
                return new GeoPoint(0, 0);
            return new GeoPoint((points.Min(p => p.Latitude) + points.Max(p => p.Latitude)) / 2,
                (points.Min(p => p.Longitude) + points.Max(p => p.Longitude)) / 2);
        }
    }

    /// <summary>A text box pointing at Location; with AllowHtmlText, &lt;br&gt; breaks lines and other tags are dropped.</summary>
    public class MapCallout : MapItem
    {
        public GeoPoint Location { get; set; }
        public string Text { get; set; }
        public bool AllowHtmlText { get; set; }
        public int TextPadding { get; set; }
    }

    public class MapItemStyle
    {
        public Color Fill { get; set; } = Color.Empty;
        public Color Stroke { get; set; } = Color.Empty;
        public int StrokeWidth { get; set; } = 1;
    }
}
