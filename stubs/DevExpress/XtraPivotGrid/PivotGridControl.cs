// Stand-in for DevExpress.XtraPivotGrid (PivotGridControl, its fields, options and cell display text
// event) and DevExpress.Data.PivotGrid.PivotSummaryType, written from this program's callers: a
// cross-tab over a DataGridView. The row fields' distinct values make the rows, the column fields'
// distinct values the columns (the header reads the values top to bottom), each data field's values
// are summarized into the cells. Totals are not shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.PivotGrid;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Data.PivotGrid
{
    public enum PivotSummaryType { Sum, Count, Min, Max, Average }
}

namespace DevExpress.XtraPivotGrid
{
    public enum PivotArea { RowArea, ColumnArea, FilterArea, DataArea }

    public class PivotGridControl : UserControl, ISupportInitialize
    {
        readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None,
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize,
        };
        object _dataSource;
        int _updates;

        public PivotGridControl()
        {
            Fields = new PivotGridFieldCollection(this);
            _grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            Controls.Add(_grid);
        }

        public PivotGridFieldCollection Fields { get; }
        public PivotGridOptionsBehavior OptionsBehavior { get; } = new PivotGridOptionsBehavior();
        public PivotGridOptionsView OptionsView { get; } = new PivotGridOptionsView();
        public event PivotCellDisplayTextEventHandler CustomCellDisplayText;

        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; Rebuild(); }
        }

        public void BeginUpdate() => _updates++;
        public void EndUpdate() { if (_updates > 0) _updates--; Rebuild(); }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        internal void Rebuild()
        {
            if (_updates > 0)
                return;
            _grid.Columns.Clear();
            _grid.ClipboardCopyMode = OptionsBehavior.CopyToClipboardWithFieldValues ? DataGridViewClipboardCopyMode.EnableWithAutoHeaderText : DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            var list = _dataSource == null ? null : ListBindingHelper.GetList(_dataSource) as IEnumerable;
            if (list == null)
                return;
            var props = ListBindingHelper.GetListItemProperties(_dataSource);
            var rowFields = Fields.Where(f => f.Area == PivotArea.RowArea).ToList();
            var colFields = Fields.Where(f => f.Area == PivotArea.ColumnArea).ToList();
            var dataFields = Fields.Where(f => f.Area == PivotArea.DataArea).ToList();
            object[] Key(object item, List<PivotGridField> fields) => fields.Select(f => props[f.FieldName]?.GetValue(item)).ToArray();

            var cells = new Dictionary<object[], Dictionary<object[], List<object>[]>>(KeyComparer.Instance);
            var cols = new HashSet<object[]>(KeyComparer.Instance);
            foreach (var item in list)
            {
                object[] row = Key(item, rowFields), col = Key(item, colFields);
                cols.Add(col);
                if (!cells.TryGetValue(row, out var rowCells))
                    cells[row] = rowCells = new Dictionary<object[], List<object>[]>(KeyComparer.Instance);
                if (!rowCells.TryGetValue(col, out var values))
                    rowCells[col] = values = dataFields.Select(f => new List<object>()).ToArray();
                for (int d = 0; d < dataFields.Count; d++)
                {
                    var value = props[dataFields[d].FieldName]?.GetValue(item);
                    if (value != null && value != DBNull.Value)
                        values[d].Add(value);
                }
            }
            var sortedCols = cols.OrderBy(k => k, KeyComparer.Instance).ToList();

            foreach (var f in rowFields)
                _grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = f.FieldName, Frozen = true, FillWeight = 1 });
            foreach (var col in sortedCols)
                foreach (var f in dataFields)
                {
                    var header = string.Join("\n", col.Select((v, i) => colFields[i].ValueFormat.GetDisplayText(v)));
                    _grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = dataFields.Count > 1 ? header + "\n" + f.FieldName : header, FillWeight = 1 });
                }
            if (_grid.Columns.Count == 0)
                return;
            foreach (var row in cells.Keys.OrderBy(k => k, KeyComparer.Instance))
            {
                var texts = row.Select((v, i) => (object)rowFields[i].ValueFormat.GetDisplayText(v)).ToList();
                foreach (var col in sortedCols)
                {
                    cells[row].TryGetValue(col, out var values);
                    for (int d = 0; d < dataFields.Count; d++)
                    {
                        var value = values == null || values[d].Count == 0 ? null : Summary(dataFields[d].SummaryType, values[d]);
                        var args = new PivotCellDisplayTextEventArgs(dataFields[d], value, value == null ? string.Empty : dataFields[d].CellFormat.GetDisplayText(value));
                        CustomCellDisplayText?.Invoke(this, args);
                        texts.Add(args.DisplayText);
                    }
                }
                _grid.Rows.Add(texts.ToArray());
            }
        }

        static object Summary(PivotSummaryType type, List<object> values)
        {
            switch (type)
            {
                case PivotSummaryType.Count: return values.Count;
                case PivotSummaryType.Min: return values.OrderBy(v => v, Comparer<object>.Default).First();
                case PivotSummaryType.Max: return values.OrderBy(v => v, Comparer<object>.Default).Last();
                case PivotSummaryType.Average: return values.Average(v => Convert.ToDecimal(v));
                default: return values.Sum(v => Convert.ToDecimal(v));
            }
        }

        /// <summary>Orders keys value by value, each in its own type's order; equal keys hold equal values.</summary>
        class KeyComparer : IComparer<object[]>, IEqualityComparer<object[]>
        {
            public bool Equals(object[] x, object[] y) => x.SequenceEqual(y);
            public int GetHashCode(object[] key) => key.Aggregate(17, (h, v) => h * 31 + (v?.GetHashCode() ?? 0));
            public static readonly KeyComparer Instance = new KeyComparer();
            public int Compare(object[] x, object[] y)
            {
                for (int i = 0; i < x.Length; i++)
                {
                    int c = Comparer<object>.Default.Compare(x[i], y[i]);
                    if (c != 0) return c;
                }
                return 0;
            }
        }
    }

    public class PivotGridFieldCollection : IEnumerable<PivotGridField>
    {
        readonly PivotGridControl _pivot;
        readonly List<PivotGridField> _fields = new List<PivotGridField>();

        internal PivotGridFieldCollection(PivotGridControl pivot) { _pivot = pivot; }

        public int Count => _fields.Count;
        public PivotGridField this[int index] => _fields[index];

        public PivotGridField Add(string fieldName, PivotArea area)
        {
            var field = new PivotGridField { FieldName = fieldName, Area = area };
            _fields.Add(field);
            _pivot.Rebuild();
            return field;
        }

        public IEnumerator<PivotGridField> GetEnumerator() => _fields.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PivotGridField
    {
        public string FieldName { get; set; }
        public PivotArea Area { get; set; }
        public PivotSummaryType SummaryType { get; set; }
        /// <summary>How the summaries in the cells read.</summary>
        public FormatInfo CellFormat { get; } = new FormatInfo();
        /// <summary>How the field's values read in the row and column headers.</summary>
        public FormatInfo ValueFormat { get; } = new FormatInfo();
        /// <summary>The editor of the field's cells; kept, the cells are shown as text.</summary>
        public RepositoryItem FieldEdit { get; set; }
        public PivotGridFieldOptions Options { get; } = new PivotGridFieldOptions();
    }

    public class PivotGridFieldOptions { public bool ShowTotals { get; set; } = true; }
    public class PivotGridOptionsBehavior { public bool CopyToClipboardWithFieldValues { get; set; } }
    public class PivotGridOptionsView { public bool ShowColumnGrandTotals { get; set; } = true; public bool ShowRowGrandTotals { get; set; } = true; }

    public delegate void PivotCellDisplayTextEventHandler(object sender, PivotCellDisplayTextEventArgs e);

    public class PivotCellDisplayTextEventArgs : EventArgs
    {
        public PivotCellDisplayTextEventArgs(PivotGridField dataField, object value, string displayText) { DataField = dataField; Value = value; DisplayText = displayText; }
        public PivotGridField DataField { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }
}
