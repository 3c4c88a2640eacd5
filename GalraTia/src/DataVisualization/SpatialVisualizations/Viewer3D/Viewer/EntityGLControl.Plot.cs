using System.Windows.Forms;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.DataViewers;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer
{
	internal partial class EntityGLControl
	{
		/// <summary>
		/// The plot of a picked entity: its X, Y, Z and Size over the run, marked at the shown time.
		/// </summary>
		partial void AddPlotItem(ContextMenuStrip menu, EntityNode node)
		{
			menu.Items.Add("Plot of " + node.Entity.UniqueIdentifier, null, (s, a) =>
			{
				var plot = new PlotDialog(node.Entity, node.TimeIndex);
				plot.UpdateSeriesData(true);
				EntityViewPanel.App.RegisterNewDockablePanel(plot);
			});
		}
	}
}
