using System;
using System.Linq;
using GalraTia.DataVisualization.VisualizationManager;
using GarveRo;
using SynoLio.Results;

namespace GalraTia.DataVisualization.GeoCities
{
    /// <summary>
    /// Map viewers: the model's map visualization definition, made (and added to the model with
    /// its first viewer) when the model has none, and the map panel of a viewer.
    /// </summary>
    public class GeoCitiesAdapterFactory : DataVisualizationsAdapterFactory
    {
        // The fields a mapping maps; "longtitude" is the key the entity settings read.
        private static readonly string[] MappingFields = { "latitude", "longtitude", "size", "color", "uniqueid" };
        private readonly Model _model;

        public GeoCitiesAdapterFactory(Model model)
        {
            _model = model;
            VisualizationDefinition = model.Visualizations.Values.FirstOrDefault(v => v.VisualizationType == VisualizationType.GeoCitiesVisualizationMapping)
                                      ?? new VisualizationDefinition("Map", VisualizationType.GeoCitiesVisualizationMapping);
            // The field names are not stored with the definition.
            VisualizationDefinition.MappingFields = MappingFields;
        }

        public override VisualizationViewerDefinition CreateNewViewer(string name)
        {
            if (!_model.Visualizations.ContainsValue(VisualizationDefinition))
                _model.AddVizualization(VisualizationDefinition);
            return new VisualizationViewerDefinition(VisualizationDefinition, name, VisualizationDefinition.VisualizationType, Guid.NewGuid().ToString());
        }

        public override IDockableControl CreateNewVisualizationPanel(ScenarioResult result, ModelDocument modelDoc, VisualizationViewerDefinition viewer) =>
            new GeoCitiesViewerPanel(modelDoc, viewer, result);
    }
}
