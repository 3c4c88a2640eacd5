using System;
using System.Collections.Generic;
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
    /// Only the members the callers use so far are here; 002's loaders bring the rest.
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
