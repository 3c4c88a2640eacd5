// Stand-in for DevExpress.XtraGrid.GridControl and Views.Grid.GridView (with its options, events and
// export), written from this program's callers: the WinForms DataGridView shows the data source;
// the view names the columns, reads and writes cells by row handle and exports to .xlsx (through
// the spreadsheet stand-in) and .csv.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView, ISupportInitialize
    {
        GridView _mainView;
        public GridControl() { AllowUserToAddRows = false; RowHeadersVisible = false; AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill; }
        public GridView MainView { get => _mainView; set { _mainView = value; if (value != null) { value.GridControl = this; value.Attach(this); } } }
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public ToolTipController ToolTipController { get; set; }
        /// <summary>Shows the view's columns (caption, order, visibility, editing) over the bound ones.</summary>
        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            base.OnDataBindingComplete(e);
            if (MainView == null) return;
            foreach (DataGridViewColumn shown in Columns)
            {
                var col = MainView.Columns[shown.DataPropertyName];
                if (col == null) { shown.Visible = MainView.Columns.Count == 0; continue; }
                shown.HeaderText = string.IsNullOrEmpty(col.Caption) ? col.FieldName : col.Caption;
                shown.Visible = col.Visible || col.VisibleIndex >= 0;
                shown.ReadOnly = !col.OptionsColumn.AllowEdit || !MainView.OptionsBehavior.Editable;
                if (col.VisibleIndex >= 0 && col.VisibleIndex < Columns.Count) shown.DisplayIndex = col.VisibleIndex;
            }
        }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridColumnCollection : List<GridColumn>
    {
        public GridColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
        public GridColumn ColumnByFieldName(string fieldName) => this[fieldName];
        public GridColumn AddField(string fieldName) { var c = new GridColumn { FieldName = fieldName, Caption = fieldName, Visible = true, VisibleIndex = Count }; Add(c); return c; }
    }

    public class GridView : BaseView
    {
        public GridView() { }
        public GridView(GridControl grid) { GridControl = grid; }
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsClipboard OptionsClipboard { get; } = new GridOptionsClipboard();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public event CellValueChangedEventHandler CellValueChanged;
        public event EventHandler DoubleClick;

        DataGridView Grid => GridControl;
        public object DataSource => Grid?.DataSource;
        public int RowCount => Grid?.Rows.Count ?? 0;
        public int DataRowCount => RowCount;
        public int FocusedRowHandle
        {
            get => Grid?.CurrentCell?.RowIndex ?? -1;
            set { if (Grid != null && value >= 0 && value < Grid.Rows.Count) Grid.CurrentCell = Grid.Rows[value].Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible); }
        }

        int ColumnIndex(string fieldName) => Grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.DataPropertyName == fieldName || c.Name == fieldName)?.Index ?? -1;
        public object GetRowCellValue(int rowHandle, string fieldName) => Grid.Rows[rowHandle].Cells[ColumnIndex(fieldName)].Value;
        public object GetRowCellValue(int rowHandle, GridColumn column) => GetRowCellValue(rowHandle, column.FieldName);
        public object GetRow(int rowHandle) => Grid.Rows[rowHandle].DataBoundItem;
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            Grid.Rows[rowHandle].Cells[ColumnIndex(column.FieldName)].Value = value;
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
        }
        public void MoveLast() => FocusedRowHandle = RowCount - 1;
        public void BeginUpdate() { }
        public void EndUpdate() => Grid?.Refresh();
        public void Invalidate() => Grid?.Invalidate();
        public void BestFitColumns(bool fast = false) => Grid?.AutoResizeColumns();

        internal void Attach(GridControl grid)
        {
            grid.CellValueChanged += (s, e) =>
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
                var col = Columns[grid.Columns[e.ColumnIndex].DataPropertyName];
                CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(e.RowIndex, col, grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value));
            };
            grid.DoubleClick += (s, e) => DoubleClick?.Invoke(this, e);
        }

        List<DataGridViewColumn> ShownColumns() => Grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();

        /// <summary>Writes the shown columns, headers first, to an .xlsx file through the spreadsheet stand-in.</summary>
        public void ExportToXlsx(string filePath, object options = null)
        {
            var book = new DevExpress.Spreadsheet.Workbook();
            var sheet = book.Worksheets[0];
            var cols = ShownColumns();
            for (int c = 0; c < cols.Count; c++)
            {
                sheet[0, c].Value = cols[c].HeaderText;
                for (int r = 0; r < Grid.Rows.Count; r++)
                {
                    var v = Grid.Rows[r].Cells[cols[c].Index].Value;
                    if (v is IConvertible && !(v is string) && !(v is bool) && !(v is DateTime)) sheet[r + 1, c].Value = Convert.ToDouble(v);
                    else sheet[r + 1, c].Value = v?.ToString();
                }
            }
            using (var stream = new FileStream(filePath, FileMode.Create)) book.SaveDocument(stream, DevExpress.Spreadsheet.DocumentFormat.Xlsx);
        }

        /// <summary>Writes the shown columns, headers first, as comma-separated lines (fields quoted where needed).</summary>
        public void ExportToCsv(string filePath, object options = null)
        {
            string Quote(object v) { var s = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) ?? ""; return s.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0 ? "\"" + s.Replace("\"", "\"\"") + "\"" : s; }
            var cols = ShownColumns();
            var lines = new List<string> { string.Join(",", cols.Select(c => Quote(c.HeaderText))) };
            lines.AddRange(Grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join(",", cols.Select(c => Quote(r.Cells[c.Index].Value)))));
            File.WriteAllLines(filePath, lines);
        }
    }

    public class GridOptionsBehavior { public bool Editable { get; set; } = true; public bool ReadOnly { get; set; } }
    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public DefaultBoolean ColumnHeaderAutoHeight { get; set; }
        public bool RowAutoHeight { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
    }
    public class GridOptionsSelection { public bool MultiSelect { get; set; } public bool EnableAppearanceFocusedCell { get; set; } = true; }
    public class GridOptionsClipboard { public DefaultBoolean AllowCopy { get; set; } public DefaultBoolean AllowCsvFormat { get; set; } public DefaultBoolean AllowExcelFormat { get; set; } public DefaultBoolean CopyColumnHeaders { get; set; } }
    public class GridOptionsMenu { public bool EnableColumnMenu { get; set; } = true; }
    public class GridOptionsFind { public bool AlwaysVisible { get; set; } public int FindDelay { get; set; } public bool SearchInPreview { get; set; } }
}
