/*
 * Shows a model document as a DevExpress tree of fixed folder nodes, each created from a NodeKey,
 * labelled from a lookup table and recorded by key so later code can find it without matching
 * text. Assigning ModelDoc detaches the handler from the previous model, stores the new document,
 * attaches to its InputDatasetsChanged event and calls RepopulateView. Which nodes are expanded is
 * saved to, and restored from, the document's user preferences as node path strings. The public
 * SelectItem overloads turn an object into a folder key plus a name and focus the matching child
 * of that folder. Disposing the pane detaches the model event handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using SynoLio.Results;
using VentityGlobals;
using GarveRo;
using GarveRo.Charting.Management;
using VenUtils;

namespace GalraTia.ModelOverview {
    public partial class ModelOverviewPane : UserControl {
        private const string TIME_SERIES_DEFAULT_DATA_SET = "No Data";
        private const string DEFAULT_DATA_SET = "No Data";
        private const string VISUALIZATION_MAPPINGS_NODENAME = "Mappings";
        private const string VISUALIZATION_VIEWERS_NODENAME = "Viewers";

        /// <summary>
        /// Command target passed to the constructor; it is assigned once and never replaced.
        /// </summary>
        private readonly IAppCommandTarget _app;
        /// <summary>
        /// Stays null until ModelDoc is first assigned, and can be set back to null; the register
        /// and unregister helpers allow for this with null-conditional checks.
        /// </summary>
        private ModelDocument _modelDoc = null;
        private bool _isPopulating = false;
        /// <summary>
        /// Raised on every ModelDoc assignment, before RepopulateView runs.
        /// </summary>
        private bool _forceExpandEntityTypesFolder = false;
        private bool _forceExpandDataFilesFolder = false;
        private TreeListNode _rightClickedNode;
        private TreeListNode _dragNode;
        private Point _dragLocation;

        private IContainer components;
        private ContextMenuStrip capsuleContextMenu;
        private ToolStripMenuItem inspectCapsuleContextItem;
        private ToolStripMenuItem renameCapsuleContextItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem deleteCapsuleContextItem;
        private ContextMenuStrip enttypesFolderContextMenu;
        private ToolStripMenuItem newEntityTypeMenuItem;
        private ContextMenuStrip dataContextMenu;
        private ToolStripMenuItem newDataSetMenuItem;
        private ContextMenuStrip dataSetContextMenu;
        private ToolStripMenuItem deleteDataSetMenuItem;
        private ToolStripMenuItem renameDataSetMenuItem;
        private ToolStripMenuItem makeCopyDataSetMenuItem;
        private ToolStripMenuItem addExternalFileMenuItem;
        private ContextMenuStrip dataFileContextMenu;
        private ToolStripMenuItem deleteDataFileMenuItem;
        private ToolStripMenuItem renameDataFileMenuItem;
        private ContextMenuStrip dataFileContextMenuRemove;
        private ToolStripMenuItem removeDataFileMenuItem;
        private ContextMenuStrip runControlContextMenu;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem importEntityTypesMenuItem;
        private TreeList modelTreeView;
        private TreeListColumn textColumn;
        private ToolStripMenuItem exportToExcelToolStripMenuItem;
        private ContextMenuStrip scenarioResultContextMenu;
        private ToolStripMenuItem loadResultToolStripMenuItem;
        private ToolStripSeparator preIncludeCompSeparator;
        private ToolStripMenuItem newCollectionContextItem;
        private ToolStripMenuItem newActionContextItem;
        private ToolStripMenuItem makeSingularContextItem;
        private ToolStripMenuItem overviewToolStripMenuItem;
        private ToolStripMenuItem addBuiltinFileMenuItem;
        private ContextMenuStrip optimizationContextMenuStrip;
        private ToolStripMenuItem optimizationEditToolStripMenuItem;
        private ContextMenuStrip saveListContextMenu;
        private ToolStripMenuItem newSaveListToolStripMenuItem;
        private ToolStripMenuItem editDataFileMenuItem;
        private ToolStripMenuItem editDataFileMenuItem1;
        private ToolStripMenuItem generateExternalFileTemplateToolStripMenuItem;
        private ContextMenuStrip dataEntityTypesFolderContextMenu;
        private ToolStripMenuItem newDataEntityTypeToolStripMenuItem;
        private ContextMenuStrip timeSeriesDataContextMenu;
        private ContextMenuStrip timeSeriesDataFileContextMenu;
        private ContextMenuStrip timeSeriesDataSetContextMenu;
        private ToolStripMenuItem addDataFileToolStripMenuItem;
        private ToolStripMenuItem deleteTimeSeriesDataSet;
        private ToolStripMenuItem createMappingToModelFieldsToolStripMenuItem1;
        private ContextMenuStrip timeSeriesDataFileContextMenuRemove;
        private ContextMenuStrip timeSeriesMappingContextMenu;
        private ToolStripMenuItem newTimeSeriesDataSetToolStripMenuItem;
        private ToolStripMenuItem editTimeSeriesFile;
        private ToolStripMenuItem deleteTimeSeriesFile;
        private ToolStripMenuItem editTimeSeriesFile2;
        private ToolStripMenuItem removeTimeSeriesFile;
        private ToolStripMenuItem editTimeSeriesMapping;
        private ToolStripMenuItem deleteTimeSeriesMapping;
        private ToolStripMenuItem renameTimeSeriesMapping;
        private ToolStripMenuItem createDataEntityTypesFromMapping;
        private ToolStripMenuItem renameTimeSeriesDataSet;
        private ToolStripMenuItem makeNewCopyTimeSeriesDataSet;
        private ToolStripMenuItem repointAtFileToolStripMenuItem;
        private ToolStripMenuItem repointAtFileToolStripMenuItem1;
        private ContextMenuStrip reportsContextMenu;
        private ToolStripMenuItem loadReportToolStripMenuItem;
        private ContextMenuStrip sensitivityContextMenuStrip;
        private ToolStripMenuItem toolStripMenuItem1;
        private ContextMenuStrip chartManagersFolderContextMenu;
        private ToolStripMenuItem newChartManagerMenuItem;
        private ContextMenuStrip chartManagerContextMenu;
        private ToolStripMenuItem viewChartManagerMenuItem;
        private ToolStripMenuItem renameChartManagerMenuItem;
        private ToolStripMenuItem deleteChartManagerMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem updateFileMenuItem;
        private ToolStripMenuItem duplicateMenuItem;
        private ContextMenuStrip runRosterContextMenu;
        private ToolStripMenuItem toolStripMenuItem2;
        private ContextMenuStrip componentsFolderContextMenu;
        private ToolStripMenuItem newComponentMenuItem;
        private ContextMenuStrip componentContextMenu;
        private ToolStripMenuItem inspectComponentMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem renameComponentMenuItem;
        private ToolStripMenuItem deleteComponentMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem updateComponentUsesMenuItem;
        private ContextMenuStrip macrosFolderContextMenu;
        private ToolStripMenuItem newMacroMenuItem;
        private ContextMenuStrip macroContextMenu;
        private ToolStripMenuItem inspectMacroMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem renameMacroMenuItem;
        private ToolStripMenuItem deleteMacroMenuItem;
        private ToolStripMenuItem importMacrosMenuItem;
        private ToolStripMenuItem importComponentsMenuItem;
        private ToolStripMenuItem includeComponentMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem removeAllFromGUIFilesToolStripMenuItem;
        private ToolStripMenuItem unloadAllToolStripMenuItem;
        private ContextMenuStrip modelMapsFolderContextMenu;
        private ToolStripMenuItem newModelMapMenuItem;
        private ContextMenuStrip modelMapContextMenu;
        private ToolStripMenuItem viewModelMapMenuItem;
        private ToolStripMenuItem renameModelMapMenuItem;
        private ToolStripMenuItem deleteModelMapMenuItem;
        private ToolStripMenuItem editSubscriptsMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem duplicateModelMapMenuItem;

        /// <summary>
        /// Labels are not unique: ScenarioRoster and Results both read "Results", and both data
        /// folders use "Data Sources" and "Data Sets". Builtin folders must therefore be told apart
        /// by key, not by text. MakeBuiltinNode indexes this table directly, so a key missing here
        /// throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<NodeKey, string> _nodeLabels =
            new Dictionary<NodeKey, string> {
                {NodeKey.RunControl, "Run Control"},
                {NodeKey.Analysis, "Analysis"},
                {NodeKey.Optimization, "Optimization"},
                {NodeKey.Sensitivity, "Sensitivity"},
                {NodeKey.Entitytypes, "Entity Types" },
                {NodeKey.Components, "Components" },
                {NodeKey.Macros, "Macros" },
                {NodeKey.DataEntitytypes, "Data Entity Types"},
                {NodeKey.TimeSeriesData, "Time Series Data"},
                {NodeKey.TimeSeriesDataSources, "Data Sources"},
                {NodeKey.TimeSeriesDataSets, "Data Sets"},
                {NodeKey.Data, "Entity Initialization Data"},
                {NodeKey.DataSources, "Data Sources" },
                {NodeKey.DataSets, "Data Sets" },
                {NodeKey.ScenarioRoster, "Results"},
                {NodeKey.Results, "Results"},
                {NodeKey.Reports, "Reports"},
                {NodeKey.Savelists, "Save Lists"},
                {NodeKey.Visualizations, "Visualizations"},
                {NodeKey.ChartManagers, "Chart Managers"},
                {NodeKey.ModelMaps, "Model Maps"},
            };

        /// <summary>
        /// Filled by MakeBuiltinNode with Dictionary.Add, so creating a second node for a key that
        /// is still recorded throws ArgumentException.
        /// </summary>
        private readonly Dictionary<NodeKey, TreeListNode> _builtinNodes = new Dictionary<NodeKey, TreeListNode>();
        private readonly Dictionary<TreeListNode, ContextMenuStrip> _nodeMenus
            = new Dictionary<TreeListNode, ContextMenuStrip>();

        /// <summary>
        /// InitializeComponent has to run first, because it creates modelTreeView, which the image
        /// list is attached to next. One image list serves both the select images and the state
        /// images.
        /// </summary>
        public ModelOverviewPane(IAppCommandTarget app) {
            this.InitializeComponent();
            var img = ImageKeeper.MakeImageList(this, _imageIds);
            this.modelTreeView.SelectImageList = img;
            this.modelTreeView.StateImageList = img;
            // Hooking Disposed makes sure the model event handler is detached even when ModelDoc
            // is never reassigned.
            this.Disposed += this.ModelOverviewPane_Disposed;
            this._app = app;
        }

        /// <summary>
        /// With three run results this reads "Results (3)". With no document, or a null
        /// ModelRunResults, the null-conditionals fall through to default(int), giving "Results
        /// (0)".
        /// </summary>
        private string ResultsNodeText => $"Results ({this._modelDoc?.ModelRunResults?.Count() ?? default})";

        /// <summary>
        /// Expands the Entity Initialization Data folder, found by key, whenever the current model
        /// reports a change to its input datasets.
        /// </summary>
        private void ModelObjOnInputDatasetsChanged(Model sender, EventArgs eventArgs) {
            var dataNode = this.GetBuiltinNode(NodeKey.Data);
            dataNode.Expanded = true;
        }

        /// <summary>
        /// Every node in the tree is visited, and a node is expanded when its path string is one of
        /// the saved paths. Nodes not in the list are left as they are, not collapsed.
        /// List.Contains is a linear search, so the cost grows with node count times saved path
        /// count. This needs a non-null _modelDoc.
        /// </summary>
        private void LoadExpandState() {
            List<string> expandedNodePaths = this._modelDoc.UserPrefs.GetExpandedOverviewFolders().ToList();
            this.modelTreeView.NodesIterator.DoOperation(delegate(TreeListNode node) {
                                                             if (expandedNodePaths.Contains(node.GetPathString())) {
                                                                 node.Expanded = true;
                                                             }
                                                         });
        }

        /// <summary>
        /// Replaces the stored list with the paths of all nodes expanded right now. LoadExpandState
        /// matches on the same GetPathString values, so the two calls only agree while a node's
        /// path is unchanged.
        /// </summary>
        private void SaveExpandState() {
            List<string> expandedNodePaths = new List<string>();
            this.modelTreeView.NodesIterator.DoOperation(delegate(TreeListNode node) {
                                                             if (node.Expanded) {
                                                                 expandedNodePaths.Add(node.GetPathString());
                                                             }
                                                         });

            this._modelDoc.UserPrefs.SetExpandedOverviewFolders(expandedNodePaths);
        }

        /// <summary>
        /// The setter has to unregister before it overwrites _modelDoc. Otherwise the old model
        /// would keep its handler on this pane and could never be detached. Assigning null only
        /// unregisters; Register then does nothing.
        /// </summary>
        public ModelDocument ModelDoc {
            set {
                this.UnregisterFromModelEvents();
                this._modelDoc = value;
                this._forceExpandEntityTypesFolder = true;
                this.RegisterForModelEvents();
                this.RepopulateView();
            }
        }

        /// <summary>
        /// Subscribing a second time without unsubscribing would attach the handler twice. The
        /// ModelDoc setter avoids this by always calling Unregister first.
        /// </summary>
        private void RegisterForModelEvents() {
            if (this._modelDoc?.ModelObj != null) {
                this._modelDoc.ModelObj.InputDatasetsChanged += this.ModelObjOnInputDatasetsChanged;
            }
        }

        private void UnregisterFromModelEvents() {
            if (this._modelDoc?.ModelObj != null) {
                this._modelDoc.ModelObj.InputDatasetsChanged -= this.ModelObjOnInputDatasetsChanged;
            }
        }

        /// <summary>
        /// Detaches from the current model so that, after disposal, it no longer holds a reference
        /// to this pane through its event.
        /// </summary>
        private void ModelOverviewPane_Disposed(object sender, EventArgs e) {
            this.UnregisterFromModelEvents();
        }

        /// <summary>
        /// Adds a child under parentNodes, labelled from _nodeLabels, sets its state image index
        /// (default -1) and records it under nodeKey for GetBuiltinNode.
        /// </summary>
        private TreeListNode MakeBuiltinNode(TreeListNodes parentNodes,
                                             NodeKey nodeKey,
                                             int imageIdx = -1) {
            var node =parentNodes.Add(this._nodeLabels[nodeKey]);
            node.StateImageIndex = imageIdx;
            this._builtinNodes.Add(nodeKey, node);
            return node;
        }

        /// <summary>
        /// The search accepts only direct children of the keyed folder whose label equals nodeText
        /// under an invariant, case-insensitive comparison. For example, "truck" matches a "Truck"
        /// node in Entity Types but not one nested deeper. When nothing matches, focus is left
        /// unchanged.
        /// </summary>
        private void SelectItem(NodeKey parentKey, string nodeText) {
            var folderNode = this.GetBuiltinNode(parentKey);
            var node = this.modelTreeView.FindNode(node =>
                node.ParentNode == folderNode
                && node.IsLabeled(nodeText, StringComparison.InvariantCultureIgnoreCase));

            if (node != null) {
                this.modelTreeView.FocusedNode = node;
            }
        }

        public void SelectItem(Capsule capsule) {
            // The first matching arm wins. An EntityType goes to Data Entity Types when
            // IsDataEntity is true and to Entity Types otherwise; components and user macros have
            // their own folders. Any other capsule throws NotImplementedException, naming its
            // TargetTreeNodeType.
            var key = capsule switch
            {
                EntityType => capsule.IsDataEntity ? NodeKey.DataEntitytypes : NodeKey.Entitytypes
                , VComponent => NodeKey.Components
                , VUserMacro => NodeKey.Macros
                , _ => throw new NotImplementedException($"Selecting {capsule.TargetTreeNodeType}s is not yet implemented")
            };

            this.SelectItem(key, capsule.Name);
        }

        /// <summary>
        /// Chart managers and model maps are looked up by name among the direct children of their
        /// own folders.
        /// </summary>
        public void SelectItem(ChartManagerDefinition chartMgr) {
            this.SelectItem(NodeKey.ChartManagers, chartMgr.Name);
        }

        public void SelectItem(ModelMap modelMap) {
            this.SelectItem(NodeKey.ModelMaps, modelMap.Name);
        }

        /// <summary>
        /// Returns null for a key whose node has not been created, where the dictionary indexer
        /// would throw.
        /// </summary>
        private TreeListNode GetBuiltinNode(NodeKey nodeKey) {
            if (!this._builtinNodes.ContainsKey(nodeKey)) {
                return default;
            }

            return this._builtinNodes[nodeKey];
        }

        /// <summary>
        /// Walks up ParentNode recursively until it reaches a node with no parent. A data set node
        /// under Data Sets under Entity Initialization Data yields the Entity Initialization Data
        /// node, and a root node yields itself. Recursion depth equals the node's depth in the
        /// tree.
        /// </summary>
        private TreeListNode GetTopParent(TreeListNode node) {
            if (node.ParentNode is not null) {
                return this.GetTopParent(node.ParentNode);
            }

            return node;
        }
    }
}
