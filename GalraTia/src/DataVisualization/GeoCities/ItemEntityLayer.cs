/*
 * Shows geolocated entities as bubble markers on a map layer whose items come from one bubble
 * chart adapter, built on first use. The constructor loads timeslice 0 and records the smallest
 * and largest size value across all entities. Update then swaps in another timeslice's data.
 * InitSettings binds attribute names, tooltip, marker shape, stroke, colorizer and size rules from
 * an ItemEntitySettings, and uses the recorded size range when sizes are automatic. The settings
 * class copies latitude, longitude and size variable names to and from a mapping definition.
 */
using DevExpress.Map;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraMap;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using VentityGlobals;
using GarveRo;

namespace GalraTia.DataVisualization.GeoCities
{
    internal class ItemEntityLayer: EntityLayer
    {
        string _markerType;
        /// <summary>
        /// Assigning a new value pushes the shape to the adapter in Data; assigning the current
        /// value does nothing. The cast expects Data to still be the adapter set in the
        /// constructor.
        /// </summary>
        public string MarkerType
        {
            get { return _markerType; }
            internal set
            {
                if (value != _markerType)
                {
                    _markerType = value;
                    UpdateMarkerType((BubbleChartDataAdapter)Data, _markerType);
                }
            }
        }
        BubbleChartDataAdapter _adapter;
        double _minSize;
        double _maxSize;

        /// <summary>
        /// The adapter is created once and reused, so Update only replaces its DataSource and keeps
        /// the mappings and measure rules. The member names bind by name to properties of the
        /// objects in DataSource. The 10 to 50 sizes are defaults that InitSettings can replace.
        /// </summary>
        BubbleChartDataAdapter Adapter => _adapter ??= new BubbleChartDataAdapter()
        {
            ItemMinSize = 10,
            ItemMaxSize = 50,
            LatitudeMember = "Latitude",
            LongitudeMember = "Longitude",
            ValueMember = "Size",
            BubbleGroupMember = "Color",
        };
        public ItemEntityLayer(GeoCitiesEntityWrapper[] entities) : base(entities)
        {
            // This default stroke width holds until InitSettings applies the configured width.
            ItemStyle.StrokeWidth = 5;
            Adapter.DataSource = GetActiveEntitiesUpdated(0);
            Data = Adapter;
            DataLoaded += ItemEntityLayer_DataLoaded;
            // The range starts inverted so the first entity's values replace both ends. For
            // example, entities with sizes {3, 8} and {1, 5} give a range of 1 to 8.
            _minSize = double.MaxValue;
            _maxSize = double.MinValue;
            foreach (var entity in entities)
            {
                _minSize = Math.Min(entity.SizeValues.Min(), _minSize);
                _maxSize = Math.Max(entity.SizeValues.Max(), _maxSize);
            }
        }

        void ItemEntityLayer_DataLoaded(object sender, DevExpress.XtraMap.DataLoadedEventArgs e)
        {
        }

        /// <summary>
        /// Null, empty and unrecognised names leave the adapter's current marker shape in place.
        /// </summary>
        void UpdateMarkerType(BubbleChartDataAdapter data, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            switch (value)
            {
                case "Circle":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.Circle;
                    break;
                case "Cross":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.Cross;
                    break;
                case "Diamond":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.Diamond;
                    break;
                case "Hexagon":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.Hexagon;
                    break;
                case "InvertedTriangle":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.InvertedTriangle;
                    break;
                case "Pentagon":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.Pentagon;
                    break;
                case "Plus":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.Plus;
                    break;
                case "Square":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.Square;
                    break;
                case "Star5":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.Star5;
                    break;
                case "Star6":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.Star6;
                    break;
                case "Star8":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.Star8;
                    break;
                case "Triangle":
                    data.MarkerType = DevExpress.XtraMap.MarkerType.Triangle;
                    break;
            }
        }

        /// <summary>
        /// A fixed color gives a one-color graph colorizer. Otherwise a key colorizer or a
        /// choropleth colorizer is chosen. Either uses the built-in palette unless explicit key and
        /// color pairs exist and UsePalette is off.
        /// </summary>
        MapColorizer CreateColorizer(EntitySettings setting)
        {
            var settings = setting.ColorSettings;
            if (settings.Fixed)
            {
                GraphColorizer result = new GraphColorizer() { PredefinedColorSchema = PredefinedColorSchema.None };
                // Both items hold the same color, so the scale has that one color at both ends.
                result.ColorItems.Add(new ColorizerColorItem(Color.FromArgb(settings.FixedColor)));
                result.ColorItems.Add(new ColorizerColorItem(Color.FromArgb(settings.FixedColor)));
                return result;
            }
            else
            {
                if (settings.KeyColorizer)
                {
                    var keyColorizer = new KeyColorColorizer { ItemKeyProvider = new BubbleGroupKeyProvider() };
                    keyColorizer.PredefinedColorSchema = (!settings.UsePalette && settings.Explicit && 
                        settings.KeyColorPairs.Count >= 1) ? 
                            PredefinedColorSchema.None : PredefinedColorSchema.Palette;
                    if (settings.Explicit&&settings.KeyColorPairs.Count >= 1)
                    {
                        if (!settings.UsePalette)
                            keyColorizer.Colors.AddRange(settings.KeyColorPairs.Values.ToArray());
                        // The keys are added even when UsePalette is on; in that case the palette
                        // supplies their colors.
                        keyColorizer.Keys.AddRange(settings.KeyColorPairs.Keys.Select(k => new ColorizerKeyItem { Key = k.ToString(), Name = k.ToString() }).ToArray());
                    }
                    return keyColorizer;
                }
                else
                {
                    var choroColorizer = new ChoroplethColorizer() {  ValueProvider = new BubbleGroupValueProvider() };
                    choroColorizer.PredefinedColorSchema = (!settings.UsePalette && settings.Explicit&& 
                        settings.KeyColorPairs.Count >= 1) ?
                            PredefinedColorSchema.None : PredefinedColorSchema.Palette;
                    if (settings.Explicit && settings.KeyColorPairs.Count >= 1)
                    {
                        if (!settings.UsePalette)
                            choroColorizer.RangeStops.AddRange(settings.KeyColorPairs.Keys.ToArray());
                        choroColorizer.ColorItems.AddRange(settings.KeyColorPairs.Values.Select(t => new ColorizerColorItem(t)).ToArray());
                        // Gradient makes the colorizer blend colors between stops instead of using
                        // one flat color per range.
                        choroColorizer.ApproximateColors = settings.Gradient;
                    }
                    return choroColorizer;
                }
            }
        }

        /// <summary>
        /// Only the data changes; marker shape, colorizer and size rules set by InitSettings stay
        /// in effect.
        /// </summary>
        public override void Update(int timeslice)
        {
            Adapter.DataSource = GetActiveEntitiesUpdated(timeslice);
        }

        internal override MapLegendBase[] CreateLegends()
        {
            return new MapLegendBase[]
            {
                new ColorListLegend
                {
                    // Name is read when the legend is built, so a legend built after InitSettings
                    // shows the configured layer name.
                    Header="Color Scale ("+Name+")",
                    Description = "",
                    Layer = this,
                    Visibility= VisibilityMode.Visible,
                    
                }
            };
        }
        internal override void InitSettings(EntitySettings setting, string modelDocStorageDirPath)
        {
            if (!(Data is BubbleChartDataAdapter adapter))
                return;
            // These attribute names are what tooltip patterns can refer to, each taken from the
            // named member of a data item.
            adapter.AttributeMappings.Add(new MapItemAttributeMapping("EntityID", "UniqueName"));
            adapter.AttributeMappings.Add(new MapItemAttributeMapping("EntityColor", "Color"));
            adapter.AttributeMappings.Add(new MapItemAttributeMapping("EntitySize", "Size"));
            adapter.AttributeMappings.Add(new MapItemAttributeMapping("EntityLat", "Latitude"));
            adapter.AttributeMappings.Add(new MapItemAttributeMapping("EntityLon", "Longitude"));
            // Info columns are taken from the first entity only. Each key maps to the Info member
            // numbered by its index, so a key with index 2 reads from member Info2.
            var geocityEntity = this.Entities.FirstOrDefault();
            var infoKeys = geocityEntity?.InfoValues?.Keys.ToArray();
            var infoValueIndexes = geocityEntity?.InfoValueIndexes;
            if (infoKeys != null)
            {
                foreach(var key in infoKeys)
                {
                    adapter.AttributeMappings.Add(new MapItemAttributeMapping(key, $@"Info{infoValueIndexes[key]}"));
                }
            }
            ZIndex = setting.ZIndex;
            // Settings of any other type get only the attribute mappings and the z-index.
            if (!(setting is ItemEntitySettings geoCitiesEntitySetting))
                return;
            Name = geoCitiesEntitySetting.LayerName;
            // Names in braces are trimmed, as the adapter trims the info keys: "{ Name }" shows Name.
            ToolTipPattern = Regex.Replace(geoCitiesEntitySetting.TooltipPattern ?? "", @"\{\s*(.*?)\s*\}", "{$1}");
            MarkerType = geoCitiesEntitySetting.MarkerType;
            ItemStyle.StrokeWidth = geoCitiesEntitySetting.StrokeWidth;
            ItemStyle.Stroke = geoCitiesEntitySetting.StrokeColor;
            Colorizer = CreateColorizer(geoCitiesEntitySetting);
            var sizeSettings = geoCitiesEntitySetting.SizeSettings;
            if (sizeSettings.Fixed)
            {
                // Removing the value mapping gives every bubble the same size, ItemMinSize, and
                // the early return skips the measure rules.
                adapter.Mappings.Value = null;
                adapter.ItemMinSize = sizeSettings.FixedSize;
                return;
            }
            var min = sizeSettings.Auto ? _minSize : sizeSettings.MinValue;
            var max = sizeSettings.Auto ? _maxSize : sizeSettings.MaxValue;
            // The span is split into equal steps, five when automatic. For example, with min 0 and
            // max 10 the step is 2, and the loop adds stops 0, 2, 4, 6 and 8. The loop adds
            // nothing when max is not above min.
            var count = (max - min) / (sizeSettings.Auto ? 5 : sizeSettings.RangeStops);
            var measure = new MeasureRules
            {
                ApproximateValues = true,
                RangeDistribution = new LinearRangeDistribution()
            };
            for (double d = min; d < max; d += count)
                measure.RangeStops.Add(d);
            adapter.MeasureRules = measure;
            adapter.ItemMinSize = sizeSettings.ItemMinSize;
            adapter.ItemMaxSize = sizeSettings.ItemMaxSize;
        }
    }
    public class BubbleGroupValueProvider : IColorizerValueProvider, ISupportObjectChanged
    {
        public double GetValue(object item)
        {
            // A bubble's group is read as a number. Items that are not bubbles, or groups that are
            // not doubles, count as 0.
            return (((item as MapBubble)?.Group as double?) ?? 0);
        }

        public event EventHandler Changed;
    }
    public class BubbleGroupKeyProvider : IColorizerItemKeyProvider
    {
    }
    [Serializable]
    public class ItemEntitySettings : EntitySettings
    {
        [DisplayName("Latitude")]
        public string LatitudeValues { get; set; }
        [DisplayName("Longitude")]
        public string LongitudeValues { get; set; }
        [DisplayName("Size")]
        public string SizeValues { get; set; }
        public double MaxValue { get; set; }
        [DisplayName("Size Settings")]
        public SizeSettings SizeSettings { get; set; } = new SizeSettings();
        [DisplayName("Marker Type")]
        public string MarkerType { get; set; }
        /// <summary>
        /// Latitude and longitude are overwritten only when their keys exist. Size is always
        /// assigned, and it becomes null when the "size" key is missing.
        /// </summary>
        public override void FromMapping(VisualizationMappingDefinition m)
        {
            if (m.MappedVariables.TryGetValue("latitude", out var latitude)) LatitudeValues = latitude;
            if (m.MappedVariables.TryGetValue("longtitude", out var longitude)) LongitudeValues = longitude;
            m.MappedVariables.TryGetValue("size", out var res);
            SizeValues = res;
            base.FromMapping(m);
        }
        /// <summary>
        /// These are the same three keys that FromMapping reads, so settings saved here load back
        /// unchanged.
        /// </summary>
        public override void UpdateMapping(VisualizationMappingDefinition m)
        {
            m.MappedVariables["latitude"] = LatitudeValues;
            m.MappedVariables["longtitude"] = LongitudeValues;
            m.MappedVariables["size"] = SizeValues;
            base.UpdateMapping(m);
        }
    }
}
