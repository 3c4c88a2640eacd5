// Stand-in for DevExpress.XtraGrid.GridControl and Views.Grid.GridView (with its options, events,
// hit info and export), written from this program's callers: the WinForms DataGridView shows the data
// source; the view names the columns (made from the data when it has none, following the fields it gains or loses) and
// formats their cells, reads and writes cells by row handle, styles and custom-draws cells while the grid paints them
// (a track bar cell as a slider),
// shows a cell's repository item as an editor over the cell when clicked, raises the row menu on a
// right click, selects rows, saves and restores its column layout as XML and exports to .xlsx (through the
// spreadsheet stand-in) and .csv. A master row expanded shows its detail rows (the relation of the grid's
// level) in a detail view made from the level's template, a grid of its own under the row.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraPrinting;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView, ISupportInitialize
    {
        GridView _mainView;
        BaseView _focusedView;
        ToolTipController _toolTips;
        IBindingList _boundList;
        /// <summary>The row handle of no row (a master view's SourceRowHandle).</summary>
        public const int InvalidRowHandle = int.MinValue;
        public GridControl() { AllowUserToAddRows = false; RowHeadersVisible = false; AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill; }
        public GridView MainView { get => _mainView; set { _mainView = value; if (value != null) { value.GridControl = this; value.Attach(this); } } }
        public GridView DefaultView => MainView;
        /// <summary>The view last clicked: the main view or one of its detail views.</summary>
        public BaseView FocusedView { get => _focusedView ?? MainView; set => _focusedView = value; }
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        public GridLevelNode LevelTree { get; } = new GridLevelNode();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ToolTipController ToolTipController { get => _toolTips; set { _toolTips = value; value?.AddClientControl(this); } }
        /// <summary>A view with no columns gets one for each field of the new data source.</summary>
        protected override void OnDataSourceChanged(EventArgs e)
        {
            if (_boundList != null) _boundList.ListChanged -= OnBoundListChanged;
            _boundList = DataSource == null ? null : ListBindingHelper.GetList(DataSource, DataMember) as IBindingList;
            if (_boundList != null) _boundList.ListChanged += OnBoundListChanged;
            if (MainView != null && MainView.Columns.Count == 0 && DataSource != null)
                foreach (PropertyDescriptor field in ListBindingHelper.GetListItemProperties(DataSource)) MainView.Columns.AddField(field.Name);
            base.OnDataSourceChanged(e);
        }
        /// <summary>
        /// A field the data source gains or loses (a table's column added or removed): the view's columns follow and
        /// the grid binds the source anew, as Mono's grid keeps the columns it bound first.
        /// </summary>
        void OnBoundListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType != ListChangedType.PropertyDescriptorAdded && e.ListChangedType != ListChangedType.PropertyDescriptorDeleted) return;
            var source = DataSource;
            var fields = ListBindingHelper.GetListItemProperties(source).Cast<PropertyDescriptor>().Select(f => f.Name).ToList();
            if (MainView != null)
            {
                MainView.Columns.RemoveAll(c => !fields.Contains(c.FieldName));
                foreach (var field in fields.Where(f => MainView.Columns[f] == null)) MainView.Columns.AddField(field);
            }
            DataSource = null;
            DataSource = source;
        }
        /// <summary>Shows the view's columns (caption, order, visibility, editing) over the bound ones.</summary>
        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            base.OnDataBindingComplete(e);
            ShowColumns();
            MainView?.ShowDetails(true);
        }
        internal void ShowColumns()
        {
            if (MainView == null) return;
            if (MainView.Columns.Count == 0) foreach (DataGridViewColumn shown in Columns) MainView.Columns.AddField(shown.DataPropertyName);
            foreach (DataGridViewColumn shown in Columns)
            {
                var col = MainView.Columns[shown.DataPropertyName];
                if (col == null) { shown.Visible = MainView.Columns.Count == 0; continue; }
                shown.HeaderText = string.IsNullOrEmpty(col.Caption) ? col.FieldName : col.Caption;
                shown.Visible = col.Visible || col.VisibleIndex >= 0;
                shown.ReadOnly = !col.OptionsColumn.AllowEdit || col.OptionsColumn.ReadOnly || !MainView.OptionsBehavior.Editable;
                shown.MinimumWidth = Math.Max(2, col.MinWidth);
                shown.FillWeight = Math.Max(1, col.Width);
                if (col.VisibleIndex >= 0 && col.VisibleIndex < Columns.Count) shown.DisplayIndex = col.VisibleIndex;
            }
        }
        /// <summary>The record navigator; it is never shown here.</summary>
        public Control EmbeddedNavigator { get; } = new Control { Visible = false };
        public void BeginUpdate() => SuspendLayout();
        public void EndUpdate() { ResumeLayout(); Refresh(); }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>A detail level of a master-detail grid; kept, not shown.</summary>
    public class GridLevelNode
    {
        public BaseView LevelTemplate { get; set; }
        public string RelationName { get; set; }
        public List<GridLevelNode> Nodes { get; } = new List<GridLevelNode>();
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

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    /// <summary>A cell about to be painted; Handled tells the grid the handler painted its content.</summary>
    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(int rowHandle, GridColumn column, Graphics graphics, Rectangle bounds, string displayText, AppearanceObject appearance)
        { RowHandle = rowHandle; Column = column; Cache = new GraphicsCache(graphics); Bounds = bounds; DisplayText = displayText; Appearance = appearance; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public Rectangle Bounds { get; }
        public string DisplayText { get; }
        public AppearanceObject Appearance { get; }
        public bool Handled { get; set; }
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
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        /// <summary>RowFocus selects whole rows (set before the view becomes the grid's main view).</summary>
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public event CellValueChangedEventHandler CellValueChanged;
        public event EventHandler DoubleClick;
        public event MouseEventHandler MouseDown;
        /// <summary>Asked for the editor of a cell when it is clicked; RepositoryItem starts as the column's ColumnEdit.</summary>
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        /// <summary>Asked for the colours of each row's cells as they are painted.</summary>
        public event RowStyleEventHandler RowStyle;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        /// <summary>Raised on a right click in the grid; the menu shows when the handlers leave items in it.</summary>
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        /// <summary>Raised when a master row's detail view is made.</summary>
        public event CustomMasterRowEventHandler MasterRowExpanded;
        bool _styling;
        readonly HashSet<int> _expanded = new HashSet<int>();
        readonly Dictionary<int, GridView> _details = new Dictionary<int, GridView>();

        DataGridView Grid => GridControl;
        public object DataSource => Grid?.DataSource;
        public int RowCount => Grid?.Rows.Count ?? 0;
        /// <summary>The rows of the data source, also before the grid shows them.</summary>
        public int DataRowCount => DataSource == null ? RowCount : (ListBindingHelper.GetList(DataSource, Grid.DataMember) as System.Collections.IList)?.Count ?? RowCount;
        /// <summary>The master row of a detail view; none for a main view.</summary>
        public int SourceRowHandle { get; private set; } = GridControl.InvalidRowHandle;
        public object SourceRow { get; private set; }
        public BaseView GetDetailView(int rowHandle, int relationIndex) => _details.TryGetValue(rowHandle, out var detail) ? detail : null;
        public void SetMasterRowExpanded(int rowHandle, bool expand)
        {
            // Rows are only ever expanded here.
            if (expand) _expanded.Add(rowHandle);
            ShowDetails();
        }

        /// <summary>
        /// Makes the detail view of each expanded row the grid shows: the level template's handlers over the rows the
        /// level's relation gives, in a grid placed under the row's cells.
        /// </summary>
        internal void ShowDetails(bool remake = false)
        {
            if (remake) DropDetails();
            var level = GridControl?.LevelTree.Nodes.FirstOrDefault();
            if (!(level?.LevelTemplate is GridView template)) return;
            foreach (var rowHandle in _expanded.Where(r => r < Grid.Rows.Count && !_details.ContainsKey(r)).ToList())
            {
                if (!(Grid.Rows[rowHandle].DataBoundItem is DataRowView master)) continue;
                var detail = new GridView { Name = template.Name, FocusRectStyle = template.FocusRectStyle, SourceRowHandle = rowHandle, SourceRow = master };
                detail.DoubleClick += template.DoubleClick;
                detail.PopupMenuShowing += template.PopupMenuShowing;
                var grid = new GridControl { ScrollBars = ScrollBars.None, ReadOnly = true };
                grid.MainView = detail;
                grid.MouseDown += (s, e) => GridControl.FocusedView = detail;
                Grid.Controls.Add(grid);
                grid.DataSource = master.CreateChildView(level.RelationName);
                _details[rowHandle] = detail;
                MasterRowExpanded?.Invoke(this, new CustomMasterRowEventArgs(rowHandle));
                grid.ShowColumns();
                grid.DataBindingComplete += (s, e) => FitDetail(rowHandle, grid);
                FitDetail(rowHandle, grid);
            }
            LayoutDetails();
        }

        /// <summary>The row grows by its detail grid, which covers its lower part; the row's own cells keep to the top.</summary>
        void FitDetail(int rowHandle, GridControl grid)
        {
            if (rowHandle >= Grid.Rows.Count) return;
            Grid.Rows[rowHandle].DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
            Grid.Rows[rowHandle].Height = Grid.RowTemplate.Height + grid.ColumnHeadersHeight + grid.Rows.Cast<DataGridViewRow>().Sum(r => r.Height) + 4;
            LayoutDetails();
        }

        /// <summary>The rows the grid binds are new ones: the detail grids of the old rows go.</summary>
        void DropDetails()
        {
            foreach (var detail in _details.Values) detail.GridControl.Dispose();
            _details.Clear();
        }

        /// <summary>Puts each detail grid in the lower part of its master row, shown while the row is.</summary>
        void LayoutDetails()
        {
            foreach (var pair in _details)
            {
                var row = Grid.GetRowDisplayRectangle(pair.Key, false);
                var height = Grid.Rows[pair.Key].Height - Grid.RowTemplate.Height;
                var bounds = new Rectangle(row.Left + 16, row.Bottom - height, Math.Max(1, Grid.DisplayRectangle.Width - 16), height);
                if (pair.Value.GridControl.Bounds != bounds) pair.Value.GridControl.Bounds = bounds;
                pair.Value.GridControl.Visible = row.Height > 0;
            }
        }
        public int FocusedRowHandle
        {
            get => Grid?.CurrentCell?.RowIndex ?? -1;
            set { if (Grid != null && value >= 0 && value < Grid.Rows.Count) Grid.CurrentCell = Grid.Rows[value].Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible); }
        }

        int ColumnIndex(string fieldName) => Grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.DataPropertyName == fieldName || c.Name == fieldName)?.Index ?? -1;
        public object GetRowCellValue(int rowHandle, string fieldName) => Grid.Rows[rowHandle].Cells[ColumnIndex(fieldName)].Value;
        public object GetRowCellValue(int rowHandle, GridColumn column) => GetRowCellValue(rowHandle, column.FieldName);
        public object GetRow(int rowHandle) => Grid.Rows[rowHandle].DataBoundItem;
        public bool IsCellSelected(int rowHandle, GridColumn column) => Grid.Rows[rowHandle].Cells[ColumnIndex(column.FieldName)].Selected;
        GridColumn ColumnAt(int index) => index < 0 ? null : Columns[Grid.Columns[index].DataPropertyName];
        public GridHitInfo CalcHitInfo(Point point)
        {
            var hit = Grid.HitTest(point.X, point.Y);
            return new GridHitInfo(hit.RowIndex, ColumnAt(hit.ColumnIndex), hit.Type == DataGridViewHitTestType.Cell);
        }
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            Grid.Rows[rowHandle].Cells[ColumnIndex(column.FieldName)].Value = value;
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
        }
        public void MoveLast() => FocusedRowHandle = RowCount - 1;
        public void SelectRow(int rowHandle) { if (rowHandle >= 0 && rowHandle < RowCount) Grid.Rows[rowHandle].Selected = true; }
        public void UnselectRow(int rowHandle) { if (rowHandle >= 0 && rowHandle < RowCount) Grid.Rows[rowHandle].Selected = false; }
        public void SelectAll() => Grid?.SelectAll();
        public void ClearSelection() => Grid?.ClearSelection();

        /// <summary>Writes each column's field, place, visibility and width as XML.</summary>
        public void SaveLayoutToXml(string path) =>
            new XElement("Layout", Grid.Columns.Cast<DataGridViewColumn>().Select(c => new XElement("Column", new XAttribute("Field", c.DataPropertyName),
                new XAttribute("Index", c.DisplayIndex), new XAttribute("Visible", c.Visible), new XAttribute("Width", c.Width)))).Save(path);

        /// <summary>Gives the grid's columns of the saved fields their saved place, visibility and width.</summary>
        public void RestoreLayoutFromXml(string path)
        {
            foreach (var saved in XElement.Load(path).Elements("Column"))
            {
                var col = Grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.DataPropertyName == (string)saved.Attribute("Field"));
                if (col == null) continue;
                col.DisplayIndex = Math.Min((int)saved.Attribute("Index"), Grid.Columns.Count - 1);
                col.Visible = (bool)saved.Attribute("Visible");
                col.Width = (int)saved.Attribute("Width");
            }
        }
        public void BeginUpdate() { }
        public void EndUpdate() => Grid?.Refresh();
        public void Invalidate() { if (!_styling) Grid?.Invalidate(); }
        public void BestFitColumns(bool fast = false) => Grid?.AutoResizeColumns();

        internal void Attach(GridControl grid)
        {
            grid.DataSourceChanged += (s, e) => { DropDetails(); _expanded.Clear(); };
            grid.Scroll += (s, e) => LayoutDetails();
            grid.SizeChanged += (s, e) => LayoutDetails();
            grid.RowHeightChanged += (s, e) => LayoutDetails();
            grid.MouseDown += (s, e) => grid.FocusedView = this;
            grid.CellValueChanged += (s, e) =>
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
                var col = Columns[grid.Columns[e.ColumnIndex].DataPropertyName];
                CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(e.RowIndex, col, grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value));
            };
            grid.DoubleClick += (s, e) => DoubleClick?.Invoke(this, e);
            if (FocusRectStyle == DrawFocusRectStyle.RowFocus) grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MouseDown += (s, e) =>
            {
                var hit = grid.HitTest(e.X, e.Y);
                if (e.Button == MouseButtons.Right && hit.Type == DataGridViewHitTestType.Cell) grid.CurrentCell = grid[hit.ColumnIndex, hit.RowIndex];
                MouseDown?.Invoke(this, e);
            };
            grid.MouseUp += (s, e) =>
            {
                if (e.Button != MouseButtons.Right || PopupMenuShowing == null) return;
                var hit = CalcHitInfo(e.Location);
                var args = new PopupMenuShowingEventArgs(hit.RowHandle >= 0 ? GridMenuType.Row : hit.Column != null ? GridMenuType.Column : GridMenuType.User, hit);
                PopupMenuShowing(this, args);
                if (args.Menu.Items.Count > 0) args.Menu.Show(grid, e.Location);
            };
            grid.CellFormatting += (s, e) =>
            {
                if (e.RowIndex < 0) return;
                Style(e.RowIndex, e.CellStyle);
                var format = e.ColumnIndex < 0 ? null : ColumnAt(e.ColumnIndex)?.DisplayFormat;
                if (format != null && format.FormatType != FormatType.None && !string.IsNullOrEmpty(format.FormatString)) { e.Value = format.GetDisplayText(e.Value); e.FormattingApplied = true; }
            };
            grid.CellPainting += (s, e) =>
            {
                // A column's tooltip goes to its header as the header is painted.
                if (e.RowIndex < 0 && e.ColumnIndex >= 0 && ColumnAt(e.ColumnIndex)?.ToolTip is string tip && Grid.Columns[e.ColumnIndex].ToolTipText != tip) Grid.Columns[e.ColumnIndex].ToolTipText = tip;
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && CustomDrawCell == null) { PaintTrackBar(e); return; }
                if (e.RowIndex < 0 || e.ColumnIndex < 0 || CustomDrawCell == null) return;
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.SelectionBackground | DataGridViewPaintParts.Border);
                var look = new AppearanceObject { Font = e.CellStyle.Font, ForeColor = e.CellStyle.ForeColor, BackColor = e.CellStyle.BackColor };
                var args = new RowCellCustomDrawEventArgs(e.RowIndex, ColumnAt(e.ColumnIndex), e.Graphics, e.CellBounds, Convert.ToString(e.FormattedValue), look);
                CustomDrawCell(this, args);
                e.Handled = args.Handled;
            };
            grid.CellClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex >= 0) ShowEditor(e.RowIndex, e.ColumnIndex); };
        }

        /// <summary>A cell whose editor is a track bar shows one: a groove with a thumb at the cell's value.</summary>
        void PaintTrackBar(DataGridViewCellPaintingEventArgs e)
        {
            var column = ColumnAt(e.ColumnIndex);
            if (column?.ColumnEdit == null) return;
            var args = new CustomRowCellEditEventArgs(e.RowIndex, column, column.ColumnEdit);
            CustomRowCellEdit?.Invoke(this, args);
            if (!(args.RepositoryItem is RepositoryItemTrackBar bar) || !int.TryParse(Convert.ToString(e.Value), out var value)) return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.SelectionBackground | DataGridViewPaintParts.Border);
            var r = Rectangle.Inflate(e.CellBounds, -6, 0);
            var f = bar.Maximum > bar.Minimum ? Math.Max(0, Math.Min(1, (value - bar.Minimum) / (float)(bar.Maximum - bar.Minimum))) : 0;
            int y = r.Top + r.Height / 2, x = r.Left + (int)(f * r.Width);
            e.Graphics.DrawLine(SystemPens.ControlDark, r.Left, y, r.Right, y);
            e.Graphics.FillRectangle(SystemBrushes.ControlDarkDark, x - 3, y - 6, 6, 12);
            e.Handled = true;
        }

        /// <summary>Applies Appearance.Row and the RowStyle handlers' colours to a cell being painted.</summary>
        void Style(int rowHandle, DataGridViewCellStyle style)
        {
            var row = Appearance.Row;
            if (row.Options.UseTextOptions && row.TextOptions.HAlignment != HorzAlignment.Default)
                style.Alignment = row.TextOptions.HAlignment == HorzAlignment.Near ? DataGridViewContentAlignment.MiddleLeft
                    : row.TextOptions.HAlignment == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter : DataGridViewContentAlignment.MiddleRight;
            if (RowStyle == null) return;
            var args = new RowStyleEventArgs(rowHandle);
            _styling = true;
            try { RowStyle(this, args); } finally { _styling = false; }
            if (!args.Appearance.BackColor.IsEmpty) style.BackColor = args.Appearance.BackColor;
            if (!args.Appearance.ForeColor.IsEmpty) style.ForeColor = args.Appearance.ForeColor;
        }

        /// <summary>Puts the editor of the cell's repository item over the cell; its value goes to the cell when it loses focus.</summary>
        void ShowEditor(int rowHandle, int columnIndex)
        {
            var column = ColumnAt(columnIndex);
            if (column == null || !OptionsBehavior.Editable || OptionsBehavior.ReadOnly || !column.OptionsColumn.AllowEdit) return;
            var args = new CustomRowCellEditEventArgs(rowHandle, column, column.ColumnEdit);
            CustomRowCellEdit?.Invoke(this, args);
            if (args.RepositoryItem == null) return;
            var editor = args.RepositoryItem.MakeEditor();
            var value = GetRowCellValue(rowHandle, column);
            try
            {
                if (editor is TrackBar bar) bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, Convert.ToInt32(value)));
                else if (editor is CheckBox check) check.Checked = Convert.ToBoolean(value);
                else if (editor is NumericUpDown number) number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, Convert.ToDecimal(value)));
                else editor.Text = Convert.ToString(value);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException) { }
            editor.Bounds = Grid.GetCellDisplayRectangle(columnIndex, rowHandle, false);
            editor.Leave += (s, e) =>
            {
                var edited = editor is TrackBar b ? b.Value : editor is CheckBox c ? c.Checked : editor is NumericUpDown n ? n.Value : (object)editor.Text;
                Grid.Controls.Remove(editor);
                if (!Equals(Convert.ToString(edited), Convert.ToString(value))) SetRowCellValue(rowHandle, column, edited);
                Grid.BeginInvoke((Action)editor.Dispose);
            };
            Grid.Controls.Add(editor);
            editor.Focus();
        }

        List<DataGridViewColumn> ShownColumns() => Grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();

        /// <summary>Writes the shown columns, headers first, to an .xlsx file through the spreadsheet stand-in.</summary>
        public void ExportToXlsx(string filePath, XlsxExportOptionsEx options = null)
        {
            var book = new DevExpress.Spreadsheet.Workbook();
            var sheet = book.Worksheets[0];
            if (!string.IsNullOrEmpty(options?.SheetName)) sheet.Name = options.SheetName;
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

        /// <summary>The .xls (Excel 97-2003) format cannot be written here; like the workbook stand-in, only .xlsx is saved.</summary>
        public void ExportToXls(string filePath, XlsExportOptionsEx options = null) =>
            throw new NotSupportedException("Grids can be exported as .xlsx only, not as .xls.");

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
    public class GridOptionsSelection { public bool MultiSelect { get; set; } public bool EnableAppearanceFocusedCell { get; set; } = true; public GridMultiSelectMode MultiSelectMode { get; set; } }
    public class GridOptionsClipboard { public DefaultBoolean AllowCopy { get; set; } public DefaultBoolean AllowCsvFormat { get; set; } public DefaultBoolean AllowExcelFormat { get; set; } public DefaultBoolean CopyColumnHeaders { get; set; } public DevExpress.Export.ClipboardMode ClipboardMode { get; set; } }
    public class GridOptionsDetail { public bool ShowDetailTabs { get; set; } = true; }
    public class GridViewAppearances { public AppearanceObject Row { get; } = new AppearanceObject(); }
    public enum GridMultiSelectMode { RowSelect, CellSelect }
    public enum DrawFocusRectStyle { CellFocus, RowFocus, None }
    public enum GridMenuType { User, Column, Row }

    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);
    public class CustomRowCellEditEventArgs : EventArgs
    {
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem item) { RowHandle = rowHandle; Column = column; RepositoryItem = item; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);
    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool HighPriority { get; set; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridMenuType menuType, GridHitInfo hitInfo) { MenuType = menuType; HitInfo = hitInfo; }
        public GridMenuType MenuType { get; }
        public GridHitInfo HitInfo { get; }
        public DXPopupMenu Menu { get; } = new DXPopupMenu();
    }

    public delegate void CustomMasterRowEventHandler(object sender, CustomMasterRowEventArgs e);
    public class CustomMasterRowEventArgs : EventArgs
    {
        public CustomMasterRowEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>What lies under a point of the grid: the row (-1 for the header), the column and whether it is a cell.</summary>
    public class GridHitInfo
    {
        public GridHitInfo(int rowHandle, GridColumn column, bool inRowCell) { RowHandle = rowHandle; Column = column; InRowCell = inRowCell; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public bool InRowCell { get; }
    }
    public class GridOptionsMenu { public bool EnableColumnMenu { get; set; } = true; }
    public class GridOptionsFind { public bool AlwaysVisible { get; set; } public int FindDelay { get; set; } public bool SearchInPreview { get; set; } }
}
