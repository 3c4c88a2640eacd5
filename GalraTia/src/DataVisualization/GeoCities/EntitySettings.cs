/*
 * Holds one map layer's display settings in a form the XML serializer can write, including the
 * derived settings types it names. StrokeColor is stored through an ARGB integer. UpdateMapping
 * and FromMapping copy the entity name, color variable and unique id variable to and from a
 * mapping definition.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using DevExpress.XtraMap;
using GarveRo;

namespace GalraTia.DataVisualization.GeoCities
{
    [Serializable]
    [XmlInclude(typeof(ItemEntitySettings))]
    [XmlInclude(typeof(AreaEntitySettings))]
    [XmlInclude(typeof(ColorSettings))]
    public class EntitySettings: ICloneable, IZIndex
    {
        [System.ComponentModel.Browsable(false)]
        public string MappingGuid { get; set; }
        
        [System.ComponentModel.Browsable(false)]
        public string EntityName { get; set; }
        
        [System.ComponentModel.Browsable(false)]
        public string EntityRuntimeName { get; set; }

        public string LayerName { get; set; }
        
        public string TooltipPattern { get; set; }
        public string UniqueIdName { get; set; }

        [System.ComponentModel.DisplayName("Color")]
        public string ColorValues { get; set; }
        [System.ComponentModel.DisplayName("Color Settings")]
        public ColorSettings ColorSettings { get; set; } = new ColorSettings();
        [System.ComponentModel.DisplayName("Stroke Width")]
        public int StrokeWidth { get; set; } = 1;
        [System.ComponentModel.DisplayName("Stroke Color")]
        [XmlIgnore]
        public Color StrokeColor { get; set; } = Color.Black;

        /// <summary>
        /// Carries StrokeColor in the XML, since the Color property itself is ignored; Color.Black
        /// is written as -16777216, and reading that back gives the same ARGB color.
        /// </summary>
        [XmlElement("StrokeColor")]
        [System.ComponentModel.Browsable(false)]
        public int StrokeColorAsArgb
        {
            get { return StrokeColor.ToArgb(); }
            set { StrokeColor = Color.FromArgb(value); }
        }

        public override string ToString() => $"{LayerName} ({EntityName})";

        /// <summary>
        /// This is a shallow copy: the clone shares the same ColorSettings object with the
        /// original, so changing that object's members affects both.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public virtual void UpdateMapping(VisualizationMappingDefinition m)
        {
            // Overwrites the "color" and "uniqueid" keys on every call, even when the values are
            // null.
            m.EntityName = EntityName;
            m.MappedVariables["color"] = ColorValues;
            m.MappedVariables["uniqueid"] = UniqueIdName;
        }

        public virtual void FromMapping(VisualizationMappingDefinition m)
        {
            // A null or empty entity name in the mapping keeps the current one.
            if (!string.IsNullOrEmpty(m.EntityName))
            {
                EntityName = m.EntityName;
            }

            // A missing key keeps the prior value.
            var color = ColorValues;
            if (m.MappedVariables.TryGetValue("color", out var mappedColor)) color = mappedColor;
            ColorValues = color;
            
            var uniqueid = UniqueIdName;
            if (m.MappedVariables.TryGetValue("uniqueid", out var mappedId)) uniqueid = mappedId;
            UniqueIdName = uniqueid;
        }

        [System.ComponentModel.Browsable(false)]
        public int ZIndex { get; set; }
    }
}
