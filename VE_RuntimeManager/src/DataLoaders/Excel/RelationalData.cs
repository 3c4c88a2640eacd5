/*
 * Loads spreadsheet data laid out with one value per row, in two modes. The first Read walks every
 * sheet of a workbook and maps each sheet name to a model entity type. For every row it creates a
 * runtime record through createAction and sets that record's keys, attributes and one variable
 * through assignActionFastEntity. The second Read handles one sheet of a time-series data set: for
 * each entity type mapping of the sheet it builds data entities and uses AddValue to collect every
 * value into lists per field and per time, which are aggregated later. TabularDownData reuses
 * EntityTypeOfSheet, NewHelperMapping, KeyNameMap and AddValue.
 */
using DevExpress.XtraSpreadsheet.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SynoLio;
using SynoLio.ModelInput;
using SynoLio.Naming;
using SynoLio.Utils;
using VE_RuntimeManager.DataLoaders.HelperClasses;
using VE_RuntimeManager.ModelInput;
using VentityGlobals;
using GarveRo;

namespace VE_RuntimeManager.DataLoaders.Excel
{
    public class RelationalData
    {
        // What: Read data from the sheets of a workbook in the relational layout.
        // Why: Each row holds one value: the key columns name the entity, "Varname" the variable, "Value" its value and "DateTime" the time. Other columns may hold attributes. The sheet name is the entity type.
        // How: The first non-empty row is the header; each later row creates (or reuses) the record of its entity at its time and assigns the value to the named field.
        private static Dictionary<string, int> nameCounter = new Dictionary<string, int>();

        public static void Read(RuntimeContext runtimeContext, GarveRo.Model vModel, IDataSource dataSource, InputDataReader inputDataReader, ExcelDataLoader.OutActionFastEntity<RuntimeContext, double?, DateTime?, Dictionary<string, string>, string, int, FastInputEntity> createAction,
            Action<RuntimeContext, FastInputEntity, string, string> assignActionFastEntity)
        {
            DocumentModel book = inputDataReader.Workbook;
            // With no workbook the method returns at once, before the stopwatch starts and outside
            // the finally block, so nothing is logged.
            if (book == null)
            {
                return;
            }

            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                foreach (Worksheet sheet in book.Sheets)
                {
                    if (ExcelUtility.IsEmptySheet(sheet))
                    {
                        continue;
                    }

                    string entityTypeName = ExcelUtility.FindEntityTypeName(sheet);
                    // EntityTypeOfSheet has already warned about an unknown type or a data entity
                    // type. entityTypeName is used only for FindEntityName and the messages.
                    EntityType entityType = EntityTypeOfSheet(vModel, sheet, dataSource);
                    if (entityType == null)
                    {
                        continue;
                    }

                    List<string> keyNames = entityType.AllAttributes.Where(attribute => attribute.IsKey).Select(attribute => attribute.Name).ToList();
                    List<string> attributeNames = entityType.AllAttributes.Where(attribute => !attribute.IsKey).Select(attribute => attribute.Name).ToList();
                    // The header is the first non-empty row. Anything above it is ignored, and
                    // only rows with a higher index are read as data.
                    Row header = sheet.Rows.First(row => !ExcelUtility.IsEmptyRow(row));
                    Dictionary<string, int> keyColumns = ExcelUtility.FindKeyColumns(header, true, keyNames);
                    Dictionary<string, int> attributeColumns = ExcelUtility.FindKeyColumns(header, true, attributeNames);
                    // DefaultIfEmpty(-1) turns a missing Varname or Value header into -1, which
                    // the check below treats as absent.
                    int variablesColumn = ExcelUtility.FindKeyColumns(header, true, new[] { "Varname" }).Values.DefaultIfEmpty(-1).First();
                    int valuesColumn = ExcelUtility.FindKeyColumns(header, true, new[] { "Value" }).Values.DefaultIfEmpty(-1).First();
                    int dateTimeColumn = ExcelUtility.FindDateTimeColumn(header);
                    // Singular entity types may have no key columns. Every other type needs a
                    // column for every key. Every type needs the Varname, Value and DateTime
                    // columns, or the whole sheet is skipped.
                    if ((!entityType.IsSingular && keyColumns.Count < keyNames.Count) || variablesColumn < 0 || valuesColumn < 0 || dateTimeColumn < 0)
                    {
                        string message =
                            $"Warning: Skipped Data. The system cannot match key attributes of entity type {entityTypeName}, or find the columns Varname, Value and DateTime, in the sheet {sheet.Name} of the file {dataSource.SourceLocation}.";
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                        continue;
                    }

                    foreach (Row row in sheet.Rows.Where(row => row.Index > header.Index && !ExcelUtility.IsEmptyRow(row)))
                    {
                        ExcelUtility.FindEntityTime(dateTimeColumn, row, out var time, out var dateTime);
                        // A row whose time cell yields neither a number nor a date is skipped
                        // entirely, keys included.
                        if (time == null && dateTime == null)
                        {
                            var message = $"Warning: The system cannot parse time value in row {row.Index + 1}.";
                            AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                            continue;
                        }

                        string entityName = ExcelUtility.FindEntityName(keyNames.Any(), keyNames, row, keyColumns, entityTypeName, nameCounter);
                        // createAction runs once for every data row that has a time, with the
                        // entity's key map, runtime type name and source id.
                        var fastEntity = createAction(runtimeContext, time, dateTime, KeyNameMap(keyNames, entityName), entityType.RuntimeTypeName, dataSource.SourceId);
                        // Key and attribute cells are assigned before the variable. Empty cells
                        // are skipped rather than assigned as empty text.
                        foreach (KeyValuePair<string, int> keyColumn in keyColumns.Concat(attributeColumns))
                        {
                            var attributeValue = ExcelUtility.ReadCellValue(row[keyColumn.Value]);
                            if (!string.IsNullOrEmpty(attributeValue))
                                assignActionFastEntity(runtimeContext, fastEntity, keyColumn.Key, attributeValue);
                        }

                        var variableName = row[variablesColumn].Text.Trim();
                        var valueCell = row[valuesColumn];
                        // A row with no variable name or an empty Value cell still creates its
                        // record and sets its keys, but assigns no variable.
                        if (!string.IsNullOrEmpty(variableName) && !valueCell.Value.IsEmpty)
                        {
                            assignActionFastEntity(runtimeContext, fastEntity, variableName, ExcelUtility.ReadCellValue(valueCell));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends the whole file: the remaining sheets and rows are not read,
                // and only this one warning is logged, without the exception's text.
                var message1 = $"Warning: Failed to load external data from file: {dataSource.SourceLocation}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message1);
            }
            finally
            {
                // Runs whether the sheets loaded or an exception was caught, so once a workbook
                // was present the reader is closed and the elapsed time is logged.
                inputDataReader.Close();
                stopWatch.Stop();
                string message = $"Info: Time elapsed to load data: {stopWatch.Elapsed}";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, message);
            }
        }

        /// <summary>
        /// The entity type a sheet of entity data is for; null, with a warning, when the model has
        /// none of that name or it is a data entity type.
        /// </summary>
        internal static EntityType EntityTypeOfSheet(GarveRo.Model vModel, Worksheet sheet, IDataSource dataSource)
        {
            EntityType entityType = vModel.EntityTypeByName(ExcelUtility.FindEntityTypeName(sheet));
            // A missing name and a data entity type both give null, so callers need only check for
            // null.
            if (entityType == null || entityType.IsDataEntity)
            {
                string message = entityType == null
                    ? $"Warning: Skipped Data. The system cannot find entity type for the sheet {sheet.Name} of the file {dataSource.SourceLocation}."
                    : $"Warning: Skipped Data. The system is skipping entity type for the sheet {sheet.Name} of the file {dataSource.SourceLocation} as it is Data Entity Type.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                return null;
            }
            return entityType;
        }

        /// <summary>
        /// The data entity type and source fields of one entity type mapping of a sheet; null, with
        /// a warning, when the model has no such data entity type. A mapping whose keys do not
        /// match the data entity type's sets stopSheet: the rest of the sheet is skipped.
        /// </summary>
        internal static HelperMapping NewHelperMapping(GarveRo.Model vModel, Worksheet sheet, IEntityTypeMapping entityTypeMapping, IDataSource dataSource, out bool stopSheet)
        {
            // Cleared first so that every return path leaves it set. It becomes true only when the
            // keys fail to match.
            stopSheet = false;
            var helperMapping = new HelperMapping();
            helperMapping.DataEntityType = new HelperDataEntityType(vModel, entityTypeMapping.DataEntityTypeName);
            // An unknown data entity type returns null with stopSheet still false, so the caller
            // moves on to the sheet's next mapping.
            if (helperMapping.DataEntityType.EntityType == null)
            {
                var message =
                    $"Warning: Skipped Data. There isn't a Data Entity Type for the sheet {sheet.Name} of the file {dataSource.SourceLocation}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                return null;
            }

            helperMapping.SourceEntityType = new HelperSourceType(helperMapping.DataEntityType, entityTypeMapping);
            if (!helperMapping.SourceEntityType.HasKeyMatch)
            {
                var message =
                    $"Warning: Inconsistency between key attributes of data entity {entityTypeMapping.DataEntityTypeName} and mapping. The system skipping time series data of the sheet {sheet.Name}  for the Time Series Data Source: {Path.GetFileName(dataSource.SourceLocation)}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                // A key mismatch returns null with stopSheet true, and callers then leave the
                // whole sheet, including its remaining mappings.
                stopSheet = true;
                return null;
            }
            return helperMapping;
        }

        /// <summary>
        /// Several keys are stored under their normalized names, split from the entity name in
        /// key order; a single or absent key goes under the empty name.
        /// </summary>
        internal static Dictionary<string, string> KeyNameMap(List<string> keyNames, string entityName)
        {
            var keyNameMap = new Dictionary<string, string>();
            // For keys A and B and the entity name "x | y", the map is {normalized A: "x",
            // normalized B: "y"}. With the name "x" alone, B gets the empty string, and parts
            // beyond the number of keys are ignored.
            if (keyNames.Count > 1)
            {
                var entityNames = entityName.Split('|');
                for (var index = 0; index < keyNames.Count; index++)
                {
                    // Dictionary.Add throws if two key names normalize to the same text.
                    keyNameMap.Add(VarNameNormalizer.FromUserInputForm(keyNames[index], false), index < entityNames.Length ? entityNames[index].Trim() : string.Empty);
                }
            }
            else
            {
                // With one key or none, the entity name is stored unsplit and unnormalized.
                keyNameMap.Add("", entityName);
            }
            return keyNameMap;
        }

        // What: Read one sheet in the relational layout into data entities through the sheet's entity type mappings.
        // Why: Each row holds one value of one field of one source entity at one time; several rows may map to the same data entity, field and time, and are aggregated later.
        // How: For each mapping of the sheet, the header gives the key, Varname, Value, DateTime and attribute columns; every row adds its value under its time to the field of its data entity.
        private static Dictionary<string, int> timeSeriesNameCounter = new Dictionary<string, int>();

        public static void Read(RuntimeContext runtimeContext, GarveRo.Model vModel, IDataSource dataSource, Worksheet sheet,
            Dictionary<EntityKey, HelperDataEntity> dataEntities, IModelDataSetFile timeSeriesDataSetFile, ExcelDataLoader.OutActionDataEntity<RuntimeContext, Dictionary<string, string>, string, IModelDataSetFile, DataEntity> createActionForDataEntity,
            ModelTimeSeriesData timeSeriesData)
        {
            try
            {
                var sourceEntityTypeName = ExcelUtility.FindEntityTypeName(sheet);
                // Source type names match without regard to case. FindAll returns an empty list
                // when nothing matches, so the warning below appears only when Mappings itself is
                // null. A sheet that matches no mapping simply loops zero times.
                var entityTypeMappings = timeSeriesDataSetFile.Mapping.Mappings?.FindAll(entityTypeMapping =>
                    entityTypeMapping.SourceEntityTypeName.Equals(sourceEntityTypeName, StringComparison.OrdinalIgnoreCase));
                if (entityTypeMappings == null)
                {
                    var message =
                        $"Warning: There isn't any mapping for sheet {sheet.Name}. The system skipping time series data of the sheet {sheet.Name}  for the Time Series Data Source: {Path.GetFileName(dataSource.SourceLocation)}.";
                    AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                    return;
                }

                foreach (IEntityTypeMapping entityTypeMapping in entityTypeMappings)
                {
                    var helperMapping = NewHelperMapping(vModel, sheet, entityTypeMapping, dataSource, out var stopSheet);
                    // Checked before the null test: a key mismatch ends this sheet, while an
                    // unknown data entity type skips only this mapping.
                    if (stopSheet)
                    {
                        return;
                    }
                    if (helperMapping == null)
                    {
                        continue;
                    }

                    // The header is found again for each mapping, and each mapping builds its own
                    // HelperSourceFields from it, so different mappings can use different columns
                    // of the same sheet.
                    Row header = sheet.Rows.First(row => !ExcelUtility.IsEmptyRow(row));
                    helperMapping.SourceFields = new HelperSourceFields(helperMapping.SourceEntityType, header, FileContentType.Relational);
                    var fields = helperMapping.SourceFields;
                    // A null MissingKeyAttributes counts as no missing keys. A missing key, or a
                    // missing Varname, Value or DateTime column, skips this mapping only.
                    if ((fields.MissingKeyAttributes?.Count ?? 0) > 0 || fields.VariablesColumnIndex < 0 || fields.ValuesColumnIndex < 0 || fields.DateTimeColumnIndex < 0)
                    {
                        var message =
                            $"Warning: Skipped Data. The system cannot find the key attributes, or the columns Varname, Value and DateTime, for sheet {sourceEntityTypeName} of the file {dataSource.SourceLocation}.";
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                        continue;
                    }

                    foreach (Row row in sheet.Rows.Where(row => row.Index > header.Index && !ExcelUtility.IsEmptyRow(row)))
                    {
                        DataEntity dataEntity = HelperUtility.CreateDataEntity(runtimeContext, helperMapping, row, timeSeriesDataSetFile,
                            timeSeriesNameCounter, timeSeriesData);
                        if (dataEntity == null)
                        {
                            continue;
                        }

                        // Rows whose EntityKey is already in dataEntities feed the same
                        // HelperDataEntity, and the mapping kept is the one from the row that
                        // first created it.
                        if (!dataEntities.TryGetValue(dataEntity.EntityKey, out var helperDataEntity))
                        {
                            helperDataEntity = new HelperDataEntity(dataEntity) { Mapping = helperMapping };
                            dataEntities.Add(dataEntity.EntityKey, helperDataEntity);
                        }

                        // The time key is the text ParseTimeValue returns for the DateTime cell,
                        // parsed against the current ModelRunConfig.
                        var timeText = ModelTimeUtils.ParseTimeValue(row[fields.DateTimeColumnIndex].Text, ModelTimeSeriesDataManager.ModelRunConfig);
                        var variableName = row[fields.VariablesColumnIndex].Text.Trim();
                        var fieldNameMap = HelperUtility.GetFieldNameMap(variableName, helperMapping.SourceEntityType.Variables);
                        // The Varname is looked up among the mapping's variables first, then among
                        // its attributes. A name found in neither adds no value for this row,
                        // although the data entity was still created.
                        if (fieldNameMap != null)
                        {
                            AddValue(helperDataEntity.Variables, fieldNameMap, timeText, ExcelUtility.ReadCellValue(row[fields.ValuesColumnIndex]));
                        }
                        else if ((fieldNameMap = HelperUtility.GetFieldNameMap(variableName, helperMapping.SourceEntityType.Attributes)) != null)
                        {
                            AddValue(helperDataEntity.Attributes, fieldNameMap, timeText, ExcelUtility.ReadCellValue(row[fields.ValuesColumnIndex]));
                        }

                        // Attribute columns are added on every row, under that row's time,
                        // skipping blank cells, so one attribute can collect a value from each
                        // row.
                        foreach (var attributeColumn in fields.AttributeIndexes)
                        {
                            var attributeMap = HelperUtility.GetFieldNameMap(attributeColumn.Key, helperMapping.SourceEntityType.Attributes);
                            var value = ExcelUtility.ReadCellValue(row[attributeColumn.Value]);
                            if (attributeMap != null && !string.IsNullOrWhiteSpace(value))
                                AddValue(helperDataEntity.Attributes, attributeMap, timeText, value);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Only the exception's message is logged. Entries already added to dataEntities
                // before the failure stay there.
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, exception.Message);
            }
        }

        /// <summary>
        /// Adds one value under its time to the field's data; a blank value is kept as "NaN".
        /// </summary>
        internal static void AddValue(HelperDataEntityFields fieldsDataMap, Tuple<string, string, DataAggregationType> fieldNameMap, string timeText, string value)
        {
            // The field key is the target name (Item1) together with its aggregation type (Item3);
            // Item2 plays no part. So the same name with two aggregation types gives two separate
            // fields.
            var helperFieldKey = new HelperFieldKey(fieldNameMap.Item1, fieldNameMap.Item3);
            if (!fieldsDataMap.DataEntityFields.TryGetValue(helperFieldKey, out var helperFieldData))
            {
                helperFieldData = new HelperFieldData(helperFieldKey);
                fieldsDataMap.DataEntityFields.Add(helperFieldKey, helperFieldData);
            }

            if (!helperFieldData.TimeValuesMap.TryGetValue(timeText, out var dataList))
            {
                helperFieldData.TimeValuesMap.Add(timeText, dataList = new List<string>());
            }

            // Each call appends and never replaces. For example, rows for field F at time "5" with
            // the values "3" and " " leave ["3", "NaN"] under "5".
            dataList.Add(string.IsNullOrWhiteSpace(value) ? "NaN" : value);
        }
    }
}
