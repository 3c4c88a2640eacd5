/*
 * Finds where the fields that a HelperSourceType expects sit in a spreadsheet header row (or, for
 * TabularDown, a header column) and records those positions for loading. The constructor picks one
 * finder by content type. Each finder first locates key and attribute headers through ExcelUtility
 * and passes them to FindMissingFields, which lists the expected names that were not found. Each
 * layout then adds its own positions: Tidy adds variable columns and the built-in time and enabled
 * columns, TabularAcross groups time header columns, Relational finds its Varname, Value and
 * DateTime columns, and TabularDown groups time header rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio.Utils;
using VE_RuntimeManager.ModelInput;
using GarveRo;
using DevExpress.XtraSpreadsheet.Model;

namespace VE_RuntimeManager.DataLoaders.HelperClasses
{
    public class HelperSourceFields
    {
        public FileContentType Type { get; set; }
        /// <summary>
        /// Maps a source field name to its column index, or to its row index for TabularDown; each
        /// finder replaces this instance.
        /// </summary>
        public Dictionary<string, int> KeyAttributeIndexes = new Dictionary<string, int>();
        public Dictionary<string, int> AttributeIndexes = new Dictionary<string, int>();
        public Dictionary<string, int> VariableColumns = new Dictionary<string, int>();
        /// <summary>
        /// Stays null unless FindMissingFields finds fewer matches than expected; the same holds
        /// for the two lists below.
        /// </summary>
        public List<string> MissingKeyAttributes { get; set; }
        public List<string> MissingAttributes { get; set; }
        public List<string> MissingVariables { get; set; }
        /// <summary>
        /// Only the Tidy and Relational finders set this; it is -1 for a Tidy built-in export and
        /// for a Relational sheet without a DateTime header.
        /// </summary>
        public int DateTimeColumnIndex { get; set; }
        public bool IsBuiltinExport { get; set; }
        public int EnabledColumnIndex { get; set; }
        public int CalendarTimeColumnIndex { get; set; }
        public int RelativeTimeColumnIndex { get; set; }

        //for TabularAcross data file contents
        public int VariablesColumnIndex { get; set; }
        public int ValuesColumnIndex { get; set; }
        /// <summary>
        /// Keyed by the normalized time string, so several header columns that resolve to the same
        /// time share one entry.
        /// </summary>
        public Dictionary<string, List<int>> TimeColumns = new Dictionary<string, List<int>>();
        /// <summary>
        /// Column indexes the loaders pass over: non-time headers in TabularAcross, and
        /// unrecognized headers not listed in SkippedFields in Relational.
        /// </summary>
        public List<int> SkippedColumnIndexes = new List<int>();

        //for TabularDown data file contents
        public int VariablesRowIndex { get; set; }
        public Dictionary<string, List<int>> TimeRows = new Dictionary<string, List<int>>();
        public List<int> SkippedRowIndexes = new List<int>();

        /// <summary>
        /// fieldsObject must be a Row for Tidy, TabularAcross and Relational and a Column for
        /// TabularDown, or the cast throws. A null sourceType or fieldsObject, or any other content
        /// type, leaves every member at its initial value.
        /// </summary>
        public HelperSourceFields(HelperSourceType sourceType, object fieldsObject, FileContentType fileContentType = FileContentType.Tidy)
        {
            if (sourceType != null && fieldsObject != null)
            {
                switch (fileContentType)
                {
                    case FileContentType.Tidy:
                        FindSourceFieldsOfTidyData(sourceType, (Row)fieldsObject);
                        break;
                    case FileContentType.TabularAcross:
                        FindSourceFieldsOfTabularAcrossData(sourceType, (Row)fieldsObject);
                        break;
                    case FileContentType.Relational:
                        FindSourceFieldsOfRelationalData(sourceType, (Row)fieldsObject);
                        break;
                    case FileContentType.TabularDown:
                        FindSourceFieldsOfTabularDownData(sourceType, (Column)fieldsObject);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a single header row in which each variable, key and attribute has its own column.
        /// Variable names come from the first item of each Variables tuple, so duplicate names
        /// collapse in the set.
        /// </summary>
        private void FindSourceFieldsOfTidyData(HelperSourceType sourceType, Row fieldsRow)
        {
            Type = FileContentType.Tidy;
            KeyAttributeIndexes = ExcelUtility.FindKeyColumns(fieldsRow, true, sourceType.MapOfKeyNames.Keys);
            var variables = new HashSet<string>(sourceType.Variables.Select(t => t.Item1));
            var attributes = new HashSet<string>(sourceType.Attributes.Select(t => t.Item1));
            VariableColumns = ExcelUtility.FindKeyColumns(fieldsRow, true, variables);
            AttributeIndexes = ExcelUtility.FindKeyColumns(fieldsRow, true, attributes);
            FindMissingFields(sourceType, KeyAttributeIndexes, AttributeIndexes, VariableColumns);
            // The sheet counts as a built-in export only when all three built-in columns are
            // found, and only then is the generic date-time search skipped. For example, with
            // relative and calendar time found but no enabled column, FindDateTimeColumn still
            // runs, and the two found indexes are still recorded below.
            var dateTimeColumnIndex = -1;
            var isBuiltinExport = false;
            ExcelUtility.FindBuiltinColumns(fieldsRow, out int? relativeTimeIndex, out int? calendarTimeIndex,
                out int? enabledIndex);
            if (relativeTimeIndex.HasValue && calendarTimeIndex.HasValue && enabledIndex.HasValue)
            {
                isBuiltinExport = true;
            }
            else
            {
                dateTimeColumnIndex = ExcelUtility.FindDateTimeColumn(fieldsRow);
            }

            IsBuiltinExport = isBuiltinExport;
            // -1 marks a built-in column that was not found.
            EnabledColumnIndex = -1;
            if (enabledIndex != null)
                EnabledColumnIndex = enabledIndex.GetValueOrDefault();
            CalendarTimeColumnIndex = -1;
            if (calendarTimeIndex != null)
                CalendarTimeColumnIndex = calendarTimeIndex.GetValueOrDefault();
            RelativeTimeColumnIndex = -1;
            if (relativeTimeIndex != null)
                RelativeTimeColumnIndex = relativeTimeIndex.GetValueOrDefault();
            DateTimeColumnIndex = dateTimeColumnIndex;
        }

        /// <summary>
        /// Each header cell that is not a skipped field, key or attribute is either the Varname
        /// column or a time column. Anything else goes to SkippedColumnIndexes.
        /// </summary>
        private void FindSourceFieldsOfTabularAcrossData(HelperSourceType sourceType, Row fieldsRow)
        {
            Type = FileContentType.TabularAcross;
            KeyAttributeIndexes = ExcelUtility.FindKeyColumns(fieldsRow, true, sourceType.MapOfKeyNames.Keys);
            var attributes = new HashSet<string>(sourceType.Attributes.Select(t => t.Item1));
            AttributeIndexes = ExcelUtility.FindKeyColumns(fieldsRow, true, attributes);
            FindMissingFields(sourceType, KeyAttributeIndexes, AttributeIndexes);
            VariablesColumnIndex = -1;
            foreach (var cell in fieldsRow.Cells)
            {
                // Skip-listed headers are dropped before any other test, so they never reach
                // SkippedColumnIndexes or TimeColumns.
                if (sourceType.SkippedFields.Count > 0 && !string.IsNullOrEmpty(cell.Text) &&
                    IsSkippedField(cell.Text.Trim(), sourceType.SkippedFields))
                    continue;
                if (KeyAttributeIndexes.ContainsValue(cell.ColumnIndex) ||
                    AttributeIndexes.ContainsValue(cell.ColumnIndex)) continue;
                // No guard checks for an earlier match, so if several headers read Varname, the
                // last one wins.
                if (!string.IsNullOrEmpty(cell.Text) &&
                    "Varname".Equals(cell.Text.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    VariablesColumnIndex = cell.ColumnIndex;
                    continue;
                }
                // The header text is parsed against the run configuration here. The result is used
                // only if FindEntityTime below finds a relative or calendar time in that header.
                var calTimeString = ModelTimeUtils.ParseTimeValue(((Cell)fieldsRow.Cells[cell.ColumnIndex]).Text, ModelTimeSeriesDataManager.ModelRunConfig);
                ExcelUtility.FindEntityTime(cell.ColumnIndex, fieldsRow, out var relativeTime, out var dateTime);

                if (!relativeTime.HasValue && !dateTime.HasValue)
                {
                    SkippedColumnIndexes.Add(cell.ColumnIndex);
                    continue;
                }
                // A second pass through the one-argument overload gives the string used as the
                // grouping key.
                calTimeString = ModelTimeUtils.ParseTimeValue(calTimeString);
                // For example, if the headers at columns 5 and 9 normalize to the same string, the
                // entry for that string becomes [5, 9].
                if (!TimeColumns.ContainsKey(calTimeString))
                {
                    TimeColumns.Add(calTimeString, new List<int> { cell.ColumnIndex });
                }
                else
                {
                    TimeColumns[calTimeString].Add(cell.ColumnIndex);
                }
            }
        }

        /// <summary>
        /// Reads a long-format header row. Each data row carries a variable name, a value and a
        /// date-time in the three columns found here.
        /// </summary>
        private void FindSourceFieldsOfRelationalData(HelperSourceType sourceType, Row fieldsRow)
        {
            Type = FileContentType.Relational;
            KeyAttributeIndexes = ExcelUtility.FindKeyColumns(fieldsRow, true, sourceType.MapOfKeyNames.Keys);
            var attributes = new HashSet<string>(sourceType.Attributes.Select(t => t.Item1));
            AttributeIndexes = ExcelUtility.FindKeyColumns(fieldsRow, true, attributes);
            FindMissingFields(sourceType, KeyAttributeIndexes, AttributeIndexes);
            DateTimeColumnIndex = -1;
            VariablesColumnIndex = -1;
            ValuesColumnIndex = -1;
            foreach (var cell in fieldsRow.Cells)
            {
                // Empty headers are ignored entirely and are never added to SkippedColumnIndexes.
                if (string.IsNullOrEmpty(cell.Text)) continue;
                // The `< 0` guards keep the first match for each name. A second "Varname" header
                // therefore falls through the chain and, if it is not a key or attribute, lands in
                // SkippedColumnIndexes.
                if (VariablesColumnIndex < 0 && "Varname".Equals(cell.Text.Trim(), StringComparison.InvariantCultureIgnoreCase))
                    VariablesColumnIndex = cell.ColumnIndex;
                else if (ValuesColumnIndex < 0 && "Value".Equals(cell.Text.Trim(), StringComparison.InvariantCultureIgnoreCase))
                    ValuesColumnIndex = cell.ColumnIndex;
                else if (DateTimeColumnIndex < 0 && "DateTime".Equals(cell.Text.Trim(), StringComparison.InvariantCultureIgnoreCase))
                    DateTimeColumnIndex = cell.ColumnIndex;
                else if (!KeyAttributeIndexes.ContainsValue(cell.ColumnIndex) && !AttributeIndexes.ContainsValue(cell.ColumnIndex))
                {
                    // An unrecognized header is recorded when there are no skip fields or when the
                    // header is not among them.
                    if (string.IsNullOrEmpty(cell.Text) || sourceType.SkippedFields.Count <= 0 ||
                        !IsSkippedField(cell.Text.Trim(), sourceType.SkippedFields))
                    {
                        SkippedColumnIndexes.Add(cell.ColumnIndex);
                    }
                }
            }
        }

        /// <summary>
        /// This is the transposed layout: field names run down one column, so every index this
        /// finder records is a worksheet row index.
        /// </summary>
        private void FindSourceFieldsOfTabularDownData(HelperSourceType sourceType, Column fieldsColumn)
        {
            Type = FileContentType.TabularDown;
            KeyAttributeIndexes = ExcelUtility.FindKeyRows(fieldsColumn, true, sourceType.MapOfKeyNames.Keys);
            var attributes = new HashSet<string>(sourceType.Attributes.Select(t => t.Item1));
            AttributeIndexes = ExcelUtility.FindKeyRows(fieldsColumn, true, attributes);
            FindMissingFields(sourceType, KeyAttributeIndexes, AttributeIndexes);
            VariablesRowIndex = -1;
            var worksheet = fieldsColumn.Sheet;
            // Every worksheet row is visited, reading the cell at the header column's index.
            for (int i = 0; i < worksheet.Rows.Count(); i++)
            {
                ICell cell = worksheet.Rows[i].Cells[fieldsColumn.Index];
                if (sourceType.SkippedFields.Count > 0 && !string.IsNullOrEmpty(cell.Text) &&
                    IsSkippedField(cell.Text.Trim(), sourceType.SkippedFields)) continue;
                if (KeyAttributeIndexes.ContainsValue(i) || AttributeIndexes.ContainsValue(i)) continue;
                // Only the first Varname row is taken. While none has been found, each non-key,
                // non-attribute row is tested, and a miss returns -1 so the row goes on to time
                // detection.
                if (VariablesRowIndex < 0)
                {
                    VariablesRowIndex = FindVariableRowIndex(cell, i);
                    if (VariablesRowIndex >= 0) continue;
                }

                var calTimeString = ModelTimeUtils.ParseTimeValue(cell.Text, ModelTimeSeriesDataManager.ModelRunConfig);
                // The time test receives the whole row together with the header cell's column
                // index.
                ExcelUtility.FindEntityTime(cell.ColumnIndex, worksheet.Rows[i], out var relativeTime, out var dateTime);

                if (!relativeTime.HasValue && !dateTime.HasValue)
                {
                    // Rows whose header is not a time are listed so that loading passes over them.
                    SkippedRowIndexes.Add(i);
                    continue;
                }
                calTimeString = ModelTimeUtils.ParseTimeValue(calTimeString);
                if (!TimeRows.ContainsKey(calTimeString))
                {
                    TimeRows.Add(calTimeString, new List<int> { i });
                }
                else
                {
                    TimeRows[calTimeString].Add(i);
                }
            }
        }

        /// <summary>
        /// Returns indexOfRow when the trimmed text equals Varname ignoring case, and -1 otherwise.
        /// </summary>
        private int FindVariableRowIndex(ICell fieldCell, int indexOfRow)
        {
            var varnameIndex = -1;
            if ("Varname".Equals(fieldCell.Text.Trim(), StringComparison.InvariantCultureIgnoreCase))
            {
                varnameIndex = indexOfRow;
            }

            return varnameIndex;
        }

        /// <summary>
        /// Each missing list is built only when the count of found names differs from the count
        /// expected. For example, keys ID and Name with only ID found give 1 ≠ 2, so
        /// MissingKeyAttributes becomes [Name]. Variables are checked only when variableIndexes is
        /// passed, which only the Tidy finder does.
        /// </summary>
        private void FindMissingFields(HelperSourceType sourceType,
            Dictionary<string, int> keyAttributeIndexes,
            Dictionary<string, int> attributeIndexes,
            Dictionary<string, int> variableIndexes = null)
        {
            if (keyAttributeIndexes.Count != sourceType.MapOfKeyNames.Count)
            {
                MissingKeyAttributes = new List<string>();
                foreach (var fieldName in sourceType.MapOfKeyNames.Keys)
                {
                    if (!keyAttributeIndexes.ContainsKey(fieldName))
                        MissingKeyAttributes.Add(fieldName);
                }
            }

            // A set is compared here because Attributes can hold the same source name more than
            // once with different aggregation types.
            var attributes = new HashSet<string>(sourceType.Attributes.Select(t => t.Item1));
            if (attributeIndexes.Count != attributes.Count)
            {
                MissingAttributes = new List<string>();
                foreach (var fieldName in attributes)
                {
                    if (!attributeIndexes.ContainsKey(fieldName))
                        MissingAttributes.Add(fieldName);
                }
            }

            if (variableIndexes != null)
            {
                var variables = new HashSet<string>(sourceType.Variables.Select(t => t.Item1));
                if (variableIndexes.Count != variables.Count)
                {
                    MissingVariables = new List<string>();
                    foreach (var fieldName in variables)
                    {
                        if (!variableIndexes.ContainsKey(fieldName))
                            MissingVariables.Add(fieldName);
                    }
                }
            }
        }

        /// <summary>
        /// Compares names ordinally and ignoring case, and skips blank entries in the list.
        /// </summary>
        private bool IsSkippedField(string fieldName, List<string> skippedFields)
        {
            var res = false;
            foreach (var skipField in skippedFields)
            {
                if (string.IsNullOrWhiteSpace(skipField)) continue;
                if (skipField.Equals(fieldName, StringComparison.OrdinalIgnoreCase))
                    res = true;
            }

            return res;
        }
    }
}
