using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.XtraSpreadsheet.Model;
using SynoLio.Utils;

namespace GarveRo
{
    /// <summary>
    /// Reading helpers for data-file sheets: the layout tests behind the data loaders (tidy,
    /// relational, time-across, time-down) and the field lists behind the entity types found in a
    /// data file (DataEntityTypes.ModelDataFileEntityTypes). Layout keywords in a header ("DateTime",
    /// "Varname", "Value", "Time", "CalendarTime") are matched trimmed and ignoring case.
    /// Also the cell readers the data loaders share: key, time and built-in columns, entity names
    /// and times, empty rows and sheets.
    /// </summary>
    public static class ExcelUtility
    {
        private const string DateTimeKeyword = "DateTime";
        private const string VarnameKeyword = "Varname";
        private const string ValueKeyword = "Value";
        private const string TimeKeyword = "Time";
        private const string CalendarTimeKeyword = "CalendarTime";

        /// <summary>
        /// The header keywords that name no field; the same set FormatDetector leaves out of the
        /// other first-row cells.
        /// </summary>
        private static readonly string[] LayoutKeywords =
            { DateTimeKeyword, VarnameKeyword, ValueKeyword, TimeKeyword, CalendarTimeKeyword };

        /// <summary>
        /// The content of a cell as text: the text itself, a number in the invariant culture,
        /// "TRUE"/"FALSE" for a boolean, and "" for an empty or missing cell. Never null.
        /// </summary>
        public static void OpenFile(string path)
        {
            // Opens the file in the program the system has for it; the console says when there is none.
            try { System.Diagnostics.Process.Start(path); }
            catch (Exception e) { VentityGlobals.AppGlobals.ConsoleWriter.AppendLine("Could not open " + path + " in another program: " + e.Message); }
        }

        public static string ReadCellValue(Cell cell)
        {
            return cell?.Value?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// The name of the entity type a sheet holds: the sheet name, trimmed, with braces turned
        /// back into square brackets (the program writes an entity type "A[b]" to a sheet "A{b}",
        /// because sheet names cannot hold square brackets).
        /// </summary>
        public static string FindEntityTypeName(Worksheet sheet)
        {
            var name = (sheet?.Name ?? string.Empty).Trim();
            return name.Replace('{', '[').Replace('}', ']');
        }

        /// <summary>
        /// Adds a field name (trimmed) to fields. A name already in fields, ignoring case, is not
        /// added again; the spelling already in fields is put in duplicates instead. Blank names
        /// are ignored.
        /// </summary>
        public static void AddField(string field, List<string> fields, UniqueItemsList<string> duplicates)
        {
            if (string.IsNullOrWhiteSpace(field))
                return;

            var name = field.Trim();
            var existing = fields.FirstOrDefault(f => f.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            if (existing == null)
            {
                fields.Add(name);
            }
            else
            {
                duplicates?.Add(existing);
            }
        }

        /// <summary>
        /// Reads the header row (row 0) of a sheet.
        /// hasTimeColumn: a "DateTime" cell, or both a "Time" and a "CalendarTime" cell (the
        /// built-in tidy columns, which FormatDetector also takes as tidy);
        /// hasVarname / hasValue: a "Varname" / "Value" cell;
        /// fieldCells: the non-empty cells that are not layout keywords, in column order (the
        /// candidate keys and variables; repeated names are kept, so AddField can report them);
        /// firstNonEmptyCell, secondNonEmptyCell, lastNonEmptyCell: the first, second and last
        /// non-empty cells of the row, keywords included, or null when there are none.
        /// (ModelDataFileEntityTypes names the three flags by position; they are these keyword
        /// flags, in the order SearchForTidyFormat and SearchForRelationalFormat take them.)
        /// </summary>
        public static void ReadFirstRow(Worksheet sheet, out bool hasTimeColumn, out bool hasVarname, out bool hasValue,
            out List<Cell> fieldCells, out ICell firstNonEmptyCell, out ICell secondNonEmptyCell, out ICell lastNonEmptyCell)
        {
            var hasDateTime = false;
            var hasTime = false;
            var hasCalendarTime = false;
            hasVarname = false;
            hasValue = false;
            fieldCells = new List<Cell>();
            firstNonEmptyCell = null;
            secondNonEmptyCell = null;
            lastNonEmptyCell = null;

            foreach (var cell in sheet.Rows[0].Cells.OfType<Cell>().OrderBy(c => c.ColumnIndex))
            {
                var text = ReadCellValue(cell).Trim();
                if (text.Length == 0)
                    continue;

                if (firstNonEmptyCell == null)
                    firstNonEmptyCell = cell;
                else if (secondNonEmptyCell == null)
                    secondNonEmptyCell = cell;
                lastNonEmptyCell = cell;

                if (IsKeyword(text, DateTimeKeyword))
                    hasDateTime = true;
                else if (IsKeyword(text, VarnameKeyword))
                    hasVarname = true;
                else if (IsKeyword(text, ValueKeyword))
                    hasValue = true;
                else if (IsKeyword(text, TimeKeyword))
                    hasTime = true;
                else if (IsKeyword(text, CalendarTimeKeyword))
                    hasCalendarTime = true;
                else
                    fieldCells.Add(cell);
            }

            hasTimeColumn = hasDateTime || (hasTime && hasCalendarTime);
        }

        /// <summary>
        /// Tidy layout: one column per field and a time column, without a "Varname" column.
        /// </summary>
        public static bool SearchForTidyFormat(bool hasDateTime, bool hasVarname)
        {
            return hasDateTime && !hasVarname;
        }

        /// <summary>
        /// Relational layout: one value per row, named by its "Varname", "Value" and "DateTime"
        /// columns (the other columns are keys).
        /// </summary>
        public static bool SearchForRelationalFormat(bool hasVarname, bool hasValue, bool hasDateTime)
        {
            return hasVarname && hasValue && hasDateTime;
        }

        /// <summary>
        /// Time-across layout: a "Varname" column, no "Value" or "DateTime" column, and the times
        /// across the header row: true when at least one header cell other than a keyword reads as
        /// a number or a date. keys gets the other non-keyword header cells (those that are not
        /// times), through AddField, and duplicates the names repeated among them, ignoring case.
        /// Both lists are empty when the layout does not match.
        /// </summary>
        public static bool SearchForTabularAcrossFormat(bool hasVarname, bool hasValue, bool hasDateTime, Worksheet sheet,
            out List<string> keys, out UniqueItemsList<string> duplicates)
        {
            keys = new List<string>();
            duplicates = new UniqueItemsList<string>();
            if (!hasVarname || hasValue || hasDateTime)
                return false;

            var timeFound = false;
            var headerKeys = new List<string>();
            var headerDuplicates = new UniqueItemsList<string>();
            foreach (var cell in sheet.Rows[0].Cells.OfType<Cell>().OrderBy(c => c.ColumnIndex))
            {
                var text = ReadCellValue(cell).Trim();
                if (text.Length == 0 || IsLayoutKeyword(text))
                    continue;

                if (IsNumberOrDate(cell))
                    timeFound = true;
                else
                    AddField(text, headerKeys, headerDuplicates);
            }

            if (timeFound)
            {
                keys = headerKeys;
                duplicates = headerDuplicates;
            }
            return timeFound;
        }

        /// <summary>
        /// Time-down layout: no "DateTime" in the header row, a "Varname" cell in the first
        /// column (its row holds the variable names across), and the times down the first column:
        /// true when at least one first-column cell reads as a number or a date. keys gets the
        /// other non-empty first-column cells (neither "Varname" nor times), through AddField,
        /// duplicates the names repeated among them, ignoring case, and varnameCell the first
        /// "Varname" cell of the first column. Empty lists and a null cell when the layout does
        /// not match.
        /// </summary>
        public static bool SearchForTabularDownFormat(bool hasDateTime, Worksheet sheet,
            out List<string> keys, out UniqueItemsList<string> duplicates, out ICell varnameCell)
        {
            keys = new List<string>();
            duplicates = new UniqueItemsList<string>();
            varnameCell = null;
            if (hasDateTime)
                return false;

            ICell firstVarnameCell = null;
            var timeFound = false;
            var columnKeys = new List<string>();
            var columnDuplicates = new UniqueItemsList<string>();
            foreach (var row in sheet.Rows)
            {
                var cell = row.Cells.OfType<Cell>().FirstOrDefault(c => c.ColumnIndex == 0);
                var text = ReadCellValue(cell).Trim();
                if (text.Length == 0)
                    continue;

                if (IsKeyword(text, VarnameKeyword))
                {
                    if (firstVarnameCell == null)
                        firstVarnameCell = cell;
                }
                else if (IsNumberOrDate(cell))
                {
                    timeFound = true;
                }
                else
                {
                    AddField(text, columnKeys, columnDuplicates);
                }
            }

            if (firstVarnameCell == null || !timeFound)
                return false;

            keys = columnKeys;
            duplicates = columnDuplicates;
            varnameCell = firstVarnameCell;
            return true;
        }

        /// <summary>
        /// Each text as a number (invariant culture, else the current one); NaN where it is none.
        /// </summary>
        public static double[] ConvertAllToDouble(string[] data)
        {
            return data.Select(text => TryReadNumber(text, out var value) ? value : double.NaN).ToArray();
        }

        /// <summary>
        /// The columns of the standard columns of the program's own export and template ("Time",
        /// "CalendarTime", "Enabled") in a header row; null for each one that is missing.
        /// </summary>
        public static void FindBuiltinColumns(Row row, out int? relativeTimeIndex, out int? calendarTimeIndex, out int? enabledIndex)
        {
            relativeTimeIndex = FindHeaderColumn(row, TimeKeyword);
            calendarTimeIndex = FindHeaderColumn(row, CalendarTimeKeyword);
            enabledIndex = FindHeaderColumn(row, "Enabled");
        }

        /// <summary>
        /// The column of the "DateTime" cell of a header row; -1 when there is none.
        /// </summary>
        public static int FindDateTimeColumn(Row row)
        {
            return FindHeaderColumn(row, DateTimeKeyword) ?? -1;
        }

        /// <summary>
        /// The column of each name among the header cells (trimmed, ignoring case when asked);
        /// names not found are left out.
        /// </summary>
        public static Dictionary<string, int> FindKeyColumns(Row row, bool ignoreCase, IEnumerable<string> names)
        {
            return FindNames(names, row.Cells.Select(c => (ICell)c), c => c.ColumnIndex, ignoreCase);
        }

        /// <summary>
        /// The row of each name among the cells of the column, as FindKeyColumns does for a row.
        /// </summary>
        public static Dictionary<string, int> FindKeyRows(Column column, bool ignoreCase, IEnumerable<string> names)
        {
            var cells = column.Sheet.Rows.Select(r => (ICell)r[column.Index]);
            return FindNames(names, cells, c => c.RowIndex, ignoreCase);
        }

        /// <summary>
        /// The name of the entity a row of data describes: its key values, read from the key
        /// columns in the order of keyNames and joined by '|'. Without keys, or when a key cell is
        /// empty, a new name for an instance of the entity type (GetUniqueNameForInstanceOf).
        /// </summary>
        public static string FindEntityName(bool hasKeyName, IEnumerable<string> keyNames, Row row,
            Dictionary<string, int> keyIndexes, string entityTypeName, Dictionary<string, int> nameCounter)
        {
            return EntityName(hasKeyName, keyNames, keyIndexes, index => row[index], entityTypeName, nameCounter);
        }

        /// <summary>
        /// The name of the entity a column of data describes (time-down layout): its key values
        /// read from the key rows of the column, as for a row.
        /// </summary>
        public static string FindEntityName(bool hasKeyName, IEnumerable<string> keyNames, Column column,
            Dictionary<string, int> keyIndexes, string entityTypeName, Dictionary<string, int> nameCounter)
        {
            return EntityName(hasKeyName, keyNames, keyIndexes, index => column.Sheet.Rows[index][column.Index], entityTypeName, nameCounter);
        }

        /// <summary>
        /// The time a cell of the row gives: a number is a relative time, a number shown as a date
        /// (a date format) is a calendar time, and a text is read as a number, else as a date.
        /// Both are null when the cell gives no time.
        /// </summary>
        public static void FindEntityTime(int column, Row row, out double? time, out DateTime? dateTime)
        {
            time = null;
            dateTime = null;
            var cell = row[column];
            if (cell.Value.IsEmpty)
                return;
            var text = cell.Text.Trim();
            if (cell.Value.IsNumeric)
            {
                if (TryReadNumber(text, out _))
                    time = cell.Value.NumericValue;
                else
                    dateTime = DateTime.FromOADate(cell.Value.NumericValue);
            }
            else if (TryReadNumber(text, out var number))
                time = number;
            else if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                     || DateTime.TryParse(text, out date))
                dateTime = date;
        }

        /// <summary>
        /// A time as text: a relative time in the invariant culture, a calendar time in the
        /// sortable form ("2020-01-31T00:00:00"); "" for neither.
        /// </summary>
        public static string GetEntityTimeToString(double? time, DateTime? dateTime)
        {
            if (time.HasValue)
                return time.Value.ToString("R", CultureInfo.InvariantCulture);
            return dateTime?.ToString("s", CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>
        /// The spreadsheet name of a column index: 0 gives "A", 25 "Z", 26 "AA".
        /// </summary>
        public static string GetExcelColumnName(int index)
        {
            var name = string.Empty;
            for (var n = index + 1; n > 0; n = (n - 1) / 26)
                name = (char)('A' + (n - 1) % 26) + name;
            return name;
        }

        /// <summary>
        /// A new name for an instance of the entity type: the type name and the next number the
        /// counter holds for it ("Person_1", "Person_2", ...).
        /// </summary>
        public static string GetUniqueNameForInstanceOf(string entityTypeName, Dictionary<string, int> nameCounter)
        {
            nameCounter.TryGetValue(entityTypeName, out var count);
            nameCounter[entityTypeName] = ++count;
            return entityTypeName + "_" + count;
        }

        /// <summary>
        /// Whether every cell of the row is blank.
        /// </summary>
        public static bool IsEmptyRow(Row row)
        {
            return row.Cells.All(c => string.IsNullOrWhiteSpace(c.Text));
        }

        /// <summary>
        /// Whether the sheet has no row with a non-blank cell.
        /// </summary>
        public static bool IsEmptySheet(Worksheet sheet)
        {
            return sheet.Rows.All(IsEmptyRow);
        }

        /// <summary>
        /// Whether the row's entity is enabled: a blank or missing flag cell keeps it enabled;
        /// only "false", "no" or "0", in any case, disable it (as the tidy loader reads the flag).
        /// </summary>
        public static bool IsEnabledEntity(int enabledColumnIndex, Row row)
        {
            if (enabledColumnIndex < 0)
                return true;
            var flag = row[enabledColumnIndex].Text.Trim().ToLowerInvariant();
            return !(flag == "false" || flag == "no" || flag == "0");
        }

        private static int? FindHeaderColumn(Row row, string keyword)
        {
            return row.Cells.FirstOrDefault(c => IsKeyword(c.Text, keyword))?.ColumnIndex;
        }

        private static Dictionary<string, int> FindNames(IEnumerable<string> names, IEnumerable<ICell> cells,
            Func<ICell, int> position, bool ignoreCase)
        {
            var comparison = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture;
            var cellList = cells.Where(c => !string.IsNullOrWhiteSpace(c.Text)).ToList();
            var result = new Dictionary<string, int>();
            foreach (var name in names ?? Enumerable.Empty<string>())
            {
                var cell = cellList.FirstOrDefault(c => string.Equals(c.Text.Trim(), name?.Trim(), comparison));
                if (cell != null && !result.ContainsKey(name))
                    result.Add(name, position(cell));
            }
            return result;
        }

        private static string EntityName(bool hasKeyName, IEnumerable<string> keyNames, Dictionary<string, int> keyIndexes,
            Func<int, Cell> cellAt, string entityTypeName, Dictionary<string, int> nameCounter)
        {
            if (hasKeyName && keyNames != null && keyNames.Any())
            {
                var values = new List<string>();
                foreach (var keyName in keyNames)
                {
                    var value = keyIndexes != null && keyIndexes.TryGetValue(keyName, out var index) ? cellAt(index).Text.Trim() : string.Empty;
                    if (value.Length == 0)
                        return GetUniqueNameForInstanceOf(entityTypeName, nameCounter);
                    values.Add(value);
                }
                return string.Join("|", values);
            }
            return GetUniqueNameForInstanceOf(entityTypeName, nameCounter);
        }

        private static bool TryReadNumber(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value)
                   || double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out value);
        }

        private static bool IsKeyword(string text, string keyword)
        {
            return keyword.Equals(text.Trim(), StringComparison.InvariantCultureIgnoreCase);
        }

        private static bool IsLayoutKeyword(string text)
        {
            return LayoutKeywords.Any(keyword => IsKeyword(text, keyword));
        }

        /// <summary>
        /// A number cell, or a text that parses as a number or a date (as FormatDetector tests the
        /// time headers).
        /// </summary>
        private static bool IsNumberOrDate(Cell cell)
        {
            if (cell?.Value == null)
                return false;
            if (cell.Value.IsNumeric)
                return true;
            var text = ReadCellValue(cell).Trim();
            return text.Length > 0 && (double.TryParse(text, out _) || DateTime.TryParse(text, out _));
        }
    }
}
