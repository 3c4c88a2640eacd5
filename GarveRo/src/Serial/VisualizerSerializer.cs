using System.Drawing;
using System.Xml.Linq;
using System.Xml.Serialization;
using VenUtils;
using VenUtils.ExtensionMethods;

namespace GarveRo.Serial;

/// <summary>
/// Class to handle the serialization and deserialization of 
/// <see cref="VisualizationDefinition" /> objects.  Visualization
/// definitions allow the creation of special viewers that use 
/// data from the running model to make displays that are often
/// more interesting to the user than the raw output of the model
/// would be.
///
/// The structure of a Visualizer Definition is a list of Visualization
/// Viewer collections.  Each Viewer has a list of mappings.
/// Each mapping can have several properties that represent alternate ways to change how they work.
/// </summary>
public class VisualizerSerializer {
	/// <summary>
	/// Default extension for visualization files
	/// </summary>
	public static readonly string FileExtension = "xml";

	/// <summary>
	/// Restore an object from an XML element
	/// </summary>
	/// <param name="model"></param>
	/// <param name="elem"></param>
	public static VisualizationDefinition MakeVisualizerFromElement(XElement elem, Model model) {
		VisualizationType visType;
		try {
			// A missing or unparseable type falls back to XYVisualizationMapping. The Parse call
			// is given ignoreCase true. The definition name falls back to the type name when
			// absent.
			visType = EnumUtils.Parse<VisualizationType>(elem.Attribute(Names.VisualizerType_At)?.Value, true);
		} catch (ArgumentException) {
			visType = VisualizationType.XYVisualizationMapping;
		}
		VisualizationDefinition newDefinition = new(elem.Attribute(Names.Name_At)?.Value ?? visType.ToString(), visType);

		XElement? viewers = elem.Element(Names.Viewers_El);
		if (viewers != null) {
			foreach (XElement ulay in viewers.Elements(Names.Viewer_El)) {
				string? vName = ulay.Attribute(Names.Name_At)?.Value;
				// Viewers without a name are dropped silently, together with their mappings.
				if (vName == null || string.IsNullOrEmpty(vName)) {
					continue;       // Something has gone wrong
				}
				string? vGuid = ulay.Attribute(Names.Guid_At)?.Value;
				// A viewer with a missing or empty Guid gets a fresh one, so its identity changes
				// on every load until the file is saved again.
				if (string.IsNullOrEmpty(vGuid)) {
					Guid g = Guid.NewGuid();
					vGuid = g.ToString();
				}

				Dictionary<string, string> viewerProperties = new();
				XElement? viewerProps = ulay.Element(Names.Properties_El);
				if (viewerProps != null) {
					foreach (XElement prop in viewerProps.Elements(Names.Property_El)) {
						string? name = prop.Attribute(Names.Key_At)?.Value;
						string? value = prop.Attribute(Names.Value_At)?.Value;
						if (name != null && value != null) {
							// Duplicate keys are not an error; the last one in the file wins.
							viewerProperties[name] = value;
						}
					}
				}
				VisualizationViewerDefinition newViewer = new(newDefinition, vName, visType, vGuid) {
					Name = vName,
					Properties = viewerProperties
				};

				XElement? mapNodes = ulay.Element(Names.Mappings_El);
				if (mapNodes != null) {
					foreach (XElement mapping in mapNodes.Elements(Names.Mapping_El)) {
						string? mapperName = mapping.Attribute(Names.Name_At)?.Value;
						if (mapperName == null) {
							// The generated name is checked against the mappings already added to
							// this viewer, so every mapping in the viewer gets a distinct name.
							mapperName = StringUtils.CreateUniqueName("mapping",
								(n) => !newViewer.Mappings.Any(
									t => t.Name.Equals(n)), true);
						}
						string mapName = mapperName;
						string? mapGuid = mapping.Attribute(Names.Guid_At)?.Value;
						// Unlike viewers, only a missing mapping Guid is replaced. An empty
						// attribute is kept as "".
						if (mapGuid == null) {
							Guid g = Guid.NewGuid();
							mapGuid = g.ToString();
						}
						VisualizationMappingDefinition newMapperDef = new(mapping.Attribute(Names.EntityType_El)?.Value, mapName, visType, mapGuid);
						string? d = mapping.Attribute(Names.Description_El)?.Value;
						newMapperDef.Description = d;
						if (mapping.Attribute(Names.EntityType_El) != null) {
							// If the tag cannot be parsed or resolved in this model, the whole
							// mapping is skipped, with no error raised.
							try {
								CapsuleTag tag = CapsuleTag.NewFromStorableString(mapping.
									Attribute(Names.EntityType_El).Value);
								Capsule cap = model.CapsuleByTag(tag);
								newMapperDef.EntityType = cap;
								newMapperDef.EntityName = cap.RuntimeName;
							} catch (Exception) {
								// Bad state file.  Sigh.
								continue;
							}
						}
						foreach (XElement varMap in mapping.Elements(Names.VariableMapping_El)) {
							string? key = varMap.Attribute(Names.Key_At)?.Value;
							string? value = varMap.Attribute(Names.Value_At)?.Value;
							if (key != null && value != null) {
								newMapperDef.
									MappedVariables[key] = value;
							}
						}
						foreach (XElement prop in mapping.Elements(Names.Property_El)) {
							string? key = prop.Attribute(Names.Key_At)?.Value;
							string? value = prop.Attribute(Names.Value_At)?.Value;
							if (key != null && value != null) {
								newMapperDef.Properties[key] = value;
							}
						}
						newViewer.Mappings.Add(newMapperDef);
					}
				}
				newDefinition.Viewers.Add(newViewer);
			}
		}
		return newDefinition;
	}

	/// <summary>
	/// Convert the object into an XML element for serialization
	/// </summary>
	/// <param name="visualizationDefinition"></param>
	public static XElement VisualizerToElement(VisualizationDefinition visualizationDefinition) {
		XElement myElement = new(Names.Visualizer_El);
		myElement.AddStringAttribute(Names.Name_At, visualizationDefinition.Name);
		myElement.AddStringAttribute(Names.VisualizerType_At, visualizationDefinition.VisualizationType.ToString());

		// Empty collections are left out of the file. The reader treats missing Viewers,
		// Properties or Mappings as empty.
		if (visualizationDefinition.Viewers.Any()) {
			XElement viewerNodes = new(Names.Viewers_El);
			foreach (VisualizationViewerDefinition viewer in visualizationDefinition.Viewers) {
				XElement viewerNode = new(Names.Viewer_El);
				viewerNode.AddStringAttribute(Names.Name_At, viewer.Name);
				viewerNode.AddStringAttribute(Names.Guid_At, viewer.Guid);
				if (viewer.Properties.Any()) {
					XElement viewerPropNodes = new(Names.Properties_El);
					foreach (KeyValuePair<string, string> kvp in viewer.Properties) {
						XElement viewerPropNode = new(Names.Property_El);
						viewerPropNode.AddStringAttribute(Names.Key_At, kvp.Key);
						viewerPropNode.AddStringAttribute(Names.Value_At, kvp.Value);
						viewerPropNodes.Add(viewerPropNode);
					}
					viewerNode.Add(viewerPropNodes);
				}
				if (viewer.Mappings.Any()) {
					XElement mappingNodes = new(Names.Mappings_El);
					foreach (VisualizationMappingDefinition mapping in viewer.Mappings) {
						XElement mappingNode = new(Names.Mapping_El);
						mappingNode.AddStringAttribute(Names.Name_At, mapping.Name);
						mappingNode.AddStringAttribute(Names.Guid_At, mapping.Guid);
						if (!string.IsNullOrEmpty(mapping.Description)) {
							mappingNode.AddStringAttribute(Names.Description_El, mapping.Description);
						}
						if (mapping.EntityType != null) {
							mappingNode.AddStringAttribute(Names.EntityType_El, mapping.EntityType.MyTag.ToStorableString());
						}
						if (mapping.MappedVariables.Any()) {
							// Variable mappings and properties are written directly under the
							// mapping element, with no wrapper. This matches how
							// MakeVisualizerFromElement reads them.
							foreach (KeyValuePair<string, string> kvp in mapping.MappedVariables) {
								XElement variableMapping = new(Names.VariableMapping_El);
								variableMapping.AddStringAttribute(Names.Key_At, kvp.Key);
								variableMapping.AddStringAttribute(Names.Value_At, kvp.Value);
								mappingNode.Add(variableMapping);
							}
						}
						if (mapping.Properties.Any()) {
							foreach (KeyValuePair<string, string> kvp in mapping.Properties) {
								XElement variableMapping = new(Names.Property_El);
								variableMapping.AddStringAttribute(Names.Key_At, kvp.Key);
								variableMapping.AddStringAttribute(Names.Value_At, kvp.Value);
								mappingNode.Add(variableMapping);
							}
						}
						mappingNodes.Add(mappingNode);
					}
					viewerNode.Add(mappingNodes);
				}
				viewerNodes.Add(viewerNode);
			}
			myElement.Add(viewerNodes);
		}
		return myElement;
	}
}

/*---
-----
--- Tools to handle Color and Font objects
 * They are special cases, because Fonts and Colors in C# don't have
 * simple variables inside, so we need to do something special to make
 * them available.  That's this.
 -----*/
#region Extra Serialization support

/// <summary>
/// Handle the Font Class specially so that it can be written and read by the 
/// serialization mechanism.
/// </summary>
public struct XmlFont {
	/// <summary>
	/// Create a new XmlFont based upon an existing Font object.  Parse the 
	/// font by pulling each value out manually.
	/// </summary>
	/// <param name="font"></param>
	public XmlFont(Font font) {
		FontFamily = font.FontFamily.Name;
		GraphicsUnit = font.Unit;
		Size = font.Size;
		Style = font.Style;
	}

	/// <summary>
	/// Create a new XmlFont from an existing font.
	/// </summary>
	/// <param name="font"></param>
	public XmlFont(XmlFont font) {
		FontFamily = font.FontFamily;
		GraphicsUnit = font.GraphicsUnit;
		Size = font.Size;
		Style = font.Style;
	}

	/// <summary>
	/// Make a copy of this XmlFont and Return it.
	/// </summary>
	public XmlFont Copy() {
		XmlFont font = new() {
			FontFamily = FontFamily,
			GraphicsUnit = GraphicsUnit,
			Size = Size,
			Style = Style
		};
		return font;
	}

	/// <summary>
	/// Convert it back to the form we want to use in our program.
	/// </summary>
	public Font ToFont() {
		// A size below 1 in absolute value becomes 12. A zero-filled default instance then
		// produces a usable Font instead of an invalid size; the stored Size is changed too.
		if (Math.Abs(Size) < 1) {
			Size = 12;
		}
		Font font = new(FontFamily, Size, Style, GraphicsUnit);
		return font;
	}

	/// <summary>
	/// Hold the name of the font family that contains the font we are using.
	/// </summary>
	[XmlAttribute]
	public string FontFamily;

	/// <summary>
	/// Hold the unit of measure for the font.
	/// </summary>
	[XmlAttribute]
	public GraphicsUnit GraphicsUnit;

	/// <summary>
	/// Hold the size of the font.
	/// </summary>
	[XmlAttribute]
	public float Size;

	/// <summary>
	/// Hold the style of the font.
	/// </summary>
	[XmlAttribute]
	public FontStyle Style;
}

/// <summary>
/// Handle the Color class specially for the same reason we have to handle
/// the font.  So, this class is a holder for color that allows us to 
/// serialize it.
/// </summary>
public struct XmlColor {
	/// <summary>
	/// Hold the color string that we can serialize directly.
	/// </summary>
	public string Color;

	/// <summary>
	/// Parse the color and make it serializable.
	/// </summary>
	/// <param name="color"></param>
	public XmlColor(Color color) {
		// ToHtml gives a known color's name, or #RRGGBB otherwise. Alpha is not kept, so a
		// translucent color comes back opaque from ToColor.
		Color = ColorTranslator.ToHtml(color);
	}

	/// <summary>
	/// Convert it back to the original version we want to use in our program.
	/// </summary>
	public Color ToColor() {
		System.Drawing.Color color = ColorTranslator.FromHtml(Color);
		return color;
	}
}
#endregion
