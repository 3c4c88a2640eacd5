/*
 * Loads time-stamped entity records from the first worksheet of a workbook into the runtime. Rows
 * are read top to bottom as a small state machine. An "Entity Type" row picks the entity type and
 * its key attributes. A "DateTime" row becomes the header and fixes which columns hold the entity
 * name or the parts of a compound key. Each later row whose first cell is numeric becomes one
 * record: the caller's createAction builds the entity from the parsed time and key values, then
 * assignActionFastEntity gets each remaining header/value pair.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using DevExpress.XtraSpreadsheet.Model;
using SynoLio;
using SynoLio.ModelInput;
using SynoLio.Naming;
using VentityGlobals;
using GarveRo;

namespace VE_RuntimeManager.DataLoaders.Excel
{
    public class FirstExcelFormat
    {
        /// <summary>
        /// Counter dictionary handed to GetUniqueNameForInstanceOf when a sheet has no name column;
        /// being static, whatever it holds carries over between calls and across entity types.
        /// </summary>
        static Dictionary<string, int> nameCounter = new Dictionary<string, int>();

        /// <summary>
        /// createAction gets the context, the numeric or calendar time, the map of key names to key
        /// values, the entity type name and the source id, and returns the entity.
        /// assignActionFastEntity gets the context, that entity, the header text used as attribute
        /// name and the cell value as a string.
        /// </summary>
        public static void Read(RuntimeContext runtimeContext, Model vModel, IDataSource dataSource, InputDataReader inputDataReader, ExcelDataLoader.OutActionFastEntity<RuntimeContext, double?, DateTime?, Dictionary<string, string>, string, int, FastInputEntity> createAction, Action<RuntimeContext, FastInputEntity, string, string> assignActionFastEntity)
        {
            var packageModel = inputDataReader.Workbook;
            // This return comes before the try block, so on this path neither the finally block
            // nor the timing message runs.
            if (packageModel == null)
            {
                return;
            }

            var elapsedTimeStopWatch = new Stopwatch();
            elapsedTimeStopWatch.Start();

            try
            {
                // Only the first sheet is read; any other sheets in the workbook are not looked
                // at.
                var worksheet = packageModel.Sheets[0];
                Row headerRow = null;
                string entityTypeName = null;
                // Lower-cased key attribute names joined by "|". With a single key it is just that
                // key's name, which is compared with each header text to find the name column.
                string entityNameKeys = null;
                // Holds the column of the entity name. -1 means there is no name
                // column, so names are generated; 0 marks the compound key case.
                var entityNameColumn = -1;
                // Key attribute names of the current entity type, in model order; that order fixes
                // the order of the parts in a compound entity name.
                List<string> compoundKeys = null;
                var hasCompoundKey = false;
                var compoundKeyColumns =
                    new Dictionary<string, int>(); //This will save simple keys belonging to a compound key.

                foreach (Row row in worksheet.Rows)
                {
                    // Rows with one cell or none are skipped, including any "Entity Type" or
                    // "DateTime" marker they hold.
                    if (row.Cells.Count() > 1)
                    {
                        // The first cell decides the row's role: the text "Entity Type" or
                        // "DateTime" marks a control row, a number marks a data row, and any other
                        // row is ignored.
                        var firstCell = row[0] as Cell;
                        if (firstCell.Value.IsText)
                        {
                            var text = firstCell.Text;
                            if (text.Equals("Entity Type"))
                            {
                                entityTypeName = row[1].Text;
                                var entityType = vModel.EntityTypeByName(entityTypeName);
                                // If the named type is not in the model, entityTypeName still
                                // changes but the keys and column state of the previous type stay
                                // in effect.
                                if (entityType != null)
                                {
                                    compoundKeys = entityType.AllAttributes.Where(attr => attr.IsKey)
                                        .Select(att => att.Name).ToList();
                                    entityNameColumn = -1;
                                    hasCompoundKey = false;
                                    compoundKeyColumns.Clear();
                                    // Example: keys Region and Product give "region|product"; a
                                    // single key Id gives "id".
                                    entityNameKeys = string.Join("|", compoundKeys).ToLower();
                                }
                            }
                            else if (text.Equals("DateTime"))
                            {
                                headerRow = row;
                                // With more than one key the name is built from several columns,
                                // and entityNameColumn 0 keeps column 0 out of the attribute
                                // values assigned later.
                                if (compoundKeys.Count() > 1)
                                {
                                    hasCompoundKey = true;
                                    entityNameColumn = 0;
                                }

                                foreach (var cell in headerRow.Cells)
                                {
                                    //It is simple key that user generates with one column.
                                    if (hasCompoundKey.Equals(false))
                                    {
                                        // Whole-text match ignoring case, so key "Id" finds header
                                        // "ID"; the first matching cell wins and ends the scan.
                                        if (entityNameKeys != cell.Text.ToLower())
                                        {
                                            continue;
                                        }

                                        entityNameColumn = cell.ColumnIndex;
                                        break;
                                    }

                                    //It is compound key that user generates with multiple columns.
                                    foreach (var compoundKey in compoundKeys)
                                    {
                                        //In a compound key case, each column (dimension) of a compound key values can be identified with order of that dimension name (i.e. compoundKey object here).
                                        //This order is the same for both compound key column header and entity name column headers.
                                        if (compoundKey.Equals(cell.Text.Trim().ToLower(),
                                                StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            // Dictionary.Add throws on a duplicate, so two header
                                            // cells with the same key name end the whole load
                                            // through the catch below.
                                            compoundKeyColumns.Add(compoundKey, cell.ColumnIndex);
                                        }
                                    }
                                }

                                //In an error case, the column has "name" ignore case will be chosen for names.
                                if (entityNameColumn < 0)
                                {
                                    // Only reached in the single-key case when no header matched
                                    // the key; if no "name" header exists either, the value stays
                                    // -1 and names are generated.
                                    foreach (var cell in headerRow.Cells)
                                    {
                                        if ("name" == cell.Text.ToLower())
                                        {
                                            entityNameColumn = cell.ColumnIndex;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (firstCell.Value.IsNumeric)
                        {
                            // Single throws unless exactly one non-empty header cell reads exactly
                            // "DateTime"; such a throw is caught below and ends the load.
                            var dateTimeCell = headerRow.Cells.Where(m => !string.IsNullOrEmpty(m.Text))
                                .Single((m => m.Text.Equals("DateTime")));
                            var timeColumn = dateTimeCell.ColumnIndex;

                            string entityName = null;
                            if (entityNameColumn == -1)
                            {
                                // No name column: a name is generated from the entity type name
                                // and the shared counter.
                                entityName = GarveRo.ExcelUtility.GetUniqueNameForInstanceOf(entityTypeName,
                                    nameCounter);
                            }
                            else if (hasCompoundKey.Equals(false))
                            {
                                entityName = row[entityNameColumn].Text;
                            }
                            else if (hasCompoundKey.Equals(true))
                            {
                                var entityNameKey = new StringBuilder();
                                var keyCounter = 0;
                                var isAnyKeyNull = false;
                                // Builds the name from the key columns in key order; e.g. "North"
                                // and "Widget" under keys Region and Product give "North|Widget".
                                foreach (var compoundKey in compoundKeys)
                                {
                                    keyCounter++;
                                    // The indexer throws if a key had no matching header column;
                                    // an empty key cell instead marks the row as incomplete.
                                    if (string.IsNullOrEmpty(row[compoundKeyColumns[compoundKey]].Text))
                                    {
                                        isAnyKeyNull = true;
                                        break;
                                    }

                                    entityNameKey.Append(row[compoundKeyColumns[compoundKey]].Text);
                                    // The separator goes only between parts, never after the last
                                    // one.
                                    if (keyCounter < compoundKeys.Count())
                                    {
                                        entityNameKey.Append("|");
                                    }
                                }

                                if (isAnyKeyNull)
                                {
                                    // The row is skipped with a warning; no record is made for it.
                                    var warning =
                                        $"Warning: The Entity Type \"{entityTypeName}\" with compound key has entity in row \"{row.Index + 1}\" without values in corresponding simple keys.";
                                    AppGlobals.ConsoleWriter.AppendWithTimestamp(
                                        ConsolePaneWriter.Channel.ErrorOrWarning, warning);
                                    continue;
                                }
                                else
                                {
                                    entityName = entityNameKey.ToString();
                                }
                            }

                            //Considering relational data frame.
                            GarveRo.ExcelUtility.FindEntityTime(timeColumn, row, out double? numericTime,
                                out DateTime? calendarTime);

                            {
                                // The time column was parsed just above into a numeric and a
                                // calendar time, both of which may be null; keyGroup maps
                                // normalized key names to the values this record is created with.
                                var keyGroup = new Dictionary<string, string>();
                                if (compoundKeys.Count() > 1)
                                {
                                    // The name is split on "|" back into its key values. A key
                                    // value that itself contains "|" shifts the parts.
                                    var simpleKeys =
                                        entityName.Split(new[] { '|' }, StringSplitOptions.None).ToList();
                                    // Example: "North|Widget" splits to ["North","Widget"], so
                                    // normalized Region maps to "North" and normalized Product to
                                    // "Widget".
                                    for (int j = 0; j < compoundKeys.Count(); j++)
                                    {
                                        var compoundKey =
                                            VarNameNormalizer.FromUserInputForm(compoundKeys.ElementAt(j), false);
                                        keyGroup.Add(compoundKey, simpleKeys[j]);
                                    }
                                }
                                else
                                {
                                    // A single key is stored under the empty key with the whole
                                    // entity name as its value.
                                    keyGroup.Add("", entityName);
                                }

                                FastInputEntity entity = null;
                                // A record is created only when exactly one of the two time forms
                                // was parsed; with both set, entity stays null, so the row is
                                // dropped with no warning.
                                if ((numericTime != null && calendarTime == null) ||
                                    (numericTime == null && calendarTime != null))
                                {
                                    entity = createAction(runtimeContext, numericTime, calendarTime, keyGroup,
                                        entityTypeName, dataSource.SourceId);
                                }
                                else if (numericTime == null && calendarTime == null)
                                {
                                    var warning =
                                        $"Warning: The system cannot parse time value in row {row.Index + 1}.";
                                    AppGlobals.ConsoleWriter.AppendWithTimestamp(
                                        ConsolePaneWriter.Channel.ErrorOrWarning, warning);
                                    continue;
                                }
                                
                                //If time was parsed + entity key
                                if (entity != null)
                                {
                                    // Every non-empty cell inside the header's column span with a
                                    // non-empty header is assigned, except the time and name
                                    // columns. In the compound case the key columns are not
                                    // excluded, so their values are assigned as attributes too.
                                    foreach (Cell cell in row.Cells)
                                    {
                                        var value = cell.Value;
                                        if (!value.IsEmpty && cell.ColumnIndex != timeColumn &&
                                            cell.ColumnIndex != entityNameColumn &&
                                            cell.ColumnIndex >= headerRow.Cells.First().ColumnIndex &&
                                            cell.ColumnIndex <= headerRow.Cells.Last().ColumnIndex &&
                                            !string.IsNullOrEmpty(headerRow[cell.ColumnIndex].Text))
                                        {
                                            var valueString = GarveRo.ExcelUtility.ReadCellValue(cell);
                                            assignActionFastEntity(runtimeContext, entity, headerRow[cell.ColumnIndex].Text,
                                                valueString);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception itself is not reported; rows handled before the failure keep their
                // created entities.
                var warning = $"Warning: Failed to load external data from file: {dataSource.SourceLocation}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.ErrorOrWarning, warning);
            }
            finally
            {
                // Runs on success and on failure alike, closing the reader and reporting how long
                // the load took.
                inputDataReader.Close();
                elapsedTimeStopWatch.Stop();
                var info = $"Info: Time elapsed to load data: {elapsedTimeStopWatch.Elapsed}";
                // The timing message goes to the ErrorOrWarning channel, the same one the warnings
                // above use.
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.ErrorOrWarning, info);
            }
        }
    }
}
