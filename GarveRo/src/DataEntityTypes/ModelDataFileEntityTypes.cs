/*
 * Builds the list of entity types described by one model data file. The spreadsheet is loaded
 * through the DevExpress document model, and each worksheet is classified into one of four
 * layouts. Its header cells are then sorted into key attribute names and variable names. A sheet
 * whose entity type name matches an earlier one, ignoring case, is merged into that entry rather
 * than added again. Failures are written as timestamped warnings to the application console
 * instead of being thrown, so a bad file or an unrecognised sheet only shortens the resulting
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SynoLio;
using VentityGlobals;
using DevExpress.XtraSpreadsheet.Model;
using SynoLio.Utils;
using DocumentFormat = DevExpress.Spreadsheet.DocumentFormat;

namespace GarveRo.DataEntityTypes
{
    public class ModelDataFileEntityTypes
    {
        public string Name { get; set; }
        public string Guid { get; set; }
        public IModelDataSetFile File { get; set; }
        public List<IEntityTypeFromFile> EntityTypes { get; set; }

        public ModelDataFileEntityTypes(IModelDataSetFile file, string modelStorageDirPath)
        {
            // Only the exact-case substring "File" is lowered, so a display name "File: a.xlsx"
            // becomes "Entity Types for file: a.xlsx".
            Name = "Entity Types for " + file.DisplayName.Replace("File","file");
            Guid = file.UniqueID;
            File = file;
            // The file is read and parsed here, so constructing an instance touches the disk and
            // may log warnings.
            EntityTypes = FindEntityTypes(file, modelStorageDirPath);
        }

        /// <summary>
        /// Walks every sheet in order and returns the entity types found so far. An unsupported
        /// extension yields an empty list, because LoadFile then returns null.
        /// </summary>
        public List<IEntityTypeFromFile> FindEntityTypes(IModelDataSetFile file, string modelStorageDirPath)
        {
            var entitiesFromFile = new UniqueItemsList<IEntityTypeFromFile>();
            try
            {
                // The FileStream inside LoadFile is opened outside its own try block, so a missing
                // file throws and lands in the catch below.
                DocumentModel docModel = LoadFile(file, modelStorageDirPath);
                if (docModel != null)
                {
                    for (int i = 0; i < docModel.Sheets.Count; i++)
                    {
                        var sheet = docModel.Sheets[i];
                        // Both lists come back empty when none of the four layout checks matches
                        // the sheet.
                        ExractFields(sheet, out List<string> keyAttributeList, out List<string> variableList);
                        if (keyAttributeList.Any() || variableList.Any())
                        {
                            string entityTypeName = ExcelUtility.FindEntityTypeName(sheet);
                            // Name matching ignores case, so sheets titled "Orders" and "ORDERS"
                            // feed one entity type.
                            IEntityTypeFromFile entityType = FindEntityType(entitiesFromFile, entityTypeName);
                            if (entityType == null)
                            {
                                AddNewEntityType(entityTypeName, keyAttributeList, variableList, entitiesFromFile);
                            }
                            else
                            {
                                // Merging keeps the existing entity's names and appends only the
                                // names it lacks.
                                AddNewKeysToEntityType(keyAttributeList, entityType);
                                AddNewVariablesToEntityType(variableList, entityType);
                            }
                        }
                        else
                        {
                            // A sheet with no keys and no variables is skipped, and the next sheet
                            // is still processed.
                            AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, "Warning: Unsuccessful recognition of key attributes and variables of sheet: \"" + sheet.Name + "\".");
                        }
                    }
                }
            }
            catch(Exception e)
            {
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, "Warning: Unsuccessfull loading of file: \"" + file.DisplayName.Replace("File: ","") + "\".");
                // Entity types collected from sheets before the exception are kept and returned.
                return entitiesFromFile;
            }
            return entitiesFromFile;
        }

        /// <summary>
        /// The sheet's own key and variable lists are handed to the new entity type as its initial
        /// names.
        /// </summary>
        private static void AddNewEntityType(string entityTypeName, List<string> keys, List<string> variables, UniqueItemsList<IEntityTypeFromFile> entitiesFromFile)
        {
            IEntityTypeFromFile entityType = new EntityTypeFromFile(entityTypeName)
            {
                Keys = keys,
                Variables = variables
            };
            entitiesFromFile.Add(entityType);
        }

        private static IEntityTypeFromFile FindEntityType(UniqueItemsList<IEntityTypeFromFile> entitiesFromFile, string entityTypeName)
        {
            // Returns null when no entry matches, and the caller uses that as the signal to create
            // one.
            return entitiesFromFile.FirstOrDefault(entityTypeFromFile => entityTypeFromFile.Name.Equals(entityTypeName, StringComparison.InvariantCultureIgnoreCase));
        }

        private static void AddNewVariablesToEntityType(List<string> variables, IEntityTypeFromFile entityType)
        {
            foreach (string variable in variables)
            {
                // Each incoming name is compared case-insensitively with the names already held,
                // so "Price" is not added beside "price".
                if (entityType.Variables.FirstOrDefault(name => name.Equals(variable, StringComparison.InvariantCultureIgnoreCase)) == null)
                {
                    entityType.Variables.Add(variable);
                }
            }
        }

        private static void AddNewKeysToEntityType(List<string> keys, IEntityTypeFromFile entityType)
        {
            foreach (string key in keys)
            {
                // Same case-insensitive membership test as for variables, applied to key
                // attributes.
                if (entityType.Keys.FirstOrDefault(name => name.Equals(key, StringComparison.InvariantCultureIgnoreCase)) == null)
                {
                    entityType.Keys.Add(key);
                }
            }
        }

        /// <summary>
        /// Returns null unless the extension maps to Xls or Xlsx. Any other recognised format is
        /// ignored.
        /// </summary>
        private static DocumentModel LoadFile(IModelDataSetFile file, string modelStorageDirPath)
        {
            DocumentModel? model = null;
            // The format comes from the file name's extension alone, not from the file's contents.
            var documentFormat = FinDocumentFormat(file.Name);
            if (!documentFormat.Equals(DocumentFormat.Undefined))
            {
                // The path is built with a backslash separator. FileShare.ReadWrite lets the file
                // be read while another program still has it open for writing.
                if (documentFormat.Equals(DocumentFormat.Xls) || documentFormat.Equals(DocumentFormat.Xlsx))
                {
                    using FileStream streamToRead = new(modelStorageDirPath + "\\" + file.Name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    try
                    {
                        model = new DocumentModel();
                        model.LoadDocument(streamToRead, documentFormat, "");
                    }
                    catch (Exception e)
                    {
                        // A parse error is logged together with the exception message rather than
                        // rethrown.
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, "Warning: Unsuccessfull loading of file: \"" + file.DisplayName.Replace("File: ", "") + "\".");
                        AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, "Warning: " + e.Message);
                    }
                    finally
                    {
                        streamToRead.Close();
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Maps an extension to the DocumentFormat member of the same name by reflection, e.g.
        /// "book.XLSX" gives "XLSX", which matches the member Xlsx ignoring case.
        /// </summary>
        private static DocumentFormat FinDocumentFormat(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                string extension = Path.GetExtension(filePath).Replace(".", "");
                foreach (FieldInfo fieldInfo in typeof(DocumentFormat).GetFields())
                {
                    if (fieldInfo.Name.Equals(extension, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return (DocumentFormat)fieldInfo.GetValue(null);
                    }
                }
            }
            // Also reached for a null or empty name and for any extension without a same-named
            // member.
            return DocumentFormat.Undefined;
        }

        /// <summary>
        /// Tries the tidy, relational, tabular-across and tabular-down layout checks in that order,
        /// and the first one that matches decides how headers are read.
        /// </summary>
        private static void ExractFields(Worksheet sheet, out List<string> keyAttributeList, out List<string> variableList)
        {
            keyAttributeList = new();
            variableList = new();

            // Describes the first row: whether its leading cells are non-empty, the cells with
            // distinct values, and the first, second and last non-empty cells.
            ExcelUtility.ReadFirstRow(sheet, out bool fisttCellNonEmpty, out bool nextCellNonEmpty, out bool nextNextCellNonEmpty, out List<Cell> firstRowCellWithDistinctValue, out ICell firstNonEmptyCell, out ICell secondNonEmptyCell, out ICell lastNonEmptyCell);
            
            var keyAttributes = new UniqueItemsList<string>();
            var variables = new UniqueItemsList<string>();

            List<string> variablesFlaggedFalse;
            UniqueItemsList<string> duplicatesCasedVariablesFlagedFalse;
            List<string> keysWithHeaderKeyColumn;
            UniqueItemsList<string> duplicateCasedKeysWithHeaderKeyColumn;
            ICell firstDistinctNonEmptyCell;
            if (ExcelUtility.SearchForTidyFormat(fisttCellNonEmpty, nextCellNonEmpty))
            {
                foreach (Cell nonEmptyCell in firstRowCellWithDistinctValue)
                {
                    // Row 1, the row under the header, acts as a guide to the column's type.
                    Cell variableGuideContentCell = (Cell) sheet.Rows[1].Cells.GetCell(nonEmptyCell.ColumnIndex);

                    string firstRowContentOfNonEmptyCell = ExcelUtility.ReadCellValue(nonEmptyCell);
                    string relatedContentVariableGuideCell = ExcelUtility.ReadCellValue(variableGuideContentCell);


                    // A guide of "True" or a blank cell is tested before the ID checks, so an "ID"
                    // column with an empty second row is still taken as a variable.
                    if (relatedContentVariableGuideCell.Equals("True", StringComparison.InvariantCultureIgnoreCase) ||
                        string.IsNullOrWhiteSpace(relatedContentVariableGuideCell) ||
                        string.IsNullOrEmpty(relatedContentVariableGuideCell))
                    {
                        ExcelUtility.AddField(firstRowContentOfNonEmptyCell, variableList, variables);
                    }
                    else if (firstRowContentOfNonEmptyCell.Equals("ID", StringComparison.InvariantCultureIgnoreCase))
                    {
                        ExcelUtility.AddField(firstRowContentOfNonEmptyCell, keyAttributeList, keyAttributes);
                    }
                    else
                    {
                        // Splits camel-case headers into words, so "CustomerID" splits before "ID"
                        // and "IDNumber" splits before "Number". Either one then counts as a key.
                        string[] words = System.Text.RegularExpressions.Regex.Split(firstRowContentOfNonEmptyCell, @"(?<!(^|[A-Z]))(?=[A-Z])|(?<!^)(?=[A-Z][a-z])", System.Text.RegularExpressions.RegexOptions.Compiled);

                        if (words.Length > 1)
                        {
                            if (words.First().Trim().Equals("ID", StringComparison.InvariantCultureIgnoreCase))
                            {
                                ExcelUtility.AddField(firstRowContentOfNonEmptyCell, keyAttributeList, keyAttributes);
                                continue;
                            }

                            if (words.Last().Trim().Equals("ID", StringComparison.InvariantCultureIgnoreCase))
                            {
                                ExcelUtility.AddField(firstRowContentOfNonEmptyCell, keyAttributeList, keyAttributes);
                                continue;
                            }
                        }

                        // A header with no ID word is a variable when its guide value is numeric,
                        // boolean or text that parses as a double. Plain text makes it a key, and
                        // any other value type drops the column.
                        if (variableGuideContentCell.Value.IsNumeric || variableGuideContentCell.Value.IsBoolean)
                        {
                            ExcelUtility.AddField(firstRowContentOfNonEmptyCell, variableList, variables);
                        }
                        else if (double.TryParse(relatedContentVariableGuideCell, out _))
                        {
                            ExcelUtility.AddField(firstRowContentOfNonEmptyCell, variableList, variables);
                        }
                        else if (variableGuideContentCell.Value.IsText)
                        {
                            ExcelUtility.AddField(firstRowContentOfNonEmptyCell, keyAttributeList, keyAttributes);
                        }
                    }
                }
                // Hands both collections filled by AddField to PrintDuplicates, which warns for
                // each one that is non-empty.
                PrintDuplicates(sheet.Name, keyAttributes, variables);
            }
            else if (ExcelUtility.SearchForRelationalFormat(nextCellNonEmpty, nextNextCellNonEmpty, fisttCellNonEmpty))
            {
                // Relational layout: every distinct first-row value is a key. Variables are the
                // values down the column of the first non-empty header cell, starting at row 1.
                foreach (Cell cell in firstRowCellWithDistinctValue)
                {
                    ExcelUtility.AddField(ExcelUtility.ReadCellValue(cell), keyAttributeList, keyAttributes);
                }

                for (int rowIndex = 1; rowIndex < sheet.Rows.Count(); rowIndex++)
                {
                    ExcelUtility.AddField(ExcelUtility.ReadCellValue((Cell) sheet.Rows[rowIndex].Cells[firstNonEmptyCell.ColumnIndex]), variableList, variables);
                }
                PrintDuplicates(sheet.Name, keyAttributes, null);
            }
            else if (ExcelUtility.SearchForTabularAcrossFormat(nextCellNonEmpty, nextNextCellNonEmpty, fisttCellNonEmpty, sheet, out variablesFlaggedFalse, out duplicatesCasedVariablesFlagedFalse))
            {
                // The tabular-across check supplies the key list itself, and variables are read
                // down the first header cell's column.
                keyAttributeList = variablesFlaggedFalse;

                for (int rowIndex = 1; rowIndex < sheet.Rows.Count(); rowIndex++)
                {
                    ExcelUtility.AddField(ExcelUtility.ReadCellValue((Cell) sheet.Rows[rowIndex].Cells[firstNonEmptyCell.ColumnIndex]), variableList, variables);
                }

                PrintDuplicates(sheet.Name, duplicatesCasedVariablesFlagedFalse, null);
            }
            else if (ExcelUtility.SearchForTabularDownFormat(fisttCellNonEmpty, sheet, out keysWithHeaderKeyColumn,  out duplicateCasedKeysWithHeaderKeyColumn, out firstDistinctNonEmptyCell))
            {
                keyAttributeList = keysWithHeaderKeyColumn;

                // Variables are read along the row of the first distinct cell from column 1
                // onward, so column 0 is never read as a variable.
                for (int cellIndex = 1; cellIndex < sheet.Rows[firstDistinctNonEmptyCell.RowIndex].Cells.Count(); cellIndex++)
                {
                    ExcelUtility.AddField(ExcelUtility.ReadCellValue((Cell) sheet.Rows[firstDistinctNonEmptyCell.RowIndex].Cells[cellIndex]), variableList, variables);
                }

                PrintDuplicates(sheet.Name, duplicateCasedKeysWithHeaderKeyColumn, null);
            }
        }

        /// <summary>
        /// Either argument may be null. Each non-empty collection produces one warning listing its
        /// items separated by commas.
        /// </summary>
        private static void PrintDuplicates(string sheetName, UniqueItemsList<string> duplicateKeyAttributes, UniqueItemsList<string> duplicateVariables)
        {
            if (duplicateKeyAttributes != null && duplicateKeyAttributes.Any())
            {
                string duplicatesKeyInfo = string.Format("Warning: The sheet \"{0}\" has the following duplicate key attributes: \"{1}\".",
                    sheetName, string.Join(", ", duplicateKeyAttributes));
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, duplicatesKeyInfo);
            }
            if (duplicateVariables != null && duplicateVariables.Any())
            {
                string duplicatesVariableInfo = string.Format("Warning: The sheet \"{0}\" has the following duplicate variables: \"{1}\".",
                    sheetName,  string.Join(", ", duplicateVariables));
                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, duplicatesVariableInfo);
            }
        }
    }
}
