using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.XtraMap;

namespace GalraTia.DataVisualization.GeoCities
{
    /// <summary>
    /// Map layer of the shapes of a shapefile, each coloured by the entity whose area ID matches the
    /// shape's ID attribute; the counterpart of ItemEntityLayer for entities that are areas.
    /// </summary>
    internal class AreaEntityLayer : EntityLayer
    {
        private string _idAttribute;
        private int _timeslice;
        // Attributes this layer puts on the shapes, taken off again at the next slice.
        private readonly HashSet<string> _entityAttributes = new HashSet<string>();

        public AreaEntityLayer(GeoCitiesEntityWrapper[] entities) : base(entities)
        {
            // Shapes read after the first Update are coloured for the slice shown.
            DataLoaded += (sender, e) => Update(_timeslice);
        }

        internal override void InitSettings(EntitySettings setting, string modelDocStorageDirPath)
        {
            ZIndex = setting.ZIndex;
            if (!(setting is AreaEntitySettings area))
                return;
            Name = area.LayerName;
            ToolTipPattern = Regex.Replace(area.TooltipPattern ?? "", @"\{\s*(.*?)\s*\}", "{$1}");
            ItemStyle.StrokeWidth = area.StrokeWidth;
            ItemStyle.Stroke = area.StrokeColor;
            Colorizer = CreateColorizer(area.ColorSettings);
            _idAttribute = area.ShapeIdAttribute;
            // A relative shapefile path is taken from the model's folder.
            if (!string.IsNullOrEmpty(area.ShapeFile))
                Data = new ShapefileDataAdapter { FileUri = new Uri(Path.GetFullPath(Path.Combine(modelDocStorageDirPath ?? "", area.ShapeFile))) };
        }

        /// <summary>
        /// Fixed gives every shape the one colour; otherwise shapes are coloured by value, with the
        /// explicit key colours as range stops (a key colour applies from its key up to the next key).
        /// </summary>
        private static MapColorizer CreateColorizer(ColorSettings settings)
        {
            if (settings.Fixed)
            {
                var graph = new GraphColorizer { PredefinedColorSchema = PredefinedColorSchema.None };
                graph.ColorItems.Add(new ColorizerColorItem(Color.FromArgb(settings.FixedColor)));
                return graph;
            }
            var explicitColors = settings.Explicit && !settings.UsePalette && settings.KeyColorPairs.Count >= 1;
            var colorizer = new ChoroplethColorizer
            {
                ValueProvider = new AreaColorValueProvider(),
                PredefinedColorSchema = explicitColors ? PredefinedColorSchema.None : PredefinedColorSchema.Palette,
                ApproximateColors = settings.Gradient
            };
            if (explicitColors)
            {
                colorizer.RangeStops.AddRange(settings.KeyColorPairs.Keys);
                colorizer.ColorItems.AddRange(settings.KeyColorPairs.Values.Select(c => new ColorizerColorItem(c)));
            }
            return colorizer;
        }

        /// <summary>
        /// Puts on each shape the values of its active entity for the slice: EntityID, EntityColor,
        /// the tooltip's info values and the TextPattern the callout reads. A shape without one gets none.
        /// </summary>
        public override void Update(int timeslice)
        {
            _timeslice = timeslice;
            if (Data == null)
                return;
            var byArea = GetActiveEntitiesUpdated(timeslice).Where(e => e.UniqueAreaID != null)
                .GroupBy(e => e.UniqueAreaID).ToDictionary(g => g.Key, g => g.First());
            foreach (var shape in Data.Items.OfType<MapPath>())
            {
                shape.Attributes.RemoveAll(a => _entityAttributes.Contains(a.Name));
                var id = _idAttribute == null ? null : Convert.ToString(shape.Attributes[_idAttribute]?.Value);
                if (id == null || !byArea.TryGetValue(id, out var entity))
                    continue;
                var values = new Dictionary<string, object>(entity.CurrentInfoValues)
                {
                    ["EntityID"] = entity.UniqueName,
                    ["EntityColor"] = entity.Color,
                    ["TextPattern"] = entity.TextPattern ?? ""
                };
                foreach (var value in values.Where(v => v.Value != null))
                {
                    _entityAttributes.Add(value.Key);
                    shape.Attributes.Add(new MapItemAttribute { Name = value.Key, Value = value.Value });
                }
            }
        }

        internal override MapLegendBase[] CreateLegends()
        {
            return new MapLegendBase[]
            {
                new ColorListLegend { Header = "Color Scale (" + Name + ")", Description = "", Layer = this, Visibility = VisibilityMode.Visible }
            };
        }
    }

    public class AreaColorValueProvider : IColorizerValueProvider
    {
        // Shapes without an entity have no value, so they get the layer's plain fill.
        public double GetValue(object item) => (item as MapPath)?.Attributes["EntityColor"]?.Value as double? ?? double.NaN;
    }

    [Serializable]
    public class AreaEntitySettings : EntitySettings
    {
        /// <summary>The .shp file of the areas, absolute or in the model's folder.</summary>
        [DisplayName("Shape File")]
        public string ShapeFile { get; set; }

        /// <summary>The shape attribute holding the area ID (the entity's UniqueIdName attribute value).</summary>
        [DisplayName("Shape ID Attribute")]
        public string ShapeIdAttribute { get; set; }
    }
}
