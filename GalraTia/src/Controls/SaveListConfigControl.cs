/*
 * Edits which entity variables a model save list keeps, using a grid with one row per variable of
 * every entity type, plus a check box for macro variables. Each tick is committed at once and
 * handed to Store, which finds the list's item by entity and variable name and adds, enables or
 * disables it. Every change in the grid or the check box marks the document modified.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SynoLio;
using GarveRo;

namespace GalraTia.Controls
{
    /// <summary>
    /// The variables a save list keeps: a row per variable of each entity type, ticked when the
    /// list saves it. Ticking adds an item for the variable (or enables its item); unticking
    /// disables the item. Edits mark the model modified.
    /// </summary>
    public class SaveListConfigControl : UserControl, IGuid
    {
        private readonly ModelDocument _modelDoc;
        private readonly DataGridView _variables = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

        public SaveListConfigControl(ModelDocument modelDoc, IModelSaveList saveList)
        {
            _modelDoc = modelDoc;
            SaveList = saveList;
            Size = new Size(500, 400);

            _variables.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Entity Type", ReadOnly = true });
            _variables.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Variable", ReadOnly = true });
            _variables.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Save" });
            foreach (EntityType entityType in modelDoc.ModelObj.EntityTypes)
                foreach (Variable variable in entityType.AllVariables)
                    _variables.Rows.Add(entityType.Name, variable.Name, Item(entityType.Name, variable.Name)?.Enabled ?? false);
            // A tick is stored as soon as it is clicked, not when the cell is left.
            _variables.CurrentCellDirtyStateChanged += (s, e) => _variables.CommitEdit(DataGridViewDataErrorContexts.Commit);
            _variables.CellValueChanged += (s, e) =>
            {
                // Header changes (row index -1) and the read-only name columns are ignored; only
                // the Save column is stored.
                if (e.RowIndex >= 0 && e.ColumnIndex == 2)
                    Store(_variables.Rows[e.RowIndex]);
            };

            var saveMacroVariables = new CheckBox { Text = "Save Macro Variables", Dock = DockStyle.Bottom, Checked = saveList.SaveMacroVariables };
            saveMacroVariables.CheckedChanged += (s, e) =>
            {
                ((ModelSaveList)SaveList).SaveMacroVariables = saveMacroVariables.Checked;
                _modelDoc.KnowModelWasModified();
            };
            Controls.Add(_variables);
            Controls.Add(saveMacroVariables);
        }

        public string Guid { get; set; }

        public IModelSaveList SaveList { get; set; }

        private ModelSaveListItem Item(string entityName, string fieldName)
        {
            return SaveList.Items.OfType<ModelSaveListItem>().FirstOrDefault(i => i.EntityName == entityName && i.FieldName == fieldName);
        }

        private void Store(DataGridViewRow row)
        {
            string entityName = (string)row.Cells[0].Value, fieldName = (string)row.Cells[1].Value;
            // Comparing through true.Equals makes a null or non-boolean cell count as unticked
            // instead of failing a cast.
            bool save = true.Equals(row.Cells[2].Value);
            ModelSaveListItem item = Item(entityName, fieldName);
            // Unticking a variable that has no item adds nothing, and an existing item is only
            // enabled or disabled, so items are never removed here.
            if (item == null && save)
                SaveList.Items.Add(new ModelSaveListItem(SaveList) { EntityName = entityName, FieldName = fieldName });
            else if (item != null)
                item.Enabled = save;
            _modelDoc.KnowModelWasModified();
        }
    }
}
