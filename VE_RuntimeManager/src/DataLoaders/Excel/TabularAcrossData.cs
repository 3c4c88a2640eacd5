/*
 * Loads "tabular across" Excel sheets, where each row holds an entity's key cells, a Varname cell
 * naming a variable, and one cell per time column. The first Read walks every sheet of a workbook
 * and matches each sheet to a non-data entity type. It turns each distinct entity name and time
 * column into a FastInputEntity through the caller's create callback, then passes key attribute
 * and variable values through the assign callback. The second Read takes one sheet and the
 * mappings of a time-series data set, builds DataEntity objects through HelperUtility, and adds
 * their per-time values to the caller's dataEntities dictionary. Neither Read rethrows; problems
 * become messages on the console error channel.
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
using VE_RuntimeManager.DataLoaders.HelperClasses;
using VentityGlobals;
using GarveRo;

namespace VE_RuntimeManager.DataLoaders.Excel
{
    /// <summary>
    /// The only state is the two static name counters. They live for the whole process, so whatever
    /// ExcelUtility and HelperUtility keep in them carries over between calls and workbooks instead
    /// of restarting per load.
    /// </summary>
    public  class TabularAcrossData
    {
        // What: Read data from one sheet of workbook.
        // Why: Each sheet can contain all data of each column for one entity or part of entity attributes and variables. You should remember that the sheet name should be equal to name of entity type, or it is regular expression like: {EntityTypeName.*}
        // How: It checks the schema of entities and the header of files if the first column names of the header is the key of one entity, the file content has the TabularAcross structure, and the process reads all rows of the sheet and finds the key and variable column and generate data one by one
        private static Dictionary<string, int> nameCounter = new Dictionary<string, int>();

        /// <summary>
        /// The workbook comes from inputDataReader, which the finally block closes. If Workbook is
        /// null the method returns before the try, so the reader is not closed and no elapsed time
        /// is logged.
        /// </summary>
        public static void Read(RuntimeContext runtimeContext, GarveRo.Model vModel, IDataSource dataSource, InputDataReader inputDataReader, ExcelDataLoader.OutActionFastEntity<RuntimeContext, double?, DateTime?, Dictionary<string, string>, string, int, FastInputEntity> createAction,
            Action<RuntimeContext, FastInputEntity, string, string> assignActionFastEntity)
        {
            DocumentModel book = inputDataReader.Workbook;
            if (book == null)
            {
                return;
            }

            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                // The catch sits outside this loop, so an exception on one sheet ends the whole
                // workbook. Sheets handled before it have already gone through the callbacks.
                foreach (Worksheet sheet in book.Sheets)
                {
                    Dictionary<int, object[]> valueTimeMap = new Dictionary<int, object[]>(); // Key: Column Index, Value: (Time, TimeSpan)
                    string entityTypeName = ExcelUtility.FindEntityTypeName(sheet);
                    EntityType entityType = vModel.EntityTypeByName(entityTypeName);
                    List<string> keyNames;
                    if (entityType != null)
                    {
                        // Data entity types are handled by the mapping-based Read below, so here
                        // such a sheet is skipped with a warning.
                        if (entityType.IsDataEntity)
                        {
                            string message =
                                $"Warning: Skipped Data. The system is skipping entity type for the sheet {sheet.Name} of the file {dataSource.SourceLocation} as it is Data Entity Type.";
                            AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                            continue;
                        }

                        // Key names keep schema order. That order limits how many header cells are
                        // matched as keys, and it pairs the '|'-separated parts of the entity name
                        // with key names by index further down.
                        keyNames = entityType.AllAttributes.Where(attribute => attribute.IsKey).Select(attribute => attribute.Name).ToList();
                    }
                    else
                    {
                        string message =
                            $"Warning: Skipped Data. The system cannot find entity type for the sheet {sheet.Name} of the file {dataSource.SourceLocation}.";
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                        continue;
                    }

                    var hasKeyName = keyNames.Any();
                    HashSet<string> keyNamesWithTime = new HashSet<string>();
                    Dictionary<string, int> headerColIndexes = new Dictionary<string, int>();
                    Dictionary<string, FastInputEntity> nameEntitySet = new Dictionary<string, FastInputEntity>();
                    // The very first row of the sheet is taken as the header even if it is empty,
                    // because this flag is tested before the empty-row check.
                    var readingForTheFirstTime = true;
                    int variablesColumnIndex = -1;
                    Row header = null;
                    foreach (Row row in sheet.Rows)
                    {
                        if (readingForTheFirstTime)
                        {
                            readingForTheFirstTime = false;
                            header = row;
                            var headerColIndex = 0;
                            foreach (Cell cell in header.Cells)
                            {
                                var skipCheckingTimeValue = true;
                                // Key matching stops once one column has been found per key name;
                                // after that, a header equal to a key name is treated as a time
                                // column. A key header repeated before then makes
                                // headerColIndexes.Add throw, which the outer catch reports as a
                                // failed load of the file.
                                if (hasKeyName && headerColIndex != keyNames.Count())
                                {
                                    foreach (string keyName in keyNames)
                                    {
                                        if (keyName.Equals(cell.Text.Trim().ToLower(), StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            headerColIndexes.Add(keyName, cell.ColumnIndex);
                                            headerColIndex++;
                                            skipCheckingTimeValue = false;
                                            break;
                                        }
                                    }
                                }
                                // Varname is matched after trimming and ignoring case. If several
                                // headers match, the last one wins; if none matches,
                                // variablesColumnIndex stays -1.
                                if ("Varname".Equals(cell.Text.Trim().ToLower(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    variablesColumnIndex = cell.ColumnIndex;
                                    skipCheckingTimeValue = false;
                                }

                                if (!skipCheckingTimeValue)
                                {
                                    continue;
                                }

                                // Every header cell that is neither a key nor Varname must parse
                                // as a time. If exactly one of time (double?) and timeSpan
                                // (DateTime?) is set, the column is kept, e.g. column 4 with time
                                // 2.0 and no timeSpan gives valueTimeMap[4] = {2.0, null}. If
                                // neither is set, the method throws and loading of every later
                                // sheet stops. If both are set, the column is dropped with no
                                // message.
                                ExcelUtility.FindEntityTime(cell.ColumnIndex, row, out var time, out var timeSpan);
                                var values = new object[2] { time, timeSpan };
                                if (time != null && timeSpan == null || (time == null && timeSpan != null))
                                {
                                    valueTimeMap.Add(cell.ColumnIndex, values);
                                }
                                else if (time == null && timeSpan == null)
                                {
                                    var message = "Warning: The system cannot parse time values.";
                                    AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                                    throw new ArgumentException(
                                        "The system cannot parse time values");
                                }
                            }

                            // Singular entity types may have no key columns. For any other type,
                            // finding no key column ends this sheet through break.
                            if (!entityType.IsSingular && !headerColIndexes.Any())
                            {
                                string message =
                                    $"Warning: Skipped Data. The system cannot match key attributes of entity type {entityTypeName} with the entity type of the sheet {sheet.Name} of the file {dataSource.SourceLocation}.";

                                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                                break;
                            }
                            continue;
                        }

                        if (ExcelUtility.IsEmptyRow(row))
                        {
                            continue;
                        }

                        // The name is built from the row's key cells. nameCounter is passed along
                        // so that ExcelUtility can keep its counts across rows, sheets and calls.
                        string entityName =
                            ExcelUtility.FindEntityName(hasKeyName, keyNames, row,
                                headerColIndexes, entityTypeName, nameCounter);
                        Dictionary<string, string> keyNameMap = new Dictionary<string, string>();
                        // With several keys, entityName holds one part per key, joined by '|', in
                        // keyNames order. Each trimmed part is stored under the normalized key
                        // name, e.g. keys Region and Site with "North|A" give {normalized Region:
                        // "North", normalized Site: "A"}.
                        if (keyNames.Count > 1)
                        {
                            var entityNames = entityName.Split('|').ToList();
                            for (var index = 0; index < keyNames.Count; index++)
                            {
                                var normalizedName = VarNameNormalizer.FromUserInputForm(keyNames.ElementAt(index), false);
                                keyNameMap.Add(normalizedName, entityNames[index]?.Trim());
                            }
                        }
                        else
                        {
                            // With one key or none, the whole name goes under the empty-string
                            // key.
                            keyNameMap.Add("", entityName);
                        }

                        // Each data row is expanded once per time column, so a row under three
                        // time columns can reach three separate entities.
                        foreach (KeyValuePair<int, object[]> item in valueTimeMap)
                        {
                            var time = (double?)item.Value[0];
                            var timeSpan = (DateTime?)item.Value[1];
                            string entityTimeToString = ExcelUtility.GetEntityTimeToString(time, timeSpan);
                            // nameTime identifies one FastInputEntity within this sheet, e.g. name
                            // "North|A" at time text T becomes "North|A|T". keyNamesWithTime and
                            // nameEntitySet are created per sheet, so the same name and time on
                            // another sheet creates a second entity.
                            var nameTime = entityName + "|" + entityTimeToString;

                            // Only the first row for a given name and time creates the entity and
                            // assigns its key attributes. Later rows, usually with other Varname
                            // values, only add variables to that entity.
                            if (!keyNamesWithTime.Contains(nameTime))
                            {
                                keyNamesWithTime.Add(nameTime);
                                // CreateFastInputEntity
                                var fastEntityNew = createAction(runtimeContext, time, timeSpan, keyNameMap, entityType.RuntimeTypeName, dataSource.SourceId);
                                nameEntitySet.Add(nameTime, fastEntityNew);
                                // AssignAttributes
                                if (headerColIndexes.Any())
                                {
                                    foreach (KeyValuePair<string, int> keyName in headerColIndexes)
                                    {
                                        // header name
                                        var headerName = keyName.Key;
                                        // Key values are read from this row's key cells and passed
                                        // under the key name exactly as the schema spells it.
                                        var attributeValue = ExcelUtility.ReadCellValue((Cell)row.Cells.GetCell(keyName.Value));
                                        assignActionFastEntity(runtimeContext, fastEntityNew, headerName, attributeValue);
                                    }
                                }
                            }

                            // The variable name is the text of this row's Varname cell, and the
                            // value is the cell under the current time column.
                            var variableName = (row[variablesColumnIndex]).Text;
                            var variablesColumnCell = (Cell)row.Cells.GetCell(item.Key);
                            // A blank variable name, an empty value cell, or blank header text
                            // above that column skips the assignment. The entity created above for
                            // this name and time still exists.
                            if (!string.IsNullOrEmpty(variableName) && !variablesColumnCell.Value.IsEmpty && !string.IsNullOrEmpty(header[variablesColumnCell.ColumnIndex].Text))
                            {
                                // AssignVariables
                                var variableValue = ExcelUtility.ReadCellValue(variablesColumnCell);
                                // The lookup always finds an entry, because the entity for
                                // nameTime was added on this row or an earlier one.
                                assignActionFastEntity(runtimeContext, nameEntitySet[nameTime], variableName, variableValue);
                            }
                        }
                    }
                }

                return;
            }
            catch (Exception)
            {
                // Every exception from any sheet ends here. The exception itself is not logged,
                // loading stops, and the finally block still closes the reader.
                var message1 = $"Warning: Failed to load external data from file: {dataSource.SourceLocation}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message1);
                return;
            }
            finally
            {
                // This runs after a normal return and after a caught failure. The elapsed time
                // goes to the error channel, like the warnings.
                inputDataReader.Close();
                stopWatch.Stop();
                string message = $"Info: Time elapsed to load data: {stopWatch.Elapsed}";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
            }
        }

        // What: Read sheet workbook and fills out the data entities.
        // Why: Each sheet can contain all data of each column for one entity or part of entity attributes and variables. You should remember that the sheet name should be equal to name of entity type, or it is regular expression like: {EntityTypeName.*}
        // How: First starts for each sheet tos find the information stating at the [Data (Varname)] column, then continues to right, finds the required data to create a fast input entity for each row, and fills out the index and the path of the excel file.
        private static Dictionary<string, int> timeSeriesNameCounter = new Dictionary<string, int>();
        /// <summary>
        /// Handles one sheet against one time-series data set file. Results go into the caller's
        /// dataEntities, so calling it for several sheets merges rows that produce the same
        /// EntityKey.
        /// </summary>
        public static void Read(RuntimeContext runtimeContext, GarveRo.Model vModel, IDataSource dataSource, Worksheet sheet,
            Dictionary<EntityKey, HelperDataEntity> dataEntities, IModelDataSetFile timeSeriesDataSetFile, ExcelDataLoader.OutActionDataEntity<RuntimeContext, Dictionary<string, string>, string, IModelDataSetFile, DataEntity> createActionForDataEntity, 
            ModelTimeSeriesData timeSeriesData)
        {
            try
            {
                var sourceEntityTypeName = ExcelUtility.FindEntityTypeName(sheet);
                // Mappings match the sheet's entity type name regardless of case. Several mappings
                // can target one sheet, and each of them rereads every row.
                var listEntityTypeMappings =
                    timeSeriesDataSetFile.Mapping.Mappings?.FindAll(entityTypeMapping =>
                        entityTypeMapping.SourceEntityTypeName.Equals(sourceEntityTypeName, StringComparison.OrdinalIgnoreCase));
                // This is null only when Mappings itself is null, because ?. short-circuits. When
                // no mapping matches, the result is an empty list, so the loop simply does nothing
                // and no warning is written.
                if (listEntityTypeMappings == null)
                {
                    var message =
                        $"Warning: There isn't any mapping for sheet {sheet.Name}. The system skipping time series data of the sheet {sheet.Name}  for the Time Series Data Source: {Path.GetFileName(dataSource.SourceLocation)}.";
                    AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                    return;
                }

                foreach (IEntityTypeMapping entityTypeMapping in listEntityTypeMappings)
                {
                    HelperMapping helperMapping = new HelperMapping();
                    var dataEntityTypeName = entityTypeMapping.DataEntityTypeName;
                    helperMapping.DataEntityType = new HelperDataEntityType(vModel, dataEntityTypeName);
                    if (helperMapping.DataEntityType == null)
                    {
                        var message =
                            $"Warning: Skipped Data. There isn't a Data Entity Type for the sheet {sourceEntityTypeName} of the file {dataSource.SourceLocation}.";
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                        continue;
                    }

                    // The type must be resolved before its field collections are checked on the
                    // next step.
                    if (!IsAssignedDataEntityType(dataSource, helperMapping, sheet, dataEntityTypeName))
                    {
                        continue;
                    }

                    if (!HasDataEntityTypeFields(dataSource, helperMapping, sheet, dataEntityTypeName))
                    {
                        continue;
                    }

                    helperMapping.SourceEntityType = new HelperSourceType(helperMapping.DataEntityType, entityTypeMapping);
                    // A key mismatch returns from the whole method, so any later mappings of this
                    // sheet are not read. The checks above use continue instead.
                    if (!helperMapping.SourceEntityType.HasKeyMatch)
                    {
                        var message =
                            $"Warning: Inconsistency between key attributes of data entity {dataEntityTypeName} and mapping. The system skipping time series data of the sheet {dataEntityTypeName}  for the Time Series Data Source: {Path.GetFileName(dataSource.SourceLocation)}.";
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                        return;
                    }

                    var isFirstRow = true;
                    foreach (Row row in sheet.Rows)
                    {
                        // Empty rows and rows with at most one cell are skipped before the header
                        // test, so the header is the first row with at least two cells.
                        if (ExcelUtility.IsEmptyRow(row) || row.Cells.Count() <= 1)
                        {
                            continue;
                        }

                        if (isFirstRow) // Header
                        {
                            isFirstRow = false;
                            // SourceFields is built from the header. It supplies the Varname
                            // column index, the time columns, and the skipped and missing lists
                            // used below.
                            helperMapping.SourceFields = new HelperSourceFields(helperMapping.SourceEntityType, row, FileContentType.TabularAcross);
                            if (HasMissingSourceFields(helperMapping, dataSource, sourceEntityTypeName))
                            {
                                // Missing keys or a missing Varname column stop only this mapping;
                                // the next mapping starts again from the first row.
                                break;
                            }
                            SkipUnknownColumns(helperMapping, dataSource, sourceEntityTypeName);
                            continue;
                        }

                        // CreateDataEntity receives the static timeSeriesNameCounter and
                        // timeSeriesData. It is called before the variable name is checked, and a
                        // null result is handled only after that check.
                        DataEntity dataEntity = HelperUtility.CreateDataEntity(runtimeContext, helperMapping, row, timeSeriesDataSetFile,
                            timeSeriesNameCounter, timeSeriesData);
                        var variableName = GetVariableName(row, helperMapping);
                        if (string.IsNullOrEmpty(variableName))
                        {
                            var message =
                                $"Warning: Skipped Data. The variable name at row {row.Index + 1} is empty for sheet {sourceEntityTypeName} of the file {dataSource.SourceLocation}.";
                            AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                            continue;
                        }

                        if (dataEntity == null)
                        {
                            continue;
                        }

                        HelperDataEntity helperDataEntity;
                        // The first row that produces a given EntityKey creates the
                        // HelperDataEntity and gives it this mapping. Later rows with the same
                        // key, from this or another call, reuse it and add to its fields.
                        if (!dataEntities.ContainsKey(dataEntity.EntityKey))
                        {
                            helperDataEntity = new HelperDataEntity(dataEntity) { Mapping = helperMapping };
                            dataEntities.Add(dataEntity.EntityKey, helperDataEntity);
                        }
                        else
                        {
                            helperDataEntity = dataEntities[dataEntity.EntityKey];
                        }

                        FillFields(variableName, row, helperDataEntity, helperMapping);
                    }
                }
            }
            catch (Exception exception)
            {
                // Only the exception message is logged. Entities already added to dataEntities
                // stay there.
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, exception.Message);
            }
        }

        #region Helpers
        /// <summary>
        /// Returns false only when KeyAttributes, DataVariables and Attributes are all null. A
        /// single non-null collection passes, even an empty one.
        /// </summary>
        private static bool HasDataEntityTypeFields(IDataSource dataSource, HelperMapping helperMapping, Worksheet sheet, string entityTypeName)
        {
            if (helperMapping.DataEntityType.KeyAttributes == null &&
                helperMapping.DataEntityType.DataVariables == null &&
                helperMapping.DataEntityType.Attributes == null)
            {
                var message =
                    $"Warning: There isn't any assigned field in map between sheet \"{sheet.Name}\" and entity type name \"{entityTypeName}\". The system skipping time series data of the sheet {sheet.Name} for the Time Series Data Source: {Path.GetFileName(dataSource.SourceLocation)}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Fails when the mapping's data entity type name did not resolve to an entity type in the
        /// model.
        /// </summary>
        private static bool IsAssignedDataEntityType(IDataSource dataSource, HelperMapping helperMapping, Worksheet sheet, string entityTypeName)
        {
            if (helperMapping.DataEntityType.EntityType == null)
            {
                var message =
                    $"Warning: There isn't any assigned Data Entity Type in map between sheet \"{sheet.Name}\" and entity type name \"{entityTypeName}\". The system skipping time series data of the sheet {sheet.Name} for the Time Series Data Source: {Path.GetFileName(dataSource.SourceLocation)}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Only writes warnings and changes no state: one per skipped column, named by its Excel
        /// column letters via GetExcelColumnName, then the missing-attribute warning.
        /// </summary>
        private static void SkipUnknownColumns(HelperMapping helperMapping, IDataSource dataSource, string sourceEntityTypeName)
        {
            if (helperMapping.SourceFields.SkippedColumnIndexes.Count > 0)
            {
                foreach (int index in helperMapping.SourceFields.SkippedColumnIndexes)
                {
                    var message =
                        $"Warning: Skipped Data. The system cannot parse the time value at column {ExcelUtility.GetExcelColumnName(index)}, for sheet {sourceEntityTypeName} of the file {dataSource.SourceLocation}.";
                    AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                }
            }

            WarnForMissingAttributes(helperMapping, dataSource, sourceEntityTypeName);
        }
        /// <summary>
        /// Missing non-key attributes only produce a warning and reading goes on, unlike missing
        /// key attributes in HasMissingSourceFields.
        /// </summary>
        private static void WarnForMissingAttributes(HelperMapping helperMapping, IDataSource dataSource, string sourceEntityTypeName)
        {
            if (helperMapping.SourceFields.MissingAttributes != null &&
                helperMapping.SourceFields.MissingAttributes.Count > 0)
            {
                var message =
                    $"Warning: The system cannot find these attributes {string.Join(", ", helperMapping.SourceFields.MissingAttributes)} for sheet {sourceEntityTypeName} of the file {dataSource.SourceLocation}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
            }
        }
        /// <summary>
        /// Both checks always run, so one header can produce both warnings. Either one makes the
        /// caller stop reading rows for this mapping.
        /// </summary>
        private static bool HasMissingSourceFields(HelperMapping helperMapping, IDataSource dataSource, string sourceEntityTypeName)
        {
            var retVal = false;
            if (helperMapping.SourceFields.MissingKeyAttributes != null &&
                helperMapping.SourceFields.MissingKeyAttributes.Count > 0)
            {
                var message =
                    $"Warning: Skipped Data. The system cannot find the key attributes {string.Join(", ", helperMapping.SourceFields.MissingKeyAttributes)} for sheet {sourceEntityTypeName} of the file {dataSource.SourceLocation}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                retVal = true;
            }

            if (helperMapping.SourceFields.VariablesColumnIndex < 0)
            {
                var message =
                    $"Warning: Skipped Data. The system cannot find the column Varname for sheet {sourceEntityTypeName} of the file {dataSource.SourceLocation}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                retVal = true;
            }

            return retVal;
        }
        /// <summary>
        /// A variable mapping wins over an attribute mapping of the same name. A name that matches
        /// neither leaves the row unused and writes no warning.
        /// </summary>
        private static void FillFields(string variableName, Row row, HelperDataEntity helperDataEntity, HelperMapping helperMapping)
        {
            var fieldNameMap = HelperUtility.GetFieldNameMap(variableName, helperMapping.SourceEntityType.Variables);
            if (fieldNameMap != null)
            {
                FillFieldsMap(row, helperDataEntity.Variables, helperMapping.SourceFields.TimeColumns, fieldNameMap);
                return;
            }

            fieldNameMap = HelperUtility.GetFieldNameMap(variableName, helperMapping.SourceEntityType.Attributes);
            if (fieldNameMap != null)
            {
                FillFieldsMap(row, helperDataEntity.Attributes, helperMapping.SourceFields.TimeColumns, fieldNameMap);
            }
        }
        /// <summary>
        /// The result can be null or empty, which Read reports and skips.
        /// </summary>
        private static string GetVariableName(Row row, HelperMapping helperMapping)
        {
            return ExcelUtility.ReadCellValue((Cell)row.Cells.GetCell(helperMapping.SourceFields.VariablesColumnIndex));
        }
        /// <summary>
        /// Values are grouped by field name plus aggregation type, so one field under two
        /// aggregation types keeps two separate sets of lists. Item2 of the tuple is not used here.
        /// </summary>
        private static void FillFieldsMap(Row row, HelperDataEntityFields fieldsDataMap, Dictionary<string, List<int>> timeColumns, Tuple<string, string, DataAggregationType> fieldNameMap)
        {
            var fieldName = fieldNameMap.Item1;
            var dataAggregationType = fieldNameMap.Item3;
            HelperFieldKey helperFieldKey = new HelperFieldKey(fieldName, dataAggregationType);
            HelperFieldData helperFieldData;
            if (!fieldsDataMap.DataEntityFields.ContainsKey(helperFieldKey))
            {
                helperFieldData = new HelperFieldData(helperFieldKey);
                fieldsDataMap.DataEntityFields.Add(helperFieldKey, helperFieldData);
            }
            else
            {
                helperFieldData = fieldsDataMap.DataEntityFields[helperFieldKey];
            }

            foreach (KeyValuePair<string, List<int>> item in timeColumns)
            {
                var timeText = item.Key;
                // A second row mapping to the same data entity and field adds its values to the
                // same time, for the aggregation.
                if (!helperFieldData.TimeValuesMap.TryGetValue(timeText, out var dataList))
                    helperFieldData.TimeValuesMap.Add(timeText, dataList = new List<string>());
                // Several columns may share one time text, and each adds one entry. E.g. time text
                // T with columns [3, 5], where cell 3 is "4" and cell 5 is blank, appends "4" and
                // "NaN" to T's list.
                foreach (int column in item.Value)
                {
                    var dataValue = ExcelUtility.ReadCellValue((Cell)row.Cells[column]);
                    if (string.IsNullOrWhiteSpace(dataValue))
                    {
                        // Blank cells still add an entry, so each column adds exactly one value
                        // per row.
                        dataValue = "NaN";
                    }

                    dataList.Add(dataValue);
                }
            }
        }
        #endregion
    }
}
