using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraCharts;
using GalraTia.Diagrams;
using GarveRo;
using GarveRo.Charting;
using SynoLio;
using SynoLio.Results;
using VenUtils.ExtensionMethods;

namespace GalraTia.Plotting
{
    /// <summary>
    /// A line chart of charted items over time: a series for each run, item and entity the Entity Picker shows (at
    /// most MaxNumberOfSeries), styled by the document's series settings, else the chart's data styles (the model's
    /// for a chart without a definition), else the palette. It is a docked window, the chart of a diagram's plot node
    /// (its chart definition in the node's capsule) or a chart of the chart manager. It draws again when the Entity
    /// Picker's choice, the results or a series setting change.
    /// </summary>
    public class VLineChartView : UserControl, ICustomControlInternal, INotifyResultsChanged, IPopoutControl
    {
        public const int MaxNumberOfSeries = 500;
        public const int MaxEntityDrillDown = 15;
        public const int MaxChartedItemsDrillDown = 15;
        /// <summary>Charts with more series than this show no legend.</summary>
        private const int MaxLegendItems = 25;
        private static int _nextChartNumber = 1;

        private readonly ChartControl _chart = new ChartControl { Dock = DockStyle.Fill };
        private readonly ChartTitle _mainTitle = new ChartTitle { Alignment = StringAlignment.Near, Font = new Font("Tahoma", 12, FontStyle.Bold), Visibility = DefaultBoolean.True };
        private readonly TextAnnotation _limitNote = new TextAnnotation("SeriesLimit", $"Only the first {MaxNumberOfSeries} series are shown") { Visible = false };
        private readonly List<IModelTreeNode> _chartedItems = new List<IModelTreeNode>();
        private IModelTreeNode _drillDownItem;
        private DrillDownType _drillDown = DrillDownType.DrillDownDisabled;
        private ModelDocument _modelDoc;
        private IAppCommandTarget _app;
        private IWinStyleProxy _winProxy;

        public VLineChartView()
        {
            ChartNumber = _nextChartNumber++;
            Text = "Chart " + ChartNumber;
            _chart.Titles.Add(_mainTitle);
            _chart.Annotations.Add(_limitNote);
            Controls.Add(_chart);
            Size = new Size(400, 300);
        }

        public VLineChartView(ModelDocument modelDoc, List<IModelTreeNode> chartedItems, IEnumerable<ScenarioResult> results, Capsule owner) : this()
        {
            ModelDoc = modelDoc;
            AddData(chartedItems ?? new List<IModelTreeNode>(), results, owner);
        }

        /// <summary>A chart of the causes or uses (chartedItems) of drillDownItem, which is charted first.</summary>
        public VLineChartView(ModelDocument modelDoc, IModelTreeNode drillDownItem, List<IModelTreeNode> chartedItems, IEnumerable<ScenarioResult> results, Capsule owner, DrillDownType drillDown)
            : this(modelDoc, chartedItems, results, owner)
        {
            _drillDownItem = drillDownItem;
            _drillDown = drillDown;
        }

        public int ChartNumber { get; }
        public PlotTypeEnum PlotType { get; set; }
        /// <summary>Positive while the chart waits to be pinned to a diagram (DiagramForm embeds it at the next click).</summary>
        public int PartID { get; set; }
        /// <summary>A chart made from a definition of its own, not looked up in the model.</summary>
        public bool IsFloatingChart { get; set; }
        /// <summary>The one entity the chart shows; empty for all.</summary>
        public string UniqueEntityName { get; set; }
        public ViewType ChartType { get; set; } = ViewType.Line;
        public VChartDefinition ChartDefinition { get; private set; }
        public ChartControl ChartControl => _chart;
        public List<IModelTreeNode> ChartedItems => _chartedItems;
        public List<ScenarioResult> ScenarioResults { get; private set; } = new List<ScenarioResult>();
        public Capsule EntityCapsule { get; private set; }
        public bool IsPlottedSeriesLimitation { get; private set; }
        public IEnumerable<VSeries> ChartedSeries => _chart.Series.OfType<VSeries>();

        public ModelDocument ModelDoc
        {
            get => _modelDoc;
            set
            {
                if (_modelDoc != null)
                    _modelDoc.ChartSeriesSettings.SettingsChanged -= ChartSeriesSettingsOnSettingsChanged;
                _modelDoc = value;
                if (_modelDoc != null)
                    _modelDoc.ChartSeriesSettings.SettingsChanged += ChartSeriesSettingsOnSettingsChanged;
            }
        }

        /// <summary>The chart follows the Entity Picker of the application it is given.</summary>
        public IAppCommandTarget App
        {
            get => _app;
            set
            {
                if (_app != null)
                    _app.GetEntityCriteriaSelectorManager().OnCriteriaChanged -= OnCriteriaChanged;
                _app = value;
                if (_app != null)
                    _app.GetEntityCriteriaSelectorManager().OnCriteriaChanged += OnCriteriaChanged;
            }
        }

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
            _winProxy?.SetCaption(Text);
            _winProxy?.SetTabText(Text);
        }

        public bool Equals(IDockableControl panel) => panel is VLineChartView other && other.ChartNumber == ChartNumber;

        /// <summary>Adds the items not charted yet and the successful runs not shown yet.</summary>
        public void AddData(IEnumerable<IModelTreeNode> chartedItems, IEnumerable<ScenarioResult> results, Capsule owner)
        {
            foreach (var item in chartedItems)
                AddChartedItem(item);
            ScenarioResults.AddRange((results ?? Enumerable.Empty<ScenarioResult>()).Where(r => r.RanSuccessfully && !ScenarioResults.Contains(r)));
            EntityCapsule = owner;
        }

        public void AddChartedItem(IModelTreeNode item)
        {
            if (item != null && !_chartedItems.Contains(item))
                _chartedItems.Add(item);
        }

        /// <summary>
        /// Shows the chart of a definition: its titles, legend, look and axes, its kind and its charted variables (those
        /// the model still has).
        /// </summary>
        public void SetPropertiesToView(VChartDefinition chartDef)
        {
            ChartDefinition = chartDef;
            ChartType = chartDef.ChartType;
            _chartedItems.Clear();
            foreach (var item in chartDef.ChartedItems)
                AddChartedItem(ModelDoc?.ModelObj.CapsuleByTag(item.OwnerTag)?.GetVariable(item.VariableName));
            _chart.BeginInit();
            chartDef.TitleCollection.SetTitlesToControl(_chart);
            chartDef.Legend.SetLegendToControl(_chart);
            chartDef.ChartArea.SetChartArea(_chart);
            chartDef.ChartDiagram.SetDiagramProperties(_chart);
            _chart.EndInit();
        }

        /// <summary>Draws the series again from the results, the charted items and the Entity Picker's choice.</summary>
        public void Repopulate()
        {
            var items = _drillDown == DrillDownType.DrillDownDisabled || _drillDownItem == null ? _chartedItems
                : new[] { _drillDownItem }.Concat(_chartedItems.Where(i => !Equals(i, _drillDownItem))).Take(MaxChartedItemsDrillDown + 1).ToList();
            var scenarios = ChartDefinition?.ScenarioCollection?.ScenarioNameList;
            var results = ScenarioResults.Where(r => r.ModelData != null && r.ModelData.ScenarioIsVisible && (scenarios == null || scenarios.Count == 0 || scenarios.Contains(r.ScenarioName))).ToList();
            var modelStyles = ChartDefinition?.DataStyleCollection?.DataStyles.Count > 0 ? ChartDefinition.DataStyleCollection.DataStyles : ModelDoc?.ModelObj.DataStyleCollection?.DataStyles;
            VChartPaletteHelper.Init(GalraTiaSettings.Settings.ChartSettings.PaletteName, PaletteScaleMode.Repeat);
            IsPlottedSeriesLimitation = false;
            var series = new List<Series>();
            foreach (var result in results)
            {
                var styles = new VSeriesHelperStyleObject(modelStyles, result);
                foreach (var item in items)
                {
                    styles.FindSeriesSettingsOfVariable(item);
                    var entities = VSeriesUtility.GetEntityValues(result, item, EntityCapsule)
                        .Where(e => e.Entity.IsSelected && (string.IsNullOrEmpty(UniqueEntityName) || e.Entity.UniqueName == UniqueEntityName));
                    foreach (var (entity, values) in _drillDown == DrillDownType.DrillDownDisabled ? entities : entities.Take(MaxEntityDrillDown))
                    {
                        if (series.Count >= MaxNumberOfSeries)
                        {
                            IsPlottedSeriesLimitation = true;
                            break;
                        }
                        series.Add(MakeSeries(result, item, entity, values, results.Count > 1, styles));
                    }
                }
            }

            _chart.BeginInit();
            _chart.Series.Clear();
            _chart.Series.AddRange(series.ToArray());
            _limitNote.Visible = IsPlottedSeriesLimitation;
            if (ChartDefinition == null)
            {
                _chart.Legend.Visibility = series.Count > 1 && series.Count <= MaxLegendItems ? DefaultBoolean.True : DefaultBoolean.False;
                _mainTitle.Text = PlotType == PlotTypeEnum.Causes ? "Causes of " + _drillDownItem?.Name
                    : PlotType == PlotTypeEnum.Uses ? "Uses of " + _drillDownItem?.Name : string.Join(", ", items.Select(i => i.Name));
                Text = $"Chart {ChartNumber}: {_mainTitle.Text}";
                UpdateWindowDressing();
            }
            else if ((string.IsNullOrWhiteSpace(ChartDefinition.MainTitleText) || ChartDefinition.MainTitleText == VChartTitle.DEFAULT_TEXT) && _chart.Titles.Count > 0)
                _chart.Titles[0].Text = string.Join(", ", items.Select(i => i.Name));
            if (_chart.Diagram is XYDiagram diagram && (ChartDefinition == null || string.IsNullOrWhiteSpace(diagram.AxisY.Title.Text)))
                VLineChartViewExtensions.InitAxisTitle(diagram.AxisY.Title, string.Join(", ", items.OfType<Variable>().Select(v => v.Units).Where(u => !string.IsNullOrEmpty(u)).Distinct()), DefaultBoolean.Default);
            _chart.EndInit();
        }

        private VSeries MakeSeries(ScenarioResult result, IModelTreeNode item, PM_EntityData entity, double[] values, bool manyRuns, VSeriesHelperStyleObject styles)
        {
            var name = entity.UniqueName + (_chartedItems.Count > 1 || _drillDownItem != null ? "." + item.Name : "") + (manyRuns ? " (" + result.ScenarioName + ")" : "");
            var series = new VSeries(name, ChartType, new VSeriesTag(result, entity.UniqueName, item)) { CrosshairLabelPattern = "{S}: {V:G6}" };
            int last = Math.Min(Math.Min(entity.ActiveEnd, values.Length - 1), VSeriesUtility.TimeSliceCount(result) - 1);
            for (int t = Math.Max(0, entity.ActiveStart); t <= last; t++)
                series.Points.Add(new SeriesPoint(VSeriesUtility.GetTime(result, t), values[t]));
            var style = ModelDoc?.ChartSeriesSettings[series.VTag.GetSettingsId()] ?? styles.GetSeriesSettingsOfEntity(entity.UniqueName, item, result);
            if (style != null)
                VSeriesUtility.SetSeriesStyle(series, style);
            else
                series.View.Color = VChartPaletteHelper.GetNextColor();
            return series;
        }

        private void ChartSeriesSettingsOnSettingsChanged(object sender, SeriesSettingsChangedEventArgs e)
        {
            if (e.Settings == null)
                return;
            foreach (var series in ChartedSeries.Where(s => s.VTag.GetSettingsId() == e.Key))
                VSeriesUtility.SetSeriesStyle(series, e.Settings);
            _chart.Invalidate();
        }

        private void OnCriteriaChanged(object sender)
        {
            if (Parent != null)
                _chart.InvokeIfRequired(Repopulate);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Repopulate();
        }

        public void NotifyResultsChanged(IEnumerable<ScenarioResult> results)
        {
            ScenarioResults = results.Where(r => r.RanSuccessfully).ToList();
            Repopulate();
        }

        /// <summary>A plot node's chart: the chart definition its node names in its capsule, with the document's runs.</summary>
        public void OnContainerControlCreated(DiagramGoView view, IDiagramNode containerNode)
        {
            ModelDoc = view.TheModelDoc;
            App = view.App;
            ScenarioResults = ModelDoc.ModelRunResults.Where(r => r.RanSuccessfully).ToList();
            OnUpdateContainerNode(view, containerNode);
        }

        public void OnUpdateContainerNode(DiagramGoView v, IDiagramNode containerNode)
        {
            var capsule = ModelDoc?.ModelObj.CapsuleByTag(containerNode.OwnerTag);
            var chartDef = capsule?.GetChart(containerNode.MemberName);
            if (chartDef == null)
                return;
            EntityCapsule = capsule;
            SetPropertiesToView(chartDef);
            Repopulate();
        }

        public bool IsPopoutAllowed => ChartDefinition != null;

        /// <summary>
        /// Gives a docked chart its Pin to Diagram button: a click marks the chart to be pinned and shows a cross on
        /// every open diagram of the model, the next click on one of them makes the plot node there.
        /// </summary>
        public void AddPinButton(Model model)
        {
            var pin = new Button { Text = "Pin to Diagram", Dock = DockStyle.Top };
            pin.Click += (s, e) =>
            {
                PartID = ChartNumber;
                foreach (var capsule in model.AllCapsules)
                    foreach (var diagram in capsule.AllDiagrams)
                    {
                        var form = App?.DoGetDiagramForm(capsule.MyTag, diagram.Name);
                        if (form != null)
                            form.MyView.DefaultCursor = Cursors.Cross;
                    }
            };
            Controls.Add(pin);
        }

        /// <summary>Opens the chart of a plot node as a docked window of its own.</summary>
        public bool DoPopOut(IDiagramNode bnode, Model model, Capsule MyOwner)
        {
            if (ChartDefinition == null || App == null)
                return false;
            var chart = new VLineChartView(ModelDoc, new List<IModelTreeNode>(), ScenarioResults, EntityCapsule) { IsFloatingChart = true };
            chart.SetPropertiesToView(ChartDefinition);
            App.RegisterNewDockablePanel(chart);
            chart.App = App;
            return true;
        }

        public NodeTypes NodeType => NodeTypes.Plot;

        public string GetDiagramText(DiagramGoView form) => ChartDefinition?.MainTitleText ?? Text;

        protected override void Dispose(bool disposing)
        {
            App = null;
            ModelDoc = null;
            base.Dispose(disposing);
        }
    }
}
