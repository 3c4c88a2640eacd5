/*
 * Loads spreadsheet data in which the times run down one column and each data column to the right
 * of it is one series. That field column is the one holding the first "Varname" cell found. In it,
 * rows labelled with key attribute names give each data column's entity, and the Varname row gives
 * each column's variable. The first Read creates a runtime record through the callbacks for each
 * non-empty cell. The second Read collects values for each mapping into data entities through
 * RelationalData.AddValue, for later aggregation.
 */
using DevExpress.XtraSpreadsheet.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SynoLio;
using SynoLio.ModelInput;
using SynoLio.Utils;
using VE_RuntimeManager.DataLoaders.HelperClasses;
using VE_RuntimeManager.ModelInput;
using VentityGlobals;
using GarveRo;

namespace VE_RuntimeManager.DataLoaders.Excel
{
    public class TabularDownData
    {
        // What: Read data from the sheets of a workbook in the time-down layout.
        // Why: The times run down the field column (the column holding "Varname"); above them the rows named after the key attributes give each data column's entity, and the "Varname" row its variable. The sheet name is the entity type.
        // How: Every column right of the field column is one series: each time row creates (or reuses) the record of the column's entity at that time and assigns the cell to the column's variable.
        private static Dictionary<string, int> nameCounter = new Dictionary<string, int>();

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
                foreach (Worksheet sheet in book.Sheets)
                {
                    if (ExcelUtility.IsEmptySheet(sheet))
                    {
                        continue;
                    }

                    string entityTypeName = ExcelUtility.FindEntityTypeName(sheet);
                    EntityType entityType = RelationalData.EntityTypeOfSheet(vModel, sheet, dataSource);
                    if (entityType == null)
                    {
                        continue;
                    }

                    List<string> keyNames = entityType.AllAttributes.Where(attribute => attribute.IsKey).Select(attribute => attribute.Name).ToList();
                    Column fieldsColumn = FindFieldsColumn(sheet);
                    // Without a field column there are no key rows and variablesRow becomes -1, so
                    // the check below skips the sheet.
                    Dictionary<string, int> keyRows = fieldsColumn == null ? new Dictionary<string, int>() : ExcelUtility.FindKeyRows(fieldsColumn, true, keyNames);
                    int variablesRow = fieldsColumn == null ? -1 : ExcelUtility.FindKeyRows(fieldsColumn, true, new[] { "Varname" }).Values.First();
                    // Singular entity types need no key rows. Any other type needs a row for every
                    // key attribute, and every type needs the Varname row.
                    if (variablesRow < 0 || (!entityType.IsSingular && keyRows.Count < keyNames.Count))
                    {
                        string message =
                            $"Warning: Skipped Data. The system cannot match key attributes of entity type {entityTypeName}, or find the row Varname, in the sheet {sheet.Name} of the file {dataSource.SourceLocation}.";
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                        continue;
                    }

                    var timeRows = new List<Tuple<Row, double?, DateTime?>>();
                    // Every row except the Varname row and the key rows is tried. It becomes a
                    // time row only when its field-column cell yields a number or a date, so time
                    // rows can sit above or below the label rows.
                    foreach (Row row in sheet.Rows.Where(row => row.Index != variablesRow && !keyRows.ContainsValue(row.Index)))
                    {
                        ExcelUtility.FindEntityTime(fieldsColumn.Index, row, out var time, out var dateTime);
                        if (time != null || dateTime != null)
                            timeRows.Add(Tuple.Create(row, time, dateTime));
                    }

                    // Only the cells of the Varname row to the right of the field column start
                    // series. A blank Varname cell skips its column.
                    foreach (Cell variableCell in sheet.Rows[variablesRow].Cells.Where(cell => cell.ColumnIndex > fieldsColumn.Index))
                    {
                        var variableName = variableCell.Text.Trim();
                        if (string.IsNullOrEmpty(variableName))
                        {
                            continue;
                        }

                        Column column = sheet.Columns[variableCell.ColumnIndex];
                        // The entity name is read down this column from the key rows, so all cells
                        // of one column belong to one entity.
                        string entityName = ExcelUtility.FindEntityName(keyNames.Any(), keyNames, column, keyRows, entityTypeName, nameCounter);
                        foreach (var timeRow in timeRows)
                        {
                            var valueCell = timeRow.Item1[column.Index];
                            // Empty cells create no record. For example, a column with values only
                            // at times 1 and 3 gives two records.
                            if (valueCell.Value.IsEmpty)
                            {
                                continue;
                            }

                            var fastEntity = createAction(runtimeContext, timeRow.Item2, timeRow.Item3, RelationalData.KeyNameMap(keyNames, entityName), entityType.RuntimeTypeName, dataSource.SourceId);
                            // Key cells are assigned for every record exactly as read from the key
                            // rows. Unlike the relational layout, empty key cells are not skipped.
                            foreach (KeyValuePair<string, int> keyRow in keyRows)
                            {
                                assignActionFastEntity(runtimeContext, fastEntity, keyRow.Key, ExcelUtility.ReadCellValue(sheet.Rows[keyRow.Value][column.Index]));
                            }
                            assignActionFastEntity(runtimeContext, fastEntity, variableName, ExcelUtility.ReadCellValue(valueCell));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends the whole file with one warning that carries no details. The
                // finally block still closes the reader and logs the elapsed time.
                var message1 = $"Warning: Failed to load external data from file: {dataSource.SourceLocation}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message1);
            }
            finally
            {
                inputDataReader.Close();
                stopWatch.Stop();
                string message = $"Info: Time elapsed to load data: {stopWatch.Elapsed}";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, message);
            }
        }

        /// <summary>
        /// The column holding the "Varname" cell (the field column); null when the sheet has none.
        /// </summary>
        private static Column FindFieldsColumn(Worksheet sheet)
        {
            // Scans row by row, then cell by cell, so the first match in row order wins. The
            // comparison trims the text and ignores case.
            var varnameCell = sheet.Rows.SelectMany(row => row.Cells)
                .FirstOrDefault(cell => "Varname".Equals(cell.Text.Trim(), StringComparison.InvariantCultureIgnoreCase));
            return varnameCell == null ? null : sheet.Columns[varnameCell.ColumnIndex];
        }

        // What: Read one sheet in the time-down layout into data entities through the sheet's entity type mappings.
        // Why: Each data column is the series of one field of one source entity; several columns may map to the same data entity and field, and are aggregated later.
        // How: For each mapping of the sheet, the field column gives the key rows, the Varname row and the time rows; every data column adds its cells under their times to the field of its data entity.
        private static Dictionary<string, int> timeSeriesNameCounter = new Dictionary<string, int>();

        public static void Read(RuntimeContext runtimeContext, GarveRo.Model vModel, IDataSource dataSource, Worksheet sheet,
            Dictionary<EntityKey, HelperDataEntity> dataEntities, IModelDataSetFile timeSeriesDataSetFile, ExcelDataLoader.OutActionDataEntity<RuntimeContext, Dictionary<string, string>, string, IModelDataSetFile, DataEntity> createActionForDataEntity,
            ModelTimeSeriesData timeSeriesData)
        {
            try
            {
                var sourceEntityTypeName = ExcelUtility.FindEntityTypeName(sheet);
                var entityTypeMappings = timeSeriesDataSetFile.Mapping.Mappings?.FindAll(entityTypeMapping =>
                    entityTypeMapping.SourceEntityTypeName.Equals(sourceEntityTypeName, StringComparison.OrdinalIgnoreCase));
                // Found once and shared by all mappings of the sheet. With no mappings list or no
                // Varname cell, the whole sheet is skipped.
                Column fieldsColumn = FindFieldsColumn(sheet);
                if (entityTypeMappings == null || fieldsColumn == null)
                {
                    var message =
                        $"Warning: There isn't any mapping, or no Varname row, for sheet {sheet.Name}. The system skipping time series data of the sheet {sheet.Name}  for the Time Series Data Source: {Path.GetFileName(dataSource.SourceLocation)}.";
                    AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                    return;
                }

                foreach (IEntityTypeMapping entityTypeMapping in entityTypeMappings)
                {
                    var helperMapping = RelationalData.NewHelperMapping(vModel, sheet, entityTypeMapping, dataSource, out var stopSheet);
                    // A key mismatch ends this sheet, while an unknown data entity type skips only
                    // this mapping.
                    if (stopSheet)
                    {
                        return;
                    }
                    if (helperMapping == null)
                    {
                        continue;
                    }

                    // Built from the field column instead of a header row. It supplies the Varname
                    // row index, the missing keys and the TimeRows grouping used below.
                    helperMapping.SourceFields = new HelperSourceFields(helperMapping.SourceEntityType, fieldsColumn, FileContentType.TabularDown);
                    var fields = helperMapping.SourceFields;
                    if ((fields.MissingKeyAttributes?.Count ?? 0) > 0 || fields.VariablesRowIndex < 0)
                    {
                        var message =
                            $"Warning: Skipped Data. The system cannot find the key attributes, or the row Varname, for sheet {sourceEntityTypeName} of the file {dataSource.SourceLocation}.";
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, message);
                        continue;
                    }

                    foreach (Cell variableCell in sheet.Rows[fields.VariablesRowIndex].Cells.Where(cell => cell.ColumnIndex > fieldsColumn.Index))
                    {
                        var variableName = variableCell.Text.Trim();
                        // The Varname text is tried as a variable first, then as an attribute.
                        // isVariable records which one matched so the value goes to the right
                        // collection, and a column that matches neither is skipped.
                        var fieldsDataMap = HelperUtility.GetFieldNameMap(variableName, helperMapping.SourceEntityType.Variables);
                        var isVariable = fieldsDataMap != null;
                        fieldsDataMap = fieldsDataMap ?? HelperUtility.GetFieldNameMap(variableName, helperMapping.SourceEntityType.Attributes);
                        if (fieldsDataMap == null)
                        {
                            continue;
                        }

                        Column column = sheet.Columns[variableCell.ColumnIndex];
                        // One data entity per data column, built from that column's key cells.
                        // Columns with the same EntityKey feed the same HelperDataEntity, which
                        // keeps the mapping of the column that created it.
                        DataEntity dataEntity = HelperUtility.CreateDataEntity(runtimeContext, helperMapping, column, timeSeriesDataSetFile,
                            timeSeriesNameCounter, timeSeriesData);
                        if (!dataEntities.TryGetValue(dataEntity.EntityKey, out var helperDataEntity))
                        {
                            helperDataEntity = new HelperDataEntity(dataEntity) { Mapping = helperMapping };
                            dataEntities.Add(dataEntity.EntityKey, helperDataEntity);
                        }

                        // TimeRows maps a time text to all row indices with that time. So if
                        // several rows are at time "2", each appends its value under "2", with
                        // blank cells stored as "NaN".
                        foreach (KeyValuePair<string, List<int>> timeRows in fields.TimeRows)
                        {
                            foreach (int rowIndex in timeRows.Value)
                            {
                                RelationalData.AddValue(isVariable ? helperDataEntity.Variables : helperDataEntity.Attributes, fieldsDataMap,
                                    timeRows.Key, ExcelUtility.ReadCellValue(sheet.Rows[rowIndex][column.Index]));
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Only the exception's message is logged. Entities already added stay in
                // dataEntities.
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, exception.Message);
            }
        }
    }
}
