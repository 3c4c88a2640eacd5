/*
 * Loads one linked data file into the model, in one of two ways depending on which Run overload is
 * called. The entity overload first tries the .vixml cache through LoadExcelFileFromDataSet.
 * Without a usable cache it detects the layout of the file and passes the workbook to a layout
 * reader. The readers create and fill records through delegates bound to the ModelInputData
 * instance. The time series overload detects the layout of each sheet, and the readers collect
 * values into one dictionary shared across all sheets. HelperUtility then aggregates and assigns
 * those values, and the collected dataset is written beside the source as .vtxml.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DevExpress.XtraSpreadsheet.Model;
using SynoLio;
using SynoLio.ModelInput;
using VE_RuntimeManager.DataLoaders.HelperClasses;
using VentityGlobals;
using GarveRo;
using GarveRo.Adapter;
using GarveRo.TimeSeriesData;

namespace VE_RuntimeManager.DataLoaders.Excel
{
    /// <summary>
    /// Loads a linked spreadsheet or CSV either as entity initialisation data or as time series
    /// data, depending on which Run overload is called.
    /// </summary>
    public class ExcelDataLoader : DataLoaderBase
    {
        #region public delegates

        /// <summary>
        /// Typed callback matching ModelInputData.CreateNewFastEntityRecord. In the entity path it
        /// takes the runtime context, a nullable double, a nullable date, a key dictionary, a
        /// string and an int, and returns the new FastInputEntity to the reader.
        /// </summary>
        public delegate TT OutActionFastEntity<in T, in T1, in T2, in T3, in T4, in T5, out TT>(T g, T1 a, T2 b, T3 c, T4 d, T5 e);

        /// <summary>
        /// A custom delegate is needed because Func and Action cannot declare out parameters, and
        /// CreateDataEntityRecord hands back the created DataEntity through one.
        /// </summary>
        public delegate void OutActionDataEntity<in T, in T1, in T2, in T3, TD>(T f, T1 a, T2 b, T3 c, out TD d);
        #endregion public delegates

        #region public virtual methods

        /// <summary>
        /// Entity initialisation path. A cached dataset for an unchanged file takes priority;
        /// otherwise .csv, .xlsx and .xls sources are parsed, and any other extension loads nothing.
        /// </summary>
        public override void Run(RuntimeContext runtimeContext, ModelInputData inputData, IDataSource dataSource, IRuntimeAdapter adapter, Dictionary<string, object> otherParameters = null)
        {
            // The method group is bound to this inputData instance, so every record a reader
            // creates through the delegate lands in that same input data.
            var fastInputEntity = new OutActionFastEntity<RuntimeContext, double?, DateTime?, Dictionary<string, string>, string,
                int, FastInputEntity>(inputData.CreateNewFastEntityRecord);
            // Readers call this after creating a record to set each field value from a cell,
            // passing the record, a field name and the text value.
            var assignFieldValueToFastEntity = new Action<RuntimeContext, FastInputEntity, string, string>(inputData.AssignFieldValueToFastEntity);
            // The cast result is used only for the cache check; the later calls cast
            // adapter.ModelRoot again on their own.
            GarveRo.Model vModel = (GarveRo.Model)adapter.ModelRoot;
            // Returns true after loading the cached data, which skips detection and parsing
            // entirely.
            bool isExcelFileToBeLoadedAsDataSet = LoadExcelFileFromDataSet(dataSource.SourceLocation, vModel, inputData);

            // When the cache was loaded, nothing below runs: no existence check, no format
            // detection and no console messages.
            if (!isExcelFileToBeLoadedAsDataSet)
            {
                // Checked here rather than relying on the cache method, because that method also
                // returns false for a missing file.
                FileInfo fileInfo = new FileInfo(dataSource.SourceLocation);
                // A missing source file loads nothing and is reported.
                if (!fileInfo.Exists)
                {
                    AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, $"Warning: Missing File: The system cannot find the data file {dataSource.SourceLocation}.");
                    return;
                }
                // Filled by the detector through its out parameter and shared unchanged by
                // whichever reader the layout selects.
                InputDataReader workbook;
                // Detection runs before the extension switch, so it is called for every existing
                // file, including one whose extension later loads nothing.
                var formatType = FormatDetector.DetectFormat((GarveRo.Model)adapter.ModelRoot, dataSource.SourceLocation, out workbook);
                // Scratch text that each layout case overwrites before logging; the initial value
                // is never printed.
                string messageToConsole = "Data Source: ";

                // Lower-casing makes ".XLSX" or ".Csv" match the same cases as their lower-case
                // forms.
                switch (fileInfo.Extension.ToLowerInvariant())
                {
                    case ".csv":
                    case ".xlsx":
                    case ".xls":

                        // All three extensions share one dispatch, so a .csv file is routed by its
                        // detected layout exactly like a workbook.
                        switch (formatType)
                        {
                            // This layout is read without a status message, unlike the other
                            // recognised layouts.
                            case WorkSheetFormat.EntityFormat:
                                FirstExcelFormat.Read(runtimeContext, (GarveRo.Model)adapter.ModelRoot, dataSource, workbook,
                                    fastInputEntity,
                                    assignFieldValueToFastEntity);
                                break;

                            case WorkSheetFormat.Tidy:
                                messageToConsole = $"Info: Entity Initialization Data: The external data file: {dataSource.SourceLocation} has \"Tidy\" format.";
                                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, messageToConsole);
                                var dataSet = TidyData.Read(runtimeContext, (GarveRo.Model)adapter.ModelRoot,
                                    dataSource, workbook);
                                if (dataSet != null)
                                {
                                    // Tidy data is read as a whole dataset and loaded in one step,
                                    // unlike the other layouts, which create records through the
                                    // delegates.
                                    inputData.LoadFastDataSet(dataSet, runtimeContext);
                                }

                                break;

                            case WorkSheetFormat.Relational:
                                messageToConsole = $"Info: Entity Initialization Data: The external data file: {dataSource.SourceLocation} has \"Relational\" format.";
                                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, messageToConsole);
                                RelationalData.Read(runtimeContext, (GarveRo.Model)adapter.ModelRoot,
                                    dataSource, workbook,
                                    fastInputEntity,
                                    assignFieldValueToFastEntity);
                                break;

                            case WorkSheetFormat.TimeAcross:
                                messageToConsole = $"Info: Entity Initialization Data: The external data file: {dataSource.SourceLocation} has \"Tabular Across\" format.";
                                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, messageToConsole);
                                TabularAcrossData.Read(runtimeContext, (GarveRo.Model)adapter.ModelRoot, dataSource, workbook,
                                    fastInputEntity,
                                    assignFieldValueToFastEntity);
                                break;

                            case WorkSheetFormat.TimeDown:
                                messageToConsole = $"Info: Entity Initialization Data: The external data file: {dataSource.SourceLocation} has \"Tabular Down\" format.";
                                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, messageToConsole);
                                TabularDownData.Read(runtimeContext, (GarveRo.Model)adapter.ModelRoot, dataSource, workbook,
                                    fastInputEntity,
                                    assignFieldValueToFastEntity);
                                break;

                            // Unknown and Empty are both reported on the error channel, and no
                            // records are created.
                            case WorkSheetFormat.Unknown:
                            case WorkSheetFormat.Empty:
                                string unknownDataFormatMessage = $"Warning: Failed to load data. Unknown data format of external file: {dataSource.SourceLocation}.";
                                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, unknownDataFormatMessage);
                                break;
                        }

                        break;
                    // An unsupported extension returns silently, with no console message, unlike a
                    // missing file or an unknown layout.
                    default:

                        break;

                }
            }
        }

        /// <summary>
        /// Reuses the .vixml cache beside the source file only when its _SourceInfoTable records
        /// the same UTC write time and byte length as the source, and it holds at least one data
        /// table. Otherwise it returns false so the caller reparses.
        /// </summary>
        public static bool LoadExcelFileFromDataSet(string inputfilepath, GarveRo.Model vModel, ModelInputData inputData)
        {
            FileInfo fileInfo = new FileInfo(inputfilepath);
            // Without the source file there is nothing to compare against, so even an existing
            // cache is ignored.
            if (!fileInfo.Exists) return false;
            DateTime baseExcelModifiedDate = fileInfo.LastWriteTimeUtc;
            long baseExcelFileLength = fileInfo.Length;

            // The cache sits beside the source with only the extension swapped, for example
            // "data\sales.xlsx" becomes "data\sales.vixml".
            string dataFileName = Path.ChangeExtension(inputfilepath, "vixml");
            if (File.Exists(dataFileName))
            {
                FastInputDataSet xlsDataSet;
                xlsDataSet = new FastInputDataSet("name", vModel);
                // The whole cache is parsed before validity is known, so a stale cache is still
                // read in full before being rejected.
                xlsDataSet.ReadXLSData(dataFileName);

                foreach (FastInputDataTable t in xlsDataSet.Tables)
                {
                    // Only the first row of the info table is consulted: column 0 must hold the
                    // write time and column 1 the length.
                    if ((t.TableName == "_SourceInfoTable") && (t.Rows.Count > 0))
                    {
                        DataRow row = t.Rows[0];

                        // The cell comes back as object; the type test below rejects it unless it
                        // was stored as a DateTime, even when its text would match.
                        var dt = row[0];

                        // break leaves the table loop at the first mismatch and falls through to
                        // return false.
                        if (!(dt is DateTime) || (DateTime)dt != baseExcelModifiedDate)
                            break;

                        var tokenobj = row[1];

                        // A cache holding only _SourceInfoTable has Tables.Count equal to 1 and is
                        // rejected, because there would be no data to load.
                        if (!(tokenobj is long) || (long)tokenobj != baseExcelFileLength || xlsDataSet.Tables.Count <= 1)
                            break;

                        // The method is static, so it uses the runtime context stored on inputData
                        // rather than one passed in by a caller.
                        inputData.LoadFastDataSet(xlsDataSet, inputData.MyRuntimeContext);
                        return true;
                    }
                }
            }
            // Reached when there is no cache file, no non-empty info table, or a time or length
            // mismatch.
            return false;
        }

        /// <summary>
        /// Time series path. It reads every sheet, gathers values per entity in helperDataEntities,
        /// and only then aggregates and assigns them, so rows for one entity spread across sheets
        /// end up in a single series.
        /// </summary>
        public override void Run(RuntimeContext runtimeContext, ModelTimeSeriesData timeSeriesData, IDataSource dataSource, IRuntimeAdapter adapter, Dictionary<string, object> otherParameters = null)
        {
            // Readers create each DataEntity through this callback, so all created entities belong
            // to this timeSeriesData.
            var dataEntity = new OutActionDataEntity<RuntimeContext, Dictionary<string, string>, string, IModelDataSetFile, DataEntity>(
                timeSeriesData.CreateDataEntityRecord);
            GarveRo.Model vModel = (GarveRo.Model)adapter.ModelRoot;
            InputDataReader workbook = new InputDataReader(dataSource.SourceLocation);
            // Stopped before the output file is written, so the reported time leaves out writing
            // the .vtxml.
            Stopwatch timeSpan = new Stopwatch();
            timeSpan.Start();
            // The dataset is named after the file without its folder or extension, for example
            // "C:\d\sales.xlsx" gives "sales".
            string dataFileName = Path.GetFileNameWithoutExtension(dataSource.SourceLocation);
            FileInfo fileInfo = new FileInfo(dataSource.SourceLocation);
            // This return comes before the try block, so a missing file writes no .vtxml and logs
            // no message.
            if (!fileInfo.Exists) return;

            FastInputDataSet xlsDataSet;
            xlsDataSet = new FastInputDataSet(dataFileName, vModel);
            // Records the source time and length so a later load can tell whether the file
            // changed.
            xlsDataSet.AddSourceFileInfo(fileInfo);

            try
            {
                // A null workbook is reported as an unknown format; the return inside the try
                // still runs the finally block.
                DocumentModel documentModel = workbook.Workbook;

                if (documentModel == null)
                {
                    string unknownDataFormatMessage = $"Warning: Failed to load data. Unknown data format of external file: \"{dataSource.SourceLocation}\".";
                    AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, unknownDataFormatMessage);

                    return;
                }

                // The explicit cast throws if the global dataset is not a TimeSeriesDataSet, and
                // the catch reports that as a load failure.
                var timeSeriesFiles = ((TimeSeriesDataSet)vModel.GlobalTimeSeriesDataSet).Files;

                // First() throws when no registered time series file name ends the source path;
                // the catch below reports this as a load failure.
                var editedTimeSeriesFile = timeSeriesFiles.First(timeSeriesFile =>
                    dataSource.SourceLocation.EndsWith(timeSeriesFile.Name, StringComparison.OrdinalIgnoreCase));

                // Read from the matched file entry. Tidy and the other readers receive the whole
                // entry, not this local variable.
                var mapping = editedTimeSeriesFile.Mapping;

                // Stays empty unless the mapping check below fails; it is only printed when a
                // non-tidy sheet is skipped.
                string mappingValidationMessage = string.Empty;
                // A null Mappings list is still accepted; only an empty one counts as missing.
                // Tidy sheets are read even without a mapping, while the other layouts are skipped
                // with a message.
                if (mapping == null || (mapping.Mappings != null && !mapping.Mappings.Any()))
                {
                    mappingValidationMessage =
                        $"Warning: Please create a mapping for data Source: \"{Path.GetFileName(dataSource.SourceLocation)}\". " +
                        $"The system cannot load time series data of this type.";
                    // Only the local variable is cleared, so editedTimeSeriesFile.Mapping, which
                    // the readers receive, keeps its original value.
                    mapping = null;
                }

                string message = $"Info: Time Series Data Source: \"{Path.GetFileName(dataSource.SourceLocation)}\"";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, message);

                // Shared by every sheet's reader, so rows for the same EntityKey on different
                // sheets merge into one entry before aggregation.
                Dictionary<EntityKey, HelperDataEntity> helperDataEntities =
                    new Dictionary<EntityKey, HelperDataEntity>();

                foreach (var worksheet in documentModel.Sheets)
                {
                    // Empty sheets are skipped before detection and produce no message at all.
                    if (ExcelUtility.IsEmptySheet(worksheet))
                    {
                        continue;
                    }

                    #region first format relational data reader

                    // Detection is done per sheet, so one workbook may mix tidy, relational and
                    // tabular sheets.
                    WorkSheetFormat format = FormatDetector.DetectFormat(vModel, worksheet);
                    string formatTypeMessage;
                    switch (format)
                    {
                        case WorkSheetFormat.Tidy:
                            formatTypeMessage = $"Sheet: \"{worksheet.Name}\" has \"Tidy\" format.";
                            AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, formatTypeMessage);
                            // Tidy is the only reader given xlsDataSet, so only tidy sheets can
                            // add tables to the .vtxml output besides the source info.
                            TidyData.Read(runtimeContext, vModel,
                                dataSource, worksheet, helperDataEntities, editedTimeSeriesFile, dataEntity,
                                timeSeriesData, xlsDataSet);
                            break;

                        case WorkSheetFormat.Relational:
                            formatTypeMessage = $"Sheet: \"{worksheet.Name}\" has \"Relational\" format.";
                            AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, formatTypeMessage);

                            // A continue inside the switch moves on to the next sheet. Here that
                            // matches break, because nothing follows the switch in the loop body.
                            if (mapping == null)
                            {
                                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, mappingValidationMessage);
                                continue;
                            }

                            RelationalData.Read(runtimeContext, vModel,
                                dataSource, worksheet,
                                helperDataEntities, editedTimeSeriesFile, dataEntity,
                                timeSeriesData);
                            break;

                        case WorkSheetFormat.TimeAcross:
                            formatTypeMessage = $"Sheet: \"{worksheet.Name}\" has \"Tabular Across\" format.";
                            AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, formatTypeMessage);

                            if (mapping == null)
                            {
                                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, mappingValidationMessage);
                                continue;
                            }

                            TabularAcrossData.Read(runtimeContext, vModel,
                                dataSource, worksheet,
                                helperDataEntities, editedTimeSeriesFile, dataEntity,
                                timeSeriesData);
                            break;

                        case WorkSheetFormat.TimeDown:
                            formatTypeMessage = $"Sheet: \"{worksheet.Name}\" has \"Tabular Down\" format.";
                            AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, formatTypeMessage);

                            if (mapping == null)
                            {
                                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, mappingValidationMessage);
                                continue;
                            }

                            TabularDownData.Read(runtimeContext, vModel, dataSource, worksheet, helperDataEntities,
                                editedTimeSeriesFile, dataEntity, timeSeriesData);
                            break;

                        // Unlike a whole-file failure, an unreadable sheet is logged on the status
                        // channel and the remaining sheets are still read.
                        case WorkSheetFormat.Unknown:
                        case WorkSheetFormat.Empty:
                            string unknownDataFormatMessage = $"Warning: Skipped Data. Unknown data format for sheet \"{worksheet.Name}\".";
                            AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, unknownDataFormatMessage);
                            break;
                    }
                    #endregion first format relational data reader
                }

                // Aggregation has to wait until all sheets are read, because values for a single
                // time step may come from several rows or sheets.
                foreach (var helperDataEntity in helperDataEntities)
                {
                    // combine new data entities with existing ones
                    HelperUtility.AssignVariablesToEntities(timeSeriesData, helperDataEntity.Value.Entity,
                        helperDataEntity.Value.Variables, helperDataEntity.Value.Mapping);
                    // Attributes are assigned after variables for each entity, and they use the
                    // runtime string manager to store their text values.
                    HelperUtility.AssignAttributesToEntities(timeSeriesData, runtimeContext.RuntimeStringManager, helperDataEntity.Value.Entity,
                        helperDataEntity.Value.Attributes, helperDataEntity.Value.Mapping);
                }

            }
            catch (Exception exception)
            {
                // Any exception from lookup, reading or aggregation ends the whole load. Entities
                // already assigned stay assigned, and the remaining entries are dropped.
                string unknownDataFormatMessage = $"Warning: Failed to load external time series data from file: {dataSource.SourceLocation}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, unknownDataFormatMessage);
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Error, exception.Message);
            }

            finally
            {
                // Runs even after a failure or an early return, so the .vtxml output is written
                // with whatever data was collected, possibly only the source info.
                workbook.Close();

                timeSpan.Stop();
                // For example, "data\sales.xlsx" is written as "data\sales.vtxml", overwriting a
                // previous output of that name if WriteData replaces the file.
                string vtMappedInputFilePath = Path.ChangeExtension(dataSource.SourceLocation, "vtxml");
                xlsDataSet.WriteData(vtMappedInputFilePath);
                // Elapsed uses the default TimeSpan format, for example "00:00:01.2345678".
                string messageToDisplay = $"Info: Time elapsed to load data: {timeSpan.Elapsed}";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Status, messageToDisplay);
            }
        }
        #endregion public virtual methods
    }
}
