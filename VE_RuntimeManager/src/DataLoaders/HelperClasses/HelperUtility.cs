/*
 * Turns each time slot's cell strings into one value and writes the results onto data entities of
 * a time-series model. The CreateDataEntity overloads build a key dictionary from a '|'-separated
 * entity name and have ModelTimeSeriesData create the record. AssignAttributesToEntities and
 * AssignVariablesToEntities then reduce each field's time-to-values map with
 * AggregateAttributeData or AggregateData and hand the results back. Entity creation has to come
 * first, because the assign methods need the entity it returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using DevExpress.XtraSpreadsheet.Model;
using MathNet.Numerics.Statistics;
using SynoLio;
using SynoLio.ModelInput;
using SynoLio.Naming;
using VE_RuntimeManager.DataLoaders.Excel;
using GarveRo;

namespace VE_RuntimeManager.DataLoaders.HelperClasses
{
    public static class HelperUtility
    {
        #region public members

        /// <summary>
        /// Converts the strings to doubles, reduces them by the given type and formats the result
        /// with the invariant culture, so 2.5 gives "2.5" in any locale. A type with no case below
        /// leaves the initial "NaN".
        /// </summary>
        public static string AggregateData(string[] data, DataAggregationType aggregationType)
        {
            string result = "NaN";

            double[] arrayOfDoubles = ExcelUtility.ConvertAllToDouble(data);

            switch (aggregationType)
            {
                // First and Last return the raw value, NaN included, and throw
                // InvalidOperationException on an empty array.
                case DataAggregationType.Last:
                    result = arrayOfDoubles.Last().ToString(CultureInfo.InvariantCulture);
                    break;
                case DataAggregationType.First:
                    result = arrayOfDoubles.First().ToString(CultureInfo.InvariantCulture);
                    break;
                // Sum, Average, Min and Max first set NaN entries to 0, so those entries still
                // count. For [2, NaN, 4], Sum gives 6, Average gives 2 and Min gives 0.
                case DataAggregationType.Sum:
                    ReplaceNanWithZero(arrayOfDoubles);
                    result = arrayOfDoubles.Sum().ToString(CultureInfo.InvariantCulture);
                    break;
                case DataAggregationType.Average:
                    ReplaceNanWithZero(arrayOfDoubles);
                    result = arrayOfDoubles.Mean().ToString(CultureInfo.InvariantCulture);
                    break;
                case DataAggregationType.Min:
                    ReplaceNanWithZero(arrayOfDoubles);
                    result = arrayOfDoubles.Min().ToString(CultureInfo.InvariantCulture);
                    break;
                case DataAggregationType.Max:
                    ReplaceNanWithZero(arrayOfDoubles);
                    result = arrayOfDoubles.Max().ToString(CultureInfo.InvariantCulture);
                    break;
                // Median works on the array as converted, with no NaN replacement; Count is its
                // length with NaN entries included.
                case DataAggregationType.Median:
                    result = arrayOfDoubles.Median().ToString(CultureInfo.InvariantCulture);
                    break;
                case DataAggregationType.Count:
                    result = arrayOfDoubles.Length.ToString(CultureInfo.InvariantCulture);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Text counterpart of AggregateData that compares values as case-sensitive strings. Any
        /// type without a case, such as Sum, Average or Median, returns null.
        /// </summary>
        public static string AggregateAttributeData(string[] data, DataAggregationType aggregationType)
        {
            string result = null;

            switch (aggregationType)
            {
                // First and Last throw on an empty array, while Count returns "0".
                case DataAggregationType.Last:
                    result = data.Last();
                    break;
                case DataAggregationType.First:
                    result = data.First();
                    break;
                case DataAggregationType.Count:
                    result = data.Length.ToString(CultureInfo.InvariantCulture);
                    break;
                // Min picks the least frequent value and Max the most frequent. Groups keep their
                // order of first appearance and the descending sort is stable, so on ties Max
                // takes the earliest value and Min the latest. For example, ["a","b","a"] gives
                // Max "a" and Min "b".
                case DataAggregationType.Min:
                    result = (from s in data
                              group s by s
                              into grp
                              orderby grp.Count() descending
                              select grp.Key).Last();
                    break;
                case DataAggregationType.Max:
                    result = (from s in data
                              group s by s
                              into grp
                              orderby grp.Count() descending
                              select grp.Key).First();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Changes the caller's array in place.
        /// </summary>
        public static void ReplaceNanWithZero(double[] arrayOfDoubles)
        {
            for (int j = 0; j < arrayOfDoubles.Length; j++)
            {
                if (double.IsNaN(arrayOfDoubles[j]))
                {
                    arrayOfDoubles[j] = 0;
                }
            }
        }

        // For entities
        public static DataEntity CreateDataEntity(RuntimeContext runtimeContext, HelperMapping helperMapping, Row row, IModelDataSetFile timeSeriesDataSetFile,
            Dictionary<string, int> timeSeriesNameCounter, ModelTimeSeriesData timeSeriesData)
        {
            // Stays null when the enabled check below rejects the row, and the caller receives
            // that null.
            DataEntity dataEntity = null;

            string entityName = ExcelUtility.FindEntityName(true, helperMapping.SourceEntityType.MapOfKeyNames.Keys, row, helperMapping.SourceFields.KeyAttributeIndexes,
                helperMapping.DataEntityType.EntityTypeName, timeSeriesNameCounter);

            Dictionary<string, string> keyValue = new Dictionary<string, string>();
            // The i-th '|' part is paired with the i-th key of MapOfKeyNames after
            // FromUserInputForm converts it, so "A|B" with two keys maps the first key to "A" and
            // the second to "B". If there are fewer parts than keys, the indexer throws
            // ArgumentOutOfRangeException. If two keys convert to the same string, Add throws
            // ArgumentException.
            var keyValues = entityName.Split('|').ToList();
            for (int i = 0; i < helperMapping.SourceEntityType.MapOfKeyNames.Count; i++)
            {
                string key = helperMapping.SourceEntityType.MapOfKeyNames.Values.ElementAt(i).FromUserInputForm(false);
                keyValue.Add(key, keyValues[i]?.Trim());
            }
            // For built-in exports a row becomes an entity only when IsEnabledEntity accepts its
            // enabled column; for other sources a record is always requested.
            if (helperMapping.SourceFields.IsBuiltinExport)
            {
                if (ExcelUtility.IsEnabledEntity(helperMapping.SourceFields.EnabledColumnIndex, row))
                {
                    timeSeriesData.CreateDataEntityRecord(runtimeContext, keyValue, helperMapping.DataEntityType.EntityType.RuntimeName,
                        timeSeriesDataSetFile, out dataEntity);
                }

            }
            else
                timeSeriesData.CreateDataEntityRecord(runtimeContext, keyValue, helperMapping.DataEntityType.EntityType.RuntimeName,
                    timeSeriesDataSetFile, out dataEntity);

            return dataEntity;
        }

        /// <summary>
        /// Builds keys the same way as the Row overload, but the caller supplies the name and there
        /// is no enabled check.
        /// </summary>
        public static DataEntity CreateDataEntity(RuntimeContext runtimeContext, HelperMapping helperMapping, DataRow dataRow, IModelDataSetFile timeSeriesDataSetFile,
         Dictionary<string, int> timeSeriesNameCounter, string entityName, ModelTimeSeriesData timeSeriesData)
        {

            Dictionary<string, string> keyValue = new Dictionary<string, string>();
            var keyValues = entityName.Split('|').ToList();
            for (int i = 0; i < helperMapping.SourceEntityType.MapOfKeyNames.Count; i++)
            {
                string key = helperMapping.SourceEntityType.MapOfKeyNames.Values.ElementAt(i).FromUserInputForm(false);
                keyValue.Add(key, keyValues[i]?.Trim());
            }
            timeSeriesData.CreateDataEntityRecord(runtimeContext, keyValue, helperMapping.DataEntityType.EntityType.RuntimeName,
                timeSeriesDataSetFile, out var dataEntity);

            return dataEntity;
        }

        // For entities
        public static DataEntity CreateDataEntity(RuntimeContext runtimeContext, HelperMapping helperMapping, Column column, IModelDataSetFile timeSeriesDataSetFile,
            Dictionary<string, int> timeSeriesNameCounter, ModelTimeSeriesData timeSeriesData)
        {
            // Takes the name from the column's key cells and, like the DataRow overload, skips the
            // enabled check.
            string entityName = ExcelUtility.FindEntityName(true, helperMapping.SourceEntityType.MapOfKeyNames.Keys, column, helperMapping.SourceFields.KeyAttributeIndexes,
                helperMapping.DataEntityType.EntityTypeName, timeSeriesNameCounter);
            DataEntity dataEntity;

            Dictionary<string, string> keyValue = new Dictionary<string, string>();
            var keyValues = entityName.Split('|').ToList();
            for (int i = 0; i < helperMapping.SourceEntityType.MapOfKeyNames.Count; i++)
            {
                string key = helperMapping.SourceEntityType.MapOfKeyNames.Values.ElementAt(i).FromUserInputForm(false);
                keyValue.Add(key, keyValues[i]?.Trim());
            }
            timeSeriesData.CreateDataEntityRecord(runtimeContext, keyValue, helperMapping.DataEntityType.EntityType.RuntimeName,
                timeSeriesDataSetFile, out dataEntity);
            return dataEntity;
        }

        /// <summary>
        /// For each field, stores the per-time results under the input name of the matching source
        /// attribute. In that tuple, Item1 is the field name, Item2 the input name and Item3 the
        /// aggregation type.
        /// </summary>
        public static void AssignAttributesToEntities(ModelTimeSeriesData timeSeriesData, StringManager stringManager, DataEntity dataEntity, HelperDataEntityFields dataFields,
            HelperMapping helperMapping)
        {
            foreach (var dataEntityField in dataFields.DataEntityFields)
            {
                // Keys and aggregated values both come from enumerating the same TimeValuesMap, so
                // aggregatedData[k] belongs to timeRuntimeNames[k].
                var timeRuntimeNames = dataEntityField.Value.TimeValuesMap.Keys.ToArray();
                var aggregatedData = new string[timeRuntimeNames.Length];

                HelperFieldKey fieldKey = dataEntityField.Key;
                // Single() throws unless exactly one source attribute matches both the field name
                // and the aggregation type.
                string inputNameOfAttribRef = helperMapping.SourceEntityType.Attributes
                    .Single(tuple => tuple.Item1.Equals(fieldKey.FieldName) && tuple.Item3.Equals(fieldKey.AggregationType)).Item2;
                DataAggregationType aggregationType = fieldKey.AggregationType;
                int timeIndex = 0;
                foreach (var timePlusData in dataEntityField.Value.TimeValuesMap)
                {
                    aggregatedData[timeIndex] = AggregateAttributeData(timePlusData.Value.ToArray(), aggregationType);
                    timeIndex++;
                }

                timeSeriesData.AssignAttributeValuesToDataEntity(stringManager, dataEntity, inputNameOfAttribRef, timeRuntimeNames, aggregatedData);
            }
        }

        /// <summary>
        /// Numeric counterpart of AssignAttributesToEntities: slots are reduced with AggregateData,
        /// and one input variable can fan out to several output variables.
        /// </summary>
        public static void AssignVariablesToEntities(ModelTimeSeriesData timeSeriesData, DataEntity dataEntity, HelperDataEntityFields dataFields,
            HelperMapping helperMapping)
        {
            foreach (var dataEntityField in dataFields.DataEntityFields)
            {
                var timeRuntimeNames = dataEntityField.Value.TimeValuesMap.Keys.ToArray();
                var aggregatedData = new string[timeRuntimeNames.Length];

                HelperFieldKey fieldKey = dataEntityField.Key;
                string inputNameOfAttribRef = helperMapping.SourceEntityType.Variables
                    .Single(tuple => tuple.Item1.Equals(fieldKey.FieldName) && tuple.Item3.Equals(fieldKey.AggregationType)).Item2;
                DataAggregationType aggregationType = fieldKey.AggregationType;

                // The indexer throws KeyNotFoundException when the input name has no entry; an
                // empty list writes nothing.
                List<string> outputNames = helperMapping.DataEntityType.InputNameDataVariableNamesMap[inputNameOfAttribRef];
                int timeIndex = 0;
                foreach (var timePlusData in dataEntityField.Value.TimeValuesMap)
                {
                    aggregatedData[timeIndex] = AggregateData(timePlusData.Value.ToArray(), aggregationType);
                    timeIndex++;
                }

                foreach (var outputName in outputNames)
                {
                    timeSeriesData.AssignVariableValuesToDataEntity(dataEntity, outputName, timeRuntimeNames, aggregatedData);
                }
            }
        }

        /// <summary>
        /// Returns the first map whose field name matches with ordinal, case-insensitive
        /// comparison, so "price" matches "Price", or null when none matches. Duplicates are
        /// tolerated here, unlike the Single lookups above.
        /// </summary>
        public static Tuple<string, string, DataAggregationType> GetFieldNameMap(string fieldName, List<Tuple<string, string, DataAggregationType>> fieldNameMaps)
        {
            return fieldNameMaps.FirstOrDefault(tuple => tuple.Item1.Equals(fieldName, StringComparison.OrdinalIgnoreCase));
        }
        #endregion public members
    }
}
