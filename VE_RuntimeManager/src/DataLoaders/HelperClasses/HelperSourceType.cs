/*
 * Turns an entity type and its mapping table into the set of source fields a loader expects: key
 * name pairs, attributes, variables and skipped fields. InitializeMaps reads each mapping row's
 * dataFieldName, dataFieldType and dataEntityFieldName and sorts the row by its field type. It
 * keeps a key, attribute or variable only if the target name exists on the entity type.
 * HelperSourceFields then reads these collections to locate the matching spreadsheet headers, and
 * HasKeyMatch reports whether the accepted key mappings equal the entity's key count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Spreadsheet;
using SynoLio;
using GarveRo;

namespace VE_RuntimeManager.DataLoaders.HelperClasses
{
    public class HelperSourceType
    {
        public string SourceEntityTypeName { get; set; }
        /// <summary>
        /// Maps a source field name to the entity key attribute it feeds.
        /// </summary>
        public Dictionary<string, string> MapOfKeyNames { get; set; }
        /// <summary>
        /// Each tuple holds the source field name, the target field name and the aggregation type.
        /// </summary>
        public List<Tuple<string, string, DataAggregationType>> Variables { get; set; }
        public List<Tuple<string, string, DataAggregationType>> Attributes { get; set; }
        public Dictionary<string, DataAggregationType> MapVariableAggregationType { get; set; }
        public bool HasKeyMatch { get; set; }
        public List<string> SkippedFields { get; set; }
        /// <summary>
        /// If either argument is null, the collections stay null and HasKeyMatch stays false.
        /// </summary>
        public HelperSourceType(HelperDataEntityType entityType, IEntityTypeMapping mapping)
        {
            HasKeyMatch = false;
            if (entityType != null && mapping != null)
            {
                SourceEntityTypeName = mapping.SourceEntityTypeName;
                InitializeMaps(entityType, mapping);
            }
        }

        private void InitializeMaps(HelperDataEntityType entityType, IEntityTypeMapping mapping)
        {
            MapOfKeyNames = new Dictionary<string, string>();
            Variables = new List<Tuple<string, string, DataAggregationType>>();
            Attributes = new List<Tuple<string, string, DataAggregationType>>();
            SkippedFields = new List<string>();
            int keysCounter = 0;
            // Checked once, because the table's columns are the same for every row.
            var hasAggregation = HasAggregationTypeColumn(mapping);
            foreach (DataRow entityMapping in mapping.MappingDataTable.Rows)
            {
                // The DataRow indexer throws if the table lacks any of these three columns.
                var dataFieldName = entityMapping["dataFieldName"];
                var dataFieldType = entityMapping["dataFieldType"];
                var dataEntityFieldName = entityMapping["dataEntityFieldName"];
                if (dataFieldName is null || dataFieldName is DBNull) continue;
                var sourceFieldName = (string)dataFieldName;
                if (string.IsNullOrEmpty(sourceFieldName) || dataFieldType is null || dataFieldType is DBNull) continue;
                var fieldType = (string)dataFieldType;
                if (string.IsNullOrEmpty(fieldType)) continue;

                // A Skip row does not end here. If it also names a target that is an input
                // variable, it reaches the variable branch at the end of the loop.
                if (fieldType.Equals(DataFieldType.Skip.ToString()))
                {
                    SkippedFields.Add(sourceFieldName);
                }
                
                //data may not have any target entity asosited to it
                if (dataEntityFieldName is null || dataEntityFieldName is DBNull) continue;
                var targetFieldName = (string)dataEntityFieldName;
                if (string.IsNullOrEmpty(targetFieldName)) continue;
                // The target must be one of the entity's key attributes. Adding the same source
                // name twice throws, as Dictionary.Add does for duplicate keys.
                if (fieldType.Equals(DataFieldType.Key.ToString()))
                {
                    if (!entityType.KeyAttributes.Contains(targetFieldName)) continue;

                    MapOfKeyNames.Add(sourceFieldName, targetFieldName);
                    keysCounter++;
                    continue;
                }
                if (fieldType.Equals(DataFieldType.Attribute.ToString()))
                {
                    if (string.IsNullOrWhiteSpace(entityMapping.Field<string>("dataEntityFieldName")) ||
                        !entityType.Attributes.Contains(targetFieldName)) continue;
                    // Defaults to Last and is replaced only by a non-blank dataAggregationType
                    // label.
                    var aggregationType = DataAggregationType.Last;
                    if (hasAggregation)
                    {
                        if (!string.IsNullOrWhiteSpace(mapping.MappingDataTable.Columns.Contains("dataAggregationType") ? entityMapping.Field<string>("dataAggregationType") : null))
                            aggregationType = mapping.MappingDataTable.Columns.Contains("dataAggregationType") ? entityMapping.Field<string>("dataAggregationType").GetValueFromAggregationTypeLabel<DataAggregationType>() : default (DataAggregationType);
                    }
                    ////Check if another attribute with the same name already exists in list from DataAggregation culumn and return.
                    var chkExisting = Attributes.Any(tuple => tuple.Item1.Equals(sourceFieldName) && tuple.Item3.Equals(aggregationType));
                    if (chkExisting) continue;
                    var tempAttribute = new Tuple<string, string, DataAggregationType>(sourceFieldName, targetFieldName, aggregationType);
                    Attributes.Add(tempAttribute);
                    continue;
                }
                
                // Rows of any type other than Key or Attribute become variables only when the
                // target is a key of InputNameDataVariableNamesMap.
                var isInputVariableName = !string.IsNullOrWhiteSpace(entityMapping.Field<string>("dataEntityFieldName")) &&
                    entityType.InputNameDataVariableNamesMap.ContainsKey(entityMapping.Field<string>("dataEntityFieldName"));
                if (!isInputVariableName) continue;
                var aggregationTypeVar = DataAggregationType.Last;
                if (hasAggregation)
                {
                    if (!string.IsNullOrWhiteSpace(mapping.MappingDataTable.Columns.Contains("dataAggregationType") ? entityMapping.Field<string>("dataAggregationType") : null))
                        aggregationTypeVar = mapping.MappingDataTable.Columns.Contains("dataAggregationType")
                            ? entityMapping.Field<string>("dataAggregationType").GetValueFromAggregationTypeLabel<DataAggregationType>()
                            : default(DataAggregationType);
                }
                //Check if another variable with the same name already exists in list from DataAggregation culumn and return.
                var chkExistingVariable = Variables.Any(tuple => tuple.Item1.Equals(sourceFieldName) && tuple.Item3.Equals(aggregationTypeVar));
                if (chkExistingVariable) continue;
                var tempVariable = new Tuple<string, string, DataAggregationType>(sourceFieldName, targetFieldName, aggregationTypeVar);
                Variables.Add(tempVariable);
            }
            
            // For example, an entity keyed on A and B with two accepted Key rows gives keysCounter
            // 2, so HasKeyMatch becomes true.
            if (entityType.KeyAttributes != null && entityType.KeyAttributes.Count == keysCounter)
            {
                HasKeyMatch = true;
            }
        }

        private static bool HasAggregationTypeColumn(IEntityTypeMapping mapping)
        {
            var hasAggregationColumn = false;
            if (mapping.MappingDataTable.Columns.Contains("dataAggregationType"))
            {
                hasAggregationColumn = true;
            }

            return hasAggregationColumn;
        }
    }
}
