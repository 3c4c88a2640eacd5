// Stand-in for DevExpress.XtraMap's data adapters (MapItemStorage, BubbleChartDataAdapter with its
// mappings and measure rules, ShapefileDataAdapter), written from this program's callers. An
// adapter holds the layer's items; the bubble adapter makes a bubble per data-source object and
// the shapefile adapter reads the polygons of a .shp file with the attributes of its .dbf file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DevExpress.XtraMap
{
    public abstract class MapDataAdapterBase
    {
        public List<MapItem> Items { get; } = new List<MapItem>();

        internal event EventHandler ItemsLoaded;

        /// <summary>Called when a layer takes the adapter.</summary>
        internal virtual void Load() { }

        protected void OnItemsLoaded() => ItemsLoaded?.Invoke(this, EventArgs.Empty);
    }

    public class MapItemStorage : MapDataAdapterBase { }

    public class MapItemAttributeMapping
    {
        public MapItemAttributeMapping(string name, string member)
        {
            Name = name;
            Member = member;
        }

        public string Name { get; set; }
        public string Member { get; set; }
    }

    public class BubbleItemMappings
    {
        public string Value { get; set; }
    }

    public class LinearRangeDistribution { }

    /// <summary>Range stops of the bubbles' values; bubble sizes spread from the first stop to the last.</summary>
    public class MeasureRules
    {
        public bool ApproximateValues { get; set; }
        public LinearRangeDistribution RangeDistribution { get; set; }
        public List<double> RangeStops { get; } = new List<double>();
    }

    public class BubbleChartDataAdapter : MapDataAdapterBase
    {
        readonly Dictionary<MapItem, object> _sources = new Dictionary<MapItem, object>();
        object _dataSource;

        public object DataSource
        {
            get => _dataSource;
            set { _dataSource = value; Load(); }
        }

        public string LatitudeMember { get; set; }
        public string LongitudeMember { get; set; }
        public string BubbleGroupMember { get; set; }
        public BubbleItemMappings Mappings { get; } = new BubbleItemMappings();
        public string ValueMember { get => Mappings.Value; set => Mappings.Value = value; }
        public double ItemMinSize { get; set; } = 20;
        public double ItemMaxSize { get; set; } = 60;
        public MarkerType MarkerType { get; set; }
        public MeasureRules MeasureRules { get; set; }
        public List<MapItemAttributeMapping> AttributeMappings { get; } = new List<MapItemAttributeMapping>();

        /// <summary>The data-source object the bubble was made from, or null.</summary>
        public object GetItemSourceObject(MapItem item) => item != null && _sources.TryGetValue(item, out var source) ? source : null;

        static object Member(object source, string member) =>
            string.IsNullOrEmpty(member) ? null : TypeDescriptor.GetProperties(source)[member]?.GetValue(source);

        static double Number(object value) => value == null ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);

        internal override void Load()
        {
            Items.Clear();
            _sources.Clear();
            foreach (var source in (_dataSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var bubble = new MapBubble
                {
                    Location = new GeoPoint(Number(Member(source, LatitudeMember)), Number(Member(source, LongitudeMember))),
                    Group = Member(source, BubbleGroupMember),
                    Value = Number(Member(source, Mappings.Value)),
                    MarkerType = MarkerType
                };
                foreach (var mapping in AttributeMappings)
                    bubble.Attributes.Add(new MapItemAttribute { Name = mapping.Name, Value = Member(source, mapping.Member) });
                Items.Add(bubble);
                _sources[bubble] = source;
            }
            SetSizes(Items.Cast<MapBubble>().ToList());
            OnItemsLoaded();
        }

        /// <summary>
        /// Without a value member every bubble has ItemMinSize. Otherwise a value's place between the
        /// first and last range stop (or the least and greatest value) gives its size between
        /// ItemMinSize and ItemMaxSize; without ApproximateValues sizes go by whole ranges.
        /// </summary>
        void SetSizes(List<MapBubble> bubbles)
        {
            var stops = MeasureRules?.RangeStops.OrderBy(s => s).ToList() ?? new List<double>();
            if (stops.Count < 2 && bubbles.Count > 0)
                stops = new List<double> { bubbles.Min(b => b.Value), bubbles.Max(b => b.Value) };
            foreach (var bubble in bubbles)
            {
                double share = 0;
                if (Mappings.Value != null && stops.Count >= 2 && stops.Last() > stops.First())
                {
                    if (MeasureRules != null && !MeasureRules.ApproximateValues)
                        share = Math.Max(0, stops.FindLastIndex(s => s <= bubble.Value)) / (double)(stops.Count - 1);
                    else
                        share = Math.Min(1, Math.Max(0, (bubble.Value - stops.First()) / (stops.Last() - stops.First())));
                }
                bubble.Size = ItemMinSize + share * (ItemMaxSize - ItemMinSize);
            }
        }
    }

    /// <summary>
    /// Reads the polygons of an ESRI shapefile (x is longitude, y latitude) as map paths, each with
    /// the fields of its row of the .dbf file beside it as attributes (numbers as double).
    /// </summary>
    public class ShapefileDataAdapter : MapDataAdapterBase
    {
        public Uri FileUri { get; set; }

        internal override void Load()
        {
            Items.Clear();
            var path = FileUri?.LocalPath;
            if (path == null || !File.Exists(path))
                return;
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                reader.BaseStream.Position = 100;
                while (reader.BaseStream.Position + 12 <= reader.BaseStream.Length)
                {
                    reader.ReadInt32();
                    var end = reader.BaseStream.Position + 4 + 2L * BigEndian(reader.ReadInt32());
                    var shapeType = reader.ReadInt32();
                    var item = new MapPath();
                    // Records whose shape type ends in 3 or 5 (polylines and polygons, with their
                    // Z and M variants) all become MapPath items here, and records of any other
                    // type become an empty MapPath. In this stub this differs from DevExpress,
                    // which gives polylines as MapPolyline items and points as MapDot items.
                    if (shapeType % 10 == 5 || shapeType % 10 == 3)
                    {
                        reader.BaseStream.Position += 32;
                        var parts = new int[reader.ReadInt32()];
                        var points = new GeoPoint[reader.ReadInt32()];
                        for (var i = 0; i < parts.Length; i++)
                            parts[i] = reader.ReadInt32();
                        for (var i = 0; i < points.Length; i++)
                        {
                            var x = reader.ReadDouble();
                            points[i] = new GeoPoint(reader.ReadDouble(), x);
                        }
                        for (var i = 0; i < parts.Length; i++)
                            item.Segments.Add(points.Skip(parts[i]).Take((i + 1 < parts.Length ? parts[i + 1] : points.Length) - parts[i]).ToArray());
                    }
                    Items.Add(item);
                    reader.BaseStream.Position = end;
                }
            }
            ReadAttributes(Path.ChangeExtension(path, ".dbf"));
            OnItemsLoaded();
        }

        static int BigEndian(int value) => (int)((uint)value >> 24 | ((uint)value >> 8 & 0xFF00) | ((uint)value << 8 & 0xFF0000) | (uint)value << 24);

        void ReadAttributes(string dbfPath)
        {
            if (!File.Exists(dbfPath))
                return;
            var data = File.ReadAllBytes(dbfPath);
            int records = BitConverter.ToInt32(data, 4), headerLength = BitConverter.ToInt16(data, 8), recordLength = BitConverter.ToInt16(data, 10);
            var fields = new List<(string Name, char Type, int Length)>();
            for (var at = 32; at + 32 <= headerLength && data[at] != 0x0D; at += 32)
                fields.Add((Encoding.ASCII.GetString(data, at, 11).TrimEnd('\0'), (char)data[at + 11], data[at + 16]));
            for (var r = 0; r < records && r < Items.Count; r++)
            {
                var at = headerLength + r * recordLength + 1;
                foreach (var field in fields)
                {
                    var text = Encoding.UTF8.GetString(data, at, field.Length).Trim();
                    at += field.Length;
                    object value = text;
                    if ((field.Type == 'N' || field.Type == 'F') && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                        value = number;
                    Items[r].Attributes.Add(new MapItemAttribute { Name = field.Name, Value = value });
                }
            }
        }
    }
}
