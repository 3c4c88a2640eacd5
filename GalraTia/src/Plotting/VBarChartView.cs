/*
 * Plots model items across scenario results as a side-by-side bar chart, with a track bar
 * underneath for choosing the time step shown. Data comes in through AddData, which records the
 * charted items, their units and the scenarios, and is called by the data constructor and by
 * NotifyResultsChanged. Repopulate then starts a BackgroundWorker: its DoWork hands the chart
 * definition and the track bar value to a VBarChartScenarioManager, and RunWorkerCompleted applies
 * the diagram, axis and annotation settings. The first paint, releasing the track bar and an
 * entity criteria change all call Repopulate, and the _isRepopulating flag keeps a second pass
 * from starting while one is under way. Style changes in the document's series settings are
 * applied straight to the matching series, and both event subscriptions are removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraCharts;
using SynoLio;
using SynoLio.Attributes;
using VenUtils;
using VenUtils.ExtensionMethods;
using GalraTia.Diagrams;
using GalraTia.ModelChangeDescriptors;
using GarveRo;
using GarveRo.Charting;
using SynoLio.Results;

namespace GalraTia.Plotting
{
    /// <summary>
    /// ChartNumber comes from a static counter and is the only thing Equals compares, so two views
    /// are the same panel only if they share that number.
    /// </summary>
    public class VBarChartView : UserControl, ICustomControlInternal, INotifyResultsChanged, IAutoScalingChildControl, ICloneable, IPopoutControl, IDockableControl
    {
        private readonly ChartTitle _nothingToDisplayTitle;
        private readonly ChartTitle _updatingTitle;
        /// <summary>
        /// Only this title is added to the chart's Titles collection in the constructor; it sits at
        /// the top, left aligned.
        /// </summary>
        private readonly ChartTitle _mainTitle;
        /// <summary>
        /// Builds the series away from the paint handler; Repopulate starts it only when it is not
        /// already busy.
        /// </summary>
        private readonly BackgroundWorker _worker = new BackgroundWorker();
        public int ChartNumber { get; set; }
        /// <summary>
        /// Null until ModelDoc is assigned.
        /// </summary>
        public VSeriesSettingsCollection SeriesSettings => ModelDoc?.ChartSeriesSettings;
        public string UniqueEntityName { get; set; }
        public int TimeSlice { get; set; }
        public PlotTypeEnum PlotType { get; set; }
        public bool IsFloatingChart { get; set; }
        public bool IsPlottedSeriesLimitation { get; set; }
        /// <summary>
        /// Set by OnCriteriaChangedEvent and cleared at the end of a full redraw in
        /// bw_RunWorkerCompleted.
        /// </summary>
        public bool HasDataVisibilityCriteriaChange { get; private set; }
        public int CounterOfPlottedSeries { get; set; }
        public int PartID { get; set; }
        public string ChartDefinitionName { get; set; }

        public VChartDefinition ChartDefinition { get; set; }

        public ChartControl ChartControl
        {
            get => _xtraChartControl;
            set => _xtraChartControl = value;
        }

        public bool IsMultipleEntityChart => true;

        /// <summary>
        /// True as soon as a second scenario result has been added through AddData.
        /// </summary>
        public bool IsMultipleScenarioChart => ScenarioResults.Count() > 1;

        public bool IsMultipleItemChart => _chartedItems.Count > 1;

        public bool IsMultipleChartElement { get; set; }

        /// <summary>
        /// Only series of type VSeries are returned; any other series on the chart is skipped.
        /// </summary>
        public IEnumerable<VSeries> ChartedSeries => _xtraChartControl.Series.OfType<VSeries>();

        public IEnumerable<Variable> ChartedVariables => _chartedItems.OfType<Variable>();

        public IEnumerable<IModelTreeNode> ChartedItems => _chartedItems;


        public IEnumerable<string> ChartedVariableNames => ChartedVariables.Select(v => v.Name);

        public IEnumerable<VCollection> ChartedCollections => _chartedItems.OfType<VCollection>();

        public IEnumerable<string> ChartedCollectionNames => ChartedCollections.Select(v => v.Name);

        public List<ScenarioResult> ScenarioResults { get; private set; }

        public Capsule EntityCapsule { get; private set; }

        private readonly List<IModelTreeNode> _chartedItems;
        private HashSet<string> _entityUniqueIdsSet = new HashSet<string>();
        private HashSet<string> _chartedItemsNamesSet = new HashSet<string>();
        /// <summary>
        /// Distinct non-empty units of the charted variables, joined by GetChartedItemsUnitsTitle
        /// to form the Y axis title.
        /// </summary>
        private HashSet<string> _chartedItemsNamesUnitsSet = new HashSet<string>();
        /// <summary>
        /// Shared by every instance and incremented in each constructor call, so views are numbered
        /// 1, 2, 3 in creation order.
        /// </summary>
        private static int _nextchartnumber = 1;
        /// <summary>
        /// Change kinds that CanChangesAffectCharts treats as unable to alter a chart.
        /// </summary>
        private static readonly List<ModelChangeType> _ignorableChangeTypes = new List<ModelChangeType>
        {
            ModelChangeType.NodesOrLinksMoved, ModelChangeType.NodeCreated, ModelChangeType.NodeDeleted,
            ModelChangeType.ModelItemCreated, ModelChangeType.UndoModelItemCreated, ModelChangeType.CloudCreated,
            ModelChangeType.UndoCloudCreated, ModelChangeType.NodeHandlesToggled
        };

        private bool _highPerformance;
        private bool _firstTimePaint = true;
        private bool _subscribed;
        private int _precision = 3;
        /// <summary>
        /// Switched to FullLongTime by AddData when any scenario's calendar time step has day
        /// fractions.
        /// </summary>
        private DateTimeFormat _dateFormat;
        private DrillDownType _drillDownOption = DrillDownType.DrillDownDisabled;
        private DefaultBoolean _axesTitlesVisibility;
        private readonly Dictionary<XYDiagramPaneBase, Tuple<AxisXBase, AxisYBase>> _axisPaneMapping = new Dictionary<XYDiagramPaneBase, Tuple<AxisXBase, AxisYBase>>();
        private DevExpress.XtraBars.Docking2010.IButton _pinToDiagramButton;

        public DefaultBoolean AxesTitlesVisibility => _axesTitlesVisibility;

        /// <summary>
        /// Shown in the text of the "SeriesLimit" annotation that the constructor adds.
        /// </summary>
        public const int MaxNumberOfSeries = 500;

        public const int MaxEntityDrillDown = 15;
        public const int MaxChartedItemsDrillDown = 15;

        private VBarChartScenarioManager _chartScenarioManager;


        private ModelDocument _modelDoc;
        public ModelDocument ModelDoc
        {
            get { return _modelDoc; }
            // Moves the SettingsChanged handler from the old document to the new one. Assigning
            // the same document returns early, so the handler is never attached twice to one
            // document.
            set
            {
                if (_modelDoc == value)
                {
                    return;
                }
                if (_modelDoc != null)
                {
                    _modelDoc.ChartSeriesSettings.SettingsChanged -= ChartSeriesSettingsOnSettingsChanged;
                }
                _modelDoc = value;
                _modelDoc.ChartSeriesSettings.SettingsChanged += ChartSeriesSettingsOnSettingsChanged;
            }
        }

        public VBarChartView()
        {
            _nothingToDisplayTitle = new ChartTitle
            {
                Alignment = StringAlignment.Center,
                Dock = ChartTitleDockStyle.Top,
                Text = "--"
            };
            _updatingTitle = new ChartTitle
            {
                Alignment = StringAlignment.Center,
                Dock = ChartTitleDockStyle.Top,
                Text = "Updating..."
            };
            _mainTitle = new ChartTitle
            {
                Alignment = StringAlignment.Near,
                Dock = ChartTitleDockStyle.Top,
                Visibility = DefaultBoolean.True,
                Font = new Font("Tahoma", 12, FontStyle.Bold)
            };
            
            // Must run before the palette and title setup below, because it creates
            // _xtraChartControl.
            InitializeComponent();

            // Uses the palette named in the application chart settings, or the chart's own palette
            // when that name is empty; colours repeat once the palette runs out.
            VChartPaletteHelper.Init(string.IsNullOrEmpty(GalraTiaSettings.Settings.ChartSettings.PaletteName) ? _xtraChartControl.PaletteName : GalraTiaSettings.Settings.ChartSettings.PaletteName, PaletteScaleMode.Repeat);

            _nothingToDisplayTitle.Font = new Font("Tahoma", 9, FontStyle.Regular);
            _nothingToDisplayTitle.TextColor = Color.Gray;

            _updatingTitle.Font = new Font("Tahoma", 9, FontStyle.Regular);
            _updatingTitle.TextColor = Color.Gray;
            _updatingTitle.Visibility = DefaultBoolean.False;
            _xtraChartControl.Titles.Add(_mainTitle);

            _mainTitle.Visibility = DefaultBoolean.True;
            _xtraChartControl.Legend.UseCheckBoxes = false;

            _chartedItems = new List<IModelTreeNode>();
            ScenarioResults = new List<ScenarioResult>();

            _worker.DoWork += bw_DoWork;
            _worker.RunWorkerCompleted += bw_RunWorkerCompleted;

            IsFloatingChart = false;
            ChartNumber = _nextchartnumber++;

            IsMultipleChartElement = false;

            // The manager gets both this view and the chart, and it builds every series the worker
            // and the completion handler ask for.
            _chartScenarioManager = new VBarChartScenarioManager(this, _xtraChartControl);
            _xtraChartControl.Legend.Visibility = DefaultBoolean.False;
            // The annotation is added at index 0, and bw_RunWorkerCompleted toggles it through
            // Annotations[0] to match IsPlottedSeriesLimitation.
            _xtraChartControl.Annotations.Add(new TextAnnotation("SeriesLimit", $"Only the first {MaxNumberOfSeries} series are shown") { Visible = false });
        }


        public VBarChartView(ModelDocument modelDoc, List<ICausalTreeNode> barChartVariables,
            List<ScenarioResult> scenarios, Capsule myOwner) : this()
        {
            // Setting ModelDoc first subscribes to its series settings before any data is added.
            ModelDoc = modelDoc;
            AddData(barChartVariables, scenarios, myOwner);
            // Reads ScenarioResults[0], so scenarios must hold at least one result when this
            // constructor is used.
            AddLablesToTrackBar();
        }

        /// <summary>
        /// The first paint starts the first drawing pass, and later paints do nothing here. If App
        /// is still null at that moment, Repopulate returns and the chart waits for a later
        /// trigger.
        /// </summary>
        private void VBarChart_Paint(object sender, PaintEventArgs e)
        {
            if (_firstTimePaint)
            {
                _firstTimePaint = false;
                Repopulate();
            }
        }

        private bool _isRepopulating;
        public void Repopulate()
        {
            // A pass already in progress absorbs the call, and _isRepopulating is cleared again in
            // bw_RunWorkerCompleted.
            if (_isRepopulating)
            {
                return;
            }
            if (App == null)
            {
                return;
            }
            _isRepopulating = true;
            // The criteria handler is attached only once, and Dispose uses _subscribed to know
            // whether to detach it.
            if (!_subscribed)
            {
                App.GetEntityCriteriaSelectorManager().OnCriteriaChanged += OnCriteriaChangedEvent;
                _subscribed = true;
            }

            if (!_worker.IsBusy)
            {
                // Invalidate followed by Update repaints the chart right away, before the worker
                // begins rebuilding the series.
                _xtraChartControl.Invalidate();
                _xtraChartControl.Update();
                _worker.RunWorkerAsync();
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            if (Parent != null)
            {
                _xtraChartControl.Visible = true;
            }

            base.OnParentChanged(e);
        }

        private void ChartSeriesSettingsOnSettingsChanged(object sender, SeriesSettingsChangedEventArgs e)
        {
            // A null style is ignored. Otherwise only the first series whose settings id equals
            // the event key is restyled, because the loop stops at the first match.
            var changeStyle = e.Settings;
            if (changeStyle == null)
            {
                return;
            }
            foreach(var series in _xtraChartControl.Series.OfType<VSeries>())
            {
                var defaultSettingKey = series.VTag.GetSettingsId();
                if (e.Key.Equals(defaultSettingKey))
                {
                    VSeriesUtility.SetSeriesStyle(series, changeStyle);
                    break;
                }
            }
        }

        private void OnCriteriaChangedEvent(object sender)
        {
            // Views without a parent ignore the change. For the others, the series counter and
            // limit flag are reset, then Repopulate runs through InvokeIfRequired on the chart
            // control.
            if (Parent != null)
            {
                HasDataVisibilityCriteriaChange = true;
                CounterOfPlottedSeries = 0;
                IsPlottedSeriesLimitation = false;
                _xtraChartControl.InvokeIfRequired(Repopulate);
            }
        }

        /// <summary>
        /// With appendScenario true, only new scenarios are appended, judged by Contains: current
        /// [A, B] plus [B, C] gives [A, B, C]. With false, the list is replaced outright. A null
        /// scenario list counts as empty, and null items are dropped.
        /// </summary>
        public void AddData(IEnumerable<IModelTreeNode> lChartedItems, IEnumerable<ScenarioResult> lScenarios,
            Capsule lEntityCapsule, bool appendScenario = true)
        {
            if (lScenarios == null)
            {
                lScenarios = new List<ScenarioResult>();
            }

            AddChartedItems(lChartedItems.Where(m => m != null).ToList());

            EntityCapsule = lEntityCapsule;
            if (!appendScenario)
            {
                ScenarioResults = lScenarios.ToList();
            }
            else
            {
                var currentResults = ScenarioResults.ToList();
                currentResults.AddRange(lScenarios.Where(result => !ScenarioResults.Contains(result)));
                ScenarioResults = currentResults;
            }

            var xYDiagram = _xtraChartControl.Diagram as XYDiagram;
            if (xYDiagram != null)
            {
                // Puts the Y axis at zero so the bars grow from the zero line.
                xYDiagram.AxisY.Alignment = AxisAlignment.Zero;
            }

            if (ScenarioResults.Any(s => s.CalendarTimeStep.HasDayFractions()))
            {
                _dateFormat = DateTimeFormat.FullLongTime;
            }
        }

        private void AddChartedItems(IEnumerable<IModelTreeNode> items)
        {
            // Skips nulls and items already charted, so repeated AddData calls never list an item
            // twice; AddChartedItem called directly does no such check.
            foreach (var item in items.Where(m => m != null && !_chartedItems.Contains(m)))
            {
                AddChartedItem(item);
            }
        }

        public void AddChartedItem(IModelTreeNode item)
        {
            // Only Variable items carry units. Two variables in "kg" and one in "m" leave "kg" and
            // "m" once each in the units set, and a null name is stored as "".
            var units = (item as Variable)?.Units ?? "";
            var itemName = item.Name ?? "";
            _chartedItemsNamesSet.Add(itemName);
            if (!string.IsNullOrEmpty(units))
            {
                _chartedItemsNamesUnitsSet.Add(units);
            }
            _chartedItems.Add(item);
        }

        /// <summary>
        /// Takes one of three paths: a worker error, an update that the scenario manager says needs
        /// no full display, or a full redraw.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failed pass is reported and the chart is left as it was, so a later change can
            // draw it again.
            if (e.Error != null)
            {
                _isRepopulating = false;
                VentityGlobals.AppGlobals.ConsoleWriter.AppendWithTimestamp(VentityGlobals.ConsolePaneWriter.Channel.Error,
                    "Error: The bar chart could not be drawn: " + e.Error.Message);
                return;
            }
            // Short path: diagram properties and the series-limit annotation are applied again,
            // and no series are rebuilt.
            if (!_chartScenarioManager.FullDisplayRequired)
            {
                _isRepopulating = false;
                _xtraChartControl.BeginInit();
                if (_xtraChartControl.Diagram is XYDiagram)
                {
                    ChartDefinition?.ChartDiagram.SetDiagramProperties(_xtraChartControl);
                }

                _xtraChartControl.Annotations[0].Visible = IsPlottedSeriesLimitation;
                _xtraChartControl.EndInit();
                return;
            }
            // if the diagram is a simple one, we should first draw a dummy series to make sure we choose the right diagram type before we draw anything
            // this will mess up our appearance settings and add an unnecessary series, so we must do this again once we're done. A bit hackish
            if (!(_xtraChartControl.Diagram is XYDiagram))
            {
                _xtraChartControl.BeginInit();
                _chartScenarioManager.AddFirstLineToChartSeries();

                _xtraChartControl.EndInit();
            }
            // Batching the series adds and the axis changes between BeginInit and EndInit keeps
            // the chart from redrawing after every step.
            _xtraChartControl.BeginInit();

            _chartScenarioManager.AddAllLinesFromScenarios();
            if (PlotType == PlotTypeEnum.ChartedSelection || PlotType == PlotTypeEnum.BarChartVariable)
            {
                // Copies the control's Text to the host caption and tab for these two plot types
                // only.
                UpdateWindowDressing();
            }

            if (_xtraChartControl.Diagram is XYDiagram diagram)
            {
                ChartDefinition?.ChartDiagram.SetDiagramProperties(_xtraChartControl);
                // The X axis is always titled "Entities" and has automatic whole and visual
                // ranges, whatever the chart definition set just before.
                diagram.AxisX.Title.Text = "Entities";
                diagram.AxisX.WholeRange.Auto = true;
                diagram.AxisX.WholeRange.AutoSideMargins = true;
                diagram.AxisX.VisualRange.Auto = true;
                SetUnitsTitleIfRequired(diagram);
            }
            _xtraChartControl.EndInit();
            _xtraChartControl.ResumeLayout();
            // Called only after the full redraw; the short path and the error path skip it.
            _chartScenarioManager.ClearRequiredFields();
            _isRepopulating = false;
            if (HasDataVisibilityCriteriaChange)
            {
                HasDataVisibilityCriteriaChange = false;
            }
            
        }

        /// <summary>
        /// Keeps a title the user typed. Only a blank title or the placeholder "Axis Title" is
        /// replaced with the units list.
        /// </summary>
        private void SetUnitsTitleIfRequired(XYDiagram xyDiagram)
        {
            if (String.IsNullOrWhiteSpace(xyDiagram.AxisY.Title?.Text))
            {
                VLineChartViewExtensions.InitAxisTitle(xyDiagram.AxisY.Title, GetChartedItemsUnitsTitle(), AxesTitlesVisibility);
                return;
            }
            if (xyDiagram.AxisY.Title.Text.Equals("Axis Title"))
            {
                VLineChartViewExtensions.InitAxisTitle(xyDiagram.AxisY.Title, GetChartedItemsUnitsTitle(), AxesTitlesVisibility);
            }
        }

        public string GetChartedItemsUnitsTitle()
        {
            // Units "kg" and "m" give the title "kg, m"; with no units the result is an empty
            // string.
            return String.Join(", ", _chartedItemsNamesUnitsSet);
        }

        /// <summary>
        /// Labels come from the first scenario only: numeric timestamps for relative time, dates
        /// otherwise. Maximum is Length - 2, so five time values give positions 0 to 3, labelled
        /// with the first four values.
        /// </summary>
        private void AddLablesToTrackBar()
        {
            trackBarControl1.Properties.Minimum = 0;
            trackBarControl1.Properties.TickFrequency = 1;
            if (ScenarioResults[0].IsRelativeTime)
            {
                var timeStep = ScenarioResults[0].ModelData.TimeStamp;
                int i = 0;
                trackBarControl1.Properties.Maximum = timeStep.Length - 2;
                foreach (double g in timeStep)
                {
                    if (i <= trackBarControl1.Properties.Maximum)
                    {
                        var label = new DevExpress.XtraEditors.Repository.TrackBarLabel(g.ToString(), i++);
                        trackBarControl1.Properties.Labels.Add(label);
                    }
                }
            }
            else
            {
                var timeStep = ScenarioResults[0].ModelData.TimeSlices;
                int i = 0;
                trackBarControl1.Properties.Maximum = timeStep.Length - 2;
                foreach (DateTime g in timeStep)
                {
                    if (i <= trackBarControl1.Properties.Maximum)
                    {
                        var label = new DevExpress.XtraEditors.Repository.TrackBarLabel(g.ToString(), i++);
                        trackBarControl1.Properties.Labels.Add(label);
                    }
                }
            }
        }

        /// <summary>
        /// The series counter and limit flag are reset at the start of every pass. A floating chart
        /// uses its own ChartDefinition, any other chart the definition looked up again by name,
        /// and trackBarControl1.Value picks the time step.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            IsPlottedSeriesLimitation = false;
            CounterOfPlottedSeries = 0;
            var chartType = ViewType.Bar;
            VChartDefinition chartDef = GetChartDefinition();
            if (IsFloatingChart)
            {
                chartDef = ChartDefinition;
            }
            _chartScenarioManager.AddScenarios(_xtraChartControl, UniqueEntityName, chartType, chartDef, ModelDoc.ModelObj.DataStyleCollection, trackBarControl1.Value);
            
            e.Result = null;
        }

        public static bool CanChangesAffectCharts(IEnumerable<IModelChangeDescriptor> changes)
        {
            // True when at least one change is of a kind not in the ignorable list. An empty list,
            // or a list holding only NodeCreated and NodesOrLinksMoved, gives false.
            return !changes.All(desc => _ignorableChangeTypes.Contains(desc.Kind));
        }

        public void SetPropertiesToView(VChartDefinition chartDef)
        {
            // Stored first, because SetMainTitleAutoProperties reads ChartDefinition rather than
            // its argument.
            ChartDefinition = chartDef;
            ChartControl.BeginInit();
            chartDef.TitleCollection.SetTitlesToControl(ChartControl);

            SetMainTitleAutoProperties(chartDef);

            chartDef.Legend.SetLegendToControl(ChartControl);
            chartDef.ChartArea.SetChartArea(ChartControl);
            chartDef.ChartDiagram.SetDiagramProperties(ChartControl);
            ChartControl.EndInit();
        }

        private void SetMainTitleAutoProperties(VChartDefinition chartDef)
        {
            // The automatic title is used only when the main title is blank or still the default
            // text. It names every charted variable, so "Sales" and "Cost" give the title "Sales,
            // Cost", written into the result of Copy(), which gets an empty title added if it has
            // none.
            if (string.Equals(VChartTitle.DEFAULT_TEXT, ChartDefinition.MainTitleText) || 
                string.IsNullOrWhiteSpace(ChartDefinition.MainTitleText))
            {
                var AutoTitleCollection = chartDef.TitleCollection.Copy();

                var Charted = ChartDefinition.ChartedItems.ToList();
                List<string> variables = new List<string>();
                foreach (var chartedItem in Charted)
                {
                    variables.Add(chartedItem.VariableName);
                }
                if (AutoTitleCollection.VChartTitles.Count == 0)
                {
                    AutoTitleCollection.VChartTitles.Add(new VChartTitle());
                }
                AutoTitleCollection.VChartTitles[0].Text = string.Join(", ", variables);
                AutoTitleCollection.SetTitlesToControl(ChartControl);
            }
        }

        private VChartDefinition GetChartDefinition()
        {
            // With an owning capsule, the definition is looked up by name in that capsule and is
            // null if the model has no capsule with that tag; otherwise it comes from the model's
            // managed charts.
            if (ChartDefinition == null)
            {
                return null;
            }
            if (EntityCapsule?.MyTag != null)
            {
                var capsule = ModelDoc.ModelObj.CapsuleByTag(EntityCapsule?.MyTag);
                return capsule?.GetChart(ChartDefinition.Name);
            }
            return ModelDoc.ModelObj.GetManagedChartDef(ChartDefinition.Name);
        }


        public void OnUpdateContainerNode(DiagramGoView v, IDiagramNode containerNode)
        {
        }

        public void OnContainerControlCreated(DiagramGoView view, IDiagramNode containerNode)
        {
        }

        public void NotifyResultsChanged(IEnumerable<ScenarioResult> results)
        {
            // Replaces the scenario list, because appendScenario is false, keeps the current
            // capsule and items, and then starts a redraw.
            AddData(new IModelTreeNode[] { }, results, EntityCapsule, false);
            Repopulate();
        }

        /// <summary>
        /// Puts the chart in row 0 and the track bar in row 1 of a one-column table, and hooks the
        /// Paint and track bar events the drawing relies on.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            errorProvider = new System.Windows.Forms.ErrorProvider(components);
            seriesPointToolTipController = new DevExpress.Utils.ToolTipController(components);
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            trackBarControl1 = new DevExpress.XtraEditors.TrackBarControl();
            _xtraChartControl = new DevExpress.XtraCharts.ChartControl();
            barSeriesView = new DevExpress.XtraCharts.SideBySideBarSeriesView();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarControl1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._xtraChartControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barSeriesView)).BeginInit();
            SuspendLayout();
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // seriesPointToolTipController
            // 
            seriesPointToolTipController.ShowBeak = true;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(trackBarControl1, 0, 1);
            tableLayoutPanel1.Controls.Add(_xtraChartControl, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 88.74538F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.25461F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new System.Drawing.Size(439, 542);
            tableLayoutPanel1.TabIndex = 2;
            // 
            // trackBarControl1
            // 
            trackBarControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            trackBarControl1.EditValue = null;
            trackBarControl1.Location = new System.Drawing.Point(3, 484);
            trackBarControl1.Name = "trackBarControl1";
            trackBarControl1.Properties.LabelAppearance.Options.UseTextOptions = true;
            trackBarControl1.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            trackBarControl1.Properties.ShowLabels = true;
            trackBarControl1.Properties.ShowValueToolTip = true;
            trackBarControl1.Size = new System.Drawing.Size(433, 55);
            trackBarControl1.TabIndex = 1;
            trackBarControl1.BeforeShowValueToolTip += trackBarControl1_BeforeShowValueToolTip;
            trackBarControl1.EditValueChanged += trackBarControl1_EditValueChanged;
            trackBarControl1.MouseUp += trackBarControl1_MouseUp;
            // 
            // _xtraChartControl
            // 
            _xtraChartControl.Dock = System.Windows.Forms.DockStyle.Fill;
            _xtraChartControl.Legend.Name = "Default Legend";
            _xtraChartControl.Location = new System.Drawing.Point(3, 3);
            _xtraChartControl.Name = "_xtraChartControl";
            _xtraChartControl.SeriesSerializable = new DevExpress.XtraCharts.Series[] {  };
            _xtraChartControl.SeriesTemplate.SeriesColorizer = null;
            _xtraChartControl.SeriesTemplate.View = barSeriesView;
            _xtraChartControl.Size = new System.Drawing.Size(433, 475);
            _xtraChartControl.TabIndex = 0;
            // 
            // VBarChartView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Margin = new System.Windows.Forms.Padding(4);
            Name = "VBarChartView";
            Size = new System.Drawing.Size(439, 542);
            Paint += VBarChart_Paint;
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarControl1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._xtraChartControl)).EndInit();
            ResumeLayout(false);

        }



        public bool AutoScalesChildControl { get; }

        public object Clone()
        {
            return null;
        }

        private IWinStyleProxy _winProxy;

        /// <summary>
        /// Setting a proxy pushes the current caption to it right away.
        /// </summary>
        public IWinStyleProxy WinProxy
        {
            get { return _winProxy; }
            set
            {
                _winProxy = value;
                UpdateWindowDressing();
            }
        }
        public IAppCommandTarget App { get; set; }


        public void UpdateWindowDressing()
        {
            // Does nothing without a proxy; otherwise the caption and the tab text both show the
            // control's Text.
            if (WinProxy != null)
            {
                WinProxy.SetCaption(Text);
                WinProxy.SetTabText(Text);
            }
        }


       
        public bool Equals(IDockableControl panel)
        {
            // Anything that is not a VBarChartView never matches.
            var otherPanel = panel as VBarChartView;
            if (otherPanel == null)
            {
                return false;
            }
            if (ChartNumber == otherPanel.ChartNumber)
            {
                return true;
            }

            return false;
        }

        public bool IsPopoutAllowed { get; }
        public void AddPinButton(Model model)
        {

        }

        public bool DoPopOut(IDiagramNode bnode, Model model, Capsule MyOwner)
        {
            return false;
        }

        public  NodeTypes NodeType { get; }
        public string GetDiagramText(DiagramGoView form)
        {
            return "";
        }

        private void trackBarControl1_EditValueChanged(object sender, EventArgs e)
        {}

        private void trackBarControl1_BeforeShowValueToolTip(object sender, DevExpress.XtraEditors.TrackBarValueToolTipEventArgs e)
        {
            // Shows the label text at the current track bar position, which is the time value set
            // by AddLablesToTrackBar.
            e.ShowArgs.ToolTip = $"DateTime : {this.trackBarControl1.Properties.Labels.GetLabelByValue(this.trackBarControl1.Value).Label}";
        }

        /// <summary>
        /// The chart is redrawn for the new time step only when the mouse is released, since
        /// EditValueChanged has an empty handler.
        /// </summary>
        private void trackBarControl1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Repopulate();
        }

        /// <summary>
        /// The two handlers are detached before the base disposal. The criteria handler is detached
        /// only when Repopulate attached it and App is still set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (App != null && _subscribed)
            {
                App.GetEntityCriteriaSelectorManager().OnCriteriaChanged -= OnCriteriaChangedEvent;
            }
            if (SeriesSettings != null)
            {
                SeriesSettings.SettingsChanged -= ChartSeriesSettingsOnSettingsChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private DevExpress.Utils.ToolTipController seriesPointToolTipController;
        private DevExpress.XtraCharts.SideBySideBarSeriesView barSeriesView;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Its Value is read in bw_DoWork and passed to the scenario manager as the time step to
        /// plot.
        /// </summary>
        private DevExpress.XtraEditors.TrackBarControl trackBarControl1;
        private DevExpress.XtraCharts.ChartControl _xtraChartControl;
    }
}
