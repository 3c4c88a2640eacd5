/*
 * Shows a list of style sheet names with Duplicate, Edit, Delete and Apply buttons, and passes the
 * selected name to callbacks that the host sets. The host fills the list with Populate, then marks
 * built-in names and the applied name through properties; each of these redraws the list and
 * recomputes which buttons are enabled. Built-in names are drawn in italic and the applied name in
 * bold. Selection changes also recompute the button states.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GalraTia.StyleSheet
{
    public partial class StyleSheetListPane : UserControl
    {
        public StyleSheetListPane()
        {
            InitializeComponent();
            // The list is still empty here, so every button starts disabled.
            UpdateButtonStates();
        }

        public string LabelText
        {
            set => listLabel.Text = value;
        }

        public string SelectedStyleSheetName
        {
            // Reads the name cell of the first selected node, or returns null when nothing is
            // selected.
            get => itemList.Selection.Count == 0 ? null : (string) itemList.Selection[0].GetValue(NAME_COL);
        }

        /// <summary>
        /// These callbacks can be set but not read from outside; a button does nothing when its
        /// callback is unset.
        /// </summary>
        public Action<string> DuplicateButtonHandler { private get; set; }
        public Action<string> EditButtonHandler { private get; set; }
        public Action<string> DeleteButtonHandler { private get; set; }
        public Action<string> ApplyButtonHandler { private get; set; }

        private static readonly int NAME_COL = 0;

        private List<string> _builtInStyleNames = new List<string>();

        public IEnumerable<string> BuiltInStyleNames
        {
            get => _builtInStyleNames;
            set
            {
                // A null value becomes an empty list, and the names are copied so later changes to
                // the caller's sequence have no effect.
                _builtInStyleNames = value == null ? new List<string>() : value.ToList();
                // Redrawing makes NodeCellStyle run again, so the italic and bold fonts match the
                // new names.
                itemList.Refresh();
                UpdateButtonStates();
            }
        }

        private string _appliedStyleName;

        public string AppliedStyleName
        {
            get => _appliedStyleName;
            set
            {
                _appliedStyleName = value;
                itemList.Refresh();
                UpdateButtonStates();
            }
        }

        public void Populate(IEnumerable<string> styleNames)
        {
            // Batches the clear and the appends into one load, and replaces any earlier nodes;
            // each name becomes one node whose only cell is the name column.
            itemList.BeginUnboundLoad();
            itemList.ClearNodes();

            foreach (var styleName in styleNames)
            {
                itemList.AppendNode(new object[] { styleName }, null);
            }
            itemList.EndUnboundLoad();

            UpdateButtonStates();
        }

        public bool HasApplyButton
        {
            set => applyButton.Visible = value;
        }

        private void UpdateButtonStates()
        {
            var styleSheetName = SelectedStyleSheetName;

            // Apply is offered only for a selected sheet that is not already applied.
            applyButton.Enabled = styleSheetName != null && styleSheetName != _appliedStyleName;

            // Delete is never offered for the last remaining node or a built-in sheet. For
            // example, with nodes "A" (built-in) and "B", selecting "B" enables it; with only "B"
            // left, it is disabled.
            deleteButton.Enabled = styleSheetName != null &&
                itemList.Nodes.Count > 1 &&
                !_builtInStyleNames.Contains(styleSheetName);

            duplicateButton.Enabled = styleSheetName != null;

            editButton.Enabled = styleSheetName != null &&
                !_builtInStyleNames.Contains(styleSheetName);
        }

        private void duplicateButton_Click(object sender, EventArgs e)
        {
            DuplicateButtonHandler?.Invoke(SelectedStyleSheetName);
        }

        private void editButton_Click(object sender, EventArgs e)
        {
            EditButtonHandler?.Invoke(SelectedStyleSheetName);
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            DeleteButtonHandler?.Invoke(SelectedStyleSheetName);
        }

        private void applyButton_Click(object sender, EventArgs e)
        {
            ApplyButtonHandler?.Invoke(SelectedStyleSheetName);
        }

        private void itemList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click on empty space, or on a sheet whose Edit button is disabled (such as
            // a built-in one), does nothing.
            if (itemList.CalcHitInfo(e.Location).Node != null && EditButtonHandler != null && editButton.Enabled)
            {
                EditButtonHandler(SelectedStyleSheetName);
            }
        }

        private void itemList_NodeCellStyle(object sender, DevExpress.XtraTreeList.GetCustomNodeCellStyleEventArgs e)
        {
            // The built-in check comes first, so a built-in sheet that is also applied is shown in
            // italic, not bold.
            if (_builtInStyleNames.Contains((string)e.Node.GetValue(NAME_COL)))
            {
                var font = new Font(e.Appearance.Font, FontStyle.Italic);
                e.Appearance.Font = font;
            }
            else if ((string)e.Node.GetValue(NAME_COL) == _appliedStyleName)
            {
                var font = new Font(e.Appearance.Font, FontStyle.Bold);
                e.Appearance.Font = font;
            }
        }

        private void itemList_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            UpdateButtonStates();
        }

        public void SelectStyleSheet(string styleSheetName)
        {
            // Changing the focused node raises FocusedNodeChanged, which refreshes the button
            // states.
            itemList.FocusedNode = itemList.FindNode(node => (string)node.GetValue(NAME_COL) == styleSheetName);
        }
    }
}
