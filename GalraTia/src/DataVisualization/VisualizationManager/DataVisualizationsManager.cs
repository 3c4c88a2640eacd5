using System.Collections.Generic;
using System.Linq;
using GarveRo;
using SynoLio.Results;

namespace GalraTia.DataVisualization.VisualizationManager
{
    /// <summary>
    /// The viewer kinds of a model document, one adapter factory each.
    /// </summary>
    public partial class DataVisualizationsManager
    {
        public DataVisualizationsManager(Model model)
        {
            AdapterFactories.Add(new SpatialVisualizations.Viewer3D.Viewer.EntityViewer3DAdapterFactory(model));
            if (GalraTiaSettings.Settings.VisualizationSettings.EnableGeoCities)
                AdapterFactories.Add(new GeoCities.GeoCitiesAdapterFactory(model));
        }

        public List<DataVisualizationsAdapterFactory> AdapterFactories { get; } = new List<DataVisualizationsAdapterFactory>();
    }

    /// <summary>
    /// Makes the viewers of one visualization definition and the panels that show a result
    /// through them.
    /// </summary>
    public abstract class DataVisualizationsAdapterFactory
    {
        public VisualizationDefinition VisualizationDefinition { get; protected set; }
        public string AdapterFactoryDescription => VisualizationDefinition.Name;
        public IEnumerable<VisualizationViewerDefinition> Viewers => VisualizationDefinition.Viewers;
        public abstract VisualizationViewerDefinition CreateNewViewer(string name);
        public abstract IDockableControl CreateNewVisualizationPanel(ScenarioResult result, ModelDocument modelDoc, VisualizationViewerDefinition viewer);

        /// <summary>
        /// Takes the model's definition of this kind, or adds a new one of that name, and sets the
        /// fields its mappings map.
        /// </summary>
        protected void UseDefinition(Model model, VisualizationType kind, string name, params string[] mappingFields)
        {
            VisualizationDefinition = model.Visualizations.Values.FirstOrDefault(v => v.VisualizationType == kind);
            if (VisualizationDefinition == null)
                model.AddVizualization(VisualizationDefinition = new VisualizationDefinition(name, kind));
            VisualizationDefinition.MappingFields = mappingFields;
        }
    }
}
