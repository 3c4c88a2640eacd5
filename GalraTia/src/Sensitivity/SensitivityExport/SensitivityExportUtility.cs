/*
 * Writes the per-entity results of a sensitivity report to a CSV or XLSX file.
 * GetSensitivityEntityTypes groups the report's parameter and field descriptions into a template
 * by entity type. In that template each entity holds indexes into a record's Parameters and Values
 * arrays. CloneEntityTypes copies the template, FillEntityTypeWithData loads one record into a
 * copy, and WriteFile takes the template plus a run-keyed map of filled copies. Both exporters
 * walk entity types, then runs, then entities, then saved times, writing one row per entity and
 * time.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using SynoLio.SensitivityExport;
using SynoLio.Results;
using SynoLio.Naming;
using GarveRo.Serial;
using DevExpress.Spreadsheet;
using System.Globalization; 

namespace GalraTia.Sensitivity.SensitivityExport
{
    /// <summary>
    /// The static utility class handling the sensitivity results export.
    /// </summary>
    public static class SensitivityExportUtility
    {
        /// <summary>
        /// Data rows per worksheet: with the header in row 0, rows 1 to 1048575 reach Excel's
        /// 1,048,576-row limit before ExcelExport starts a new sheet.
        /// </summary>
        public static int XlsxMaxRows = 1048575;  

        /// <summary>
        /// Get the result save directory
        /// </summary>
        public static string GetSaveDirectory(ModelDocument modeldoc)
        {
            // Falls back to My Documents when the model has no storage folder or that folder does
            // not exist. Otherwise it uses the results subfolder, which is created if missing.
            string resultsDirectory = (string.IsNullOrEmpty(modeldoc.StorageDirPath)
                || !Directory.Exists(modeldoc.StorageDirPath))
                ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
                : Path.Combine(modeldoc.StorageDirPath, ModelSerializer.RESULTS_DIRNAME);

            DirectoryInfo di = new DirectoryInfo(resultsDirectory);
            if (!di.Exists)
                di.Create();

            return resultsDirectory;
        }

        /// <summary>
        /// Save the content to the file.
        /// </summary>
        public static void WriteFile(string fileName, bool isCsvFormat,
                  Dictionary<string, SensitivityEntityType> entityTypes,
                  Dictionary<int, Dictionary<string, SensitivityEntityType>> mapRecordEntityTypes,
                  RuntimeTaskReportSensitivity report)
        {
            if (isCsvFormat)
            {
                CsvExport(fileName, entityTypes, mapRecordEntityTypes, report);
            }
            else
            {
                ExcelExport(fileName, entityTypes, mapRecordEntityTypes, report);
            }

        }
        /// <summary>
        ///  Export the content to .csv file. 
        /// </summary>
        public static void CsvExport(string fileName, Dictionary<string, SensitivityEntityType> entityTypes,
                  Dictionary<int, Dictionary<string, SensitivityEntityType>> mapRecordEntityTypes,
                  RuntimeTaskReportSensitivity report)
        {
            // A non-null TimeStamp array means absolute times, so rows use SaveTimeStamps;
            // otherwise they use SaveTimeSlices. The chosen array's length sets how many rows each
            // entity gets per run.
            bool absoluteTimeStamp = (report.TimeStamp != null);
            int Timecount = (absoluteTimeStamp) ? report.SaveTimeStamps.Length : report.SaveTimeSlices.Length;

            // An existing file is overwritten.
            using (System.IO.StreamWriter fs = new System.IO.StreamWriter(fileName, false, Encoding.UTF8, 65536))
            {
                // Each entity type becomes a section: a #name# line, a header row, one row per
                // run, entity and saved time, then an end marker line.
                foreach (KeyValuePair<string, SensitivityEntityType> entityTypeConfig in entityTypes)
                {
                    fs.WriteLine("#" + VarNameNormalizer.DenormalizeEntityTypeName(entityTypeConfig.Key) + "#");
                    fs.Write("Run,DateTime,Entity ID");
                    // write down the entity type information header.
                    foreach (string parameter in entityTypeConfig.Value.Parameters)
                    {
                        fs.Write("," + parameter);
                    }
                    foreach (string field in entityTypeConfig.Value.Fields)
                    {
                        fs.Write("," + field);
                    }
                    fs.Write("\r\n");

                    foreach (var runIndex in mapRecordEntityTypes)
                    {
                        // Indexing by the template's key throws if a run's map lacks that entity
                        // type.
                        foreach (var entityIndex in runIndex.Value[entityTypeConfig.Key].Entities)
                        {
                            for (int t = 0; t < Timecount; t++)
                            {
                                if (absoluteTimeStamp == true)
                                {
                                    // Times and values are written through string concatenation,
                                    // so they use the current culture's number format.
                                    fs.Write(runIndex.Key + "," + report.SaveTimeStamps[t] + "," + entityIndex.Key);
                                }
                                else
                                {
                                    fs.Write(runIndex.Key + "," + report.SaveTimeSlices[t] + "," + entityIndex.Key);
                                }
                                // Cells follow the header; one the entity lacks is left empty.
                                foreach (string parameter in entityTypeConfig.Value.Parameters)
                                {
                                    fs.Write("," + (entityIndex.Value.Parameters.TryGetValue(parameter, out var p) ? p.ToString() : ""));
                                }
                                foreach (string field in entityTypeConfig.Value.Fields)
                                {
                                    // Each field array holds one entry per saved time.
                                    fs.Write("," + (entityIndex.Value.Fields.TryGetValue(field, out var f) && f != null ? f[t].ToString() : ""));
                                }
                                fs.Write("\r\n");
                            }
                        }
                    }
                    fs.WriteLine("-----------End of " + VarNameNormalizer.DenormalizeEntityTypeName(entityTypeConfig.Key) + "-----------");
                    // Flushing per section writes each finished entity type to disk before the
                    // next one starts.
                    fs.Flush();
                }
            }
        }

        /// <summary>
        ///  Export the content to .xlsx file. 
        /// </summary>
        public static void ExcelExport(string fileName, Dictionary<string, SensitivityEntityType> entityTypes,
                  Dictionary<int, Dictionary<string, SensitivityEntityType>> mapRecordEntityTypes,
                  RuntimeTaskReportSensitivity report)
        {
            // Unlike CsvExport, rows here walk the full timeline (TimeCount, TimeStamp,
            // TimeSlices) and skip times not marked in HasSaveTimes.
            bool absoluteTimeStamp = (report.TimeStamp != null);

            Workbook workbook = new DevExpress.Spreadsheet.Workbook();
            // Batches all sheet changes until the EndUpdate in the finally block.
            workbook.BeginUpdate();
            try
            {
                foreach (KeyValuePair<string, SensitivityEntityType> entityTypeConfig in entityTypes)
                {
                    string sheetName = VarNameNormalizer.DenormalizeEntityTypeName(entityTypeConfig.Key);
                    // Square brackets are not allowed in Excel sheet names, so they are swapped
                    // for braces.
                    if (sheetName.Contains("["))
                    {
                        sheetName = sheetName.Replace('[', '{');
                        sheetName = sheetName.Replace(']', '}');
                    }

                    // Test if worksheetname exceed 31 characters, if so we truncate name and put up a message.
                    if (sheetName.Length > 31)
                    {
                        // Twenty-eight characters leave room within Excel's 31-character limit for
                        // an overflow suffix such as _1 to _99.
                        var truncatedsheetname = sheetName.Substring(0, 28);
                        string alertmsg = $"Warning: The worksheet name {sheetName} is truncated to {truncatedsheetname} because it exceeds 31 characters.";
                        VentityGlobals.AppGlobals.ConsoleWriter.AppendWithTimestamp(VentityGlobals.ConsolePaneWriter.Channel.LogAndConsole, alertmsg);
                        sheetName = truncatedsheetname;
                    }
                    
                    workbook.Worksheets.Add(sheetName);
                    // The sheet is fetched back by name; data rows go to it until it fills.
                    Worksheet sheet = workbook.Worksheets[sheetName];
                    
                    // rows stays 0 and addresses the header row. tabnumber is the next data row on
                    // the current sheet, and tabpositive counts overflow sheets.
                    int cols = 0;
                    int rows = 0;
                    int tabnumber = 1;
                    int tabpositive = 0; 
                    sheet[rows, cols++].Value="Run";
                    sheet[rows, cols++].Value="DateTime";
                    sheet[rows, cols++].Value="Entity ID";
                    // write down the entity type information header.
                    foreach (string parameter in entityTypeConfig.Value.Parameters)
                    {
                        sheet[rows, cols++].Value = parameter;
                    }
                    foreach (string field in entityTypeConfig.Value.Fields)
                    {
                        sheet[rows, cols++].Value = field;
                    }

                    foreach (var runIndex in mapRecordEntityTypes)
                    {
                        foreach (var entityIndex in runIndex.Value[entityTypeConfig.Key].Entities)
                        {
                            // s counts the saved times, which index the field arrays.
                            int s = -1;
                            // Example: TimeCount 5 with HasSaveTimes {1,0,1,0,1} writes times 0, 2
                            // and 4, reading field entries 0, 1 and 2.
                            for (int t = 0; t < report.TimeCount; t++)
                            {
                                if (report.HasSaveTimes[t] == 0)
                                    continue;
                                s++;

                                cols =0;
                                sheet[tabnumber,cols++].Value=runIndex.Key;
                                if (absoluteTimeStamp == true)
                                {
                                    sheet[tabnumber,cols++].Value=report.TimeStamp[t];
                                }
                                else
                                {
                                    // Slices are written as invariant-culture text rather than as
                                    // numbers.
                                    sheet[tabnumber,cols++].Value=report.TimeSlices[t].ToString(CultureInfo.InvariantCulture);
                                }
                                sheet[tabnumber,cols++].Value=entityIndex.Key;

                                foreach (string parameter in entityTypeConfig.Value.Parameters)
                                {
                                    // A missing parameter or null field array leaves the cell
                                    // blank while cols still advances, keeping later columns under
                                    // their headers.
                                    if (entityIndex.Value.Parameters.TryGetValue(parameter, out var p))
                                        sheet[tabnumber,cols].Value=p;
                                    cols++;
                                }
                                foreach (string field in entityTypeConfig.Value.Fields)
                                {
                                    if (entityIndex.Value.Fields.TryGetValue(field, out var f) && f != null)
                                        sheet[tabnumber,cols].Value=f[s];
                                    cols++;
                                }
               
                                // After row 1048575 the writing moves to a new sheet with a fresh
                                // header and continues at row 1. The current entity's remaining
                                // times carry on there.
                                tabnumber++;
                                //Note: Excel2007+ (xlsx) supports a max of 1,048,576 rows. 
                                if (tabnumber > XlsxMaxRows)
                                {
                                    cols = 0;
                                    tabnumber = 1; // reset tab every 1048575 values) 
                                    tabpositive++;

                                    // Overflow names take the part before the first underscore
                                    // plus the counter: Car becomes Car_1, then Car_2. A name that
                                    // already holds an underscore, such as My_Car, becomes My_1.
                                    if (sheetName.Contains("_"))
                                    {
                                        sheetName = sheetName.Split('_')[0] + "_" + tabpositive;
                                    }
                                    else
                                    {
                                        sheetName = sheetName + "_" + tabpositive;
                                    }
 
                                    workbook.Worksheets.Add(sheetName);
                                    sheet = workbook.Worksheets[sheetName];
                                    sheet[rows, cols++].Value="Run";
                                    sheet[rows, cols++].Value="DateTime";
                                    sheet[rows, cols++].Value="Entity ID";
                                    // write down the entity type information header.
                                    foreach (string parameter in entityTypeConfig.Value.Parameters)
                                    {
                                        sheet[rows, cols++].Value=parameter;
                                    }
                                    foreach (string field in entityTypeConfig.Value.Fields)
                                    {
                                        sheet[rows, cols++].Value=field;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // this is due to bug returning wookbook with empty worksheet added on new creation
                workbook.Worksheets.RemoveAt(0);

                // Because this block runs in finally, a file is saved even when filling throws,
                // holding the sheets written so far, and the exception still propagates
                // afterwards. The sheet removed above is the one the workbook starts with, since
                // every export sheet is added after it.
                workbook.EndUpdate();
                // FileMode.Create overwrites an existing file.
                using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    workbook.SaveDocument(file, DevExpress.Spreadsheet.DocumentFormat.OpenXml);
                }
            }
            
        }

        /// <summary>
        /// Fill the entity type data with results.
        /// </summary>
        public static void FillEntityTypeWithData(RuntimeTaskReportSensitivity.Record record,
                        Dictionary<string, SensitivityEntityType> entityTypesOfRun)
        {
            // Loads one record into an entity-type set built by GetSensitivityEntityTypes. Each
            // entity gets the record's value for every parameter it has an index for, and the
            // whole array of each field it has an index for. Values are added, not replaced, so
            // the set passed in is expected to be unfilled.
            foreach (KeyValuePair<string, SensitivityEntityType> entityType in entityTypesOfRun)
            {
                SensitivityEntityType si = entityType.Value;
                foreach (string parameter in si.Parameters)
                {
                    foreach (KeyValuePair<string, SensitivityEntity> ee in si.Entities)
                    {
                        // get value in the results; an entity has only the parameters that name it.
                        if (!ee.Value.ParameterIndexes.TryGetValue(parameter, out var index))
                            continue;
                        // The index is the parameter's position in report.ParamInfos, which is
                        // also its position in record.Parameters.
                        var value = record.Parameters[index];
                        ee.Value.Parameters.Add(parameter, value);
                    }
                }
                foreach (var field in si.Fields)
                {
                    foreach (var ee in si.Entities)
                    {
                        if (!ee.Value.FieldIndexes.TryGetValue(field, out var i))
                            continue;
                        // The per-time array itself is stored. It may be null for a record without
                        // values for that field, and both exporters write that as empty cells.
                        double[] values = record.Values[i];
                        ee.Value.Fields.Add(field, values);
                    }
                }
            }
        }

        /// <summary>
        /// Get all the entities with key as entity type, value is SensitivityEntityType
        /// containing the whole entity type structure.
        /// </summary>
        public static Dictionary<string, SensitivityEntityType> GetSensitivityEntityTypes(RuntimeTaskReportSensitivity report)
        {
            // Parameters and Fields list each variable name once, in first-seen order, and each
            // entity maps a variable name to its index in ParamInfos or FieldInfos. Example:
            // parameters (Car, c1, speed) and (Car, c2, speed) give type Car with Parameters
            // [speed] and entities c1 {speed: 0} and c2 {speed: 1}.
            Dictionary<string, SensitivityEntityType> entityTypes = new Dictionary<string, SensitivityEntityType>();
            // begin to extract parameter type entity information
            for (int i = 0, count = report.ParamInfos.Length; i < count; i++)
            {
                RuntimeTaskReportSensitivity.FieldInfo pi = report.ParamInfos[i];
                SensitivityEntityType si;
                // A new type starts with this variable and entity. For a known type the variable
                // is listed once and the entity is created or extended.
                if (!entityTypes.ContainsKey(pi.EntityType))
                {
                    si = new SensitivityEntityType(pi.EntityType);
                    si.Parameters.Add(pi.VariableName);

                    SensitivityEntity ee = new SensitivityEntity(pi.EntityName);
                    ee.ParameterIndexes.Add(pi.VariableName, i);
                    si.Entities.Add(pi.EntityName, ee);
                    entityTypes.Add(pi.EntityType, si);
                }
                else
                {
                    si = entityTypes[pi.EntityType];
                    if (!si.Parameters.Contains(pi.VariableName))
                    {
                        si.Parameters.Add(pi.VariableName);
                    }
                    if (!si.Entities.ContainsKey(pi.EntityName))
                    {
                        SensitivityEntity ee = new SensitivityEntity(pi.EntityName);
                        ee.ParameterIndexes.Add(pi.VariableName, i);
                        si.Entities.Add(pi.EntityName, ee);
                    }
                    else
                    {
                        si.Entities[pi.EntityName].ParameterIndexes.Add(pi.VariableName, i);
                    }
                }
            }

            // now add fields 
            for (int i = 0, count = report.FieldInfos.Length; i < count; i++)
            {
                // The field pass repeats the parameter pass with FieldIndexes, so a type seen only
                // among fields has no Parameters, and its indexes point into record.Values.
                RuntimeTaskReportSensitivity.FieldInfo pi = report.FieldInfos[i];
                SensitivityEntityType si;
                if (!entityTypes.ContainsKey(pi.EntityType))
                {
                    si = new SensitivityEntityType(pi.EntityType);
                    si.Fields.Add(pi.VariableName);

                    SensitivityEntity ee = new SensitivityEntity(pi.EntityName);
                    ee.FieldIndexes.Add(pi.VariableName, i);
                    si.Entities.Add(pi.EntityName, ee);
                    entityTypes.Add(pi.EntityType, si);
                }
                else
                {
                    si = entityTypes[pi.EntityType];
                    if (!si.Fields.Contains(pi.VariableName))
                    {
                        si.Fields.Add(pi.VariableName);
                    }
                    if (!si.Entities.ContainsKey(pi.EntityName))
                    {
                        SensitivityEntity ee = new SensitivityEntity(pi.EntityName);
                        ee.FieldIndexes.Add(pi.VariableName, i);
                        si.Entities.Add(pi.EntityName, ee);
                    }
                    else
                    {
                        si.Entities[pi.EntityName].FieldIndexes.Add(pi.VariableName, i);
                    }
                }
            }

            return entityTypes;
        }


        /// <summary>
        /// Builds a new dictionary with the same keys, each value replaced by what its Clone
        /// returns.
        /// </summary>
        public static Dictionary<string, SensitivityEntityType> CloneEntityTypes(Dictionary<string, SensitivityEntityType> entityTypes)
        {
            Dictionary<string, SensitivityEntityType> entityTypesClone = new Dictionary<string, SensitivityEntityType>();
            foreach (var pair in entityTypes)
            {
                entityTypesClone.Add(pair.Key, (SensitivityEntityType)pair.Value.Clone());
            }

            return entityTypesClone;
        }
    }
}
