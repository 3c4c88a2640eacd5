/*
 * Shows a chart manager's folder tree and, beside it, one line chart built from the model's
 * managed chart definition and the current run results. Choosing a leaf node, by click or through
 * ViewChart, routes its chart name to ShowChart, which replaces the view only when the definition
 * differs. Results passed in later are kept for the next view and forwarded to the one shown.
 * Caption and tab text follow the manager's name whenever a style proxy is assigned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GalraTia.Plotting;
using GarveRo.Charting.Management;
using GarveRo.FolderHierarchy;
using SynoLio;
using SynoLio.Results;

namespace GalraTia.ChartManager
{
    /// <summary>
    /// A chart manager's folders and charts as a tree; the chart chosen in it is shown beside, as the model's managed
    /// chart definition keeps it (variables, kind, titles, axes and series styles), with the document's runs.
    /// </summary>
    public class ChartManagerPane : UserControl, IDockableControl
    {
        private readonly ModelDocument _modelDoc;
        /// <summary>
        /// HideSelection is off so the chosen node stays highlighted while focus is in the chart.
        /// </summary>
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Left, Width = 180, HideSelection = false };
        private IEnumerable<ScenarioResult> _results;
        private IWinStyleProxy _winProxy;

        public ChartManagerPane(IAppCommandTarget app, ModelDocument modelDoc, ChartManagerDefinition chartMgr)
        {
            App = app;
            _modelDoc = modelDoc;
            TargetChartMgr = chartMgr;
            _results = modelDoc.ModelRunResults;
            // The splitter is added before the tree because WinForms docks later-added controls
            // first, so the tree takes the left edge and the splitter sits to its right.
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(_tree);
            Size = new System.Drawing.Size(700, 400);
            // Folder nodes carry no LeafItem tag, so choosing one passes null and ShowChart keeps
            // the current chart.
            _tree.AfterSelect += (sender, e) => ShowChart((e.Node?.Tag as LeafItem<ChartSpecifier>)?.Content.ChartName);
            FillTree();
        }

        public ChartManagerDefinition TargetChartMgr { get; }
        public IAppCommandTarget App { get; set; }
        /// <summary>The chart shown; null when no chart is chosen.</summary>
        public VLineChartView ChartView { get; private set; }

        public IWinStyleProxy WinProxy
        {
            get => _winProxy;
            set
            {
                _winProxy = value;
                UpdateWindowDressing();
            }
        }

        public void UpdateWindowDressing()
        {
            _winProxy?.SetCaption(TargetChartMgr.Name);
            _winProxy?.SetTabText(TargetChartMgr.Name);
        }

        /// <summary>
        /// Panes match only when they show the same manager object, compared by reference rather
        /// than by name.
        /// </summary>
        public bool Equals(IDockableControl panel) => panel is ChartManagerPane other && ReferenceEquals(other.TargetChartMgr, TargetChartMgr);

        /// <summary>The folder names down to the chosen folder or chart; none when nothing is chosen.</summary>
        public IEnumerable<string> GetSelectedItemPath() =>
            (_tree.SelectedNode?.Tag as IHierarchyItem<ChartSpecifier>)?.GetPath() ?? Enumerable.Empty<string>();

        /// <summary>Shows the manager's folders and charts as they are now and chooses the chart.</summary>
        public void ViewChart(string chartDefName)
        {
            // The tree is rebuilt first so charts and titles changed since opening are found;
            // setting SelectedNode fires AfterSelect, which shows the chart, so the later
            // ShowChart call returns at once unless no node matched.
            FillTree();
            var node = AllNodes(_tree.Nodes).FirstOrDefault(n => (n.Tag as LeafItem<ChartSpecifier>)?.Content.ChartName == chartDefName);
            if (node != null)
                _tree.SelectedNode = node;
            ShowChart(chartDefName);
        }

        public void NotifyResultsChanged(IEnumerable<ScenarioResult> results)
        {
            _results = results;
            ChartView?.NotifyResultsChanged(results);
        }

        private void FillTree()
        {
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            AddNodes(_tree.Nodes, TargetChartMgr.RootFolder);
            _tree.ExpandAll();
            _tree.EndUpdate();
        }

        private void AddNodes(TreeNodeCollection nodes, FolderItem<ChartSpecifier> folder)
        {
            foreach (var item in folder.Children)
            {
                var chartName = (item as LeafItem<ChartSpecifier>)?.Content.ChartName;
                // A leaf shows the chart's main title, or the chart name when the definition is
                // not found or its title is null.
                var node = nodes.Add(item.IsFolder ? item.Name : _modelDoc.ModelObj.GetManagedChartDef(chartName)?.MainTitleText ?? chartName);
                node.Tag = item;
                if (item is FolderItem<ChartSpecifier> subFolder)
                    AddNodes(node.Nodes, subFolder);
            }
        }

        /// <summary>
        /// Depth first, each node before its children, so the first match is the earliest in the
        /// tree.
        /// </summary>
        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes)));

        private void ShowChart(string chartDefName)
        {
            var chartDef = chartDefName == null ? null : _modelDoc.ModelObj.GetManagedChartDef(chartDefName);
            if (chartDef == null || ChartView?.ChartDefinition == chartDef)
                return;
            // Disposing the old view also removes it from Controls before the new one is added.
            ChartView?.Dispose();
            ChartView = new VLineChartView(_modelDoc, new List<IModelTreeNode>(), _results, null) { Dock = DockStyle.Fill };
            ChartView.SetPropertiesToView(chartDef);
            ChartView.App = App;
            Controls.Add(ChartView);
            // Moving the view to the front makes it dock last, so it fills only the space the tree
            // and splitter leave.
            ChartView.BringToFront();
            ChartView.Repopulate();
        }
    }
}
