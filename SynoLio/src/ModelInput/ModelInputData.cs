using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using SynoLio.Model;
using SynoLio.Naming;

namespace SynoLio.ModelInput
{
    /// <summary>
    /// The entity initialization data of a run: one record per entity and input time, holding the
    /// entity's key and the values of its attributes, variables and table functions by their
    /// runtime indexes. Loaders (built-in tables, Excel, CSV, sliders) add records through
    /// CreateNewFastEntityRecord and AssignFieldValueToFastEntity. Entity type and field names are
    /// matched in their normalized form (VarNameNormalizer.FromUserInputForm), ignoring case.
    /// </summary>
    public class ModelInputData : IModelInputData
    {
        private Dictionary<string, int> _entityTypeIndexes;
        private Dictionary<string, Dictionary<string, int>> _attributeIndexesByEntityType;
        private Dictionary<string, Dictionary<string, int>> _variableIndexesByEntityType;
        private Dictionary<string, Dictionary<string, int>> _tableFunctionsByEntityType;

        public ModelInputData(RuntimeContext runtimeContext)
        {
            MyRuntimeContext = runtimeContext;
        }

        public RuntimeContext MyRuntimeContext { get; }

        public bool IsNotGuiData { get; set; }

        // The index maps; until one is set, the runtime context's map is used.
        public Dictionary<string, int> EntityTypeIndexes
        {
            get => _entityTypeIndexes ?? MyRuntimeContext?.EntityTypeIndexes;
            set => _entityTypeIndexes = value;
        }

        public Dictionary<string, Dictionary<string, int>> AttributeIndexesByEntityType
        {
            get => _attributeIndexesByEntityType ?? MyRuntimeContext?.AttributeIndexesByEntityType;
            set => _attributeIndexesByEntityType = value;
        }

        public Dictionary<string, Dictionary<string, int>> VariableIndexesByEntityType
        {
            get => _variableIndexesByEntityType ?? MyRuntimeContext?.VariableIndexesByEntityType;
            set => _variableIndexesByEntityType = value;
        }

        public Dictionary<string, Dictionary<string, int>> TableFunctionsByEntityType
        {
            get => _tableFunctionsByEntityType ?? MyRuntimeContext?.TableFunctionsByEntityType;
            set => _tableFunctionsByEntityType = value;
        }

        public Dictionary<string, FastInputEntityType> MapEntitiesByEntityTypeName { get; } = new Dictionary<string, FastInputEntityType>();

        /// <summary>
        /// Records by relative input time; a record without any time counts as time 0.
        /// </summary>
        public Dictionary<double, List<FastInputEntity>> MapEntitiesByTime { get; } = new Dictionary<double, List<FastInputEntity>>();

        public Dictionary<DateTime, List<FastInputEntity>> MapEntitiesByCalendarTime { get; } = new Dictionary<DateTime, List<FastInputEntity>>();

        public double[] SortedKeysOfMapEntitiesByTime { get; set; } = new double[0];

        public DateTime[] SortedKeysOfMapEntitiesByCalendarTime { get; set; } = new DateTime[0];

        public HashSet<string> SingularEntityTypes { get; } = new HashSet<string>();

        /// <summary>
        /// Returns the record of the entity with these key values at this time, making it when
        /// there is none. keys maps key attribute names to values; a single key may be given
        /// under the empty name. The entity's name is its key values joined by '|'; the key values
        /// are also assigned to the key attributes.
        /// </summary>
        public FastInputEntity CreateNewFastEntityRecord(RuntimeContext runtimeContext, double? time, DateTime? calendarTime,
            Dictionary<string, string> keys, string entityType, int sourceId)
        {
            var typeName = VarNameNormalizer.FromUserInputForm(entityType);
            var name = string.Join("|", keys.Values.Select(v => v?.Trim() ?? string.Empty));
            var entityKey = new EntityKey
            {
                Name = name,
                UId = runtimeContext.RuntimeUIDManager.GetUID(name),
                Time = time,
                CalendarTime = calendarTime,
            };

            if (!MapEntitiesByEntityTypeName.TryGetValue(typeName, out var bucket))
            {
                bucket = new FastInputEntityType(typeName);
                MapEntitiesByEntityTypeName.Add(typeName, bucket);
            }
            if (bucket.Entities.TryGetValue(entityKey, out var existing))
                return existing;

            var entity = new FastInputEntity(entityKey, typeName, FindIndex(EntityTypeIndexes, typeName) ?? -1, time, calendarTime, sourceId);
            bucket.Entities.Add(entityKey, entity);
            if (calendarTime.HasValue)
                AddToMap(MapEntitiesByCalendarTime, calendarTime.Value, entity);
            if (time.HasValue || !calendarTime.HasValue)
                AddToMap(MapEntitiesByTime, time ?? 0.0, entity);

            List<string> keyAttributes = null;
            runtimeContext.KeyAttributesByEntityType?.TryGetValue(typeName, out keyAttributes);
            foreach (var key in keys)
            {
                var keyName = key.Key;
                if (string.IsNullOrEmpty(keyName))
                    keyName = keyAttributes?.FirstOrDefault();
                if (!string.IsNullOrEmpty(keyName))
                    AssignFieldValueToFastEntity(runtimeContext, entity, keyName, key.Value?.Trim());
            }
            return entity;
        }

        /// <summary>
        /// Gives the field of the entity's type the value: an attribute, a table function or a
        /// variable, looked up in that order by the field's normalized name. A name that is none
        /// of them is ignored.
        /// </summary>
        public void AssignFieldValueToFastEntity(RuntimeContext runtimeContext, FastInputEntity entity, string field, string value)
        {
            if (entity == null || string.IsNullOrEmpty(field))
                return;
            var fieldName = VarNameNormalizer.FromUserInputForm(field);
            int? index;
            if ((index = FindFieldIndex(AttributeIndexesByEntityType, entity.EntityTypeName, fieldName)) != null)
                entity.AttributeValues[index.Value] = value;
            else if ((index = FindFieldIndex(TableFunctionsByEntityType, entity.EntityTypeName, fieldName)) != null)
                entity.TableFunctionValues[index.Value] = value;
            else if ((index = FindFieldIndex(VariableIndexesByEntityType, entity.EntityTypeName, fieldName)) != null
                     && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                entity.VariableValues.RemoveAll(v => v.Item1 == index.Value);
                entity.VariableValues.Add(Tuple.Create(index.Value, number));
                if (MapEntitiesByEntityTypeName.TryGetValue(entity.EntityTypeName, out var bucket))
                    bucket.VariableNames[fieldName] = index.Value;
            }
        }

        /// <summary>Adds an empty record set for an entity type that has none.</summary>
        public void AddEntityTypeToInputMap(string entityType)
        {
            var typeName = VarNameNormalizer.FromUserInputForm(entityType);
            if (!MapEntitiesByEntityTypeName.ContainsKey(typeName))
                MapEntitiesByEntityTypeName.Add(typeName, new FastInputEntityType(typeName));
        }

        /// <summary>
        /// Adds the rows of a data set's entity tables (tables named after their entity type, as
        /// the tidy loader and the .vixml cache hold them): one record per row, its key from the
        /// key attribute columns (else the "EntityName" column, else type name and row number),
        /// its time from a "Time" column (a number), a "CalendarTime" column (a date) or a
        /// "DateTime" column (either), and every other non-empty cell as a field value. The
        /// "_SourceInfoTable" is skipped.
        /// </summary>
        public void LoadFastDataSet(DataSet dataSet, RuntimeContext runtimeContext)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                if (table.TableName == "_SourceInfoTable")
                    continue;
                var typeName = VarNameNormalizer.FromUserInputForm(table.TableName);
                if ((table as FastInputDataTableBase)?.IsEntityTypeSingular == true)
                    SingularEntityTypes.Add(table.TableName);

                List<string> keyAttributes = null;
                runtimeContext.KeyAttributesByEntityType?.TryGetValue(typeName, out keyAttributes);
                keyAttributes = keyAttributes ?? new List<string>();
                var columns = table.Columns.Cast<DataColumn>().ToDictionary(c => c, c => VarNameNormalizer.FromUserInputForm(c.ColumnName));
                var keyColumns = keyAttributes.Select(k => columns.FirstOrDefault(c => c.Value == k).Key).ToList();
                var timeColumns = columns.Where(c => c.Value == "time" || c.Value == "calendartime" || c.Value == "datetime").Select(c => c.Key).ToList();
                var nameColumn = columns.FirstOrDefault(c => c.Value == "entityname").Key;

                for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
                {
                    DataRow row = table.Rows[rowIndex];
                    double? time = null;
                    DateTime? calendarTime = null;
                    foreach (var column in timeColumns)
                    {
                        var text = CellText(row[column]);
                        if (row[column] is DateTime date)
                            calendarTime = date;
                        else if (columns[column] != "calendartime" && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                            time = number;
                        else if (columns[column] != "time" && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed))
                            calendarTime = parsed;
                    }

                    var keys = new Dictionary<string, string>();
                    if (keyColumns.Count > 0 && keyColumns.All(c => c != null && CellText(row[c]).Length > 0))
                    {
                        for (int i = 0; i < keyColumns.Count; i++)
                            keys.Add(keyAttributes[i], CellText(row[keyColumns[i]]));
                    }
                    else if (nameColumn != null && CellText(row[nameColumn]).Length > 0)
                        keys.Add(string.Empty, CellText(row[nameColumn]));
                    else
                        keys.Add(string.Empty, table.TableName + "_" + rowIndex);

                    var entity = CreateNewFastEntityRecord(runtimeContext, time, calendarTime, keys, table.TableName, -1);
                    foreach (var column in columns)
                    {
                        var text = CellText(row[column.Key]);
                        if (text.Length > 0 && !timeColumns.Contains(column.Key) && !keyColumns.Contains(column.Key))
                            AssignFieldValueToFastEntity(runtimeContext, entity, column.Key.ColumnName, text);
                    }
                }
            }
        }

        private static string CellText(object value)
        {
            if (value == null || value == DBNull.Value)
                return string.Empty;
            return Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
        }

        private static void AddToMap<T>(Dictionary<T, List<FastInputEntity>> map, T key, FastInputEntity entity)
        {
            if (!map.TryGetValue(key, out var list))
            {
                list = new List<FastInputEntity>();
                map.Add(key, list);
            }
            list.Add(entity);
        }

        /// <summary>
        /// The index of a name in a map keyed by normalized names: the exact key first, then
        /// ignoring case; null when absent.
        /// </summary>
        internal static int? FindIndex(Dictionary<string, int> map, string name)
        {
            if (map == null || name == null)
                return null;
            if (map.TryGetValue(name, out var index))
                return index;
            foreach (var entry in map)
            {
                if (string.Equals(entry.Key, name, StringComparison.OrdinalIgnoreCase))
                    return entry.Value;
            }
            return null;
        }

        internal static int? FindFieldIndex(Dictionary<string, Dictionary<string, int>> maps, string typeName, string fieldName)
        {
            if (maps == null)
                return null;
            if (!maps.TryGetValue(typeName, out var fields))
                fields = maps.FirstOrDefault(m => string.Equals(m.Key, typeName, StringComparison.OrdinalIgnoreCase)).Value;
            return FindIndex(fields, fieldName);
        }
    }

    /// <summary>
    /// The input records of one entity type, by entity key.
    /// </summary>
    public class FastInputEntityType
    {
        public FastInputEntityType(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public Dictionary<EntityKey, FastInputEntity> Entities { get; } = new Dictionary<EntityKey, FastInputEntity>();
        /// <summary>The variables the records give values to: normalized name to runtime index.</summary>
        public Dictionary<string, int> VariableNames { get; } = new Dictionary<string, int>();
    }

    /// <summary>
    /// One input record: an entity at an input time with the values given for its fields, by the
    /// fields' runtime indexes (attribute and table function values as text).
    /// </summary>
    public class FastInputEntity
    {
        public FastInputEntity(EntityKey entityKey, string entityTypeName, int entityTypeIndex, double? time, DateTime? calendarTime, int sourceId)
        {
            EntityKey = entityKey;
            EntityTypeName = entityTypeName;
            EntityTypeIndex = entityTypeIndex;
            Time = time;
            CalendarTime = calendarTime;
            SourceId = sourceId;
        }

        public EntityKey EntityKey { get; }
        public string EntityTypeName { get; }
        public int EntityTypeIndex { get; }
        public double? Time { get; }
        public DateTime? CalendarTime { get; }
        public int SourceId { get; }
        public Dictionary<int, string> AttributeValues { get; } = new Dictionary<int, string>();
        /// <summary>Variable values as numbers, by runtime index.</summary>
        public List<Tuple<int, double>> VariableValues { get; } = new List<Tuple<int, double>>();
        public Dictionary<int, string> TableFunctionValues { get; } = new Dictionary<int, string>();
    }

    /// <summary>
    /// Loaded entity initialization data of one data file, cached by the hash of the file's bytes.
    /// </summary>
    public class FastInitializationDataSource
    {
        public string FileHash { get; set; }
        public IModelDataSetFile InitializationDataFile { get; set; }
        public IModelInputData EntityInitializationData { get; set; }
    }

    /// <summary>
    /// Input records by the time slice of a run at which they apply: the first slice at or after
    /// the record's input time. Records after the last slice are left out.
    /// </summary>
    public class ModelTimeAlignedInputData
    {
        public Dictionary<int, List<FastInputEntity>> EntitiesByTimeSlice { get; } = new Dictionary<int, List<FastInputEntity>>();

        public static ModelTimeAlignedInputData AlignInputData(IModelInputData modelInputData, TimeControl timeControl)
        {
            var result = new ModelTimeAlignedInputData();
            int slices = timeControl.NumberOfTimeSlices + 1;
            if (timeControl.IsRelativeTime)
            {
                double tolerance = Math.Abs(timeControl.RelativeTimeStep) * 1e-9;
                foreach (var entry in modelInputData.MapEntitiesByTime)
                {
                    int slice = 0;
                    while (slice < slices && SliceTime(timeControl, slice) < entry.Key - tolerance)
                        slice++;
                    result.Add(slice < slices ? slice : -1, entry.Value);
                }
            }
            else
            {
                foreach (var entry in modelInputData.MapEntitiesByCalendarTime)
                {
                    int slice = timeControl.TimeSliceDates == null ? -1
                        : Array.FindIndex(timeControl.TimeSliceDates, d => d >= entry.Key);
                    result.Add(slice, entry.Value);
                }
            }
            return result;
        }

        private static double SliceTime(TimeControl timeControl, int slice)
        {
            return timeControl.TimeStamps != null ? timeControl.TimeStamps[slice]
                : timeControl.RelativeStartTime + slice * timeControl.RelativeTimeStep;
        }

        private void Add(int slice, List<FastInputEntity> entities)
        {
            if (slice < 0)
                return;
            if (!EntitiesByTimeSlice.TryGetValue(slice, out var list))
                EntitiesByTimeSlice.Add(slice, list = new List<FastInputEntity>());
            list.AddRange(entities);
        }
    }
}
