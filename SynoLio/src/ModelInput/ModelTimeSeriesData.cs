using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using SynoLio.Naming;
using SynoLio.Variables;

namespace SynoLio.ModelInput
{
    /// <summary>
    /// The time-series input of a run: data entities (entities of data entity types), each with
    /// a series of (time, value) points per data variable and a list of value changes per
    /// attribute. The loaders add points as text; FillTimeAndValueArrays turns them into sorted
    /// time and value arrays, and CreateInterpolatedVariables puts each series onto the run's
    /// time slices.
    /// </summary>
    public class ModelTimeSeriesData : IModelTimeSeriesData
    {
        public ModelTimeSeriesData(RuntimeContext runtimeContext, ModelRunConfig modelRunConfig)
        {
            MyRuntimeContext = runtimeContext;
            RunConfig = modelRunConfig;
        }

        public RuntimeContext MyRuntimeContext { get; }
        public IModelRunConfig RunConfig { get; }

        public Dictionary<string, int> DataEntityTypeIndexes { get; set; }
        public Dictionary<string, Dictionary<string, int>> AttributeIndexesByEntityType { get; set; }
        public Dictionary<string, Dictionary<string, int>> VariableIndexesByEntityType { get; set; }

        /// <summary>
        /// The data entities by normalized entity type name and entity key.
        /// </summary>
        public Dictionary<string, Dictionary<EntityKey, DataEntity>> MapDataEntitiesByEntityTypeName { get; } =
            new Dictionary<string, Dictionary<EntityKey, DataEntity>>();

        /// <summary>
        /// Gives the data entity of this type with these key values (joined by '|' into its
        /// name), making it when there is none.
        /// </summary>
        public void CreateDataEntityRecord(RuntimeContext runtimeContext, Dictionary<string, string> keys, string runtimeTypeName,
            IModelDataSetFile dataSetFile, out DataEntity dataEntity)
        {
            var typeName = VarNameNormalizer.FromUserInputForm(runtimeTypeName);
            var name = string.Join("|", keys.Values.Select(v => v?.Trim() ?? string.Empty));
            var entityKey = new EntityKey { Name = name, UId = runtimeContext.RuntimeUIDManager.GetUID(name) };
            if (!MapDataEntitiesByEntityTypeName.TryGetValue(typeName, out var entities))
                MapDataEntitiesByEntityTypeName.Add(typeName, entities = new Dictionary<EntityKey, DataEntity>());
            if (!entities.TryGetValue(entityKey, out dataEntity))
            {
                dataEntity = new DataEntity(entityKey, typeName, ModelInputData.FindIndex(DataEntityTypeIndexes, typeName) ?? -1, dataSetFile);
                entities.Add(entityKey, dataEntity);
            }
        }

        /// <summary>
        /// Adds points to the data variable's series; a point at a time the series already has
        /// replaces it. A name that is no variable of the entity's type is ignored.
        /// </summary>
        public void AssignVariableValuesToDataEntity(DataEntity dataEntity, string variableName, string[] times, string[] values)
        {
            var index = ModelInputData.FindFieldIndex(VariableIndexesByEntityType, dataEntity.EntityTypeName, VarNameNormalizer.FromUserInputForm(variableName));
            if (index == null)
                return;
            if (!dataEntity.Variables.TryGetValue(index.Value, out var series))
                dataEntity.Variables.Add(index.Value, series = new DataSeries(VarNameNormalizer.FromUserInputForm(variableName)));
            series.AddPoints(times, values);
        }

        /// <summary>
        /// Adds value changes to the attribute's list, as for variables; each value is also put
        /// in the string table.
        /// </summary>
        public void AssignAttributeValuesToDataEntity(StringManager stringManager, DataEntity dataEntity, string attributeName, string[] times, string[] values)
        {
            var index = ModelInputData.FindFieldIndex(AttributeIndexesByEntityType, dataEntity.EntityTypeName, VarNameNormalizer.FromUserInputForm(attributeName));
            if (index == null)
                return;
            if (!dataEntity.Attributes.TryGetValue(index.Value, out var series))
                dataEntity.Attributes.Add(index.Value, series = new DataSeries(VarNameNormalizer.FromUserInputForm(attributeName)));
            foreach (var value in values)
            {
                if (value != null)
                    stringManager.GetStringIndex(value);
            }
            series.AddPoints(times, values);
        }

        /// <summary>
        /// Adds the rows of a table holding one entity at one time per row (the tidy layout): the
        /// key attribute columns (else an "EntityName" column, else the type name) name the data
        /// entity, a "Time", "DateTime" or "CalendarTime" column gives the time, and every other
        /// column is a data variable or an attribute. A column named after an input name feeds
        /// each data variable named that name plus an interpolation type ("Sales" feeds "Sales
        /// Nearest" and "Sales Locked").
        /// </summary>
        public void LoadTimeSeriesDataTable(FastInputDataTableBase dataTable, string entityTypeName)
        {
            var typeName = VarNameNormalizer.FromUserInputForm(entityTypeName);
            List<string> keyAttributes = null;
            MyRuntimeContext.KeyAttributesByEntityType?.TryGetValue(typeName, out keyAttributes);
            keyAttributes = keyAttributes ?? new List<string>();
            var columns = dataTable.Columns.Cast<DataColumn>().ToDictionary(c => c, c => VarNameNormalizer.FromUserInputForm(c.ColumnName));
            var keyColumns = keyAttributes.Select(k => columns.FirstOrDefault(c => c.Value == k).Key).ToList();
            var timeColumn = columns.FirstOrDefault(c => c.Value == "time" || c.Value == "datetime" || c.Value == "calendartime").Key;
            var nameColumn = columns.FirstOrDefault(c => c.Value == "entityname").Key;
            if (timeColumn == null)
                return;

            var variables = new Dictionary<DataColumn, List<string>>();
            var attributes = new List<DataColumn>();
            Dictionary<string, int> variableIndexes = null;
            VariableIndexesByEntityType?.TryGetValue(typeName, out variableIndexes);
            foreach (var column in columns)
            {
                if (column.Key == timeColumn || column.Key == nameColumn || keyColumns.Contains(column.Key))
                    continue;
                if (ModelInputData.FindFieldIndex(AttributeIndexesByEntityType, typeName, column.Value) != null)
                {
                    attributes.Add(column.Key);
                    continue;
                }
                var targets = (variableIndexes?.Keys ?? Enumerable.Empty<string>())
                    .Where(v => v == column.Value || DataSeries.InputName(v) == column.Value).ToList();
                if (targets.Count > 0)
                    variables.Add(column.Key, targets);
            }

            foreach (DataRow row in dataTable.Rows)
            {
                var time = Text(row[timeColumn]);
                if (time.Length == 0)
                    continue;
                var keys = new Dictionary<string, string>();
                if (keyColumns.Count > 0 && keyColumns.All(c => c != null))
                {
                    for (int i = 0; i < keyColumns.Count; i++)
                        keys.Add(keyAttributes[i], Text(row[keyColumns[i]]));
                }
                else
                    keys.Add(string.Empty, nameColumn != null && Text(row[nameColumn]).Length > 0 ? Text(row[nameColumn]) : entityTypeName);

                CreateDataEntityRecord(MyRuntimeContext, keys, typeName, null, out var dataEntity);
                foreach (var variable in variables)
                {
                    var value = Text(row[variable.Key]);
                    if (value.Length == 0)
                        continue;
                    foreach (var target in variable.Value)
                        AssignVariableValuesToDataEntity(dataEntity, target, new[] { time }, new[] { value });
                }
                foreach (var attribute in attributes)
                {
                    var value = Text(row[attribute]);
                    if (value.Length > 0)
                        AssignAttributeValuesToDataEntity(MyRuntimeContext.RuntimeStringManager, dataEntity, attribute.ColumnName, new[] { time }, new[] { value });
                }
            }
        }

        /// <summary>
        /// Turns every series' points into time and value arrays sorted by time.
        /// </summary>
        public void FillTimeAndValueArrays()
        {
            foreach (var dataEntity in MapDataEntitiesByEntityTypeName.Values.SelectMany(e => e.Values))
            {
                foreach (var series in dataEntity.Variables.Values.Concat(dataEntity.Attributes.Values))
                    series.Fill();
            }
        }

        /// <summary>
        /// Puts every variable's series onto the time slices of the time control by its
        /// interpolation type. Nothing happens without a time control.
        /// </summary>
        public void CreateInterpolatedVariables(TimeControl timeControl)
        {
            if (timeControl == null)
                return;
            foreach (var dataEntity in MapDataEntitiesByEntityTypeName.Values.SelectMany(e => e.Values))
            {
                foreach (var series in dataEntity.Variables.Values)
                    series.Interpolate(timeControl);
            }
        }

        /// <summary>
        /// Fills the arrays of the data and interpolates them onto the time control, or, when
        /// none is given, onto the time grid of the run configuration.
        /// </summary>
        public void CalculateInterpolatedValues(ModelTimeSeriesData timeSeriesData, RuntimeContext runtimeContext, TimeControl timeControl)
        {
            timeSeriesData.FillTimeAndValueArrays();
            timeSeriesData.CreateInterpolatedVariables(timeControl ?? runtimeContext.GetActiveTimeControl(timeSeriesData.RunConfig));
        }

        private static string Text(object value)
        {
            if (value == null || value == DBNull.Value)
                return string.Empty;
            if (value is DateTime date)
                return date.ToString("s", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
        }
    }

    /// <summary>
    /// One entity of a data entity type and its series, by variable and attribute index.
    /// </summary>
    public class DataEntity
    {
        public DataEntity(EntityKey entityKey, string entityTypeName, int entityTypeIndex, IModelDataSetFile dataSetFile)
        {
            EntityKey = entityKey;
            EntityTypeName = entityTypeName;
            EntityTypeIndex = entityTypeIndex;
            DataSetFile = dataSetFile;
        }

        public EntityKey EntityKey { get; }
        public string EntityTypeName { get; }
        public int EntityTypeIndex { get; }
        public IModelDataSetFile DataSetFile { get; }
        public Dictionary<int, DataSeries> Variables { get; } = new Dictionary<int, DataSeries>();
        public Dictionary<int, DataSeries> Attributes { get; } = new Dictionary<int, DataSeries>();
    }

    /// <summary>
    /// The points of one data variable or attribute. The points' times are numbers (relative
    /// time) or dates (calendar time). A variable whose name ends with an interpolation type
    /// ("sales_nearest") is read that way; any other is Locked.
    /// </summary>
    public class DataSeries
    {
        private readonly Dictionary<string, string> _points = new Dictionary<string, string>();

        public DataSeries(string name)
        {
            Name = name;
            InterpolationType = DataInterpolationType.Locked;
            foreach (DataInterpolationType type in Enum.GetValues(typeof(DataInterpolationType)))
            {
                if (name.EndsWith("_" + type.ToString().ToLowerInvariant(), StringComparison.Ordinal))
                    InterpolationType = type;
            }
        }

        public string Name { get; }
        public DataInterpolationType InterpolationType { get; }

        // Filled by Fill: the points sorted by time, with relative times or calendar times.
        public double[] Times { get; private set; } = new double[0];
        public DateTime[] CalendarTimes { get; private set; } = new DateTime[0];
        public string[] Values { get; private set; } = new string[0];
        public double[] NumericValues { get; private set; } = new double[0];

        /// <summary>
        /// Filled by Interpolate: the variable's value at each time slice (NaN where it has none).
        /// </summary>
        public double[] InterpolatedValues { get; private set; }

        /// <summary>
        /// The name without an interpolation-type suffix.
        /// </summary>
        public static string InputName(string name)
        {
            foreach (DataInterpolationType type in Enum.GetValues(typeof(DataInterpolationType)))
            {
                var suffix = "_" + type.ToString().ToLowerInvariant();
                if (name.EndsWith(suffix, StringComparison.Ordinal))
                    return name.Substring(0, name.Length - suffix.Length);
            }
            return name;
        }

        public void AddPoints(string[] times, string[] values)
        {
            for (int i = 0; i < times.Length && i < values.Length; i++)
            {
                if (!string.IsNullOrWhiteSpace(times[i]))
                    _points[times[i].Trim()] = values[i];
            }
        }

        public void Fill()
        {
            var relative = new List<KeyValuePair<double, string>>();
            var calendar = new List<KeyValuePair<DateTime, string>>();
            foreach (var point in _points)
            {
                if (double.TryParse(point.Key, NumberStyles.Float, CultureInfo.InvariantCulture, out var time))
                    relative.Add(new KeyValuePair<double, string>(time, point.Value));
                else if (DateTime.TryParse(point.Key, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                    calendar.Add(new KeyValuePair<DateTime, string>(date, point.Value));
            }
            relative.Sort((a, b) => a.Key.CompareTo(b.Key));
            calendar.Sort((a, b) => a.Key.CompareTo(b.Key));
            Times = relative.Select(p => p.Key).ToArray();
            CalendarTimes = calendar.Select(p => p.Key).ToArray();
            Values = relative.Count > 0 ? relative.Select(p => p.Value).ToArray() : calendar.Select(p => p.Value).ToArray();
            NumericValues = Values.Select(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : double.NaN).ToArray();
        }

        /// <summary>
        /// Locked: the value of the last point at or before the slice (the first point's value
        /// before it). Nearest: the value of the point nearest in time. Raw: the value of a point
        /// that falls in the slice (from the slice's time up to the next one), NaN elsewhere.
        /// </summary>
        public void Interpolate(TimeControl timeControl)
        {
            int slices = timeControl.NumberOfTimeSlices + 1;
            var values = new double[slices];
            var times = PointTimes(timeControl);
            for (int s = 0; s < slices; s++)
            {
                values[s] = double.NaN;
                if (times.Length == 0)
                    continue;
                double t = SliceTime(timeControl, s);
                int last = Array.FindLastIndex(times, p => p <= t + 1e-9);
                switch (InterpolationType)
                {
                    case DataInterpolationType.Nearest:
                        int next = Math.Min(last + 1, times.Length - 1);
                        int nearest = last < 0 ? 0 : (Math.Abs(times[next] - t) < Math.Abs(t - times[last]) ? next : last);
                        values[s] = NumericValues[nearest];
                        break;
                    case DataInterpolationType.Raw:
                        double end = s + 1 < slices ? SliceTime(timeControl, s + 1) : double.PositiveInfinity;
                        int inSlice = Array.FindIndex(times, p => p >= t - 1e-9 && p < end - 1e-9);
                        if (inSlice >= 0)
                            values[s] = NumericValues[inSlice];
                        break;
                    default:
                        values[s] = NumericValues[Math.Max(last, 0)];
                        break;
                }
            }
            InterpolatedValues = values;
        }

        /// <summary>
        /// The points' times on the time control's axis: relative times for a relative run, and
        /// for a calendar run the dates as days after the run's start, measured like the slices.
        /// </summary>
        private double[] PointTimes(TimeControl timeControl)
        {
            if (timeControl.IsRelativeTime)
                return Times;
            return CalendarTimes.Select(d => (d - timeControl.CalendarStartTime).TotalDays).ToArray();
        }

        private static double SliceTime(TimeControl timeControl, int slice)
        {
            if (timeControl.IsRelativeTime)
                return timeControl.TimeStamps != null ? timeControl.TimeStamps[slice]
                    : timeControl.RelativeStartTime + slice * timeControl.RelativeTimeStep;
            var date = timeControl.TimeSliceDates != null ? timeControl.TimeSliceDates[slice]
                : timeControl.CalendarStartTime + TimeSpan.FromTicks(timeControl.CalendarTimeStep.Ticks * slice);
            return (date - timeControl.CalendarStartTime).TotalDays;
        }
    }
}
