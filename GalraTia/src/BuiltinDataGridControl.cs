using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using VE_RuntimeManager;
using GarveRo;
using GarveRo.Serial;
using VenUtils;

namespace GalraTia
{
    /// <summary>
    /// The grid of one entity type's built-in data, on a tab of DataSourceBuiltinControl. Rows and
    /// cells are edited in the table itself. The layout file is named after the data set and the
    /// entity type (the control's Name) in the model's grid settings folder.
    /// </summary>
    public class BuiltinDataGridControl : UserControl
    {
        private readonly GridControl _grid = new GridControl { Dock = DockStyle.Fill };
        private readonly ModelDocument _modelDoc;
        private BuiltinEntityTypeData _data;

        public BuiltinDataGridControl(ModelDocument modelDoc, IAppCommandTarget app, BuiltinEntityTypeData data, string dataSetName)
        {
            _modelDoc = modelDoc;
            Dock = DockStyle.Fill;
            Name = FileUtils.StringToValidFileName(dataSetName + "_" + data.EntityTypeName);
            // Cells are selected one by one; a click on the row header selects the row.
            _grid.RowHeadersVisible = true;
            _grid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            BuiltinDataGridView = new GridView(_grid);
            _grid.MainView = BuiltinDataGridView;
            Controls.Add(_grid);
            AssignDataSouce(this, data);
        }

        public GridView BuiltinDataGridView { get; }

        private string LayoutFilePath => Path.Combine(_modelDoc.StorageDirPath, ModelSerializer.GRID_SETTINGS_DIRNAME, Name + ".vgrd");

        /// <summary>
        /// Binds the grid to the table anew, so columns the table gained or lost show. The table
        /// first gets the columns of its entity type's variables that take initial values (it
        /// makes them only when asked).
        /// </summary>
        public static void AssignDataSouce(BuiltinDataGridControl control, BuiltinEntityTypeData data)
        {
            control._data = data;
            foreach (Variable variable in control._modelDoc.ModelObj.EntityTypeByName(data.EntityTypeName)?.AllVariables ?? Enumerable.Empty<Variable>())
                data.GetColumnForItem(variable);
            control.BuiltinDataGridView.Columns.Clear();
            control._grid.DataSource = null;
            control._grid.DataSource = data;
        }

        /// <summary>
        /// Binds the rows now, before the grid is shown, and applies the saved layout when layouts
        /// are kept.
        /// </summary>
        public void ForceInitialize()
        {
            if (_grid.BindingContext == null)
                _grid.BindingContext = new BindingContext();
            if (RuntimeSettings.Settings.BuiltinGridViewSettings.EnableGridViewLayoutSave && File.Exists(LayoutFilePath))
                BuiltinDataGridView.RestoreLayoutFromXml(LayoutFilePath);
        }

        public void RemovePriorGridViewLayout()
        {
            if (File.Exists(LayoutFilePath))
                File.Delete(LayoutFilePath);
        }

        /// <summary>
        /// Calendar times show as dates; the columns fit their contents.
        /// </summary>
        public void RefreshGridSettings()
        {
            var calendarTime = BuiltinDataGridView.Columns["CalendarTime"];
            if (calendarTime != null)
            {
                calendarTime.DisplayFormat.FormatType = FormatType.DateTime;
                calendarTime.DisplayFormat.FormatString = "d";
            }
            BuiltinDataGridView.BestFitColumns();
        }

        public void AddNewRow()
        {
            AddMultipleNewRows(1);
        }

        /// <summary>
        /// New rows are enabled, so the run reads them once they are filled in.
        /// </summary>
        public void AddMultipleNewRows(int count)
        {
            for (int i = 0; i < count; i++)
            {
                var row = (BuiltinEntityData)_data.NewRow();
                row.Enabled = true;
                _data.Rows.Add(row);
            }
        }

        /// <summary>
        /// Removes every row that is selected or holds a selected cell.
        /// </summary>
        public void DeleteSelectedRows()
        {
            foreach (DataRow row in SelectedDataRows().ToList())
                _data.Rows.Remove(row);
        }

        public void CopySelectedCells()
        {
            DataObject content = _grid.GetClipboardContent();
            if (content != null)
                Clipboard.SetDataObject(content);
        }

        public void CutSelectedCells()
        {
            CopySelectedCells();
            foreach (DataGridViewCell cell in _grid.SelectedCells)
                if (!cell.ReadOnly)
                    RowOf(cell.OwningRow)[_grid.Columns[cell.ColumnIndex].DataPropertyName] = DBNull.Value;
        }

        /// <summary>
        /// Pastes tab-separated lines from the clipboard from the current cell to the right and
        /// down, adding rows past the last one. A value the column cannot take leaves its cell as it was.
        /// </summary>
        public void Paste()
        {
            if (_grid.CurrentCell == null || !Clipboard.ContainsText())
                return;
            var columns = _grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            int firstRow = _grid.CurrentCell.RowIndex;
            int firstColumn = columns.IndexOf(_grid.Columns[_grid.CurrentCell.ColumnIndex]);
            string[] lines = Clipboard.GetText().TrimEnd('\r', '\n').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (firstRow + i >= _grid.Rows.Count)
                    AddNewRow();
                DataRow row = RowOf(_grid.Rows[firstRow + i]);
                string[] values = lines[i].TrimEnd('\r').Split('\t');
                for (int j = 0; j < values.Length && firstColumn + j < columns.Count; j++)
                {
                    try
                    {
                        row[columns[firstColumn + j].DataPropertyName] = values[j].Length == 0 ? DBNull.Value : (object)values[j];
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
        }

        private static DataRow RowOf(DataGridViewRow gridRow)
        {
            return ((DataRowView)gridRow.DataBoundItem).Row;
        }

        private IEnumerable<DataRow> SelectedDataRows()
        {
            return _grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow)
                .Concat(_grid.SelectedRows.Cast<DataGridViewRow>())
                .Distinct().Select(RowOf);
        }
    }
}
