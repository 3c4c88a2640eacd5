/*
 * Works out which worksheet layout a workbook uses. The path overload opens the workbook and tests
 * each sheet through the sheet overload, stopping at the first sheet whose layout is recognised.
 * The sheet overload reads only the keywords in the first row. It returns EntityFormat as soon as
 * an "Entity Type" cell appears, and otherwise tries Tidy, Relational, TimeAcross and TimeDown in
 * that order, so an earlier match wins. The two tabular checks also consult the model: either
 * every key name of the sheet's entity type is found, or some cell parses as a number or date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraSpreadsheet.Model;
using VentityGlobals;
using GarveRo;

namespace VE_RuntimeManager.DataLoaders.Excel
{
    public static class FormatDetector
    {
        public static WorkSheetFormat DetectFormat(Model vModel, string path, out InputDataReader inputDataReader)
        {
            // The reader is handed back through the out parameter after Close has been called on
            // it in the finally block.
            inputDataReader = new InputDataReader(path);
            var packageModel = inputDataReader.Workbook;
            if (packageModel == null)
            {
                // An unreadable workbook returns Empty before the try block, so Close is not
                // called on this path.
                return WorkSheetFormat.Empty;
            }

            var formatDetected = WorkSheetFormat.Unknown;
            try
            {
                foreach (var worksheet in packageModel.Sheets)
                {
                    // If no sheet is recognised, the result is whatever the last sheet gave,
                    // Unknown or Empty.
                    formatDetected = DetectFormat(vModel, worksheet);
                    // Stops at the first sheet whose layout is recognised; empty and unknown
                    // sheets are passed over.
                    if (formatDetected != WorkSheetFormat.Unknown && formatDetected != WorkSheetFormat.Empty)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the path is reported; the result is whatever format had been found when the
                // exception occurred.
                var warning = $"Warning: Failed to open external data from file: {path}.";
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.ErrorOrWarning, warning);
            }
            finally
            {
                inputDataReader.Close();
            }

            return formatDetected;
        }

        public static WorkSheetFormat DetectFormat(Model vModel, Worksheet sheet)
        {
            // Flags for the keywords found in the first row; the tests below are chosen from these
            // flags.
            var contain_varName_text = false;
            var contain_value_text = false;
            var contain_dateTime_text = false;
            var contain_time_text = false;
            var contain_calender_timeText = false;
            var otherCellOfFirstRow = new List<string>();
            foreach (var cell in sheet.Rows[0].Cells)
            {
                // Trim plus a case-insensitive compare, so " entity type " also counts; this
                // return comes before any other keyword in the row is looked at.
                if ("Entity Type".Equals(cell.Text.Trim().ToLower(),
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    return WorkSheetFormat.EntityFormat;
                }

                if ("Varname".Equals(cell.Text.Trim().ToLower(),
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    contain_varName_text = true;
                }
                else if ("Value".Equals(cell.Text.Trim().ToLower(),
                             StringComparison.InvariantCultureIgnoreCase))
                {
                    contain_value_text = true;
                }
                else if ("DateTime".Equals(cell.Text.Trim().ToLower(),
                             StringComparison.InvariantCultureIgnoreCase))
                {
                    contain_dateTime_text = true;
                }
                else if ("Time".Equals(cell.Text.Trim().ToLower(),
                             StringComparison.InvariantCultureIgnoreCase))
                {
                    contain_time_text = true;
                }
                else if ("CalendarTime".Equals(cell.Text.Trim().ToLower(),
                             StringComparison.InvariantCultureIgnoreCase))
                {
                    contain_calender_timeText = true;
                }
                else
                {
                    // Cells matching none of the keywords are kept as values; the key and numeric
                    // checks of the across layout look for their evidence in this list.
                    otherCellOfFirstRow.Add(GarveRo.ExcelUtility.ReadCellValue((Cell)cell));
                }
            }

            // A first row holding both Time and CalendarTime counts as Tidy before any other test
            // is run.
            if (contain_time_text && contain_calender_timeText)
            {
                return WorkSheetFormat.Tidy;
            }

            if (GarveRo.ExcelUtility.SearchForTidyFormat(contain_dateTime_text, contain_varName_text))
            {
                return WorkSheetFormat.Tidy;
            }

            if (GarveRo.ExcelUtility.SearchForRelationalFormat(contain_varName_text, contain_value_text,
                    contain_dateTime_text))
            {
                return WorkSheetFormat.Relational;
            }

            // Reached only when neither the Tidy nor the Relational test matched.
            if (IsTabularAcrossFormat(vModel, contain_varName_text, contain_value_text, contain_dateTime_text, sheet,
                    otherCellOfFirstRow))
            {
                return WorkSheetFormat.TimeAcross;
            }

            // The last test: a sheet matching none of these is Unknown.
            if (IsTabularDownFormat(vModel, contain_dateTime_text, sheet, contain_varName_text))
            {
                return WorkSheetFormat.TimeDown;
            }

            return WorkSheetFormat.Unknown;
        }

        private static bool IsTabularAcrossFormat(Model vModel, bool hasVarNameText, bool hasValueText,
            bool hasDateTimeText, Worksheet sheet, List<string> otherCellsOfFirstRow)
        {
            var result = false;
            // Runs only when VarName is present and neither Value nor DateTime is; any other
            // keyword combination returns false.
            if (hasVarNameText && !hasValueText && !hasDateTimeText)
            {
                //First, we check to search for keys.
                IEnumerable<string> keyAttributes = null;
                FindKeyAttributes(vModel, sheet, out keyAttributes);
                if (keyAttributes != null && keyAttributes.Any())
                {
                    var matchCounter = 0;
                    foreach (var key in keyAttributes)
                    {
                        // Contains is an exact, case-sensitive match against the cell values, so
                        // key "Region" does not match a cell reading "region".
                        if (otherCellsOfFirstRow.Contains(key))
                        {
                            matchCounter++;
                        }
                    }

                    // All key names must be found; one missing key sends the check on to the
                    // numeric test.
                    if (matchCounter == keyAttributes.Count())
                    {
                        result = true;
                    }
                }

                //Second, we check to look for doubles and dates.
                if (result.Equals(false))
                {
                    var numericValueFound = 0;
                    var dateFound = 0;
                    foreach (var entry in otherCellsOfFirstRow)
                    {
                        if (!string.IsNullOrEmpty(entry))
                        {
                            // The loop stops at the first non-empty entry that parses as a number
                            // or a date, so one such cell is enough. With "VarName", "1", "2", the
                            // value "1" gives TimeAcross. A number is tried before a date.
                            if (double.TryParse(entry, out double __))
                            {
                                numericValueFound++;
                                break;
                            }
                            else if (DateTime.TryParse(entry, out DateTime _))
                            {
                                dateFound++;
                                break;
                            }
                        }
                    }

                    if (numericValueFound > 0 || dateFound > 0)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        private static bool IsTabularDownFormat(Model vModel, bool hasDateTimeText, Worksheet sheet, bool hasVarNameText)
        {
            var result = false;
            // A DateTime keyword in the first row rules this layout out at once.
            if (hasDateTimeText.Equals(false))
            {
                var allCellsOfFirstColumn = new List<string>();
                // Collects the first cell of every row, so the scan covers the whole sheet.
                for (int i = 0; i < sheet.Rows.Count(); i++)
                {
                    var firstColumnCell = sheet.Rows[i].Cells[0];
                    //VarName keyword may or may not exist in the first row of the worksheet. data frame may have extra columns in the beginning.
                    if (hasVarNameText.Equals(false) && "Varname".Equals(firstColumnCell.Text.Trim().ToLower(),
                            StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Also accepts a VarName keyword found down the first column, for sheets
                        // whose data frame does not start in the first row.
                        hasVarNameText = true;
                    }

                    allCellsOfFirstColumn.Add(GarveRo.ExcelUtility.ReadCellValue((Cell)firstColumnCell));
                }

                IEnumerable<string> keyAttributes = null;
                FindKeyAttributes(vModel, sheet, out keyAttributes);
                // Without a VarName keyword in the first row or first column the result stays
                // false.
                if (hasVarNameText)
                {
                    if (keyAttributes != null && keyAttributes.Any())
                    {
                        var matchCounter = 0;
                        foreach (var key in keyAttributes)
                        {
                            // The key names are matched exactly against the first-column values,
                            // and all of them must be present.
                            if (allCellsOfFirstColumn.Contains(key))
                            {
                                matchCounter++;
                            }
                        }

                        if (matchCounter == keyAttributes.Count())
                        {
                            result = true;
                        }
                    }

                    if (result.Equals(false))
                    {
                        var numericValueFound = 0;
                        var dateFound = 0;
                        foreach (var entry in allCellsOfFirstColumn)
                        {
                            if (!string.IsNullOrEmpty(entry))
                            {
                                // Same rule as for the across layout: the first number or date
                                // found in the first column confirms the layout.
                                if (double.TryParse(entry, out double _))
                                {
                                    numericValueFound++;
                                    break;
                                }
                                else if (DateTime.TryParse(entry, out DateTime _))
                                {
                                    dateFound++;
                                    break;
                                }
                            }
                        }

                        if (numericValueFound > 0 || dateFound > 0)
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Leaves keyAttributes null when the sheet's entity type is not in the model.
        /// </summary>
        private static void FindKeyAttributes(Model vModel, Worksheet sheet,
            out IEnumerable<string> keyAttributes)
        {
            var entityType_Name = GarveRo.ExcelUtility.FindEntityTypeName(sheet);
            var entityType = vModel.EntityTypeByName(entityType_Name);
            keyAttributes = null;
            if (entityType != null)
            {
                // The query runs lazily, so each Any, Count or foreach over it reads the
                // attributes again.
                keyAttributes = entityType.AllAttributes.Where(attribute => attribute.IsKey)
                    .Select(attribute => attribute.Name);
            }
        }
    }
}
