/*
 * Dockable chart of one entity's data over time, built only from its active points. The data
 * constructors store the data, the point index and the variable name and set the title, but draw
 * nothing. UpdateSeriesData must then be called to build the series, and calling it again replaces
 * them. By default one spline shows the variable; with showXYData, X, Y, Z and the variable each
 * get their own pane and Y axis, and constant lines mark the value and date of the point at Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraCharts;
using SynoLio;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Data;
using GarveRo;
using Series = DevExpress.XtraCharts.Series;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.DataViewers
{
    public partial class PlotDialog : Control, IDockableControl
    {
        public void UpdateWindowDressing()
        {
            if (WinProxy != null)
            {
                WinProxy.SetCaption("Plot for - " + Text);
                WinProxy.SetTabText(Text);
            }
        }

        private IWinStyleProxy _winProxy;

        /// <summary>
        /// Can be set only once, and a second assignment throws. Setting it copies Text into the
        /// caption and tab text.
        /// </summary>
        public IWinStyleProxy WinProxy
        {
            get { return _winProxy; }
            set
            {
                if (_winProxy != null)
                {
                    throw new InvalidOperationException("Already set!");
                }
                _winProxy = value;
                UpdateWindowDressing();
            }
        }

        public IAppCommandTarget App { get; set; }

        /// <summary>
        /// Two plots match when they hold the same data object and the same variable name. Any
        /// other panel never matches.
        /// </summary>
        public bool Equals(IDockableControl panel)
        {
            if (panel is PlotDialog)
            {
                var d2 = panel as PlotDialog;
                return EntityData == d2.EntityData && VariableName == d2.VariableName;
            }

            return false;
        }

        private ICoordinates EntityData;

        private int Index;

        /// <summary>
        /// Name of the primary data variable
        /// </summary>
        private readonly string VariableName;

        public Dictionary<string, string> Units { get; }

        /// <summary>
        /// Leaves EntityData null, so UpdateSeriesData needs one of the other constructors.
        /// </summary>
        public PlotDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plots the Size values under the label "Size".
        /// </summary>
        public PlotDialog(ICoordinates spatialData, int Index)
            : this(spatialData, Index, "Size")
        { }

        public PlotDialog(ICoordinates spatialData, int Index, string varname) : this()
        {
            // Units is null unless the data is a SpatialViewer3DEntityDataWrapper with units set.
            Units =
                (spatialData as SpatialViewer3DEntityDataWrapper)?.Units;
            VariableName = varname;
            EntityData = spatialData;
            this.Index = Index;
            chartControl1.DataSource = spatialData;
            // Location[Index] must be an in-range EntitySpatialPoint, or reading Date throws.
            Text = $"{spatialData.UniqueIdentifier} at {(spatialData.Location[Index] as EntitySpatialPoint).Date}";
        }

        /// <summary>
        /// Replaces the series already present with a new set.
        /// </summary>
        public void UpdateSeriesData(bool showXYData = false)
        {
            // Clearing series, constant lines and titles first lets repeated calls rebuild the
            // chart instead of adding to it.
            var diagram = chartControl1.Diagram as XYDiagram;
            chartControl1.Series.Clear();
            diagram.AxisX.ConstantLines.Clear();
            diagram.AxisY.ConstantLines.Clear();
            chartControl1.Titles.Clear();
            chartControl1.Titles.Add(new ChartTitle { Text = VariableName });
            if (showXYData)
            {
                // VariableName must not be X, Y or Z, since adding a duplicate key to this
                // dictionary throws.
                var names = new Dictionary<string, Series>()
                {
                    {"X", new Series(GetUnit("X"), ViewType.Spline)},
                    {"Y", new Series(GetUnit("Y"), ViewType.Spline)},
                    {"Z", new Series(GetUnit("Z"), ViewType.Spline)},
                };
                names.Add(VariableName, new Series(GetUnit(VariableName), ViewType.Spline));
                var ConstantLineData = new Dictionary<string, double>()
                {
                    {"X", (EntityData.Location[Index] as EntitySpatialPoint).X},
                    {"Y", (EntityData.Location[Index] as EntitySpatialPoint).Y},
                    {"Z", (EntityData.Location[Index] as EntitySpatialPoint).Z},
                };
                // Constant line values come from the point at Index. The variable's value is
                // always that point's Size, whatever VariableName says.
                ConstantLineData.Add(VariableName, (EntityData.Location[Index] as EntitySpatialPoint).Size);

                // Inactive points are skipped, so each series covers only the active index range.
                foreach (var m in EntityData.Location.OfType<EntitySpatialPoint>().Where(m => m.Active))
                {
                    names["X"].Points.Add(new SeriesPoint(m.Date, m.X));
                    names["Y"].Points.Add(new SeriesPoint(m.Date, m.Y));
                    names["Z"].Points.Add(new SeriesPoint(m.Date, m.Z));
                    names[VariableName].Points.Add(new SeriesPoint(m.Date, m.Size));
                }

                diagram.SecondaryAxesX.Clear();
                diagram.SecondaryAxesY.Clear();
                diagram.AxisY.CustomLabels.Clear();
                // Panes and secondary axes from an earlier call are removed. The default pane and
                // primary X axis are hidden, so only the per-variable panes show.
                diagram.Panes.Clear();
                diagram.DefaultPane.Visibility = ChartElementVisibility.Hidden;
                diagram.AxisX.Visibility = DefaultBoolean.False;
                foreach (var name in names)
                {
                    var varname = name.Key;
                    chartControl1.Series.Add(name.Value);
                    // Each key gets a pane and a secondary Y axis of the same name. Zero side
                    // margins fit the axis range to the data, and a constant line marks the value
                    // at Index.
                    var pane = new XYDiagramPane(varname);

                    var secondaryAxis = new SecondaryAxisY
                    {
                        Name = varname,
                        Alignment =
                            AxisAlignment.Near
                    };
                    secondaryAxis.GridLines.Visible = true;
                    secondaryAxis.WholeRange.SideMarginsValue = 0;
                    secondaryAxis.VisualRange.SideMarginsValue = 0;
                    secondaryAxis.ConstantLines.Add(new ConstantLine(varname + " at current date",
                        ConstantLineData[varname]));

                    diagram.Panes.Add(pane);
                    diagram.SecondaryAxesY.Add(secondaryAxis);
                    (name.Value.View as XYDiagramSeriesViewBase).Pane = pane;
                    (name.Value.View as XYDiagramSeriesViewBase).AxisY = secondaryAxis;
                }

            }
            else
            {
                // Plots active points as (Date, Size) on the primary axes, with a horizontal line
                // at the Size of the point at Index.
                var series = new Series(GetUnit(VariableName), ViewType.Spline);
                var points = EntityData.Location.Where(m => m.Active).Select(m =>
                    new SeriesPoint((m as EntitySpatialPoint).Date, (m as EntitySpatialPoint).Size));
                series.Points.AddRange(points.ToArray());
                chartControl1.Series.Add(series);
                diagram.AxisY.ConstantLines.Add(new ConstantLine(VariableName + " at current date",
                    (EntityData.Location[Index] as EntitySpatialPoint).Size));
            }
            // The current-date line goes on the primary X axis in both modes.
            if (Index >= 0)
                diagram.AxisX.ConstantLines.Add(new ConstantLine("Current date",
                    (EntityData.Location[Index] as EntitySpatialPoint).Date));
        }

        /// <summary>
        /// Combines name and unit into something suitable for chart axes and data labels
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetUnit(string name)
        {
            // Adds the unit in brackets when Units has a non-empty entry, so "Size" with unit "kg"
            // becomes "Size(kg)". A null Units or a missing unit leaves just "Size".
            string unit = null;
            Units?.TryGetValue(name, out unit);
            return name +
                   (string.IsNullOrEmpty(unit)
                       ? ""
                       : "(" + unit + ")");
        }
    }
}
