/*
 * Fills two folders of the model overview tree: one child node per report in the model document,
 * and one per chart manager definition in the model object. Report nodes hold the report's
 * UniqueID in Tag and get their own context menu, stored in _nodeMenus keyed by node, whose items
 * call application commands for that report. Icons are chosen by position in the static _imageIds
 * list, and the built-in parent folders are found through NodeKey values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList.Nodes;
using SynoLio.Results;
using GalraTia.DataVisualization.VisualizationManager;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.Charting.Management;

namespace GalraTia.ModelOverview
{
	/// <summary>
	/// Shows the Model Overview in a docked pane at the left of the Ventity application
	/// </summary>
	public partial class ModelOverviewPane : UserControl
	{
		private void PopulateReportsFolder()
		{
			var reportsNode = GetBuiltinNode(NodeKey.Reports);
			foreach (var report in _modelDoc.Reports)
			{
				// A report with a null or empty file path is shown with a leading asterisk, e.g. a
				// report named Run1 with no path appears as *Run1.
				var reportName = String.IsNullOrEmpty(report.Filepath) ? "*" + report.Name : report.Name;
				var reportNode = reportsNode.Nodes.Add(new object[] { reportName });
				reportNode.StateImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_BUILT_IN);
				reportNode.Tag = report.UniqueID;
				// Each lambda captures this iteration's report, because a C# foreach variable is
				// fresh on every pass, so each menu acts on its own report.
				List<ToolStripItem> menuItems = new List<ToolStripItem>
				{
					new ToolStripMenuItem("View", null, new EventHandler((o, ea) => _app.DoViewReport(report.UniqueID))),
					new ToolStripMenuItem("Save", null, new EventHandler((o, ea) => _app.DoSaveReportToDisk(report.UniqueID))),
					new ToolStripMenuItem("CSV", null, new EventHandler((o, ea) =>
					{
						// Sensitivity reports use the sensitivity CSV export; every other report
						// type goes to the optimization CSV export.
						if (report is RuntimeTaskReportSensitivity _) 
							_app.DoExportSensitivityReportToCsv(report, ParentForm, ParentForm); 
						else 
							_app.DoExportOptimizationReportToCsv(report, ParentForm, ParentForm);
					})),
					new ToolStripMenuItem("Tidy", null, new EventHandler((o, ea) => _app.DoExportSensitivityReportToTidyFormat(report, ParentForm, ParentForm))),
					new ToolStripMenuItem("Rename", null, new EventHandler((o, ea) => _app.DoRenameReport(report.UniqueID))),
					new ToolStripMenuItem("Unload", null, new EventHandler((o, ea) => _app.DoUnloadReport(report.UniqueID, false))),
				};
				ContextMenuStrip cm = new ContextMenuStrip();
				cm.Items.AddRange(menuItems.ToArray());

				// Indexer assignment replaces any menu already stored for this node instead of
				// throwing.
				_nodeMenus[reportNode] = cm;
			}

			// Expands the folder only when it has at least one child; otherwise its expansion
			// state is left as it was.
			if (reportsNode.Nodes.Count > 0)
			{
				reportsNode.Expanded = true;
			}
		}

		private void PopulateChartManagersFolder()
		{
			var parentNode = GetBuiltinNode(NodeKey.ChartManagers);
			foreach (ChartManagerDefinition chartManager in _modelDoc.ModelObj.ChartManagers)
			{
				// Chart manager nodes get no Tag and no context menu, unlike report nodes.
				var viewerNode = modelTreeView.AppendNode(new object [] { chartManager.Name}, parentNode);
				// IndexOf gives the position in _imageIds, e.g. 25 for MISC16_PALETTE, the last
				// entry, and 4 for DS16_BUILT_IN above.
				viewerNode.StateImageIndex = _imageIds.IndexOf(ImageKeeper.MISC16_PALETTE);
			}
		}

		// Image ids
		private static readonly List<ImageKeeper.ImageID> _imageIds = new List<ImageKeeper.ImageID>
		{
			ImageKeeper.DS16_CONTAINS_FILE_DATASET, ImageKeeper.DS16_EMPTY_DATASET, ImageKeeper.DS16_DATASETS, ImageKeeper.DS16_NO_DATA, ImageKeeper.DS16_BUILT_IN, ImageKeeper.DS16_CSV, ImageKeeper.DS16_XLS, ImageKeeper.DS16_XLSX, ImageKeeper.DS16_EMPTY_VIEWER, ImageKeeper.DS16_DISABLED, ImageKeeper.DS16_ENABLED, ImageKeeper.DS16_VISUALIZATION, ImageKeeper.DS16_VISUALIZATIONS, ImageKeeper.DS16_MAPPINGS, ImageKeeper.DS16_MAPPING, ImageKeeper.DS16_VIEWER, ImageKeeper.DS16_VIEWERS, ImageKeeper.MI16_ENTITY_TYPE, ImageKeeper.MI16_DATA_ENTITY_TYPE, ImageKeeper.MI16_ACTION, ImageKeeper.MI16_COLLECTION, ImageKeeper.MI16_COMPONENT, ImageKeeper.MI16_MACRO, ImageKeeper.MI16_MODEL_MAP, ImageKeeper.MISC16_FOLDER, ImageKeeper.MISC16_PALETTE
		};

		/// <summary>
		/// Keys for the tree's built-in folders, passed to GetBuiltinNode to find a folder's node.
		/// </summary>
		private enum NodeKey
		{
			RunControl,
			Analysis, Optimization, Sensitivity,
			Entitytypes, DataEntitytypes, Components, Macros,
			TimeSeriesData, TimeSeriesDataSources, TimeSeriesDataSets,
			Data, DataSources, DataSets,
			ScenarioRoster,
			Results, Reports,
			Savelists,
			Visualizations,
			ChartManagers,
			ModelMaps
		}
	}
}
