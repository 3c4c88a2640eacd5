using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraCharts;
using GarveRo;
using GarveRo.Charting;
using GarveRo.Serial;
using SynoLio;
using SynoLio.Naming;
using SynoLio.Results;

namespace GalraTia.Plotting
{
    /// <summary>A chart series of one run's values of one charted item for one entity.</summary>
    public class VSeries : Series
    {
        public VSeries(string name, ViewType viewType, VSeriesTag tag) : base(name, viewType)
        {
            VTag = tag;
        }

        public VSeriesTag VTag { get; }
    }

    /// <summary>What a series shows: the run, the entity and the charted item.</summary>
    public class VSeriesTag
    {
        public VSeriesTag(ScenarioResult result, string entityName, IModelTreeNode variable)
        {
            Result = result;
            EntityName = entityName;
            Variable = variable;
        }

        public ScenarioResult Result { get; }
        public string EntityName { get; }
        public IModelTreeNode Variable { get; }

        /// <summary>The key of the series' style in the document's series settings: run, entity and item.</summary>
        public string GetSettingsId() => $"{Result.UniqueID}|{EntityName}|{(Variable.Parent as Capsule)?.Name}.{Variable.Name}";
    }

    /// <summary>Series styles set while the model is open, by series (VSeriesTag.GetSettingsId); setting one tells the open charts.</summary>
    public partial class VSeriesSettingsCollection
    {
        private readonly Dictionary<string, VChartSeriesStyle> _settings = new Dictionary<string, VChartSeriesStyle>();

        public event SettingsChangedHandler SettingsChanged;

        /// <summary>The style of the series with this key; null when none is set.</summary>
        public VChartSeriesStyle this[string key]
        {
            get => _settings.TryGetValue(key, out var style) ? style : null;
            set
            {
                _settings[key] = value;
                SettingsChanged?.Invoke(this, new SeriesSettingsChangedEventArgs(key, value));
            }
        }
    }

    /// <summary>
    /// Finds the data styles (of a chart definition, else of the model) that style a run's series: a style names a
    /// variable, and may name a run and an entity; the style naming the entity (then the run) wins.
    /// </summary>
    public class VSeriesHelperStyleObject
    {
        private readonly List<VChartDataStyle> _styles;
        private ScenarioResult _result;
        private IModelTreeNode _variable;
        private List<VChartDataStyle> _variableStyles = new List<VChartDataStyle>();

        public VSeriesHelperStyleObject(VChartDefinition chartDefinition, VBarChartScenario scenario)
            : this(chartDefinition.DataStyleCollection?.DataStyles, scenario.ScenarioResult)
        {
        }

        public VSeriesHelperStyleObject(ModelDataStyleCollection modelDataStyles, VBarChartScenario scenario)
            : this(modelDataStyles?.DataStyles, scenario.ScenarioResult)
        {
        }

        public VSeriesHelperStyleObject(IEnumerable<VChartDataStyle> styles, ScenarioResult result)
        {
            _styles = styles?.Where(s => s?.Variable != null && s.Style != null).ToList() ?? new List<VChartDataStyle>();
            _result = result;
        }

        /// <summary>Keeps the styles of this variable (for this run) for the entities asked next.</summary>
        public void FindSeriesSettingsOfVariable(IModelTreeNode variable)
        {
            _variable = variable;
            _variableStyles = _styles.Where(s => s.Variable.VariableName == variable.Name && s.Variable.ParentName == (variable.Parent as Capsule)?.Name
                                                 && (s.Result == null || s.Result.UniqueId == _result.UniqueID || s.Result.Name == _result.ScenarioName))
                .OrderByDescending(s => !string.IsNullOrEmpty(s.EntityName)).ThenByDescending(s => s.Result != null).ToList();
        }

        /// <summary>The style of the entity's series of the variable in the run; null when no style names them.</summary>
        public VChartSeriesStyle GetSeriesSettingsOfEntity(string entityName, IModelTreeNode variable, ScenarioResult result)
        {
            if (!Equals(variable, _variable) || result != _result)
            {
                _result = result;
                FindSeriesSettingsOfVariable(variable);
            }
            return _variableStyles.FirstOrDefault(s => string.IsNullOrEmpty(s.EntityName) || s.EntityName == entityName)?.Style;
        }
    }

    public static class VSeriesUtility
    {
        /// <summary>Gives the series the style's colour, line, markers, legend text and value labels.</summary>
        public static void SetSeriesStyle(VSeries series, VChartSeriesStyle style)
        {
            series.View.Color = style.Color.StringToColor();
            MarkerOptions marker = null;
            if (series.View is LineSeriesView line)
            {
                line.LineStyle.Thickness = style.Thickness;
                line.LineStyle.DashStyle = style.DashStyle;
                line.MarkerVisibility = style.MarkerVisibility ? DefaultBoolean.True : DefaultBoolean.False;
                marker = line.LineMarkerOptions;
            }
            else if (series.View is PointSeriesView point)
                marker = point.PointMarkerOptions;
            if (marker != null)
            {
                marker.Kind = style.MarkerKind;
                marker.Size = style.MarkerSize;
                marker.Color = style.MarkerColor.StringToColor();
            }
            series.LegendText = style.LegendText ?? string.Empty;
            series.LabelsVisibility = style.ShowNumbers ? DefaultBoolean.True : DefaultBoolean.Default;
        }

        /// <summary>The name a run's results give the entity type (or collection) of a capsule.</summary>
        public static string GetResultTypeName(Capsule capsule) =>
            capsule is VCollection ? NamingService.GetCollectionTypeNameFromRuntimeTypeName(capsule.RuntimeTypeName, true)
                : NamingService.RuntimeTypePathlessNameForEntity_Action_OrAttribute(capsule.RuntimeTypeName);

        /// <summary>
        /// The saved values of the item for each entity of its type in the run, by entity; none when the run did not
        /// save the item.
        /// </summary>
        public static IEnumerable<(PM_EntityData Entity, double[] Values)> GetEntityValues(ScenarioResult result, IModelTreeNode item, Capsule defaultCapsule)
        {
            var capsule = item.Parent as Capsule ?? defaultCapsule;
            var typeData = capsule == null ? null : result.ModelData?.GetEntityTypeData(GetResultTypeName(capsule));
            var index = typeData?.GetVariableIndex(item.Name);
            if (index == null)
                yield break;
            foreach (var entity in typeData.Entities)
            {
                var values = entity.VariableValues(index.Value);
                if (values != null)
                    yield return (entity, values);
            }
        }

        /// <summary>The time of a time slice of the run: its date, or its time for a run in relative time.</summary>
        public static object GetTime(ScenarioResult result, int timeSlice) =>
            result.ModelData.IsRelativeTime ? (object)result.ModelData.TimeStamp[timeSlice] : result.ModelData.TimeSlices[timeSlice];

        /// <summary>The number of time slices of the run; the last stamp of a run lies a step past its final time.</summary>
        public static int TimeSliceCount(ScenarioResult result) =>
            (result.ModelData.IsRelativeTime ? result.ModelData.TimeStamp?.Length : result.ModelData.TimeSlices?.Length) - 1 ?? 0;
    }

    public static class VLineChartViewExtensions
    {
        /// <summary>Sets an axis title's text; with Default visibility the title shows when it has text.</summary>
        public static void InitAxisTitle(AxisTitle axisTitle, string text, DefaultBoolean visibility)
        {
            axisTitle.Text = text;
            axisTitle.Visibility = visibility != DefaultBoolean.Default ? visibility : string.IsNullOrEmpty(text) ? DefaultBoolean.False : DefaultBoolean.True;
        }
    }
}
