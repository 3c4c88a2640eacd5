using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraCharts;
using GarveRo.Charting;
using SynoLio;
using SynoLio.Results;

namespace GalraTia.Plotting
{
    /// <summary>
    /// The bars of one charted item of one run at one time slice: a series for each entity of the item's type, with
    /// one bar (the entity's value at the slice) at the entity's name. A series shows while the Entity Picker shows
    /// its entity. The bars of a collection share a colour unless a data style names the entity.
    /// </summary>
    public class VBarSeriesCollection
    {
        private readonly ScenarioResult _result;
        private readonly VBarChartView _parentChart;
        private readonly string _crosshairPattern;
        private List<PM_EntityData> _entities = new List<PM_EntityData>();

        public VBarSeriesCollection(ScenarioResult result, string entityTypeName, IModelTreeNode variable, VBarChartView parentChart, string crosshairPattern)
        {
            _result = result;
            EntityTypeName = entityTypeName;
            ModelVariable = variable;
            _parentChart = parentChart;
            _crosshairPattern = crosshairPattern;
        }

        public string EntityTypeName { get; }
        public IModelTreeNode ModelVariable { get; }
        public IList<VSeries> SeriesItems { get; private set; } = new List<VSeries>();
        public Series FirstSeries => SeriesItems.FirstOrDefault();
        /// <summary>For each series, whether the Entity Picker shows its entity now.</summary>
        public bool[] SeriesVisibility => _entities.Select(e => e.IsSelected).ToArray();
        /// <summary>Whether the last update made new series, which the chart must take in place of the old ones.</summary>
        public bool FullReloadRequired { get; private set; }

        /// <summary>Makes the series of every entity at the time slice, each styled by the data styles; false when the run has no values of the item.</summary>
        public bool UpdateSeries(ChartControl chartControl, ViewType viewType, VSeriesHelperStyleObject styles, int timeSlice) =>
            Update(e => true, viewType, timeSlice, e => styles.GetSeriesSettingsOfEntity(e.UniqueName, ModelVariable, _result));

        /// <summary>Makes the series of one entity only, at the chart's time slice, in the style given (the collection's colour when null).</summary>
        public bool UpdateSeries(ChartControl chartControl, string entity, ViewType viewType, VChartSeriesStyle style) =>
            Update(e => e.UniqueName == entity, viewType, _parentChart.TimeSlice, e => style);

        private bool Update(System.Func<PM_EntityData, bool> which, ViewType viewType, int timeSlice, System.Func<PM_EntityData, VChartSeriesStyle> styleOf)
        {
            var typeData = _result.ModelData?.GetEntityTypeData(EntityTypeName);
            var index = typeData?.GetVariableIndex(ModelVariable.Name);
            if (index == null)
                return false;
            var color = VChartPaletteHelper.GetColor(_parentChart.ScenarioResults.IndexOf(_result) * _parentChart.ChartedItems.Count() + _parentChart.ChartedItems.ToList().IndexOf(ModelVariable));
            var items = new List<VSeries>();
            _entities = new List<PM_EntityData>();
            foreach (var entity in typeData.Entities.Where(which))
            {
                if (entity.IsSelected && _parentChart.CounterOfPlottedSeries >= VBarChartView.MaxNumberOfSeries)
                {
                    _parentChart.IsPlottedSeriesLimitation = true;
                    break;
                }
                var series = new VSeries($"{ModelVariable.Name} ({_result.ScenarioName})", viewType, new VSeriesTag(_result, entity.UniqueName, ModelVariable))
                {
                    Visible = entity.IsSelected,
                    ArgumentScaleType = ScaleType.Qualitative,
                    CrosshairLabelPattern = _crosshairPattern ?? string.Empty,
                };
                var values = entity.VariableValues(index.Value);
                if (values != null && timeSlice >= entity.ActiveStart && timeSlice <= entity.ActiveEnd && timeSlice < values.Length)
                    series.Points.Add(new SeriesPoint(entity.UniqueName, values[timeSlice]));
                var style = styleOf(entity);
                if (style != null)
                    VSeriesUtility.SetSeriesStyle(series, style);
                else
                    series.View.Color = color;
                items.Add(series);
                _entities.Add(entity);
                if (entity.IsSelected)
                    _parentChart.CounterOfPlottedSeries++;
            }
            SeriesItems = items;
            FullReloadRequired = true;
            return true;
        }
    }
}
