/*
 * Hosts a tabbed editor for one built-in data set. Each tab holds a grid bound to the rows of one
 * entity type that is not a data entity, and the toolbar moves focus, changes selection, cuts,
 * copies, pastes, adds and deletes rows in the grid of the selected tab. RefreshTabs matches the
 * tab pages to the data set and the model's entity types, showing either only types that have rows
 * or every type. Repopulate first brings the data set's list of entity types in line with the
 * model and then refreshes the tabs. Toolbar handlers call GetCurrentGridControl before using
 * _currentGridControl, a static method writes a data set file to XLSX or XLS, and grid layouts are
 * written to disk on dispose.
 */
using DevExpress.Spreadsheet;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraSpreadsheet;
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VE_RuntimeManager;
using VentityGlobals;
using GalraTia.ItemEditor;
using GarveRo;
using GarveRo.Serial;
using File = System.IO.File;
using Path = System.IO.Path;

namespace GalraTia
{
    public partial class DataSourceBuiltinControl : UserControl, IDockableControl, IModelItemEditor, IUpdatableFromModel, IGuid
    {
        /// <summary>
        /// Row limit of the XLSX format (2^20). ExportToExcelFile uses it to decide when a table
        /// continues on a new worksheet.
        /// </summary>
        public static readonly int MaxRowNumberXlsx = 1048576;
        /// <summary>
        /// Row limit of the XLS format (2^16), used the same way for files whose extension ends in
        /// XLS.
        /// </summary>
        public static readonly int MaxRowNumberXls = 65536;

        /// <summary>
        /// Grid in the selected tab. Only GetCurrentGridControl sets it, and each toolbar handler
        /// calls that method before using it.
        /// </summary>
        private BuiltinDataGridControl? _currentGridControl;
        /// <summary>
        /// Set by Repopulate. While true, RefreshTabs rebinds the grids of existing tabs to their
        /// entity type data and reapplies grid settings.
        /// </summary>
        private bool _isEntityTypeCollectionChanged = false;
        /// <summary>
        /// Backing field for WinProxy, which accepts one non-null assignment.
        /// </summary>
        private IWinStyleProxy? _winProxy;

        /// <summary>
        /// Designer-owned fields; InitializeComponent assigns all of them, and Dispose releases the
        /// components container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.SimpleButton moveUpButton;
        private DevExpress.XtraEditors.SimpleButton moveDownButton;
        private DevExpress.XtraEditors.HyperlinkLabelControl selectNoneLabelControl;
        private DevExpress.XtraEditors.HyperlinkLabelControl selectAllLabelControl;
        /// <summary>
        /// Despite its name, its Click is wired to copyButton_Click.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton duplicateButton;
        private DevExpress.XtraEditors.SimpleButton removeButton;
        private DevExpress.XtraEditors.SimpleButton addButton;
        /// <summary>
        /// Wired to pasteButton_Click.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        /// <summary>
        /// Row count read by addButton_Click; when it is empty, a single row is added.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxNewRows;
        /// <summary>
        /// Wired to cutButton_Click.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.HyperlinkLabelControl invertSelectionLabelControl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem compactViewToolStripMenuItem;
        private System.Windows.Forms.CheckBox checkboxShowAllTypes;

        /// <summary>
        /// Model whose entity types decide which tabs exist and which entries Repopulate adds or
        /// removes.
        /// </summary>
        public ModelDocument ModelDoc { get; set; }

        /// <summary>
        /// Unique ID of the built-in data set file this control edits. GetDataSetName and
        /// TargetExistsInModel compare it with each file's UniqueID.
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// Data set shown in the tabs; assigned only in the constructor.
        /// </summary>
        private BuiltinData Data { get; }

        #region Event Handlers

        /// <summary>
        /// Moves focus and selection one row up without reordering data; e.g. focus on handle 3
        /// unselects 3, then focuses and selects 2.
        /// </summary>
        private void moveUpButton_Click(object sender, EventArgs e)
        {
            GetCurrentGridControl();
            int focusedRowIndex = _currentGridControl.BuiltinDataGridView.FocusedRowHandle;

            // A handle below 1 is either the first row or a negative handle, so there is no row
            // above it to move to.
            if (focusedRowIndex < 1)
            {
                return;
            }

            _currentGridControl.BuiltinDataGridView.UnselectRow(focusedRowIndex);
            _currentGridControl.BuiltinDataGridView.FocusedRowHandle = focusedRowIndex - 1;
            _currentGridControl.BuiltinDataGridView.SelectRow(focusedRowIndex - 1);
        }

        private void moveDownButton_Click(object sender, EventArgs e)
        {
            GetCurrentGridControl();
            int focusedRowIndex = _currentGridControl.BuiltinDataGridView.FocusedRowHandle;
            // RowCount - 1 is the last row; with 5 rows, focus on handle 4 returns without change.
            if (focusedRowIndex >= _currentGridControl.BuiltinDataGridView.RowCount - 1)
            {
                return;
            }

            _currentGridControl.BuiltinDataGridView.UnselectRow(focusedRowIndex);
            _currentGridControl.BuiltinDataGridView.FocusedRowHandle = focusedRowIndex + 1;
            _currentGridControl.BuiltinDataGridView.SelectRow(focusedRowIndex + 1);
        }

        /// <summary>
        /// Selects every row, then unselects only the focused one; with 5 rows and focus on 2, rows
        /// 0, 1, 3 and 4 end up selected, whatever was selected before.
        /// </summary>
        private void invertSelectionLabelControl_Click(object sender, EventArgs e)
        {
            GetCurrentGridControl();
            int focusedRowIndex = _currentGridControl.BuiltinDataGridView.FocusedRowHandle;

            _currentGridControl.BuiltinDataGridView.SelectAll();
            _currentGridControl.BuiltinDataGridView.UnselectRow(focusedRowIndex);
        }

        private void selectNoneLabelControl_Click(object sender, EventArgs e)
        {
            GetCurrentGridControl();
            _currentGridControl.BuiltinDataGridView.ClearSelection();
        }

        private void selectAllLabelControl_Click(object sender, EventArgs e)
        {
            GetCurrentGridControl();
            _currentGridControl.BuiltinDataGridView.SelectAll();
        }

        /// <summary>
        /// Raises the model's input-datasets-changed notification after the grid has taken the
        /// pasted values.
        /// </summary>
        private void pasteButton_Click(object sender, EventArgs e)
        {
            GetCurrentGridControl();
            _currentGridControl.Paste();
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
        }

        private void cutButton_Click(object sender, EventArgs e)
        {
            GetCurrentGridControl();
            _currentGridControl.CutSelectedCells();
        }

        private void copyButton_Click(object sender, EventArgs e)
        {
            GetCurrentGridControl();
            _currentGridControl.CopySelectedCells();
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            GetCurrentGridControl();
            _currentGridControl.DeleteSelectedRows();
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
        }

        /// <summary>
        /// Non-empty text is parsed as a row count; text that does not parse adds no rows. Empty
        /// text adds one row. Either way, focus then moves to the last row and the change is
        /// raised. The button is disabled while rows are added.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            GetCurrentGridControl();
            if (!string.IsNullOrEmpty(textBoxNewRows.Text))
            {
                addButton.Enabled = false;
                int numRows;
                if (int.TryParse(textBoxNewRows.Text, out numRows))
                {
                    _currentGridControl.AddMultipleNewRows(numRows);
                }
            }
            else
            {
                _currentGridControl.AddNewRow();
            }

            // Focuses the last row; when the grid has no rows, this sets the handle to -1.
            _currentGridControl.BuiltinDataGridView.FocusedRowHandle = _currentGridControl.BuiltinDataGridView.RowCount - 1;
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            addButton.Enabled = true;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Builds an off-screen workbook with one worksheet for each entity type in the file that
        /// is unknown to the model or is not a data entity. Each sheet gets a header row and one
        /// row per entity. The file is saved as XLSX or XLS according to the extension of fileName.
        /// </summary>
        public static void ExportToExcelFile(ModelDocument modelDocument, BuiltinDataSetFile file, string fileName)
        {
            // determine file output format
            string fileFormat = Path.GetExtension(fileName);
            // With no extension, XLSX is used and the file is saved under the given name
            // unchanged.
            if (string.IsNullOrEmpty(fileFormat))
            {
                fileFormat = "XLSX";
            }

            // set maximum rows to print
            int pageRowNumber = 0;
            // Any other extension leaves pageRowNumber at 0, and neither save branch at the end
            // matches it.
            if (fileFormat.EndsWith("XLSX", StringComparison.InvariantCultureIgnoreCase))
            {
                pageRowNumber = MaxRowNumberXlsx;
            }
            else if (fileFormat.EndsWith("XLS", StringComparison.InvariantCultureIgnoreCase))
            {
                pageRowNumber = MaxRowNumberXls;
            }

            // The control only hosts a workbook document. CreateNewDocument starts it with one
            // default sheet, which is removed after export, and BeginUpdate/EndUpdate bracket
            // every edit.
            var wrkBook = new SpreadsheetControl();
            wrkBook.AllowDrop = false;
            wrkBook.CreateNewDocument();
            IWorkbook vxlsWorkBook = wrkBook.Document;
            wrkBook.BeginUpdate();

            foreach (BuiltinEntityTypeData builtinEntityTypeData in file.Data)
            {
                EntityType entityType = modelDocument.ModelObj.EntityTypeByName(builtinEntityTypeData.EntityTypeName);
                // Entity types the model does not know are exported as well; only data entity
                // types are skipped.
                if (entityType == null || !entityType.IsDataEntity)
                {
                    vxlsWorkBook.Worksheets.Add(builtinEntityTypeData.EntityTypeName);
                    Worksheet vxlsWorksheet = vxlsWorkBook.Worksheets[builtinEntityTypeData.EntityTypeName];
                    vxlsWorksheet.DefaultColumnWidthInCharacters = 20;
                    // True for the first entity on each worksheet, so every sheet, including
                    // continuation sheets, starts with a header row.
                    bool printHeader = true;

                    // increased in case the table exceeds the excel sheet maximum row number
                    int worksheetCount = 0;

                    // keep track of columns that already exist so we don't duplicate them
                    var standardColumns = new List<string> { "entityname", "time", "calendartime", "enabled" };
                    // Names in standardColumns, compared in lowercase, are left out of the
                    // extra-column loops. For the "model" type, four simulation settings are also
                    // left out.
                    if (builtinEntityTypeData.EntityTypeName.Equals("model", StringComparison.InvariantCultureIgnoreCase))
                    {
                        standardColumns.AddRange(new List<string> { "Final Time".ToLower(), "Initial Time".ToLower(), "Time Step".ToLower(), "Noise Seed".ToLower() });
                    }

                    // Row 0 holds the header, so data starts at row 1.
                    int currentRow = 1;
                    int index = 0;
                    foreach (BuiltinEntityData entityData in builtinEntityTypeData)
                    {
                        int columnIndex = 0;
                        // The header is Enabled, Time, CalendarTime, then the key fields, then
                        // every other DataValues key in the first entity's key order. Columns line
                        // up only when every entity lists the same keys in the same order.
                        if (printHeader)
                        {
                            printHeader = false;
                            vxlsWorksheet.Cells[0, columnIndex].Value = "Enabled";
                            columnIndex++;
                            vxlsWorksheet.Cells[0, columnIndex].Value = "Time";
                            columnIndex++;
                            vxlsWorksheet.Cells[0, columnIndex].Value = "CalendarTime";
                            columnIndex++;
                            foreach (DataColumn col in builtinEntityTypeData.EntityKeyFields)
                            {
                                vxlsWorksheet.Cells[0, columnIndex].Value = col.ColumnName;
                                // Key field names are recorded in lowercase so the extra-column
                                // loop does not write them twice.
                                standardColumns.Add(col.ColumnName.ToLower());
                                columnIndex++;
                            }

                            foreach (string colName in entityData.DataValues.Keys)
                            {
                                if (!standardColumns.Contains(colName.ToLower()))
                                {
                                    vxlsWorksheet.Cells[0, columnIndex].Value = colName;
                                    columnIndex++;
                                }
                            }
                        }

                        columnIndex = 0;
                        // Fixed and key columns are read with lowercase keys, so DataValues is
                        // looked up under lowercase names here.
                        vxlsWorksheet.Cells[currentRow, columnIndex].Value = entityData.DataValues["enabled"];
                        columnIndex++;
                        vxlsWorksheet.Cells[currentRow, columnIndex].Value = entityData.DataValues["time"];
                        columnIndex++;
                        vxlsWorksheet.Cells[currentRow, columnIndex].Value = entityData.DataValues["calendartime"];
                        columnIndex++;
                        foreach (DataColumn col in builtinEntityTypeData.EntityKeyFields)
                        {
                            vxlsWorksheet.Cells[currentRow, columnIndex].Value = entityData.DataValues[col.ColumnName.ToLower()];
                            columnIndex++;
                        }
                        foreach (string colName in entityData.DataValues.Keys)
                        {
                            if (!standardColumns.Contains(colName.ToLower()))
                            {
                                string cellValue = entityData.DataValues[colName];
                                double tempDouble;
                                // Each extra value is written as a number if it parses as a double
                                // in the current culture, else as a boolean if it parses as one,
                                // else as text; e.g. "3.5" gives 3.5, "True" gives true and "abc"
                                // stays text.
                                if (double.TryParse(cellValue, out tempDouble))
                                {
                                    vxlsWorksheet.Cells[currentRow, columnIndex].Value = tempDouble;
                                }
                                else
                                {
                                    bool tempBool;
                                    if (bool.TryParse(cellValue, out tempBool))
                                    {
                                        vxlsWorksheet.Cells[currentRow, columnIndex].Value = tempBool;
                                    }
                                    else
                                    {
                                        vxlsWorksheet.Cells[currentRow, columnIndex].Value = cellValue;
                                    }
                                }

                                columnIndex++;
                            }
                        }

                        currentRow++;
                        index++;
                        // For XLSX, the first sheet holds data rows 1 to 1048575. When currentRow
                        // reaches 1048576 and entities remain, writing restarts at row 1 of a new
                        // sheet named type + "_0", then "_1", and so on. The index check ensures a
                        // sheet is added only when entities remain to fill it.
                        if (currentRow >= pageRowNumber && index < builtinEntityTypeData.Count())
                        {
                            currentRow = 1;
                            string newEntityTypeTableName = builtinEntityTypeData.EntityTypeName + "_" + worksheetCount;
                            vxlsWorkBook.Worksheets.Add(newEntityTypeTableName);
                            vxlsWorksheet = vxlsWorkBook.Worksheets[newEntityTypeTableName];
                            printHeader = true;
                            worksheetCount++;
                        }
                    }
                }
            }

            // Remove initial worksheet
            vxlsWorkBook.Worksheets.RemoveAt(0);

            // Make the first sheet the active one
            vxlsWorkBook.Worksheets.ActiveWorksheet = vxlsWorkBook.Worksheets[0];

            // Edits are ended before saving so the document is complete when written.
            wrkBook.EndUpdate();

            // Save to excel file
            if (fileFormat.EndsWith("XLSX", StringComparison.InvariantCultureIgnoreCase))
            {
                wrkBook.SaveDocument(fileName, DocumentFormat.Xlsx);
            }
            else if (fileFormat.EndsWith("XLS", StringComparison.InvariantCultureIgnoreCase))
            {
                wrkBook.SaveDocument(fileName, DocumentFormat.Xls);
            }
        }

        /// <summary>
        /// Returns true when either argument is null, when the column counts differ, or when some
        /// data column has no grid column with that field name. For example, data columns A, B and
        /// grid columns A, C have equal counts, but B is missing, so the result is true.
        /// </summary>
        public static bool HasDifferentColumns(BuiltinEntityTypeData entityTypeData, GridView gridView)
        {
            bool hasDifferentColumms = false;
            if (entityTypeData != null && gridView != null && entityTypeData.Columns.Count == gridView.Columns.Count)
            {
                foreach (DataColumn col in entityTypeData.Columns)
                {
                    if (gridView.Columns.ColumnByFieldName(col.ColumnName) == null)
                    {
                        hasDifferentColumms = true;
                        break;
                    }
                }
            }
            else
            {
                hasDifferentColumms = true;
            }

            return hasDifferentColumms;
        }

        #endregion

        #region Ctors

        /// <summary>
        /// Dependencies are stored before InitializeComponent and RefreshTabs, because RefreshTabs
        /// reads Data and ModelDoc and needs the tab control the designer code creates.
        /// </summary>
        public DataSourceBuiltinControl(IAppCommandTarget app, ModelDocument modelDocument, string guid, BuiltinData builtinData)
        {
            App = app;
            ModelDoc = modelDocument;
            Guid = guid;
            Data = builtinData;

            InitializeComponent();
            RefreshTabs();
        }

        /***************************************************************************
         * Synchronizes the tab pages with the entity types of the data set.
         *
         * @param shrink a boolean indicating whether only entity types that have data get a tab
         **************************************************************************/

        private void RefreshTabs(bool shrink = true)
        {
            // keeps track of whether any entity type has data;
            //  if there is none, shrinking becomes impossible
            bool anyEntityTypeHasRows = false;

            // Entries whose entity type is unknown to the model are skipped here; no tab is
            // created or removed for them in this loop.
            foreach (BuiltinEntityTypeData? entityTypeData in Data)
            {
                // Data entity types never get a tab; an existing tab with that name is removed.
                EntityType? tmpEntityType = ModelDoc.ModelObj.EntityTypeByName(entityTypeData.EntityTypeName);
                if (tmpEntityType != null)
                {
                    //check whether the enity type is a data entity type
                    if (tmpEntityType.IsDataEntity)
                    {
                        //verify if there exists a tab for this data entity type
                        XtraTabPage? tabPage = xtraTabControl.TabPages.FirstOrDefault(tbp => tmpEntityType.Name.Equals(tbp.Text));
                        if (tabPage != null)
                        {
                            //remove the tab itself, its contents and associations
                            xtraTabControl.TabPages.Remove(tabPage);
                        }
                    }
                    else
                    {
                        bool hasData = false;
                        bool flag_SortColumnsThatHaveContent = false;
                        if (entityTypeData.Rows.Count > 0)
                        {
                            hasData = true;
                            anyEntityTypeHasRows = true;

                            // SortColumnsThatHaveContent is called only for types with rows. A
                            // true result makes the grid drop its earlier saved layout.
                            if (entityTypeData.SortColumnsThatHaveContent())
                            {
                                flag_SortColumnsThatHaveContent = true;
                            }
                        }
                        // obtain the tab associated with the entity type, if any
                        XtraTabPage tabPage = xtraTabControl.TabPages.FirstOrDefault(tbp => tbp.Text.Equals(entityTypeData.EntityTypeName));
                        // An existing tab is removed when shrinking and its type has no rows.
                        // Otherwise its grid is kept, and it is rebound only when the entity type
                        // collection has changed.
                        if (tabPage != null)
                        {
                            // when shrinking, tabs of entity types without data are removed
                            if (shrink && !hasData)
                            {
                                xtraTabControl.TabPages.Remove(tabPage);
                            }
                            else
                            {
                                // Takes the first grid among the tab's controls.
                                BuiltinDataGridControl? tmpTabPageBuiltinDataGridControl = tabPage.Controls.OfType<BuiltinDataGridControl>().FirstOrDefault();
                                if (tmpTabPageBuiltinDataGridControl != null)
                                {
                                    if (flag_SortColumnsThatHaveContent == true)
                                    {
                                        tmpTabPageBuiltinDataGridControl.RemovePriorGridViewLayout();
                                    }

                                    if (_isEntityTypeCollectionChanged)
                                    {
                                        BuiltinDataGridControl.AssignDataSouce(tmpTabPageBuiltinDataGridControl, entityTypeData);
                                        tmpTabPageBuiltinDataGridControl.RefreshGridSettings();
                                    }
                                }
                            }
                        }
                        else if ((!shrink) | hasData)
                        {
                            //the 'shrink' and 'hasData' conditions play a part here in so far as the window is shrinking or expanding
                            //if data pages are to be shrinked then the condition hasData must be met for a tab page to be created
                            //but if the page is to expand then the hasData condition is irrelevant because tabPages will be created regardless
                            tabPage = CreateNewTab(name: entityTypeData.EntityTypeName);
                            // A new tab gets one grid as its only control, which
                            // GetCurrentGridControl relies on when it reads Controls[0]. Any
                            // earlier layout is removed before ForceInitialize, and settings are
                            // applied after it.
                            BuiltinDataGridControl dataGridControl = CreateNewGrid(entityTypeData);
                            tabPage.Controls.Add(dataGridControl);

                            if (flag_SortColumnsThatHaveContent == true)
                            {
                                dataGridControl.RemovePriorGridViewLayout();
                            }
                            dataGridControl.ForceInitialize();

                            dataGridControl.RefreshGridSettings();
                        }
                    }
                }
            }

            // When shrinking finds no type with rows, the method calls itself once with shrink
            // false so every non-data type gets a tab. That call cannot recurse again. Setting
            // Checked from false raises checkboxShowAllTypes_CheckedChanged, which runs
            // RefreshTabs(shrink: false) once more.
            if (!anyEntityTypeHasRows & shrink)
            {
                RefreshTabs(shrink: false);
                checkboxShowAllTypes.Checked = true;
            }
            else
            {
                //here the previously existing tabs are removed if there is no related entity type
                foreach (XtraTabPage tbp in xtraTabControl.TabPages.Where(tbp => !Data.EntityTypeNames.Any(d => d.Equals(tbp.Text))).ToArray())
                {
                    // Removes tabs whose text matches no entity type name in Data. ToArray copies
                    // the pages first, so removing them does not change the sequence being looped
                    // over.
                    xtraTabControl.TabPages.Remove(tbp);
                }
            }
        }

        /***************************************************************************
         * Changes _currentGridControl to the control in the selected tabpage
         **************************************************************************/

        private void GetCurrentGridControl()
        {
            // Finds the selected page and casts its first control to a grid. With no tab pages the
            // loop does not run, and _currentGridControl keeps whatever it held before.
            for (var i = 0; i < xtraTabControl.TabPages.Count; i++)
            {
                if (xtraTabControl.SelectedTabPage.Equals(xtraTabControl.TabPages[i]))
                {
                    _currentGridControl = (BuiltinDataGridControl)xtraTabControl.TabPages[i].Controls[0];
                    break;
                }
            }
        }

        /// <summary>
        /// If the tab control has been disposed, a new one is created and InitializeComponent runs
        /// again, which reassigns every designer field. The page Text is the entity type name that
        /// RefreshTabs and the cleanup loop match against.
        /// </summary>
        private XtraTabPage CreateNewTab(string name)
        {
            if (xtraTabControl.IsDisposed)//if the control has been disposed create a new one
            {
                xtraTabControl = new XtraTabControl();
                InitializeComponent();
            }

            XtraTabPage tabPage = xtraTabControl.TabPages.Add();
            tabPage.Name = "tbp" + name;
            tabPage.Text = name;

            return tabPage;
        }

        private BuiltinDataGridControl CreateNewGrid(BuiltinEntityTypeData entityTypeData)
        {
            // Each grid gets the model, the command target, its entity type data and the data set
            // name.
            return new BuiltinDataGridControl(ModelDoc, App, entityTypeData, Data.DataSetName);
        }

        /// <summary>
        /// Returns the name of the built-in file whose UniqueID equals Guid, "" when that name is
        /// null, and null when no file matches. The explicit cast requires Files to be a List at
        /// run time.
        /// </summary>
        private string? GetDataSetName()
        {
            foreach (SynoLio.IModelDataSetFile? modelFile in ((List<SynoLio.IModelDataSetFile>)ModelDoc.ModelObj.GlobalDataSet.Files))
            {
                if ((modelFile is BuiltinDataSetFile builtinFile) && Guid.Equals(builtinFile.UniqueID))
                {
                    return modelFile.Name ?? "";
                }
            }
            return null;
        }

        #endregion

        #region Saving & Disposing

        /// <summary>
        /// Does nothing unless layout saving is enabled in the runtime settings. Each tab's grid
        /// layout is written as XML to StorageDirPath, then the grid settings folder, then the
        /// grid's Name plus ".vgrd", replacing any earlier file. Any exception only writes its
        /// message to the console writer.
        /// </summary>
        private void SaveLayout()
        {
            if (!RuntimeSettings.Settings.BuiltinGridViewSettings.EnableGridViewLayoutSave)
            {
                return;
            }
            try
            {
                foreach (XtraTabPage tmpPage in xtraTabControl.TabPages)
                {
                    // even thou only one grid control should be available on each tab page we will search all the controls
                    // to be sure
                    BuiltinDataGridControl? tmpGridControl = tmpPage.Controls.OfType<BuiltinDataGridControl>().FirstOrDefault();
                    if (tmpGridControl != null)
                    {
                        string layoutDirPath = Path.Combine(ModelDoc.StorageDirPath, ModelSerializer.GRID_SETTINGS_DIRNAME);
                        // CreateDirectory returns without error when the folder already exists.
                        Directory.CreateDirectory(layoutDirPath);

                        string layoutFilePath = Path.Combine(layoutDirPath, tmpGridControl.Name + ".vgrd");
                        if (File.Exists(layoutFilePath))
                        {
                            File.Delete(layoutFilePath);
                        }
                        tmpGridControl.BuiltinDataGridView.SaveLayoutToXml(layoutFilePath);
                    }
                }
            }
            catch (Exception exc)
            {
                // here we cannot have the window confirmation dialog containing a cancel option
                AppGlobals.ConsoleWriter.AppendLine(exc.Message);
            }
        }

        /// <summary>
        /// SaveLayout runs first, for both values of disposing, while the tab pages and their grids
        /// still exist.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SaveLayout();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Sets caption and tab text to the current data set name, which is null when the file is
        /// no longer in the model. Does nothing until WinProxy is assigned.
        /// </summary>
        public void UpdateWindowDressing()
        {
            if (WinProxy != null)
            {
                string? dsName = GetDataSetName();
                WinProxy.SetCaption(dsName);
                WinProxy.SetTabText(dsName);
            }
        }

        /// <summary>
        /// A second assignment after a non-null value throws InvalidOperationException. Each
        /// accepted assignment refreshes the caption at once.
        /// </summary>
        public IWinStyleProxy? WinProxy
        {
            get
            {
                return _winProxy;
            }
            set
            {
                if (_winProxy != null)
                {
                    throw new InvalidOperationException("Already set!");
                }
                _winProxy = value;
                UpdateWindowDressing();
            }
        }
        /// <summary>
        /// Command target passed to every grid that CreateNewGrid makes.
        /// </summary>
        public IAppCommandTarget App { get; set; }
        /// <summary>
        /// Two controls count as the same panel when their data set names are equal; any other
        /// IDockableControl gives false.
        /// </summary>
        public bool Equals(IDockableControl panel)
        {
            if (panel is DataSourceBuiltinControl counterpart)
            {
                return Data.DataSetName.Equals(counterpart.Data.DataSetName);
            }
            return false;
        }
        /// <summary>
        /// This editor claims no model tree node.
        /// </summary>
        public bool IsEditorFor(SynoLio.IModelTreeNode item)
        {
            return false;
        }

        /// <summary>
        /// True while the global data set still holds a built-in file whose UniqueID equals Guid.
        /// </summary>
        public bool TargetExistsInModel()
        {
            return ModelDoc.ModelObj.GlobalDataSet.BuiltinDataSetFiles.FirstOrDefault(builtinFile => builtinFile.UniqueID.Equals(Guid)) != null;
        }

        public void CommitChanges()
        {
            // nothing to do
        }

        /// <summary>
        /// Every change batch leads to a full Repopulate, whatever the descriptors contain.
        /// </summary>
        public void UpdateForModelChanges(IEnumerable<ModelChangeDescriptors.IModelChangeDescriptor> changes)
        {
            Repopulate();
        }

        /// <summary>
        /// Adds to Data each model entity type it lacks that is not a data entity, and drops
        /// entries whose type left the model. It then sets the change flag when needed, refreshes
        /// the tabs in the checkbox's mode and updates the caption.
        /// </summary>
        public void Repopulate()
        {
            // ToArray fixes the list before AddEntityType changes Data.EntityTypeNames, which the
            // query reads; the later Any() then reflects what was added.
            IEnumerable<EntityType> entityTypes = ModelDoc.ModelObj.EntityTypes.Where(etd => !Data.EntityTypeNames.Contains(etd.Name) && !etd.IsDataEntity).ToArray();
            foreach (EntityType etd in entityTypes)
            {
                Data.AddEntityType(etd);
            }

            IEnumerable<BuiltinEntityTypeData> obsoleteBuiltinData = Data.EntityTypeData.Where(etd => !ModelDoc.ModelObj.EntityTypes.Any(t => t.Name.Equals(etd.EntityTypeName))).ToArray();
            foreach (BuiltinEntityTypeData etd in obsoleteBuiltinData)
            {
                Data.RemoveEntityType(etd.EntityTypeName);
            }
            // True when Data holds a name that belongs to a data entity type; a name the model
            // does not know counts as false.
            bool hasDataEntityTypes = Data.EntityTypeNames.Any(name => ModelDoc.ModelObj.EntityTypeByName(name)?.IsDataEntity ?? false);

            // Recreate Entire UI
            if ((entityTypes.Any() || obsoleteBuiltinData.Any()) | hasDataEntityTypes)
            {
                // With this flag set, RefreshTabs rebinds existing grids to their entity type
                // data.
                _isEntityTypeCollectionChanged = true;
            }
            // A checked box means show every type, so shrink is its negation.
            RefreshTabs(!checkboxShowAllTypes.Checked);
            UpdateWindowDressing();
        }

        /// <summary>
        /// InitializeComponent subscribes this method to the user control's own Click event. It
        /// refreshes in shrink mode without changing the checkbox.
        /// </summary>
        private void compactViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RefreshTabs(shrink: true);
        }

        /// <summary>
        /// Checked gives a tab to every non-data type. Unchecked keeps only types with rows, or
        /// shows all types again when none has rows.
        /// </summary>
        private void checkboxShowAllTypes_CheckedChanged(object sender, EventArgs e)
        {
            if (checkboxShowAllTypes.Checked)
            {
                RefreshTabs(shrink: false);
            }
            else
            {
                RefreshTabs(shrink: true);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer code: the toolbar panel is docked at the top and the tab control fills the
        /// rest. CreateNewTab calls this again when the tab control has been disposed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourceBuiltinControl));
            this.xtraTabControl = new DevExpress.XtraTab.XtraTabControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.label1 = new System.Windows.Forms.Label();
            this.invertSelectionLabelControl = new DevExpress.XtraEditors.HyperlinkLabelControl();
            this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
            this.textBoxNewRows = new System.Windows.Forms.TextBox();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.moveUpButton = new DevExpress.XtraEditors.SimpleButton();
            this.moveDownButton = new DevExpress.XtraEditors.SimpleButton();
            this.selectNoneLabelControl = new DevExpress.XtraEditors.HyperlinkLabelControl();
            this.selectAllLabelControl = new DevExpress.XtraEditors.HyperlinkLabelControl();
            this.duplicateButton = new DevExpress.XtraEditors.SimpleButton();
            this.removeButton = new DevExpress.XtraEditors.SimpleButton();
            this.addButton = new DevExpress.XtraEditors.SimpleButton();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.compactViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkboxShowAllTypes = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // xtraTabControl
            // 
            this.xtraTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl.Location = new System.Drawing.Point(0, 43);
            this.xtraTabControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.xtraTabControl.MultiLine = DevExpress.Utils.DefaultBoolean.True;
            this.xtraTabControl.Name = "xtraTabControl";
            this.xtraTabControl.Size = new System.Drawing.Size(1688, 726);
            this.xtraTabControl.TabIndex = 0;
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.checkboxShowAllTypes);
            this.panelControl2.Controls.Add(this.label1);
            this.panelControl2.Controls.Add(this.invertSelectionLabelControl);
            this.panelControl2.Controls.Add(this.simpleButton2);
            this.panelControl2.Controls.Add(this.textBoxNewRows);
            this.panelControl2.Controls.Add(this.simpleButton1);
            this.panelControl2.Controls.Add(this.moveUpButton);
            this.panelControl2.Controls.Add(this.moveDownButton);
            this.panelControl2.Controls.Add(this.selectNoneLabelControl);
            this.panelControl2.Controls.Add(this.selectAllLabelControl);
            this.panelControl2.Controls.Add(this.duplicateButton);
            this.panelControl2.Controls.Add(this.removeButton);
            this.panelControl2.Controls.Add(this.addButton);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(1688, 43);
            this.panelControl2.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(180, 19);
            this.label1.TabIndex = 11;
            this.label1.Text = "Number of rows to add:";
            // 
            // invertSelectionLabelControl
            // 
            this.invertSelectionLabelControl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.invertSelectionLabelControl.Location = new System.Drawing.Point(624, 12);
            this.invertSelectionLabelControl.Name = "invertSelectionLabelControl";
            this.invertSelectionLabelControl.Size = new System.Drawing.Size(42, 19);
            this.invertSelectionLabelControl.TabIndex = 10;
            this.invertSelectionLabelControl.Text = "Invert";
            this.invertSelectionLabelControl.ToolTip = "Invert selection of rows";
            this.invertSelectionLabelControl.Click += new System.EventHandler(this.invertSelectionLabelControl_Click);
            // 
            // simpleButton2
            // 
            this.simpleButton2.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton2.ImageOptions.Image")));
            this.simpleButton2.Location = new System.Drawing.Point(322, 8);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new System.Drawing.Size(30, 29);
            this.simpleButton2.TabIndex = 3;
            this.simpleButton2.Text = "cupt";
            this.simpleButton2.ToolTip = "Cut selected";
            this.simpleButton2.Click += new System.EventHandler(this.cutButton_Click);
            // 
            // textBoxNewRows
            // 
            this.textBoxNewRows.Location = new System.Drawing.Point(190, 8);
            this.textBoxNewRows.Name = "textBoxNewRows";
            this.textBoxNewRows.Size = new System.Drawing.Size(46, 27);
            this.textBoxNewRows.TabIndex = 0;
            // 
            // simpleButton1
            // 
            this.simpleButton1.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton1.ImageOptions.Image")));
            this.simpleButton1.Location = new System.Drawing.Point(396, 8);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(30, 29);
            this.simpleButton1.TabIndex = 5;
            this.simpleButton1.Text = "Paste";
            this.simpleButton1.ToolTip = "Paste selected";
            this.simpleButton1.Click += new System.EventHandler(this.pasteButton_Click);
            // 
            // moveUpButton
            // 
            this.moveUpButton.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("moveUpButton.ImageOptions.Image")));
            this.moveUpButton.Location = new System.Drawing.Point(446, 6);
            this.moveUpButton.Name = "moveUpButton";
            this.moveUpButton.Size = new System.Drawing.Size(30, 29);
            this.moveUpButton.TabIndex = 6;
            this.moveUpButton.Text = "D";
            this.moveUpButton.ToolTip = "Go one row up";
            this.moveUpButton.Click += new System.EventHandler(this.moveUpButton_Click);
            // 
            // moveDownButton
            // 
            this.moveDownButton.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("moveDownButton.ImageOptions.Image")));
            this.moveDownButton.Location = new System.Drawing.Point(482, 6);
            this.moveDownButton.Name = "moveDownButton";
            this.moveDownButton.Size = new System.Drawing.Size(30, 29);
            this.moveDownButton.TabIndex = 7;
            this.moveDownButton.Text = "D";
            this.moveDownButton.ToolTip = "Go one row down";
            this.moveDownButton.Click += new System.EventHandler(this.moveDownButton_Click);
            // 
            // selectNoneLabelControl
            // 
            this.selectNoneLabelControl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.selectNoneLabelControl.Location = new System.Drawing.Point(570, 12);
            this.selectNoneLabelControl.Name = "selectNoneLabelControl";
            this.selectNoneLabelControl.Size = new System.Drawing.Size(37, 19);
            this.selectNoneLabelControl.TabIndex = 9;
            this.selectNoneLabelControl.Text = "None";
            this.selectNoneLabelControl.ToolTip = "Unselect all rows";
            this.selectNoneLabelControl.Click += new System.EventHandler(this.selectNoneLabelControl_Click);
            // 
            // selectAllLabelControl
            // 
            this.selectAllLabelControl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.selectAllLabelControl.LineVisible = true;
            this.selectAllLabelControl.Location = new System.Drawing.Point(534, 12);
            this.selectAllLabelControl.Name = "selectAllLabelControl";
            this.selectAllLabelControl.Size = new System.Drawing.Size(19, 19);
            this.selectAllLabelControl.TabIndex = 8;
            this.selectAllLabelControl.Text = "All";
            this.selectAllLabelControl.ToolTip = "Select all rows";
            this.selectAllLabelControl.Click += new System.EventHandler(this.selectAllLabelControl_Click);
            // 
            // duplicateButton
            // 
            this.duplicateButton.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("duplicateButton.ImageOptions.Image")));
            this.duplicateButton.Location = new System.Drawing.Point(360, 8);
            this.duplicateButton.Name = "duplicateButton";
            this.duplicateButton.Size = new System.Drawing.Size(30, 29);
            this.duplicateButton.TabIndex = 4;
            this.duplicateButton.Text = "D";
            this.duplicateButton.ToolTip = "Copy selected";
            this.duplicateButton.Click += new System.EventHandler(this.copyButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("removeButton.ImageOptions.Image")));
            this.removeButton.Location = new System.Drawing.Point(280, 6);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(30, 29);
            this.removeButton.TabIndex = 2;
            this.removeButton.Text = "-";
            this.removeButton.ToolTip = "Delete selected row(s)";
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // addButton
            // 
            this.addButton.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("addButton.ImageOptions.Image")));
            this.addButton.Location = new System.Drawing.Point(244, 8);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(30, 29);
            this.addButton.TabIndex = 1;
            this.addButton.Text = "+";
            this.addButton.ToolTip = "Add new row(s)";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.compactViewToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(199, 36);
            // 
            // compactViewToolStripMenuItem
            // 
            this.compactViewToolStripMenuItem.Name = "compactViewToolStripMenuItem";
            this.compactViewToolStripMenuItem.Size = new System.Drawing.Size(198, 32);
            this.compactViewToolStripMenuItem.Text = "Compact View";
            // 
            // checkboxShowAllTypes
            // 
            this.checkboxShowAllTypes.AutoSize = true;
            this.checkboxShowAllTypes.Location = new System.Drawing.Point(699, 8);
            this.checkboxShowAllTypes.Name = "checkboxShowAllTypes";
            this.checkboxShowAllTypes.Size = new System.Drawing.Size(145, 23);
            this.checkboxShowAllTypes.TabIndex = 12;
            this.checkboxShowAllTypes.Text = "Show All Types";
            this.checkboxShowAllTypes.UseVisualStyleBackColor = true;
            this.checkboxShowAllTypes.CheckedChanged += new System.EventHandler(this.checkboxShowAllTypes_CheckedChanged);
            // 
            // DataSourceBuiltinControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.xtraTabControl);
            this.Controls.Add(this.panelControl2);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "DataSourceBuiltinControl";
            this.Size = new System.Drawing.Size(1688, 769);
            this.Click += new System.EventHandler(this.compactViewToolStripMenuItem_Click);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.panelControl2.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
