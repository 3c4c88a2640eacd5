/*
 * Stacks a style sheet list, a node kind picker, a preview and an edit pane in one column.
 * ShownSheet decides what is previewed: the sheet opened for editing, otherwise the model's
 * current sheet. EditStyleSheet points the edit pane at a sheet taken from the manager and enables
 * Save. SaveEditedSheet adds that sheet back to the manager, reapplies it if it is the model's
 * sheet, and then StopEditing clears it. Each of these paths, and every model change, reruns
 * ShowNodeTypes, which rebuilds the kind list and then calls ShowNodeStyle to refresh the preview
 * and the edit pane.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GalraTia.ModelChangeDescriptors;
using GarveRo;
using GarveRo.DiagramStyles;
using VentityGlobals;

namespace GalraTia.StyleSheet
{
    /// <summary>
    /// Lists the style sheets the manager keeps; duplicates, deletes and edits them, and applies
    /// one to the model's diagrams through the program. The preview shows one node kind drawn
    /// with the sheet being edited, or else with the model's current sheet.
    /// </summary>
    public class StyleChooserPane : UserControl, IDockableControl, IUpdatableFromModel
    {
        private readonly StyleSheetManager _styleSheetMgr;
        private readonly StyleSheetListPane _listPane = new StyleSheetListPane { Dock = DockStyle.Fill, LabelText = "Style sheets:" };
        private readonly ComboBox _nodeTypeCombo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly StylePreviewGoView _preview = new StylePreviewGoView { Dock = DockStyle.Fill };
        private readonly MultiNodeStyleEditPane _editPane = new MultiNodeStyleEditPane { Dock = DockStyle.Fill, Enabled = false };
        private readonly Button _saveButton = new Button { Text = "Save", Anchor = AnchorStyles.Right, Enabled = false };
        private ModelDocument _modelDoc;
        /// <summary>
        /// Non-null only between EditStyleSheet and StopEditing. While it is set, it takes
        /// precedence over the model's sheet in ShownSheet, and the edit pane's changes accumulate
        /// in it until Save.
        /// </summary>
        private DiagramStyleSheet _editedSheet;
        private IWinStyleProxy _winProxy;

        public StyleChooserPane(IAppCommandTarget app, StyleSheetManager styleSheetMgr)
        {
            App = app;
            _styleSheetMgr = styleSheetMgr;
            _listPane.BuiltInStyleNames = StyleSheetManager.BuiltInStyleSheetNames;
            _listPane.DuplicateButtonHandler = DuplicateStyleSheet;
            _listPane.EditButtonHandler = EditStyleSheet;
            _listPane.DeleteButtonHandler = DeleteStyleSheet;
            _listPane.ApplyButtonHandler = ApplyStyleSheet;
            // Nodes are previewed on the background of the stock and flow diagrams; the sheets
            // hold no background for the preview's own default kind.
            _preview.ConfigureForBackgroundStyle(DiagramTypes.Dynamics);
            // This also fires while ShowNodeTypes clears and refills the list. ShowNodeStyle
            // returns early whenever nothing is selected.
            _nodeTypeCombo.SelectedIndexChanged += (s, e) => ShowNodeStyle();
            _saveButton.Click += (s, e) => SaveEditedSheet();
            // The edit pane changes the style in place; the preview is redrawn after each change.
            foreach (var control in AllControls(_editPane))
            {
                control.Click += (s, e) => _preview.Restyle();
                if (control is ComboBox combo) combo.SelectionChangeCommitted += (s, e) => _preview.Restyle();
            }

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 5 };
            // Row sizes: the list is fixed at 160, the kind picker is auto-sized, the preview is
            // fixed at 90, the edit pane takes all remaining height, and Save is auto-sized.
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 160F));
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 90F));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            table.RowStyles.Add(new RowStyle());
            table.Controls.Add(_listPane, 0, 0);
            table.Controls.Add(_nodeTypeCombo, 0, 1);
            table.Controls.Add(_preview, 0, 2);
            table.Controls.Add(_editPane, 0, 3);
            table.Controls.Add(_saveButton, 0, 4);
            Controls.Add(table);
            Size = new System.Drawing.Size(310, 700);

            PopulateList();
            // Running the setter hides the Apply button and builds the kind list from no sheet,
            // which leaves the picker empty.
            ModelDoc = null;
        }

        public IAppCommandTarget App { get; set; }

        public IWinStyleProxy WinProxy
        {
            get => _winProxy;
            set { _winProxy = value; UpdateWindowDressing(); }
        }

        /// <summary>
        /// Null while no model is open; sheets can then be edited but not applied.
        /// </summary>
        public ModelDocument ModelDoc
        {
            get => _modelDoc;
            set
            {
                _modelDoc = value;
                _listPane.HasApplyButton = value != null;
                UpdateForModelChanges(Enumerable.Empty<IModelChangeDescriptor>());
            }
        }

        /// <summary>
        /// Null when no sheet is being edited and either no model is open or the model has no
        /// current sheet.
        /// </summary>
        private DiagramStyleSheet ShownSheet => _editedSheet ?? _modelDoc?.ModelObj.CurrentStyleSheet;

        public void UpdateWindowDressing()
        {
            _winProxy?.SetCaption("Style Chooser");
            _winProxy?.SetTabText("Style Chooser");
        }

        public bool Equals(IDockableControl panel) => panel is StyleChooserPane;

        /// <summary>
        /// The applied sheet shows in bold; an undone apply moves the bold back.
        /// </summary>
        public void UpdateForModelChanges(IEnumerable<IModelChangeDescriptor> changes)
        {
            // Null when no model is open, so no sheet is shown in bold.
            _listPane.AppliedStyleName = _modelDoc?.ModelObj.CurrentStyleSheet?.Name;
            ShowNodeTypes();
        }

        private void PopulateList()
        {
            _listPane.Populate(_styleSheetMgr.StyleSheetNames.OrderBy(n => n).ToList());
        }

        private void ShowNodeTypes()
        {
            // The previous kind is kept when the new sheet still has it; otherwise the first kind
            // is selected. The items are boxed NodeTypes values, so Contains compares them by
            // value.
            var oldType = _nodeTypeCombo.SelectedItem;
            _nodeTypeCombo.Items.Clear();
            if (ShownSheet != null)
                _nodeTypeCombo.Items.AddRange(ShownSheet.AllPrimaryNodeStyles.Select(s => (object)s.NodeType).ToArray());
            if (_nodeTypeCombo.Items.Count > 0)
                _nodeTypeCombo.SelectedItem = oldType != null && _nodeTypeCombo.Items.Contains(oldType) ? oldType : _nodeTypeCombo.Items[0];
            // Called explicitly because reselecting the same index raises no SelectedIndexChanged,
            // even though the sheet behind that index may have changed.
            ShowNodeStyle();
        }

        private void ShowNodeStyle()
        {
            var sheet = ShownSheet;
            // With no sheet or no selected kind, the preview and the edit pane keep whatever they
            // showed last.
            if (sheet == null || _nodeTypeCombo.SelectedItem == null) return;
            var nodeType = (NodeTypes)_nodeTypeCombo.SelectedItem;
            _preview.StyleSheet = sheet;
            _preview.ConfigureForNodeStyle(nodeType);
            // The edit pane only receives styles while a sheet is being edited; otherwise it stays
            // disabled.
            if (_editedSheet != null)
                _editPane.EditStyles(sheet.GetPrimaryNodeStyle(nodeType), sheet.GetGhostNodeStyle(nodeType));
        }

        private void EditStyleSheet(string name)
        {
            _editedSheet = _styleSheetMgr.GetStyleSheet(name);
            _editPane.StyleSheet = _editedSheet;
            _editPane.Enabled = _saveButton.Enabled = true;
            ShowNodeTypes();
        }

        private void StopEditing()
        {
            _editedSheet = null;
            _editPane.Enabled = _saveButton.Enabled = false;
            ShowNodeTypes();
        }

        /// <summary>
        /// Saving the applied sheet applies it again, so the diagrams take the change.
        /// </summary>
        private void SaveEditedSheet()
        {
            _styleSheetMgr.Add(_editedSheet);
            // This check reads _editedSheet, so it must run before StopEditing clears that field.
            // Sheets other than the applied one are only saved, not reapplied.
            if (_modelDoc != null && _editedSheet.Name == _modelDoc.ModelObj.CurrentStyleSheet?.Name)
                ApplyStyleSheet(_editedSheet.Name);
            StopEditing();
        }

        private void DuplicateStyleSheet(string name)
        {
            // The suggested name is the source name plus " Copy"; for example, "Basic" becomes
            // "Basic Copy". The validator accepts a name only if, once trimmed, it is non-empty
            // and not already used by a sheet.
            using (var dlg = new ItemNameEditDialog("Duplicate " + name, name + " Copy", false, false,
                newName => newName.Trim().Length > 0 && !_styleSheetMgr.ContainsNamedStyleSheet(newName.Trim())))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                var copy = _styleSheetMgr.GetStyleSheet(name).Clone();
                // The trimmed name is set before Add, and the list is then rebuilt with the copy
                // selected.
                copy.Name = dlg.ItemName.Trim();
                _styleSheetMgr.Add(copy);
                PopulateList();
                _listPane.SelectStyleSheet(copy.Name);
            }
        }

        private void DeleteStyleSheet(string name)
        {
            if (MessageBox.Show(this, $"Delete the style sheet \"{name}\"?", AppInfo.AppName, MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            // Editing stops first, so a later Save cannot add the deleted sheet back to the
            // manager.
            if (_editedSheet?.Name == name) StopEditing();
            _styleSheetMgr.Remove(name);
            PopulateList();
        }

        private void ApplyStyleSheet(string name)
        {
            App.DoApplyModelStyleSheet(name);
            // Refreshes the bold entry and the preview immediately, since the model document
            // itself has not been replaced.
            UpdateForModelChanges(Enumerable.Empty<IModelChangeDescriptor>());
        }

        /// <summary>
        /// Depth-first walk that yields each control followed by all of its descendants.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control c) =>
            c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(AllControls(k)));
    }
}
