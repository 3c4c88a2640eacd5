/*
 * Holds the editable look of a 3D viewer for a property grid: per-entity properties plus the
 * background and grid colours. FromMappings, also run by the constructor, writes missing defaults
 * into each mapping's Properties, builds the entity collection and reads the colours from the
 * viewer's Properties. ToMappings writes edited entities back to the mappings with matching Guids
 * and stores only colours that differ from the defaults. The entity getters fall back to defaults
 * when an entry is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using GarveRo;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer
{
    public class SceneProperties
    {
        private readonly VisualizationViewerDefinition _viewer;
        public readonly Color DefaultBackgroundColor = Color.LightGray;
        public readonly Color DefaultGridColor = Color.DarkMagenta;
        public static readonly Color DefaultColor = Color.Aqua;
        public static readonly Shape DefaultShape = Shape.Sphere;
        /// <summary>
        /// There is one generator per instance, so the shape cycle and colour sequence continue
        /// across repeated FromMappings calls.
        /// </summary>
        private readonly EntityPropertiesGenerator _entityPropertiesGenerator = new EntityPropertiesGenerator();


        public SceneProperties(VisualizationViewerDefinition viewer)
        {
            _viewer = viewer;
            // The defaults are set first so they stay in place when the viewer has no Properties
            // dictionary.
            BackgroundColor = DefaultBackgroundColor;
            GridColor = DefaultGridColor;
            FromMappings();
        }

        [TypeConverter(typeof(EntityPropertiesCollectionConverter))]
        public EntityPropertiesCollection Entities { get; private set; }
        [DisplayName("Background Color")]
        public Color BackgroundColor { get; set; }
        [DisplayName("Grid Color")]
        public Color GridColor { get; set; }

        public void FromMappings()
        {
            Entities = new EntityPropertiesCollection();
            // GetNext also writes any missing defaults into the mapping itself, so mappings change
            // just from being loaded.
            _viewer.Mappings.ForEach(m => Entities.Add(_entityPropertiesGenerator.GetNext(m)) );

            if (_viewer.Properties != null)
            {
                // The strings are parsed as HTML colours. A missing key resets the colour to its
                // default.
                BackgroundColor = _viewer.Properties.TryGetValue("backgroundcolor", out string colorString) ? ColorTranslator.FromHtml(colorString) : DefaultBackgroundColor;

                GridColor = _viewer.Properties.TryGetValue("gridcolor", out colorString) ? ColorTranslator.FromHtml(colorString) : DefaultGridColor;
            }
        }
        public void ToMappings()
        {
            foreach (var props in Entities.GetEnumerable())
            {
                // Entities are matched to mappings by Guid, and an entity with an empty or
                // unmatched Guid throws.
                var mappingToUpdate = _viewer.Mappings.FirstOrDefault(t => t.Guid == props.MappingGuid);
                if (mappingToUpdate == null || string.IsNullOrEmpty(props.MappingGuid))
                    throw new Exception("this should no happen, entities are added from the panel, not the property grid");

                props.UpdateMapping(mappingToUpdate);
            }

            // The dictionary is replaced as a whole, so keys other than these two colours are
            // dropped. Default colours are omitted, and FromMappings reads them back as defaults.
            _viewer.Properties = new Dictionary<string, string>();

            if (BackgroundColor != DefaultBackgroundColor)
                _viewer.Properties["backgroundcolor"] = ColorTranslator.ToHtml(BackgroundColor);

            if (GridColor != DefaultGridColor)
                _viewer.Properties["gridcolor"] = ColorTranslator.ToHtml(GridColor);
        }
        public Color GetEntityColor(int i)
        {
            // A null entry falls back to Aqua, and the shape getters fall back to Sphere in the
            // same way.
            return Entities[i]?.Color ?? DefaultColor;
        }
        public Shape GetEntityShape(int i)
        {
            return Entities[i]?.Shape ?? DefaultShape;
        }
        public double GetEntityScale(string name)
        {
            // A missing entity gets a scale of 1.
            return Entities[name]?.Scale ?? 1;
        }
        internal Color GetEntityColor(string name)
        {
            return Entities[name]?.Color ?? DefaultColor;
        }
        internal Shape GetEntityShape(string name)
        {
            return Entities[name]?.Shape ?? DefaultShape;
        }

        private class EntityPropertiesGenerator
        {
            /// <summary>
            /// The assignment order is sphere, cylinder, cone, torus, which differs from the
            /// numeric order of the enum.
            /// </summary>
            private readonly Shape[] _entityShapes = { Shape.Sphere, Shape.Cylinder, Shape.Cone, Shape.Torus };

            private int _currentShapeIdx = 0;
            private readonly RandomPastelColorGenerator _colorGenerator = new RandomPastelColorGenerator();

            public EntityProperties GetNext(VisualizationMappingDefinition mapping)
            {
                if (!mapping.Properties.ContainsKey("color") || mapping.Properties["color"] == null)
                    mapping.Properties["color"] = ColorTranslator.ToHtml(_colorGenerator.GetNext());

                if (!mapping.Properties.ContainsKey("scale") || mapping.Properties["scale"] == null)
                    mapping.Properties["scale"] = "1";

                // A shape is taken from the cycle only when the mapping lacks one. The index wraps
                // after Torus, so the fifth mapping without a shape gets Sphere again.
                if (!mapping.Properties.ContainsKey("shape") || mapping.Properties["shape"] == null)
                {
                    mapping.Properties["shape"] = _entityShapes[_currentShapeIdx++].ToString();
                    if (_currentShapeIdx > _entityShapes.Length - 1)
                        _currentShapeIdx = 0;
                }

                if (!mapping.Properties.ContainsKey("enabled") || mapping.Properties["enabled"] == null)
                    mapping.Properties["enabled"] = "true";

                var entityProperties = new EntityProperties();
                entityProperties.FromMapping(mapping);
                return entityProperties;
            }
        }

        public class RandomPastelColorGenerator
        {
            private readonly Random _random;

            public RandomPastelColorGenerator()
            {
                // The fixed seed makes the colour sequence repeat the same way on every new
                // generator.
                _random = new Random(2);
            }

            public Color GetNext()
            {
                // Each channel falls between 127 and 254, which keeps the colours light.
                var red = (byte)(_random.Next(128) + 127);
                var blue = (byte)(_random.Next(128) + 127);
                var green = (byte)(_random.Next(128) + 127);

                return Color.FromArgb(red, blue, green);
            }
        }

        /// <summary>
        /// Shapes are stored in the mapping properties as their names, through ToString.
        /// </summary>
        public enum Shape
        {
            Sphere = 0,
            Cone = 1,
            Cylinder = 2,
            Torus = 3,
        }
    }
}
