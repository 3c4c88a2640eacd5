/*
 * Compares two scenario results entity by entity and stores the differences as DataTables in
 * DiffDS. Compare first merges the two time axes (relative timestamps or calendar slices) into one
 * sorted axis, with index maps from each result's steps to merged positions. A runtime setting
 * then picks one of two paths: a single unified table of component, element and entity rows sorted
 * by time, or one table per entity type with a "(1)"/"(2)" column pair for each attribute and
 * variable. Anything present in only one result is reported as an existence row, and common items
 * are compared step by step (strings ignoring case, numbers within a tolerance). Name-index maps,
 * per-entity value maps and the difference counter are fields that Compare sets before the row
 * builders read them, and Compare returns true only if no difference was counted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VenUtils;
using SynoLio.Naming;
using SynoLio.Results;

namespace VE_RuntimeManager
{
    public sealed class ScenarioResultDiff
    {
        /// <summary>
        /// The two results being compared. The first result's values always go to the "(1)" column
        /// or the first scenario column, and the second result's values to the "(2)" column or the
        /// second scenario column.
        /// </summary>
        public readonly ScenarioResult Result1;
        public readonly ScenarioResult Result2;

        /// <summary>
        /// Running count of differences for the current Compare call. It is reset at the start of
        /// Compare and incremented by every row builder; CheckTerminate compares it with _maxDiffs.
        /// </summary>
        int _diffCount = 0;

        /// <summary>
        /// Merged time axis for relative time (_timeStamps) or calendar time (_timeSlices). Only
        /// the one matching IsRelativeTime is filled, and GetTime reads that one.
        /// </summary>
        double[] _timeStamps;
        DateTime[] _timeSlices;

        /// <summary>
        /// For the per-type-table path, these hold the current entity type's names: common name
        /// -&gt; (index in result 1, index in result 2), plus index -&gt; name for names found on
        /// one side only. They are rebuilt for each entity type before CreateDataRow reads them.
        /// </summary>
        Dictionary<string, KeyValuePair<int, int>> _commonAttributeNames = null;
        Dictionary<int, string> _attributeNamesOnlyIn1 = null;
        Dictionary<int, string> _attributeNamesOnlyIn2 = null;

        Dictionary<string, KeyValuePair<int, int>> _commonVariableNames = null;
        Dictionary<int, string> _variableNamesOnlyIn1 = null;
        Dictionary<int, string> _variableNamesOnlyIn2 = null;

        /// <summary>
        /// Values of the entity currently being written, keyed by attribute or variable index, with
        /// one array entry per step. These must be set for the entity before CreateDataRow is
        /// called.
        /// </summary>
        Dictionary<int, string[]> _attributeValues1;
        Dictionary<int, string[]> _attributeValues2;

        Dictionary<int, double[]> _variableValues1;
        Dictionary<int, double[]> _variableValues2;

        /// <summary>
        /// Tolerance used for numeric and relative-time comparisons. It is floored in Compare, and
        /// _tolerancePercent tells MathUtils.IsApprox whether it is a percentage.
        /// </summary>
        double _tolerance;
        bool _tolerancePercent;

        /// <summary>
        /// Entities of the current type in result 2, keyed by unique name. Matched entries are
        /// removed while result 1 is scanned, so the entries left afterwards exist only in result
        /// 2.
        /// </summary>
        Dictionary<string, PM_EntityData> _edt2Entities;

        /// <summary>
        /// For each step index of result 1 (or result 2), its position on the merged time axis.
        /// Each array is one entry longer than its time axis, and that last entry stays zero.
        /// </summary>
        int[] _indexMap1;
        int[] _indexMap2;
        
        public bool IsRelativeTime { get; set; }

        /// <summary>
        /// Upper bound on counted differences before the per-type-table path stops; zero or less
        /// means no bound.
        /// </summary>
        int _maxDiffs;

        public string UniqueID { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Output tables. Empty tables and all-null columns are removed by CleanDiffs before
        /// Compare returns.
        /// </summary>
        public DataSet DiffDS { get; private set; }

        public ScenarioResultDiff(ScenarioResult result1, ScenarioResult result2)
        {
            Result1 = result1;
            Result2 = result2;

            // Label built from both scenario names, for example "Diff(Base, Test)". The property
            // is settable, so callers may replace it.
            UniqueID = "Diff(" + Result1.ScenarioName + ", " + Result2.ScenarioName + ")";
        }

        /// <summary>
        /// Returns the merged-axis time at idx, boxed as a double or a DateTime to match the
        /// DateTime column type chosen in CreateEntityTable. It assumes Compare already built the
        /// matching merged array.
        /// </summary>
        object GetTime(int idx)
        {
            return IsRelativeTime ? (object)_timeStamps[idx] : _timeSlices[idx];
        }
        /// <summary>
        /// Runs the comparison and returns true only when zero differences were found. It returns
        /// false if the time modes differ, if any difference was counted, or if the maxDiffs limit
        /// stopped the per-type-table path early. Message is set in each of these cases.
        /// </summary>
        public bool Compare(double tolerance, bool isTolerancePercent, bool onlyCommon, int maxDiffs)
        {
            // Mixing relative and calendar time cannot share one merged axis, so Compare stops
            // here with no tables built.
            if (Result1.IsRelativeTime != Result2.IsRelativeTime)
            {
                Message = "Results compared have different time mode";
                return false;
            }

            _maxDiffs = maxDiffs;
            // The tolerance is never below a floor: a request of 0 becomes 1e-6 in percent mode
            // and 1e-16 otherwise, while a request of 0.5 stays 0.5.
            _tolerance = Math.Max(tolerance, isTolerancePercent ? 1e-6 : 1e-16);
            _tolerancePercent = isTolerancePercent;
            IsRelativeTime = Result1.IsRelativeTime;
            _diffCount = 0;

            //prepare merged time table
            string timeColumnName;
            Type timeColumnType;
            // Both paths need the merged axis and index maps. The column name and type chosen here
            // keep the unified table's time column in the same mode as the results.
            if (IsRelativeTime)
            {
                _timeStamps = CreateMergedTimestamps(out _indexMap1, out _indexMap2);
                timeColumnName = "Time";
                timeColumnType = typeof(double);
            }
            else
            {
                _timeSlices = CreateMergedTimeslices(out _indexMap1, out _indexMap2);
                timeColumnName = "CalendarTime";
                timeColumnType = typeof(DateTime);
            }

            DiffDS = new DataSet { DataSetName = "Diff" };
            // The runtime setting chooses the unified single-table output. Otherwise one table per
            // entity type is produced.
            if (RuntimeSettings.Settings.NewCompareToSettings.EnableNewCompareTo)
            {
                //**NEW COMPARETO CODE STARTS HERE**
                DataTable unifiedTable = new DataTable();
                // Unified schema: the component (entity type) and its kind, the element (attribute
                // or variable) and its kind, the entity name, the time, and one string column per
                // scenario named after it. Rows are added positionally in this column order.
                unifiedTable.Columns.Add("Component", typeof(string));
                unifiedTable.Columns.Add("ComponentType", typeof(string));
                unifiedTable.Columns.Add("Element", typeof(string));
                unifiedTable.Columns.Add("ElementType", typeof(string));
                unifiedTable.Columns.Add("EntityID", typeof(string));
                unifiedTable.Columns.Add(timeColumnName, timeColumnType).AllowDBNull = true;
                unifiedTable.Columns.Add(Result1.ScenarioName, typeof(string));
                unifiedTable.Columns.Add(Result2.ScenarioName, typeof(string));

                // Each entity type present in only one result gets a single row with no element,
                // entity or time, and counts as one difference.
                string[] edtNamesInResultOneOnly = Result1.ModelData.EntityTypeNames.Except(Result2.ModelData.EntityTypeNames).ToArray();
                string[] edtNamesInResultTwoOnly = Result2.ModelData.EntityTypeNames.Except(Result1.ModelData.EntityTypeNames).ToArray();
                AddNonCommonEntityTypes(edtNamesInResultOneOnly, Result1, unifiedTable);
                AddNonCommonEntityTypes(edtNamesInResultTwoOnly, Result2, unifiedTable);

                string[] commonEntityTypeNames = Result1.ModelData.EntityTypeNames.Intersect(Result2.ModelData.EntityTypeNames).ToArray();
                foreach (string entityTypeName in commonEntityTypeNames)
                {
                    // The denormalized type name is both the Component value and the basis for its
                    // kind: a name containing "[" is labeled "Collection", any other "Entity".
                    var denormalizedName = VarNameNormalizer.DenormalizeEntityTypeName(entityTypeName);
                    var type = (denormalizedName.Contains("[")) ? "Collection" : "Entity";
                    PM_EntityTypeData edt1 = Result1.ModelData.GetEntityTypeData(entityTypeName);
                    PM_EntityTypeData edt2 = Result2.ModelData.GetEntityTypeData(entityTypeName);

                    //find common names and mapping between indexes
                    HashSet<string> commonAttributeNames = new HashSet<string>();
                    HashSet<string> commonVariableNames = new HashSet<string>();

                    // The second call swaps the arguments, giving the names only in result 2. Both
                    // calls add the shared normalized names to the same set, which removes
                    // duplicates. The returned dictionaries map each name's index to its
                    // denormalized name.
                    Dictionary<int, string> attributesOnlyInOne = FindAttributesOnlyInResultOne(edt1, edt2, commonAttributeNames);
                    Dictionary<int, string> attributesOnlyInTwo = FindAttributesOnlyInResultOne(edt2, edt1, commonAttributeNames);
                    string[] attributes1 = attributesOnlyInOne.Values.ToArray();
                    string[] attributes2 = attributesOnlyInTwo.Values.ToArray();
                    AddNonCommonElements(attributes1, "Attribute", Result1, unifiedTable, denormalizedName, type);
                    AddNonCommonElements(attributes2, "Attribute", Result2, unifiedTable, denormalizedName, type);

                    Dictionary<int, string> variablesOnlyInOne = FindVariablesOnlyInResultOne(edt1, edt2, commonVariableNames);
                    Dictionary<int, string> variablesOnlyInTwo = FindVariablesOnlyInResultOne(edt2, edt1, commonVariableNames);
                    string[] variables1 = variablesOnlyInOne.Values.ToArray();
                    string[] variables2 = variablesOnlyInTwo.Values.ToArray();
                    AddNonCommonElements(variables1, "Variable", Result1, unifiedTable, denormalizedName, type);
                    AddNonCommonElements(variables2, "Variable", Result2, unifiedTable, denormalizedName, type);

                    // Turns each shared name into its (index in result 1, index in result 2) pair.
                    // A name is kept only if both types resolve it to an index, and the first pair
                    // wins if a name repeats.
                    Dictionary<string, KeyValuePair<int, int>> commonAttributeNameIndexes = new Dictionary<string, KeyValuePair<int, int>>();
                    foreach (string attributeName in commonAttributeNames)
                    {
                        int? idx1 = edt1.GetAttributeIndex(attributeName);
                        int? idx2 = edt2.GetAttributeIndex(attributeName);
                        if (idx1.HasValue && idx2.HasValue)
                        {
                            KeyValuePair<int, int> kvp = new KeyValuePair<int, int>(idx1.Value, idx2.Value);
                            if (!commonAttributeNameIndexes.ContainsKey(attributeName))
                                commonAttributeNameIndexes.Add(attributeName, kvp);
                        }
                    }

                    Dictionary<string, KeyValuePair<int, int>> commonVariableNameIndexes = new Dictionary<string, KeyValuePair<int, int>>();
                    foreach (string variableName in commonVariableNames)
                    {
                        int? idx1 = edt1.GetVariableIndex(variableName);
                        int? idx2 = edt2.GetVariableIndex(variableName);
                        if (idx1.HasValue && idx2.HasValue)
                        {
                            KeyValuePair<int, int> kvp = new KeyValuePair<int, int>(idx1.Value, idx2.Value);
                            if (!commonVariableNameIndexes.ContainsKey(variableName))
                                commonVariableNameIndexes.Add(variableName, kvp);
                        }
                    }

                    // Entities keyed by unique name. Key matching ignores case unless the string
                    // settings require case-sensitive keys.
                    var entitiesInResultOne = GetEntities(edt1);
                    var entitiesInResultTwo = GetEntities(edt2);

                    //find common entity uniquenames
                    HashSet<string> commonEntities = new HashSet<string>();
                    // Writes existence rows for entities in only one result. Both calls also
                    // collect the shared unique names into commonEntities.
                    AddToTableEntitiesOnlyInResultOne(entitiesInResultOne, entitiesInResultTwo, Result1, unifiedTable, denormalizedName, type, commonEntities);
                    AddToTableEntitiesOnlyInResultOne(entitiesInResultTwo, entitiesInResultOne, Result2, unifiedTable, denormalizedName, type, commonEntities);
                    // The relative-time compare matches steps within the tolerance, while the
                    // calendar-time compare needs exactly equal DateTime values.
                    if (IsRelativeTime)
                    {
                        FindDifferencesInCommonElementsRelativeTime(commonEntities, entitiesInResultOne, entitiesInResultTwo, commonAttributeNameIndexes, commonVariableNameIndexes, denormalizedName, type, unifiedTable);
                    }
                    else
                    {
                        FindDifferencesInCommonElementsCalendarTime(commonEntities, entitiesInResultOne, entitiesInResultTwo, commonAttributeNameIndexes, commonVariableNameIndexes, denormalizedName, type, unifiedTable);
                    }
                }

                // SortTable returns a new table ordered by time ascending, and that copy is what
                // goes into DiffDS.
                var sortedTable = SortTable(unifiedTable, timeColumnName, "asc");
                DiffDS.Tables.Add(sortedTable);
            }
            else
            {
                //**OLD COMPARETO CODE STARTS HERE**
                DiffDS = new DataSet
                {
                    DataSetName = "Diff"
                };
                // The per-type-table path builds one table per entity type: first the types
                // present in both results, then the types present in only one.
                var commonEntityTypeNames = Result1.ModelData.EntityTypeNames.Intersect(Result2.ModelData.EntityTypeNames).ToArray();
                var uniqueEntityTypeNamesR1 = Result1.ModelData.EntityTypeNames.Except(Result2.ModelData.EntityTypeNames).ToArray();
                var uniqueEntityTypeNamesR2 = Result2.ModelData.EntityTypeNames.Except(Result1.ModelData.EntityTypeNames).ToArray();

                foreach (var entityTypeName in commonEntityTypeNames)
                {
                    PM_EntityTypeData edt1 = Result1.ModelData.GetEntityTypeData(entityTypeName);
                    PM_EntityTypeData edt2 = Result2.ModelData.GetEntityTypeData(entityTypeName);

                    //find common names and mapping between indexes
                    _commonAttributeNames = new Dictionary<string, KeyValuePair<int, int>>();

                    // Attributes are matched by normalized name, and a shared name maps to its
                    // index pair in each type. Variables are matched by their plain names.
                    foreach (string attributeName in edt1.NormalizedAttributeNames.Intersect(edt2.NormalizedAttributeNames))
                    {
                        int? idx1 = edt1.GetAttributeIndex(attributeName);
                        int? idx2 = edt2.GetAttributeIndex(attributeName);

                        if (idx1.HasValue && idx2.HasValue)
                        {
                            KeyValuePair<int, int> kvp = new KeyValuePair<int, int>(idx1.Value, idx2.Value);
                            if (!_commonAttributeNames.ContainsKey(attributeName))
                                _commonAttributeNames.Add(attributeName, kvp);
                        }
                    }
                    // Only-in-one attributes are keyed by their index in their own type. The
                    // lookup assumes every normalized name resolves to an index, since .Value is
                    // read without a check.
                    _attributeNamesOnlyIn1 = edt1.NormalizedAttributeNames.Except(edt2.NormalizedAttributeNames).ToDictionary(a => edt1.GetAttributeIndex(a).Value, a => a);
                    _attributeNamesOnlyIn2 = edt2.NormalizedAttributeNames.Except(edt1.NormalizedAttributeNames).ToDictionary(a => edt2.GetAttributeIndex(a).Value, a => a);

                    _commonVariableNames = new Dictionary<string, KeyValuePair<int, int>>();
                    foreach (string variableName in edt1.VariableNames.Intersect(edt2.VariableNames))
                    {
                        int? idx1 = edt1.GetVariableIndex(variableName);
                        int? idx2 = edt2.GetVariableIndex(variableName);
                        if (idx1.HasValue && idx2.HasValue)
                        {
                            KeyValuePair<int, int> kvp = new KeyValuePair<int, int>(idx1.Value, idx2.Value);
                            if (!_commonVariableNames.ContainsKey(variableName))
                                _commonVariableNames.Add(variableName, kvp);
                        }
                    }

                    _variableNamesOnlyIn1 = edt1.VariableNames.Except(edt2.VariableNames).ToDictionary(v => edt1.GetVariableIndex(v).Value, v => v);
                    _variableNamesOnlyIn2 = edt2.VariableNames.Except(edt1.VariableNames).ToDictionary(v => edt2.GetVariableIndex(v).Value, v => v);

                    // Columns are created in this order: common attributes, attributes only in 1,
                    // attributes only in 2, then the same three groups for variables. Each group
                    // gets a "(1)" and a "(2)" column per name.
                    DataTable table = CreateEntityTable(entityTypeName, _commonAttributeNames.Keys, _attributeNamesOnlyIn1.Values, _attributeNamesOnlyIn2.Values, _commonVariableNames.Keys, _variableNamesOnlyIn1.Values, _variableNamesOnlyIn2.Values);
                    _edt2Entities = GetEntities(edt2);

                    foreach (PM_EntityData ed1 in edt1.Entities)
                    {
                        _attributeValues1 = GetAttributeValues(ed1);
                        _variableValues1 = GetVariableValues(ed1);

                        PM_EntityData ed2;
                        // A match is removed from _edt2Entities so that, after this loop, only
                        // result-2-only entities remain for the second loop below.
                        if (_edt2Entities.TryGetValue(ed1.UniqueName, out ed2))
                        {
                            _edt2Entities.Remove(ed1.UniqueName);

                            _attributeValues2 = GetAttributeValues(ed2);
                            _variableValues2 = GetVariableValues(ed2);

                            // This is a two-pointer merge over the steps each entity is active.
                            // The pointer whose merged position is smaller advances alone, and
                            // equal positions advance both. Example: merged axis [0,1,2,3], where
                            // result 1 has steps at 0,1,3 and result 2 at 1,2,3. This gives a
                            // result-1-only row at 0, a paired row at 1, a result-2-only row at 2
                            // and a paired row at 3.
                            int start1 = ed1.ActiveStart;
                            int start2 = ed2.ActiveStart;
                            // This walks both activity ranges in time order on the merged axis.
                            // A time that only one side is active at gets a row with only that
                            // side present.
                            while (start1 <= ed1.ActiveEnd || start2 <= ed2.ActiveEnd)
                            {
                                //entities getting activated or deactivated
                                if (start1 > ed1.ActiveEnd || (start2 <= ed2.ActiveEnd && _indexMap1[start1] > _indexMap2[start2]))
                                {
                                    // Result 2 is active at an earlier merged time, or result 1
                                    // has run out of steps. Only result 2's side is written, so
                                    // every common element differs from a null or NaN value.
                                    DataRow row = CreateDataRow(table, null, start1, ed2, start2, GetTime(_indexMap2[start2]));
                                    if (start2 <= ed2.ActiveEnd)
                                    {
                                        start2++;
                                    }
                                }
                                else if (start2 > ed2.ActiveEnd || _indexMap2[start2] > _indexMap1[start1])
                                {
                                    DataRow row = CreateDataRow(table, ed1, start1, null, start2, GetTime(_indexMap1[start1]));
                                    if (start1 <= ed1.ActiveEnd)
                                    {
                                        start1++;
                                    }
                                }
                                else
                                {
                                    // Same merged time on both sides: a row is kept only if some
                                    // value differs or an only-in-one name exists.
                                    DataRow row = CreateDataRow(table, ed1, start1, ed2, start2, GetTime(_indexMap1[start1]));
                                    if (start1 <= ed1.ActiveEnd)
                                    {
                                        start1++;
                                    }
                                    if (start2 <= ed2.ActiveEnd)
                                    {
                                        start2++;
                                    }
                                }
                                // Checked after every step, so a limit hit inside an entity stops
                                // the whole Compare. CheckTerminate has already set Message and
                                // cleaned the tables.
                                if (CheckTerminate()) return false;
                            }
                        }
                        else
                        {
                            //it exists in result 1 but not in result 2
                            if (!AddEntityRows(table, ed1, true)) return false;
                        }
                    }
                    // Entities left here had no counterpart in result 1, so every active step is
                    // written with only result 2's side filled.
                    foreach (var pair in _edt2Entities)
                    {
                        PM_EntityData ed2 = pair.Value;

                        //it exists in result 2 but not in result 1
                        if (!AddEntityRows(table, ed2, false)) return false;
                    }
                }

                // An entity type found in only one result gets a table made from its own names.
                // Every name is registered as only-in-that-result, so every active step adds a
                // row.
                foreach (var edtName in uniqueEntityTypeNamesR1)
                {
                    PM_EntityTypeData edt1 = Result1.ModelData.GetEntityTypeData(edtName);
                    SetNamesOfTypeInOneResult(edt1, true);
                    DataTable table = CreateEntityTable(edtName, edt1.AttributeNames, edt1.VariableNames);
                    foreach (PM_EntityData ed in edt1.Entities)
                    {
                        if (!AddEntityRows(table, ed, true)) return false;
                    }
                }

                foreach (var edtName in uniqueEntityTypeNamesR2)
                {
                    PM_EntityTypeData edt2 = Result2.ModelData.GetEntityTypeData(edtName);
                    SetNamesOfTypeInOneResult(edt2, false);
                    DataTable table = CreateEntityTable(edtName, edt2.AttributeNames, edt2.VariableNames);
                    foreach (PM_EntityData ed in edt2.Entities)
                    {
                        if (!AddEntityRows(table, ed, false)) return false;
                    }
                }
            }

            // Message holds the final count. CleanDiffs then drops the empty tables and columns
            // from either path.
            Message = "Found " + _diffCount + " differences";
            CleanDiffs();

            return _diffCount == 0;
        }

        /// <summary>
        /// For each entity present in both results, this compares steps pairwise from their start
        /// steps and writes unified rows. The entity is reported once if its start times differ
        /// beyond the tolerance. Otherwise steps are compared until one step shows any difference
        /// or a time mismatch, and then comparison of that entity stops.
        /// </summary>
        void FindDifferencesInCommonElementsRelativeTime(HashSet<string> commonEntities, Dictionary<string, PM_EntityData> entitiesInResultOne, 
            Dictionary<string, PM_EntityData> entitiesInResultTwo, Dictionary<string, KeyValuePair<int, int>> mapCommonAttributeNameIndexes, 
            Dictionary<string, KeyValuePair<int, int>> mapCommonVariableNameIndexes, string component, string componentType, DataTable table)
        {
            foreach (string entity in commonEntities)
            {
                PM_EntityData ed1 = entitiesInResultOne[entity];
                PM_EntityData ed2 = entitiesInResultTwo[entity];

                Dictionary<int, string[]> attributeValues1 = GetAttributeValues(ed1);
                Dictionary<int, double[]> variableValues1 = GetVariableValues(ed1);

                Dictionary<int, string[]> attributeValues2 = GetAttributeValues(ed2);
                Dictionary<int, double[]> variableValues2 = GetVariableValues(ed2);

                int start1 = ed1.ActiveStart;
                int start2 = ed2.ActiveStart;

                // Start times that differ give one row at the earlier time. For example, starts at
                // 0 and 5 give a row at 0 with result 1 "Exists" and result 2 "No instance till
                // 5". No values are compared for that entity.
                double startTime1 = Result1.ModelData.TimeStamp[ed1.ActiveStart];
                double startTime2 = Result2.ModelData.TimeStamp[ed2.ActiveStart];
                if (!MathUtils.IsApprox(startTime1, startTime2, _tolerance, _tolerancePercent))
                {
                    if (startTime1 < startTime2)
                    {
                        table.Rows.Add(component, componentType, null, null, ed1.UniqueName, startTime1, "Exists", "No instance till " + startTime2);
                    }
                    else
                    {
                        table.Rows.Add(component, componentType, null, null, ed1.UniqueName, startTime2, "No instance till " + startTime1, "Exists");
                    }

                    _diffCount++;
                    continue;
                }
                var isTimeMismatch = false;
                // The loop runs while either side still has active steps. Both pointers always
                // advance together, so one side can go past its own ActiveEnd while the other is
                // still active.
                while (start1 <= ed1.ActiveEnd || start2 <= ed2.ActiveEnd)
                {
                    if (isTimeMismatch)
                    {
                        break;
                    }

                    // A pointer past the end of its time axis reuses the last timestamp instead of
                    // indexing out of range.
                    double time1 = start1 < Result1.ModelData.TimeStamp.Length ? Result1.ModelData.TimeStamp[start1] : Result1.ModelData.TimeStamp[start1 - 1];
                    double time2 = start2 < Result2.ModelData.TimeStamp.Length ? Result2.ModelData.TimeStamp[start2] : Result2.ModelData.TimeStamp[start2 - 1];

                    if (MathUtils.IsApprox(time1, time2, _tolerance, _tolerancePercent))
                    {
                        foreach (var pair in mapCommonAttributeNameIndexes)
                        {
                            var indices = pair.Value;
                            var idx1 = indices.Key;
                            var idx2 = indices.Value;

                            // Attribute values are compared ignoring case. A missing array or an
                            // index past its end reads as null, so null against a value counts as
                            // a difference.
                            string v1 = GetInnerVal(attributeValues1, idx1, start1, null);
                            string v2 = GetInnerVal(attributeValues2, idx2, start2, null);

                            if (string.Compare(v1, v2, StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                table.Rows.Add(component, componentType, pair.Key, "Attribute", ed1.UniqueName, time1, v1, v2);


                                // All differences at this step are still written. The flag only
                                // stops the loop before the next step.
                                isTimeMismatch = true;
                                _diffCount++;
                            }
                        }

                        foreach (var pair in mapCommonVariableNameIndexes)
                        {
                            var indices = pair.Value;
                            var idx1 = indices.Key;
                            var idx2 = indices.Value;

                            // Variables missing at this step read as NaN. MathUtils.IsApprox
                            // decides whether they match within the tolerance.
                            double v1 = GetInnerVal(variableValues1, idx1, start1, double.NaN);
                            double v2 = GetInnerVal(variableValues2, idx2, start2, double.NaN);

                            if (!MathUtils.IsApprox(v1, v2, _tolerance, _tolerancePercent))
                            {
                                table.Rows.Add(component, componentType, pair.Key, "Variable", ed1.UniqueName, time1, v1, v2);

                                isTimeMismatch = true;
                                _diffCount++;
                            }
                        }
                        start1++;
                        start2++;
                    }
                    else
                    {
                        // see if there exists any remaining time/s in input which is in changed input result, if not then we are comparing changed from V2 and unchanged from V1 or vice versa.
                        isTimeMismatch = true;
                        _diffCount++;
                        // Only the earlier of the two times is checked, and it is checked by exact
                        // equality against every timestamp of the other result. If the other
                        // result lacks that time, the earlier side was active at a time the other
                        // never had, giving "Active"/"Inactive". If not, the row is written at the
                        // later time with the opposite labels.
                        if (time1 < time2)
                        {
                            if (Array.IndexOf(Result2.ModelData.TimeStamp, time1) < 0)
                            {
                                table.Rows.Add(component, componentType, null, null, ed1.UniqueName, time1, "Active", "Inactive");
                            }
                            else
                            {
                                table.Rows.Add(component, componentType, null, null, ed1.UniqueName, time2, "Inactive", "Active");
                            }
                        }
                        else
                        {
                            if (Array.IndexOf(Result1.ModelData.TimeStamp, time2) < 0)
                            {
                                table.Rows.Add(component, componentType, null, null, ed1.UniqueName, time2, "Inactive", "Active");
                            }
                            else
                            {
                                table.Rows.Add(component, componentType, null, null, ed1.UniqueName, time1, "Active", "Inactive");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same step walk as the relative-time version, except that times must be exactly equal
        /// DateTime values rather than within the tolerance.
        /// </summary>
        void FindDifferencesInCommonElementsCalendarTime(HashSet<string> commonEntities, Dictionary<string, PM_EntityData> entitiesInResultOne, 
            Dictionary<string, PM_EntityData> entitiesInResultTwo, Dictionary<string, KeyValuePair<int, int>> mapCommonAttributeNameIndexes, 
            Dictionary<string, KeyValuePair<int, int>> mapCommonVariableNameIndexes, string component, string componentType, DataTable table)
        {
            foreach (string entity in commonEntities)
            {
                PM_EntityData ed1 = entitiesInResultOne[entity];
                PM_EntityData ed2 = entitiesInResultTwo[entity];

                Dictionary<int, string[]> attributeValues1 = GetAttributeValues(ed1);
                Dictionary<int, double[]> variableValues1 = GetVariableValues(ed1);

                Dictionary<int, string[]> attributeValues2 = GetAttributeValues(ed2);
                Dictionary<int, double[]> variableValues2 = GetVariableValues(ed2);

                int start1 = ed1.ActiveStart;
                int start2 = ed2.ActiveStart;

                DateTime startTime1 = Result1.ModelData.TimeSlices[ed1.ActiveStart];
                DateTime startTime2 = Result2.ModelData.TimeSlices[ed2.ActiveStart];
                // Calendar start times must match exactly. Any difference gives one row at the
                // earlier time, and that entity's values are not compared.
                if (!startTime1.Equals(startTime2))
                {
                    if (startTime1 < startTime2)
                    {
                        table.Rows.Add(component, componentType, null, null, ed1.UniqueName, startTime1, "Exists", "No instance till " + startTime2);
                    }
                    else
                    {
                        table.Rows.Add(component, componentType, null, null, ed1.UniqueName, startTime2, "No instance till " + startTime1, "Exists");
                    }

                    _diffCount++;
                    continue;
                }
                var isTimeMismatch = false;
                while (start1 <= ed1.ActiveEnd || start2 <= ed2.ActiveEnd)
                {
                    if (isTimeMismatch)
                    {
                        break;
                    }

                    // Past the end of the calendar axis, the last slice is reused.
                    DateTime time1 = (start1 < Result1.ModelData.TimeSlices.Length) ? Result1.ModelData.TimeSlices[start1] : Result1.ModelData.TimeSlices[start1 - 1];
                    DateTime time2 = (start2 < Result2.ModelData.TimeSlices.Length) ? Result2.ModelData.TimeSlices[start2] : Result2.ModelData.TimeSlices[start2 - 1];

                    if (time1.Equals(time2))
                    {
                        foreach (var pair in mapCommonAttributeNameIndexes)
                        {
                            var indices = pair.Value;
                            var idx1 = indices.Key;
                            var idx2 = indices.Value;

                            string v1 = GetInnerVal(attributeValues1, idx1, start1, null);
                            string v2 = GetInnerVal(attributeValues2, idx2, start2, null);

                            if (string.Compare(v1, v2, StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                table.Rows.Add(component, componentType, pair.Key, "Attribute", ed1.UniqueName, time1, v1, v2);

                                isTimeMismatch = true;
                                _diffCount++;
                            }
                        }

                        foreach (var pair in mapCommonVariableNameIndexes)
                        {
                            var indices = pair.Value;
                            var idx1 = indices.Key;
                            var idx2 = indices.Value;

                            double v1 = GetInnerVal(variableValues1, idx1, start1, double.NaN);
                            double v2 = GetInnerVal(variableValues2, idx2, start2, double.NaN);

                            if (!MathUtils.IsApprox(v1, v2, _tolerance, _tolerancePercent))
                            {
                                table.Rows.Add(component, componentType, pair.Key, "Variable", ed1.UniqueName, time1, v1, v2);

                                isTimeMismatch = true;
                                _diffCount++;
                            }
                        }
                        start1++;
                        start2++;
                    }
                    else
                    {
                        // see if there exists any remaining time/s in input which is in changed input result, if not then we are comparing changed from V2 and unchanged from V1 or vice versa.
                        isTimeMismatch = true;
                        _diffCount++;
                        // Array.IndexOf uses DateTime equality, so a slice must match exactly to
                        // count as present in the other result.
                        if (time1 < time2)
                        {
                            if (Array.IndexOf(Result2.ModelData.TimeSlices, time1) < 0)
                            {
                                table.Rows.Add(component, componentType, null, null, ed1.UniqueName, time1, "Active", "Inactive");
                            }
                            else
                            {
                                table.Rows.Add(component, componentType, null, null, ed1.UniqueName, time2, "Inactive", "Active");
                            }
                        }
                        else
                        {
                            if (Array.IndexOf(Result1.ModelData.TimeSlices, time2) < 0)
                            {
                                table.Rows.Add(component, componentType, null, null, ed1.UniqueName, time2, "Inactive", "Active");
                            }
                            else
                            {
                                table.Rows.Add(component, componentType, null, null, ed1.UniqueName, time1, "Active", "Inactive");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each name gets one row with only component, kind and the two scenario values filled. The
        /// "Yes"/"No" order follows which scenario column belongs to result.
        /// </summary>
        void AddNonCommonEntityTypes(string[] entityTypeNames, ScenarioResult result, DataTable table)
        {
            foreach (var edtName in entityTypeNames)
            {
                var denormalizedName = VarNameNormalizer.DenormalizeEntityTypeName(edtName);
                var type = (denormalizedName.Contains("[")) ? "Collection" : "Entity";
                AssignYesNoToResultValues(result, table, out var yesNo, out var noYes);
                table.Rows.Add(denormalizedName, type, null, null, null, null, yesNo, noYes);
                _diffCount++;
            }
        }

        /// <summary>
        /// This walks resultOne's normalized attribute names in index order. A name missing from
        /// resultTwo is returned under its index with its display name, and a name also present is
        /// added to commonAttributeNames. A null set skips that collection.
        /// </summary>
        static Dictionary<int, string> FindAttributesOnlyInResultOne(PM_EntityTypeData resultOne, PM_EntityTypeData resultTwo, HashSet<string> commonAttributeNames)
        {
            Dictionary<int, string> attributesOnlyInResultOne = new Dictionary<int, string>();

            for (int i = 0; i < resultOne.NormalizedAttributeNames.Length; i++)
            {
                string normalizedAttributeName = resultOne.NormalizedAttributeNames[i];
                string denormalizedAttributeName = resultOne.AttributeNames[i];
                if (!resultTwo.NormalizedAttributeNames.Contains(normalizedAttributeName))
                {
                    attributesOnlyInResultOne.Add(i, denormalizedAttributeName);
                    continue;
                }

                commonAttributeNames?.Add(normalizedAttributeName);
            }

            return attributesOnlyInResultOne;
        }

        /// <summary>
        /// Same as the attribute version, except that variables are matched by their plain names
        /// and returned by index.
        /// </summary>
        static Dictionary<int, string> FindVariablesOnlyInResultOne(PM_EntityTypeData resultOne, PM_EntityTypeData resultTwo, HashSet<string> commonVariableNames)
        {
            Dictionary<int, string> variablesOnlyInResultOne = new Dictionary<int, string>();

            for (int i = 0; i < resultOne.VariableNames.Length; i++)
            {
                string variableName = resultOne.VariableNames[i];
                if (!resultTwo.VariableNames.Contains(variableName))
                {
                    variablesOnlyInResultOne.Add(i, variableName);
                    continue;
                }

                commonVariableNames?.Add(variableName);
            }

            return variablesOnlyInResultOne;
        }

        /// <summary>
        /// All rows share the pair of scenario values computed once, and each element counts as one
        /// difference.
        /// </summary>
        void AddNonCommonElements(string[] elements, string elementType, ScenarioResult result, DataTable table, string component, string componentType)
        {
            AssignYesNoToResultValues(result, table, out var yesNo, out var noYes);
            foreach (var element in elements)
            {
                table.Rows.Add(component, componentType, element, elementType, null, null, yesNo, noYes);
                _diffCount++;
            }
        }

        /// <summary>
        /// The scenario values are reworded to "Exists"/"Non-Existence", in scenario-column order.
        /// Each entity missing from the other result gets a row at its first active time in
        /// resultOne, and each entity present in both is added to commonEntities.
        /// </summary>
        void AddToTableEntitiesOnlyInResultOne(Dictionary<string, PM_EntityData> entitiesInResultOne, Dictionary<string, PM_EntityData> entitiesInResultTwo, ScenarioResult resultOne, DataTable table, string component, string componentType, HashSet<string> commonEntities)
        {
            AssignYesNoToResultValues(resultOne, table, out var yesNo, out var noYes);
            if (yesNo.Equals("Yes"))
            {
                yesNo = "Exists";
                noYes = "Non-Existence";
            }
            else
            {
                yesNo = "Non-Existence";
                noYes = "Exists";
            }
            if (resultOne.IsRelativeTime)
            {
                foreach (var ed1 in entitiesInResultOne)
                {
                    if (!entitiesInResultTwo.ContainsKey(ed1.Key))
                    {
                        double time1 = resultOne.ModelData.TimeStamp[ed1.Value.ActiveStart];
                        table.Rows.Add(component, componentType, null, null, ed1.Key, time1, yesNo, noYes);
                        _diffCount++;
                        continue;
                    }

                    commonEntities?.Add(ed1.Key);
                }
            }
            else
            {
                foreach (var ed1 in entitiesInResultOne)
                {
                    if (!entitiesInResultTwo.ContainsKey(ed1.Key))
                    {
                        DateTime time1 = resultOne.ModelData.TimeSlices[ed1.Value.ActiveStart];
                        table.Rows.Add(component, componentType, null, null, ed1.Key, time1, yesNo, noYes);
                        _diffCount++;
                        continue;
                    }

                    commonEntities?.Add(ed1.Key);
                }
            }
        }

        /// <summary>
        /// The values are returned in column order: resultOneValue goes to the first scenario
        /// column and resultTwoValue to the second. If resultOne's column is the last column
        /// (result 2), the pair is "No","Yes"; otherwise it is "Yes","No". Both values stay null if
        /// table or resultOne is null.
        /// </summary>
        static void AssignYesNoToResultValues(ScenarioResult resultOne, DataTable table, out string resultOneValue, out string resultTwoValue)
        {
            resultOneValue = null;
            resultTwoValue = null;
            if (table != null && resultOne != null)
            {
                if (table.Columns.IndexOf(resultOne.ScenarioName) == table.Columns.Count - 1)
                {
                    resultTwoValue = "Yes";
                    resultOneValue = "No";
                }
                else
                {
                    resultTwoValue = "No";
                    resultOneValue = "Yes";
                }
            }
        }

        /// <summary>
        /// Sorting through DefaultView and copying it with ToTable gives a new table in sorted
        /// order. The input table's view keeps the sort string.
        /// </summary>
        public static DataTable SortTable(DataTable dataTable, string columnName, string direction)
        {
            dataTable.DefaultView.Sort = columnName + " " + direction;
            dataTable = dataTable.DefaultView.ToTable();

            return dataTable;
        }

        /// <summary>
        /// This adds one row per active step of an entity found in only one result, with that
        /// result's time. firstEntity picks which side ed fills. Returns false when the difference
        /// limit stops the run.
        /// </summary>
        bool AddEntityRows(DataTable table, PM_EntityData ed, bool firstEntity)
        {
            // Only the side being written needs its value maps refreshed. The other side's maps
            // are not read because CreateDataRow receives null for that entity.
            if (firstEntity) _attributeValues1 = GetAttributeValues(ed); else _attributeValues2 = GetAttributeValues(ed);
            if (firstEntity) _variableValues1 = GetVariableValues(ed); else _variableValues2 = GetVariableValues(ed);
            for (int i = ed.ActiveStart; i <= ed.ActiveEnd; i++)
            {
                // The same index i is passed to both sides, but only the non-null side's values
                // are read. The row's time is taken from the merged position of that side's step.
                CreateDataRow(table, firstEntity ? ed : null, i, firstEntity ? null : ed, i, GetTime(firstEntity ? _indexMap1[i] : _indexMap2[i]));
                if (CheckTerminate()) return false;
            }
            return true;
        }

        /// <summary>
        /// For an entity type found only in the first result (first) or only in the second: all its
        /// attributes and variables are that result's own, none are common.
        /// </summary>
        void SetNamesOfTypeInOneResult(PM_EntityTypeData edt, bool first)
        {
            // none is an empty entity type. Comparing edt against it puts every name into an
            // only-in map keyed by index. Both common maps are emptied, so CreateDataRow writes
            // every name on one side only.
            var none = new PM_EntityTypeData(edt.EntityTypeName, new string[0], new string[0]);
            _commonAttributeNames = new Dictionary<string, KeyValuePair<int, int>>();
            _commonVariableNames = new Dictionary<string, KeyValuePair<int, int>>();
            _attributeNamesOnlyIn1 = FindAttributesOnlyInResultOne(first ? edt : none, none, null);
            _attributeNamesOnlyIn2 = FindAttributesOnlyInResultOne(first ? none : edt, none, null);
            _variableNamesOnlyIn1 = FindVariablesOnlyInResultOne(first ? edt : none, none, null);
            _variableNamesOnlyIn2 = FindVariablesOnlyInResultOne(first ? none : edt, none, null);
        }

        Dictionary<string, PM_EntityData> GetEntities(PM_EntityTypeData edt2)
        {
            // The capacity is the entity count. Dictionary.Add throws on a repeated unique name,
            // which includes names differing only by case when keys ignore case.
            Dictionary<string, PM_EntityData> edt2Entities = new Dictionary<string, PM_EntityData>((int)edt2.Entities.Count(), RuntimeSettings.Settings.StringManagementSettings.UseCaseSensitiveKeys ? null : StringComparer.OrdinalIgnoreCase);
            foreach (PM_EntityData ed in edt2.Entities)
            {
                edt2Entities.Add(ed.UniqueName, ed);
            }

            return edt2Entities;
        }

        /// <summary>
        /// Maps each variable index of the entity's own type to its value array. Names that resolve
        /// to no index are skipped.
        /// </summary>
        Dictionary<int, double[]> GetVariableValues(PM_EntityData ed)
        {
            Dictionary<int, double[]> variableValues = new Dictionary<int, double[]>();

            var edt = ed.EntityTypeData;
            foreach (string vName in edt.VariableNames)
            {
                int? idx = edt.GetVariableIndex(vName);
                if (idx.HasValue)
                {
                    variableValues.Add(idx.Value, ed.VariableValues(idx.Value));
                }
            }
            return variableValues;
        }

        /// <summary>
        /// Attribute names are converted to normalized form before the index lookup. The value
        /// arrays are copied with ToArray, one entry per step.
        /// </summary>
        Dictionary<int, string[]> GetAttributeValues(PM_EntityData ed)
        {
            Dictionary<int, string[]> attributeValues = new Dictionary<int, string[]>();

            var edt = ed.EntityTypeData;
            foreach (string aName in edt.AttributeNames)
            {
                int? idx = edt.GetAttributeIndex(VarNameNormalizer.FromUserInputForm(aName, false));
                if (idx.HasValue)
                {
                    string[] values = ed.AttributeValues(idx.Value).ToArray();
                    attributeValues.Add(idx.Value, values);
                }
            }
            return attributeValues;
        }

        /// <summary>
        /// Returns defaultVal when the index has no array or innerIdx is past the array's end. For
        /// example, with a 3-entry array, innerIdx 3 gives defaultVal.
        /// </summary>
        T GetInnerVal<T>(Dictionary<int, T[]> d, int idx, int innerIdx, T defaultVal)
        {
            T[] values;
            if (!d.TryGetValue(idx, out values) || values.Length <= innerIdx)
            {
                return defaultVal;
            }
            return values[innerIdx];
        }

        /// <summary>
        /// Builds one per-type-table row from either side or both, at the given step indices. It
        /// reads the shared name maps and value maps, and it returns the added row only if at least
        /// one column differed; otherwise nothing is added. A side passed as null contributes null
        /// or NaN to common columns and none of its only-in columns.
        /// </summary>
        DataRow CreateDataRow(DataTable table, PM_EntityData ed1, int idx1, PM_EntityData ed2, int idx2, object when)
        {
            if (ed1 == null && ed2 == null) return null;

            DataRow row = table.NewRow();

            bool diff = false;
            // The time goes into the DateTime column, and the unique name comes from whichever
            // side is present.
            row["DateTime"] = when;
            row["UniqueID"] = ed1 != null ? ed1.UniqueName : ed2.UniqueName;
            foreach (var pair in _commonAttributeNames)
            {
                KeyValuePair<int, int> test = pair.Value;
                int idx_a = test.Key;
                int idx_b = test.Value;

                string v1 = ed1 != null ? GetInnerVal(_attributeValues1, idx_a, idx1, null) : null;
                string v2 = ed2 != null ? GetInnerVal(_attributeValues2, idx_b, idx2, null) : null;
                // Common attributes count only when they differ ignoring case. A null value on one
                // side is written as an empty string so the differing cell is not null.
                if (string.Compare(v1, v2, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    row[pair.Key + "(1)"] = v1 ?? string.Empty;
                    row[pair.Key + "(2)"] = v2 ?? string.Empty;
                    diff = true;
                    _diffCount++;
                }
            }

            if (ed1 != null)
            {
                // Every only-in-1 attribute counts as a difference on every row for a result-1
                // entity, whatever its value.
                foreach (var pair in _attributeNamesOnlyIn1)
                {
                    diff = true;
                    _diffCount++;
                    string v1 = GetInnerVal(_attributeValues1, pair.Key, idx1, null);
                    row[pair.Value + "(1)"] = v1 ?? string.Empty;
                    row[pair.Value + "(2)"] = null;
                }
            }

            if (ed2 != null)
            {
                foreach (var pair in _attributeNamesOnlyIn2)
                {
                    diff = true;
                    _diffCount++;
                    string v2 = GetInnerVal(_attributeValues2, pair.Key, idx2, null);
                    row[pair.Value + "(1)"] = null;
                    row[pair.Value + "(2)"] = v2 ?? string.Empty;
                }
            }

            foreach (var pair in _commonVariableNames)
            {
                KeyValuePair<int, int> test = pair.Value;
                int idx_a = test.Key;
                int idx_b = test.Value;

                double v1 = ed1 != null ? GetInnerVal(_variableValues1, idx_a, idx1, double.NaN) : double.NaN;
                double v2 = ed2 != null ? GetInnerVal(_variableValues2, idx_b, idx2, double.NaN) : double.NaN;
                // Common variables are compared with the shared tolerance. A NaN from a missing
                // side is left to MathUtils.IsApprox.
                if (!MathUtils.IsApprox(v1, v2, _tolerance, _tolerancePercent))
                {
                    diff = true;
                    _diffCount++;
                    row[pair.Key + "(1)"] = v1;
                    row[pair.Key + "(2)"] = v2;
                }
            }

            if (ed1 != null)
            {
                foreach (var pair in _variableNamesOnlyIn1)
                {
                    diff = true;
                    _diffCount++;
                    double v1 = GetInnerVal(_variableValues1, pair.Key, idx1, double.NaN);
                    row[pair.Value + "(1)"] = v1;
                    row[pair.Value + "(2)"] = null;
                }
            }

            if (ed2 != null)
            {
                foreach (var pair in _variableNamesOnlyIn2)
                {
                    diff = true;
                    _diffCount++;
                    double v2 = GetInnerVal(_variableValues2, pair.Key, idx2, double.NaN);
                    row[pair.Value + "(1)"] = null;
                    row[pair.Value + "(2)"] = v2;
                }
            }

            // Rows without differences are dropped, so unchanged steps never appear in the output.
            if (diff)
            {
                table.Rows.Add(row);
                return row;
            }

            return null;
        }

        /// <summary>
        /// Creates the table, named by the denormalized type name, and adds it to DiffDS
        /// immediately. It has fixed DateTime, EntityName and UniqueID columns, then a "(1)"/"(2)"
        /// pair per name for each group in order. DataTable throws on a repeated column name.
        /// </summary>
        DataTable CreateEntityTable(string edtName, params IEnumerable<string>[] columnNames)
        {
            DataTable table = new DataTable(VarNameNormalizer.DenormalizeEntityTypeName(edtName));
            table.Columns.Add(new DataColumn("DateTime") { DataType = IsRelativeTime ? typeof(double) : typeof(DateTime) });
            table.Columns.Add(new DataColumn("EntityName") { DataType = typeof(string) });
            table.Columns.Add(new DataColumn("UniqueID") { DataType = typeof(string) });

            foreach (IEnumerable<string> ic in columnNames)
            {
                foreach (string s in ic)
                {
                    table.Columns.Add(s + "(1)");
                    table.Columns.Add(s + "(2)");
                }
            }

            DiffDS.Tables.Add(table);
            return table;
        }

        /// <summary>
        /// This is called only from the per-type-table path, so maxDiffs does not limit the unified
        /// table. When the count reaches a positive limit, it sets Message and cleans the tables
        /// before the caller returns false.
        /// </summary>
        bool CheckTerminate()
        {
            if (_maxDiffs > 0 && _diffCount >= _maxDiffs)
            {
                Message = "Found " + _diffCount + " differences";
                CleanDiffs();
                return true;
            }

            return false;
        }
        void CleanDiffs()
        {
            // Empty tables are collected into an array first, because the Tables collection cannot
            // change while it is being enumerated.
            foreach (DataTable table in DiffDS.Tables.OfType<DataTable>().Where(table => table.Rows.Count == 0).ToArray())
            {
                DiffDS.Tables.Remove(table);
            }
            var tables = DiffDS.Tables.OfType<DataTable>().ToArray();
            for (var i = 0; i < tables.Length; i++)
            {
                var table = tables[i];
                var columns = table.Columns.OfType<DataColumn>().ToArray();
                // A column is removed when every row holds null or DBNull in it, as with an
                // only-in column that never got a value.
                foreach (var column in columns.Where(column => table.AsEnumerable().All(dr => dr.IsNull(column))))
                {
                    table.Columns.Remove(column);
                }
                // Accepting changes leaves the tables unmodified after the removals.
                table.AcceptChanges();
            }
            DiffDS.AcceptChanges();
        }

        DateTime[] CreateMergedTimeslices(out int[] indexMap1, out int[] indexMap2)
        {
            return CreateMergedArrays(Result1.ModelData.TimeSlices, Result2.ModelData.TimeSlices, (t1, t2) => t1.CompareTo(t2), out indexMap1, out indexMap2);
        }

        double[] CreateMergedTimestamps(out int[] indexMap1, out int[] indexMap2)
        {
            return CreateMergedArrays(Result1.ModelData.TimeStamp, Result2.ModelData.TimeStamp, (d1, d2) => d1.CompareTo(d2), out indexMap1, out indexMap2);
        }

        /// <summary>
        /// This is a sorted merge of two ascending time axes with no duplicates. Equal times,
        /// meaning compFunc returns 0 with exact equality, share one merged slot. Example: [0,1,3]
        /// and [1,2,3] merge to [0,1,2,3], with indexMap1 = [0,1,3,0] and indexMap2 = [1,2,3,0];
        /// the trailing zero is the extra unused slot.
        /// </summary>
        T[] CreateMergedArrays<T>(T[] timeslices1, T[] timeslices2, Func<T, T, int> compFunc, out int[] indexMap1, out int[] indexMap2)
        {
            indexMap1 = new int[timeslices1.Length + 1];
            indexMap2 = new int[timeslices2.Length + 1];

            int ti1 = 0;
            int ti2 = 0;
            int idx = 0;

            List<T> mergedList = new List<T>();
            while (ti1 < timeslices1.Length || ti2 < timeslices2.Length)
            {
                // Result 2's time is taken when result 1 is exhausted or result 2's time is
                // smaller.
                if (ti1 == timeslices1.Length || (ti2 != timeslices2.Length && compFunc(timeslices1[ti1], timeslices2[ti2]) > 0))
                {
                    mergedList.Add(timeslices2[ti2]);
                    indexMap2[ti2++] = idx++;
                }
                else if (ti2 == timeslices2.Length || compFunc(timeslices1[ti1], timeslices2[ti2]) < 0)
                {
                    mergedList.Add(timeslices1[ti1]);
                    indexMap1[ti1++] = idx++;
                }
                else
                {
                    // Equal times are added once, and both maps point at the same merged index.
                    mergedList.Add(timeslices1[ti1]);
                    indexMap2[ti2++] = idx;
                    indexMap1[ti1++] = idx++;
                }
            }

            return mergedList.ToArray();
        }
    }
}
