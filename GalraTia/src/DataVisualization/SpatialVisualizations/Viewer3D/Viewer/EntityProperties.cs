using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GarveRo;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer
{
	/// <summary>
	/// How one entity type of a viewer is drawn, and which of its variables give X, Y, Z and Size;
	/// kept in the mapping's properties and mapped variables.
	/// </summary>
	[TypeConverter(typeof(EntityPropertiesConverter))]
	public class EntityProperties
	{
		/// <summary>
		/// The entity type's name, as the run results name it.
		/// </summary>
		[ReadOnly(true)]
		public string Name { get; set; }
		[Browsable(false)]
		public string MappingGuid { get; set; }
		public bool Enabled { get; set; }
		public Color Color { get; set; }
		public SceneProperties.Shape Shape { get; set; }
		public double Scale { get; set; }
		public string X { get; set; }
		public string Y { get; set; }
		public string Z { get; set; }
		public string Size { get; set; }

		public void FromMapping(VisualizationMappingDefinition mapping)
		{
			Name = mapping.EntityType?.Name ?? mapping.EntityName;
			MappingGuid = mapping.Guid;
			// SceneProperties writes every key before the mapping is read.
			Enabled = bool.Parse(mapping.Properties["enabled"]);
			Color = ColorTranslator.FromHtml(mapping.Properties["color"]);
			Shape = (SceneProperties.Shape)Enum.Parse(typeof(SceneProperties.Shape), mapping.Properties["shape"]);
			Scale = double.Parse(mapping.Properties["scale"], CultureInfo.InvariantCulture);
			X = Mapped(mapping, "X");
			Y = Mapped(mapping, "Y");
			Z = Mapped(mapping, "Z");
			Size = Mapped(mapping, "Size");
		}

		public void UpdateMapping(VisualizationMappingDefinition mapping)
		{
			mapping.Properties["enabled"] = Enabled ? "true" : "false";
			mapping.Properties["color"] = ColorTranslator.ToHtml(Color);
			mapping.Properties["shape"] = Shape.ToString();
			mapping.Properties["scale"] = Scale.ToString(CultureInfo.InvariantCulture);
			mapping.MappedVariables["X"] = X;
			mapping.MappedVariables["Y"] = Y;
			mapping.MappedVariables["Z"] = Z;
			mapping.MappedVariables["Size"] = Size;
		}

		private static string Mapped(VisualizationMappingDefinition mapping, string field) =>
			mapping.MappedVariables.TryGetValue(field, out var name) ? name : null;
	}

	/// <summary>
	/// The entity types of a viewer. The property grid shows one row per entity type, named by it.
	/// </summary>
	public class EntityPropertiesCollection : ICustomTypeDescriptor
	{
		private readonly List<EntityProperties> _entities = new List<EntityProperties>();

		public void Add(EntityProperties properties) => _entities.Add(properties);

		public IEnumerable<EntityProperties> GetEnumerable() => _entities;

		/// <summary>
		/// Null when there is no such entry.
		/// </summary>
		public EntityProperties this[int index] => index >= 0 && index < _entities.Count ? _entities[index] : null;

		/// <summary>
		/// The entry of an entity type by name, in any case as the run results are; null when absent.
		/// </summary>
		public EntityProperties this[string name] =>
			_entities.FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));

		private class EntryDescriptor : PropertyDescriptor
		{
			private readonly EntityProperties _entry;
			public EntryDescriptor(EntityProperties entry) : base(entry.Name, null) { _entry = entry; }
			public override Type ComponentType => typeof(EntityPropertiesCollection);
			public override bool IsReadOnly => true;
			public override Type PropertyType => typeof(EntityProperties);
			public override bool CanResetValue(object component) => false;
			public override object GetValue(object component) => _entry;
			public override void ResetValue(object component) { }
			public override void SetValue(object component, object value) { }
			public override bool ShouldSerializeValue(object component) => false;
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes) =>
			new PropertyDescriptorCollection(_entities.Select(e => (PropertyDescriptor)new EntryDescriptor(e)).ToArray());
		public PropertyDescriptorCollection GetProperties() => GetProperties(null);
		public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);
		public string GetClassName() => TypeDescriptor.GetClassName(this, true);
		public string GetComponentName() => TypeDescriptor.GetComponentName(this, true);
		public TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);
		public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
		public PropertyDescriptor GetDefaultProperty() => null;
		public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
		public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
		public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);
		public object GetPropertyOwner(PropertyDescriptor pd) => this;
	}
}
