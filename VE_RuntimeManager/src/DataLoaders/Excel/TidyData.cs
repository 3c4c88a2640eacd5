/*
 * Reads worksheets in tidy layout, where one header row of field names is followed by one row per
 * entity, into FastInputDataTables for a model entity type. LoadTidyDataToDataSet passes each
 * sheet to BuildTidyDataTable. That method sends the first row with cells through TidyColumns,
 * which maps each header to a column and role, and then copies the later rows, dropping those
 * whose enabled cell says false, no or 0. The time-series Read picks target entity types, either
 * the sheet's own or those named in mapping entries, and checks each mapping. It builds tables
 * whose headers are renamed through HelperMapping and loads them into the time-series data and the
 * given data set. Load failures are written to the console as warnings rather than thrown.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using SynoLio;
using SynoLio.ModelInput;
using SynoLio.Naming;
using VE_RuntimeManager.DataLoaders.HelperClasses;
using VE_RuntimeManager.Initialization;
using VentityGlobals;
using GarveRo;
using DevExpress.XtraSpreadsheet.Model;
using System;
using System.Linq;

namespace VE_RuntimeManager.DataLoaders.Excel
{
    public class TidyData
    {
        /// <summary>
        /// Data read method for tidy excel workbooks.
        /// </summary>
        public static FastInputDataSet Read(RuntimeContext runtimeContext, Model vModel, IDataSource dataSource, InputDataReader inputDataReader)
        {
            // The load writes the data set to a vixml file next to the source; null when nothing
            // was loaded.
            return LoadTidyDataToDataSet(runtimeContext, vModel, dataSource, inputDataReader);
        }

        public static FastInputDataSet LoadTidyDataToDataSet(RuntimeContext runtimeContext, Model vModel, IDataSource dataSource, InputDataReader inputDataReader)
        {
            var workbook = inputDataReader.Workbook;
            if (workbook == null) return null;   //assume exception thrown and reported by caller

            // The data set is named after the source file without its extension. A source file
            // that does not exist returns null before any sheet is read.
            var filename = Path.GetFileNameWithoutExtension(dataSource.SourceLocation);
            var fileInfo = new FileInfo(dataSource.SourceLocation);
            if (!fileInfo.Exists) return null;

            var dataSet = new FastInputDataSet(filename, vModel);
            dataSet.AddSourceFileInfo(fileInfo);
            try
            {
                // Sheets that match no entity type give a null table, and sheets without data rows
                // give an empty one. Neither is added to the data set.
                foreach (Worksheet worksheet in workbook.Sheets)
                {
                    var fastInputDataTable = BuildTidyDataTable(worksheet, runtimeContext, vModel);
                    if (fastInputDataTable?.Rows.Count > 0)
                    {
                        dataSet.AddFastInputDataTable(fastInputDataTable);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception on any sheet stops the remaining sheets. Tables added before it
                // stay in the data set and are still written below.
                var message = string.Format("Warning: Failed to load external data from file: {0}.", dataSource.SourceLocation);
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, message);
            }
            finally
            {
                // The reader is closed whether loading succeeded or failed.
                inputDataReader.Close();
            }
            // For example, a source "input.xlsx" is written to "input.vixml" in the same folder.
            // This happens even when the load above was cut short.
            var xmlFilePath = Path.ChangeExtension(dataSource.SourceLocation, "vixml");
            dataSet.WriteData(xmlFilePath);
            return dataSet;
        }

        /// <summary>
        /// Maps each header cell to an SSColumnInfo keyed by its Excel column index. As side
        /// effects it adds output columns to fastInputDataTable, writes key column positions into
        /// the caller's keyColumnNumbers array, and reports the enabled column through
        /// enabledIndex.
        /// </summary>
        public static Dictionary<int, SSColumnInfo> TidyColumns(RuntimeContext runtimeContext, string entityTypeName, EntityType entityType, Row fieldsRow,
            FastInputDataTable fastInputDataTable, int[] keyColumnNumbers, out int enabledIndex, HelperMapping helperMapping)
        {
            enabledIndex = -1;

            // Without a header row the result is null and enabledIndex stays -1.
            if (fieldsRow == null) return null;

            var n = keyColumnNumbers.Length;
            var attributeIndexesByName = new Dictionary<string, int>();
            var variableIndexesByName = new Dictionary<string, int>();
            // Index tables come from the runtime context for this entity type. When they are
            // absent, the empty dictionaries make every index lookup fail.
            if (runtimeContext.AttributeIndexesByEntityType.ContainsKey(entityTypeName)) attributeIndexesByName = runtimeContext.AttributeIndexesByEntityType[entityTypeName];
            if (runtimeContext.VariableIndexesByEntityType.ContainsKey(entityTypeName)) variableIndexesByName = runtimeContext.VariableIndexesByEntityType[entityTypeName];

            var columnInfosByExcelColumnIndex = new Dictionary<int, SSColumnInfo>();
            foreach (Cell cell in fieldsRow.Cells)
            {
                var columnName = cell.Text;

                // Map to Source entity field name if helper mapping is defined
                if (helperMapping != null)
                {
                    // With a helper mapping, a header equal to a pair's Item1 is renamed to its
                    // Item2. The first matching pair wins.
                    foreach (var item in helperMapping.SourceEntityType.Variables)
                    {
                        if (columnName == item.Item1)
                        {
                            columnName = item.Item2;
                            break;
                        }
                    }
                }
                // When AddColumn returns null, the column gets no entry, so its cells are ignored
                // when rows are copied.
                var dataColumn = fastInputDataTable.AddColumn(columnName);
                // The normalized name is used for the index lookups and for recognizing the
                // "enabled" column.
                var lowerCaseColumnName = VarNameNormalizer.FromUserInputForm(columnName, false);
                if (dataColumn != null)
                {
                    var excelColumnIndex = cell.ColumnIndex;
                    var dataTableColumnIndex = dataColumn.Ordinal;
                    var typeOfColumn = ExcelColumnMappingType.Other;
                    var itemIndex = -1;

                    var modelVariable = entityType.GetVariable(columnName);
                    if (modelVariable != null)
                    {
                        // A variable that targets a lookup table is marked LookupTable instead of
                        // Variable. Both kinds take their index from the variable index table.
                        if (modelVariable.TargetTreeNodeType == ModelTreeNodeType.LookupTable)
                        {
                            typeOfColumn = ExcelColumnMappingType.LookupTable;
                        }
                        else
                        {
                            typeOfColumn = ExcelColumnMappingType.Variable;
                        }
                        if (variableIndexesByName.TryGetValue(lowerCaseColumnName, out itemIndex)) {}
                    }
                    else
                    {
                        var modelAttribute = entityType.GetAttribute(columnName);
                        if (modelAttribute != null)
                        {
                            // An attribute is marked Attribute only when the runtime context has
                            // an index for it. Otherwise the column stays Other.
                            if (attributeIndexesByName.TryGetValue(lowerCaseColumnName, out itemIndex))
                            {
                                typeOfColumn = ExcelColumnMappingType.Attribute;
                                if (modelAttribute.IsKey)
                                {
                                    var keyIndex = 0;
                                    // Records where a key attribute sits in the sheet, by its
                                    // position among the entity type's key attributes. Example:
                                    // keys (Region, Id) with Id in Excel column 4 set
                                    // keyColumnNumbers[1] = 4. The loop stops once keyIndex
                                    // reaches the array length.
                                    foreach (var keyAttribute in entityType.KeyAttributes)
                                    {
                                        if (keyAttribute == modelAttribute)
                                        {
                                            keyColumnNumbers[keyIndex] = excelColumnIndex;
                                            break;
                                        }

                                        keyIndex++;
                                        if (keyIndex >= n) break;
                                    }
                                }
                            }
                        }
                    }

                    // Only a column not matched as a variable or an indexed attribute can be the
                    // enabled column. If several qualify, the last one wins.
                    if (typeOfColumn == ExcelColumnMappingType.Other && lowerCaseColumnName == "enabled")
                    {
                        enabledIndex = excelColumnIndex;
                    }

                    var ssColumnInfo = new SSColumnInfo()
                    {
                        OutputDataTableIndex = dataTableColumnIndex,
                        ExcelColumnType = typeOfColumn,
                        ItemIndex = itemIndex,
                        InputColumnIndex = cell.ColumnIndex,
                    };
                    columnInfosByExcelColumnIndex.Add(excelColumnIndex, ssColumnInfo);
                }
            }

            return columnInfosByExcelColumnIndex;
        }

        private static Dictionary<string, int> nameCounter = new Dictionary<string, int>();
        private static Dictionary<string, int> timeSeriesNameCounter = new Dictionary<string, int>();


        /// <summary>
        /// Build a Tidy Data table from a sheet
        /// </summary>
        public static FastInputDataTable BuildTidyDataTable(Worksheet sheet, RuntimeContext runtimeContext, Model vModel,
            string entityTypeNameInput = null, HelperMapping helperMapping = null)
        {
            // Check what sheet names are correct and match them to the entity type.
            var entityTypeName = ExcelUtility.FindEntityTypeName(sheet);
            // A caller-supplied name overrides the name derived from the sheet. Either way it is
            // normalized before the lookup, and an unknown entity type returns null.
            if (!string.IsNullOrEmpty(entityTypeNameInput))
            {
                entityTypeName = entityTypeNameInput;
            }

            entityTypeName = VarNameNormalizer.FromUserInputForm(entityTypeName, false);
            var entityType = vModel.EntityTypeByName(entityTypeName);
            if (entityType == null) return null;

            var keyAttributeCount = entityType.KeyAttributes.Count();
            var hasEnabled = false;
            var enabledIndex = -1;

            // The array is sized to the key attribute count and filled in by TidyColumns while the
            // header is mapped.
            var keyColumnNumbers = new int[keyAttributeCount];
            var fastInputDataTable = new FastInputDataTable(entityType);
            var ssColumnInfoByExcelColumnIndex = new Dictionary<int, SSColumnInfo>();
       
            foreach (Row row in sheet.Rows)    //foreach row
            {
                // hasEnabled turns true once a header has been mapped. The first row with at least
                // one cell becomes the header, and rows before it are skipped.
                if (!hasEnabled)    //  if this is the first row, then
                {
                    if (row.Cells.Count() >= 1)
                    {
                        hasEnabled = true;
                        ssColumnInfoByExcelColumnIndex = TidyColumns(runtimeContext, entityTypeName, entityType, row, fastInputDataTable, keyColumnNumbers, out enabledIndex, helperMapping);                        
                    }
                }
                else
                {
                    if (enabledIndex >= 0)
                    {
                        // The check ignores case: "False", "NO" and "0" all skip the row. A blank
                        // cell or any other text keeps it.
                        var enabledValue = row[enabledIndex]?.Text;
                        if (!string.IsNullOrEmpty(enabledValue))
                        {
                            var lower = enabledValue.ToLower();
                            if (lower is "false" or "no" or "0") continue;
                        }
                    }

                    // Every row that reaches this point is added, even if none of its cells were
                    // copied.
                    var dataRow = fastInputDataTable.GetNewDataRow();
                    foreach (Cell cell in row.Cells)
                    {
                        // A failure on one cell is swallowed. That field stays unset and the row
                        // is still added.
                        try
                        {
                            var value = cell.Value;

                            if (!value.IsEmpty)
                            {
                                // Cells in columns with no column info are ignored.
                                if (ssColumnInfoByExcelColumnIndex.TryGetValue(cell.ColumnIndex, out var columnInfo))
                                {
                                    if (columnInfo.OutputDataTableIndex >= 0)
                                    {
                                        if (columnInfo.ExcelColumnType == ExcelColumnMappingType.Variable)
                                        {
                                            // Variable columns store the cell's numeric value.
                                            // Attribute, lookup table and Other columns store the
                                            // displayed text.
                                            dataRow[columnInfo.OutputDataTableIndex] = cell.Value.NumericValue;
                                        }
                                        else
                                        {
                                            // The format is changed on the worksheet cell itself,
                                            // so Text gives a date with slashes and a four-digit
                                            // year.
                                            if (cell.FormatString == "mm-dd-yy")
                                            {
                                                cell.FormatString = "mm/dd/yyyy";
                                            }
                                            dataRow[columnInfo.OutputDataTableIndex] = cell?.Text;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }

                    fastInputDataTable.Rows.Add(dataRow);
                }
            }

            return fastInputDataTable;
        }

        /// <summary>
        /// Read all the Timeseries data.
        /// There can effectively be multiple datasets per file - one
        /// for each mapping of an entity type to a data entity type.
        /// </summary>
        public static void Read(RuntimeContext runtimeContext, Model vModel, IDataSource dataSource, Worksheet sheet,
            Dictionary<EntityKey, HelperDataEntity> dataEntities,
            IModelDataSetFile timeSeriesDataSetFile,
            ExcelDataLoader.OutActionDataEntity<RuntimeContext, Dictionary<string, string>, string, IModelDataSetFile, DataEntity> createActionForDataEntity,
            ModelTimeSeriesData timeSeriesData, FastInputDataSet fastInputDataSet)
        {
            try
            {
                var sourceEntityTypeName = ExcelUtility.FindEntityTypeName(sheet);

                // Entries are matched to the sheet's entity type name ignoring case. The result is
                // null when the file has no Mapping or Mappings. An empty match leaves the loop
                // below with nothing to load.
                var entityMappings = timeSeriesDataSetFile.Mapping?.Mappings?.FindAll(entityTypeMapping => entityTypeMapping.SourceEntityTypeName.Equals(sourceEntityTypeName, StringComparison.OrdinalIgnoreCase));

                // IF THERE ISN'T MAPPING FILE
                if (entityMappings == null)
                {
                    // Without a mapping, the sheet's own entity type name selects the target
                    // entity type.
                    var fastInputDataTable = BuildTidyDataTable(sheet, runtimeContext, vModel, sourceEntityTypeName);
                    if (fastInputDataTable == null)
                    {
                        var message = $"Warning: There isn't any mapping for sheet {sheet.Name}. " +
                            $"The system is skipping time series data of the sheet {sheet.Name} " +
                            $" for the Time Series Data Source: {Path.GetFileName(dataSource.SourceLocation)}.";
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, message);
                        return;
                    }
                    try
                    {
                        // These steps run in order: load the table, fill the time and value
                        // arrays, then create interpolated variables for the active time control.
                        // The table joins the data set only if all three succeed, and an exception
                        // is only printed.
                        timeSeriesData.LoadTimeSeriesDataTable(fastInputDataTable, sourceEntityTypeName);
                        timeSeriesData.FillTimeAndValueArrays();
                        timeSeriesData.CreateInterpolatedVariables(runtimeContext.ActiveTimeControl);

                        fastInputDataSet.AddFastInputDataTable(fastInputDataTable);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                    return;
                }

                // IF THERE IS MAPPING FILE
                foreach (IEntityTypeMapping entityTypeMapping in entityMappings)
                {
                    // A new HelperMapping is built for each mapping entry, so renames and key
                    // checks do not carry over between entries.
                    var helperMapping = new HelperMapping();

                    var destinationEntityTypeName = entityTypeMapping.DataEntityTypeName;
                    helperMapping.DataEntityType = new HelperDataEntityType(vModel, destinationEntityTypeName);
                    // Check if the source EntityType was defined
                    if (helperMapping.DataEntityType.EntityType == null)
                    {
                        var message = $"Warning: Skipped Data. There isn't a Data Entity Type for the sheet {sourceEntityTypeName} of the file {dataSource.SourceLocation}.";
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, message);
                        continue;
                    }

                    // Check that there is been completed the entity type mapping per sheet.
                    if (!IsAssignedDataEntityType(dataSource, helperMapping, sheet, destinationEntityTypeName))
                    {
                        continue;
                    }

                    // Check that entity type has selected fields for sheet.
                    if (!HasDataEntityTypeFields(dataSource, helperMapping, sheet, destinationEntityTypeName))
                    {
                        continue;
                    }

                    // The source type built from the data entity type and the mapping supplies the
                    // header renames TidyColumns uses and the HasKeyMatch result.
                    helperMapping.SourceEntityType = new HelperSourceType(helperMapping.DataEntityType, entityTypeMapping);


                    // Check that there is been completed the key attribute mapping per entity type.
                    if (!helperMapping.SourceEntityType.HasKeyMatch)
                    {
                        var message = $"Warning: Inconsistency between key attributes of data entity {destinationEntityTypeName} and mapping. " +
                            $"The system skipping time series data of the sheet {destinationEntityTypeName} " +
                            $" for the Time Series Data Source: {Path.GetFileName(dataSource.SourceLocation)}.";
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, message);
                        return;
                    }

                    // get the tidy data table for this workbook, found by mapping between source and dest entity type name

                    var fastInputDataTable = BuildTidyDataTable(sheet, runtimeContext, vModel, destinationEntityTypeName, helperMapping);
                    if (fastInputDataTable != null)
                    {
                        try
                        {
                            timeSeriesData.LoadTimeSeriesDataTable(fastInputDataTable, destinationEntityTypeName);
                            timeSeriesData.FillTimeAndValueArrays();
                            timeSeriesData.CreateInterpolatedVariables(runtimeContext.ActiveTimeControl);

                            fastInputDataSet.AddFastInputDataTable(fastInputDataTable);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is reported, and the method returns normally.
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, ex.Message);
            }
        }

        /// <summary>
        /// Check if Data Entity Type has fields.
        /// </summary>
        private static bool HasDataEntityTypeFields(IDataSource dataSource, HelperMapping helperMapping, Worksheet sheet, string entityTypeName)
        {
            // The warning fires only when all three collections are null. Any one that is not
            // null, even an empty one, passes.
            if (helperMapping.DataEntityType.KeyAttributes == null && helperMapping.DataEntityType.DataVariables == null && helperMapping.DataEntityType.Attributes == null)
            {
                var message = $"Warning: There isn't any assigned field in map between sheet \"{sheet.Name}\" and entity type name \"{entityTypeName}\". " +
                    $"The system skipping time series data of the sheet {sheet.Name} for the Time Series Data Source: {Path.GetFileName(dataSource.SourceLocation)}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check if Data Entity Type is assigned.
        /// </summary>
        private static bool IsAssignedDataEntityType(IDataSource dataSource, HelperMapping helperMapping, Worksheet sheet, string entityTypeName)
        {
            // Returns false and warns when the mapping's data entity type did not resolve to a
            // model entity type.
            if (helperMapping.DataEntityType.EntityType == null)
            {
                var message = $"Warning: There isn't any assigned Data Entity Type in map between sheet \"{sheet.Name}\" and entity type name \"{entityTypeName}\". " +
                    $"The system skipping time series data of the sheet {sheet.Name} for the Time Series Data Source: {Path.GetFileName(dataSource.SourceLocation)}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, message);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Per-column result of TidyColumns. It holds the output table ordinal, the column's role, the
    /// index found in the runtime context's variable or attribute table, and the Excel column
    /// index, which also keys the dictionary.
    /// </summary>
    public struct SSColumnInfo
    {
        public int OutputDataTableIndex { get; set; }
        public ExcelColumnMappingType ExcelColumnType { get; set; }
        public int ItemIndex { get; set; }
        public int InputColumnIndex { get; set; }
    }
}
