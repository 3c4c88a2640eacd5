// Stand-in for DevExpress.XtraGrid.Columns.GridColumn (and its column options), written from this program's callers.
namespace DevExpress.XtraGrid.Columns
{
    /// <summary>
    /// Description of one grid column: what it shows, which data field it binds to, where it sits.
    /// </summary>
    public class GridColumn
    {
        public string Caption { get; set; } = string.Empty;
        /// <summary>Name of the data field (e.g. DataTable column) the column binds to.</summary>
        public string FieldName { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        /// <summary>A column hidden leaves its place (VisibleIndex -1).</summary>
        public bool Visible { get => _visible; set { _visible = value; if (!value) VisibleIndex = -1; } }
        bool _visible;
        /// <summary>Position among the visible columns; -1 while the column is not placed.</summary>
        public int VisibleIndex { get; set; } = -1;
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        /// <summary>The repository item whose editor edits the column's cells (null: the grid's own text editing).</summary>
        public DevExpress.XtraEditors.Repository.RepositoryItem ColumnEdit { get; set; }
        /// <summary>Shown column widths; the grid sizes its columns to fill.</summary>
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; } = 20;
        public object Tag { get; set; }
        /// <summary>How the column's cells read (format type, string and provider).</summary>
        public DevExpress.Utils.FormatInfo DisplayFormat { get; } = new DevExpress.Utils.FormatInfo();
        public DevExpress.Utils.AppearanceObject AppearanceHeader { get; } = new DevExpress.Utils.AppearanceObject();
        /// <summary>Shown over the column's header.</summary>
        public string ToolTip { get; set; }
        public string GetTextCaption() => string.IsNullOrEmpty(Caption) ? FieldName : Caption;
    }

    /// <summary>
    /// Per-column behaviour options.
    /// </summary>
    public class OptionsColumn
    {
        /// <summary>Whether the user may edit cells of the column; columns are editable unless told otherwise.</summary>
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        /// <summary>The grid has no column chooser, so this changes nothing.</summary>
        public bool AllowShowHide { get; set; } = true;
    }
}
