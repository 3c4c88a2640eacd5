/*
 * Registers the 3D entity viewers. The constructor sets up a definition whose mappings give X, Y,
 * Z and Size, each new viewer gets its own GUID, and each viewer opens in an EntityViewer3DPanel
 * for the chosen result.
 */
using System;
using GalraTia.DataVisualization.VisualizationManager;
using GarveRo;
using SynoLio.Results;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer
{
	/// <summary>
	/// The 3D viewers: their mappings give each entity's X, Y, Z and Size.
	/// </summary>
	public class EntityViewer3DAdapterFactory : DataVisualizationsAdapterFactory
	{
		public EntityViewer3DAdapterFactory(Model model)
		{
			UseDefinition(model, VisualizationType.XYSizeVisualizationMapping, "Entity 3D", "X", "Y", "Z", "Size");
		}

		/// <summary>
		/// A fresh GUID gives each viewer its own identity, so two viewers with the same name stay
		/// distinct.
		/// </summary>
		public override VisualizationViewerDefinition CreateNewViewer(string name) =>
			new VisualizationViewerDefinition(VisualizationDefinition, name, VisualizationDefinition.VisualizationType, Guid.NewGuid().ToString());

		public override IDockableControl CreateNewVisualizationPanel(ScenarioResult result, ModelDocument modelDoc, VisualizationViewerDefinition viewer) =>
			new EntityViewer3DPanel(modelDoc, viewer, result);
	}
}
