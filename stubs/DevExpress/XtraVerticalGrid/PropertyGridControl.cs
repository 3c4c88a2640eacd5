// Stand-in for DevExpress.XtraVerticalGrid (PropertyGridControl, its rows, options and events),
// written from this program's callers: the WinForms PropertyGrid showing the selected object, with
// rows named by property and the value-changed event the callers handle. Custom cell editors and
// drawing are asked for but the PropertyGrid's own editors are used.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid
{
    /// <summary>
    /// The WinForms grid shows SelectedObject, and rows are built fresh from property names
    /// whenever one is asked for. Edits surface only through CellValueChanged, while the editor,
    /// drawing and option settings are stored without changing the grid.
    /// </summary>
    public enum PropertySort { NoSort, Alphabetical, Categorized, CategorizedAlphabetical }

    public class PropertyGridControl : PropertyGrid, ISupportInitialize
    {
        public PropertyGridControl() { ToolbarVisible = false; HelpVisible = false; }

        public DefaultEditorCollection DefaultEditors { get; } = new DefaultEditorCollection();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public PGridOptionsBehavior OptionsBehavior { get; } = new PGridOptionsBehavior();
        public PGridOptionsMenu OptionsMenu { get; } = new PGridOptionsMenu();
        public PGridOptionsView OptionsView { get; } = new PGridOptionsView();

        public event CellValueChangedEventHandler CellValueChanged;
        /// <summary>
        /// None of these four events is raised by this stub, unlike the library, which raises them
        /// for each row it edits or draws.
        /// </summary>
        public event GetCustomRowCellEditEventHandler CustomRecordCellEdit;
        public event GetCustomRowCellEditEventHandler CustomRecordCellEditForEditing;
        public event CustomDrawRowValueCellEventHandler CustomDrawRowValueCell;
        public event CustomDrawRowHeaderCellEventHandler CustomDrawRowHeaderCell;

        public new object SelectedObject
        {
            get => base.SelectedObject;
            // Categorized and CategorizedAlphabetical both become a flat alphabetical list here,
            // whereas the library groups rows under their categories.
            set { PropertySort = OptionsBehavior.PropertySort == XtraVerticalGrid.PropertySort.NoSort ? System.Windows.Forms.PropertySort.NoSort : System.Windows.Forms.PropertySort.Alphabetical; base.SelectedObject = value; }
        }

        /// <summary>The row of the property with that name, or null.</summary>
        public EditorRow GetRowByFieldName(string fieldName) =>
            SelectedObject != null && TypeDescriptor.GetProperties(SelectedObject)[fieldName] != null ? new EditorRow(fieldName) : null;

        /// <summary>The selected row; a nested row's field name is its path, as "Entities.Truck.Color".</summary>
        public BaseRow FocusedRow => SelectedGridItem?.PropertyDescriptor == null ? null : new EditorRow(FieldPath(SelectedGridItem));
        static string FieldPath(GridItem item) =>
            item.Parent?.PropertyDescriptor == null ? item.PropertyDescriptor.Name : FieldPath(item.Parent) + "." + item.PropertyDescriptor.Name;
        public void ExpandAllRows() => ExpandAllGridItems();
        public void UpdateRows() => Refresh();
        /// <summary>
        /// Does nothing in this stub, whereas the library's PostEditor commits the value held in
        /// the active cell editor.
        /// </summary>
        public void PostEditor() { }

        protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnPropertyValueChanged(e);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(new EditorRow(e.ChangedItem.PropertyDescriptor?.Name ?? e.ChangedItem.Label), e.ChangedItem.Value));
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class PGridOptionsBehavior
    {
        public PropertySort PropertySort { get; set; } = PropertySort.Categorized;
    }

    public class PGridOptionsMenu
    {
        public bool EnableContextMenu { get; set; }
    }

    public class PGridOptionsView
    {
        public DefaultBoolean AllowReadOnlyRowAppearance { get; set; }
        public int MinRowAutoHeight { get; set; }
    }

    /// <summary>Shows the description of the focused property of a property grid.</summary>
    public class PropertyDescriptionControl : Label
    {
        PropertyGridControl _grid;
        public PropertyGridControl PropertyGrid
        {
            get => _grid;
            set { _grid = value; _grid.SelectedGridItemChanged += (s, e) => Text = e.NewSelection?.PropertyDescriptor?.Description ?? string.Empty; }
        }
    }
}

namespace DevExpress.XtraVerticalGrid.Rows
{
    public class DefaultEditor
    {
        public DefaultEditor() { }
        public DefaultEditor(Type editingType, RepositoryItem editor) { EditingType = editingType; Editor = editor; }
        public Type EditingType { get; set; }
        public RepositoryItem Editor { get; set; }
    }

    public class DefaultEditorCollection : List<DefaultEditor>
    {
        public void Add(Type editingType, RepositoryItem editor) => Add(new DefaultEditor(editingType, editor));
    }

    public class RowProperties
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
    }

    public class BaseRow
    {
        public BaseRow(string fieldName) { Name = "row" + fieldName.Replace('.', '_'); Properties = new RowProperties { FieldName = fieldName, Caption = fieldName }; }
        public string Name { get; set; }
        public RowProperties Properties { get; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public class EditorRow : BaseRow
    {
        public EditorRow(string fieldName) : base(fieldName) { }
    }
}

namespace DevExpress.XtraVerticalGrid.Events
{
    using DevExpress.XtraVerticalGrid.Rows;

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public delegate void GetCustomRowCellEditEventHandler(object sender, GetCustomRowCellEditEventArgs e);
    public delegate void CustomDrawRowValueCellEventHandler(object sender, CustomDrawRowValueCellEventArgs e);
    public delegate void CustomDrawRowHeaderCellEventHandler(object sender, CustomDrawRowHeaderCellEventArgs e);

    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(BaseRow row) { Row = row; }
        public BaseRow Row { get; }
    }

    public class CellValueChangedEventArgs : RowEventArgs
    {
        public CellValueChangedEventArgs(BaseRow row, object value) : base(row) { Value = value; }
        public object Value { get; }
    }

    public class GetCustomRowCellEditEventArgs : RowEventArgs
    {
        public GetCustomRowCellEditEventArgs(BaseRow row) : base(row) { }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public class CustomDrawRowValueCellEventArgs : RowEventArgs
    {
        public CustomDrawRowValueCellEventArgs(BaseRow row, object value) : base(row) { CellValue = value; CellText = value?.ToString(); }
        public object CellValue { get; }
        public string CellText { get; set; }
    }

    public class CustomDrawRowHeaderCellEventArgs : RowEventArgs
    {
        public CustomDrawRowHeaderCellEventArgs(BaseRow row) : base(row) { }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }
}
