/*
 * Shows the model's units in a grid and edits them through the app's undo system. The model's unit
 * list is never changed in place. Every New, Delete or cell edit builds a new list of copied units
 * and passes the old and new lists to a property-change operation, which puts copies into the
 * model. After each change, or when an edit is rejected, the grid is refilled from the model. A
 * flag keeps that refill from being taken as a user edit.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalraTia.Undoable;
using GarveRo;

namespace GalraTia.Units
{
    /// <summary>
    /// The model's units by name, each with the unit it is a synonym for and its compound
    /// expression. New, Delete and an edited cell change the model's units as one undoable step;
    /// a synonym must name another unit of the model, else the edit is dropped.
    /// </summary>
    public class UnitsManagerPane : UserControl, IDockableControl
    {
        /// <summary>
        /// Column indexes, matching the order the columns are added in the constructor.
        /// </summary>
        private const int NAME_COL = 0, SYNONYM_COL = 1, COMPOUND_COL = 2;

        private readonly ModelDocument _modelDoc;
        private readonly DataGridView _unitGrid = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        private IWinStyleProxy _winProxy;
        /// <summary>
        /// True while Repopulate writes cells, so the CellValueChanged handler does not treat those
        /// writes as user edits.
        /// </summary>
        private bool _isPopulating;

        public UnitsManagerPane(IAppCommandTarget app, ModelDocument modelDoc)
        {
            App = app;
            _modelDoc = modelDoc;
            _unitGrid.Columns.Add("Name", "Name");
            _unitGrid.Columns.Add("SynonymFor", "Synonym For");
            _unitGrid.Columns.Add("Compound", "Compound Expression");
            // The name is the key that CommitRow uses to find the unit, so it is not editable in
            // the grid.
            _unitGrid.Columns[NAME_COL].ReadOnly = true;
            // RowIndex below zero is a header event and is skipped.
            _unitGrid.CellValueChanged += (s, e) => { if (!_isPopulating && e.RowIndex >= 0) CommitRow(e.RowIndex); };

            var newButton = new Button { Text = "New...", AutoSize = true };
            var deleteButton = new Button { Text = "Delete", AutoSize = true };
            newButton.Click += (s, e) => NewUnit();
            deleteButton.Click += (s, e) => DeleteSelectedUnit();
            var buttonRow = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttonRow.Controls.AddRange(new Control[] { newButton, deleteButton });
            Controls.Add(_unitGrid);
            Controls.Add(buttonRow);
            Size = new Size(420, 360);
            Repopulate();
        }

        public IAppCommandTarget App { get; set; }

        public IWinStyleProxy WinProxy
        {
            get => _winProxy;
            set { _winProxy = value; UpdateWindowDressing(); }
        }

        public void UpdateWindowDressing()
        {
            _winProxy?.SetCaption("Units Manager");
            _winProxy?.SetTabText("Units");
        }

        public bool Equals(IDockableControl panel) => panel is UnitsManagerPane;

        public void Repopulate()
        {
            // Rows are reused, not cleared: this also runs while the grid commits an edited cell.
            _isPopulating = true;
            // Rows follow the units sorted by name, so row i matches the i-th unit in name order.
            var units = _modelDoc.ModelObj.AllUnits.OrderBy(u => u.Name).ToList();
            while (_unitGrid.Rows.Count > units.Count) _unitGrid.Rows.RemoveAt(_unitGrid.Rows.Count - 1);
            while (_unitGrid.Rows.Count < units.Count) _unitGrid.Rows.Add();
            for (int i = 0; i < units.Count; i++)
                _unitGrid.Rows[i].SetValues(units[i].Name, units[i].SynonymForName ?? "", units[i].CompoundExpression ?? "");
            _isPopulating = false;
        }

        private void CommitRow(int rowIndex)
        {
            var row = _unitGrid.Rows[rowIndex];
            var name = (string)row.Cells[NAME_COL].Value;
            // An empty cell reads as null and becomes "", just as a missing value does.
            var synonymFor = ((string)row.Cells[SYNONYM_COL].Value ?? "").Trim();
            var compound = ((string)row.Cells[COMPOUND_COL].Value ?? "").Trim();
            var units = CopyOfUnits();
            // A synonym is accepted only if it is empty or names another existing unit. For a unit
            // m, a synonym of m or of an unknown name is rejected, and the cell goes back to the
            // model's value.
            if (synonymFor.Length > 0 && (synonymFor == name || units.All(u => u.Name != synonymFor)))
            {
                Repopulate();
                return;
            }
            // Single throws unless exactly one copied unit has that name.
            var unit = units.Single(u => u.Name == name);
            // Null and "" count as equal here, so a cell edit that changes nothing adds no undo
            // step.
            if ((unit.SynonymForName ?? "") == synonymFor && (unit.CompoundExpression ?? "") == compound) return;
            // From here on, a cleared synonym or compound is stored as "" rather than null.
            unit.SynonymForName = synonymFor;
            unit.CompoundExpression = compound;
            ChangeUnits(units);
        }

        private void NewUnit()
        {
            using (var dlg = new ItemNameEditDialog("New Unit", "", false, false,
                name => IsNewUnitName(name.Trim())))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                ChangeUnits(CopyOfUnits().Concat(new[] { new VUnit(dlg.ItemName.Trim()) }).ToList());
            }
        }

        /// <summary>
        /// A name a units expression can hold as one unit (as CreateUnitsFromUnitsExprOp reads them).
        /// </summary>
        private bool IsNewUnitName(string name) =>
            name.Length > 0 && name.IndexOfAny(Model.UnitCombiningChars) < 0 && !double.TryParse(name, out _)
            && _modelDoc.ModelObj.AllUnits.All(u => u.Name != name);

        private void DeleteSelectedUnit()
        {
            // With no current row there is nothing to delete.
            if (_unitGrid.CurrentRow == null) return;
            var name = (string)_unitGrid.CurrentRow.Cells[NAME_COL].Value;
            ChangeUnits(CopyOfUnits().Where(u => u.Name != name).ToList());
        }

        /// <summary>
        /// Builds new VUnit objects, so edits to the list leave the model's units unchanged until
        /// the operation runs.
        /// </summary>
        private List<VUnit> CopyOfUnits() =>
            _modelDoc.ModelObj.AllUnits.Select(u => new VUnit(u.Name, u.SynonymForName, u.CompoundExpression)).ToList();

        private void ChangeUnits(List<VUnit> newUnits)
        {
            // The old value is a fresh copy of the model's current units, so undo restores the
            // list as it was just before this change.
            App.DoUndoableOperation(new ChangeModelPropertyOp<List<VUnit>>(_modelDoc, CopyOfUnits(), newUnits, SetUnits));
            Repopulate();
        }

        /// <summary>
        /// Copies go into the model, so the operation's lists stay as they were for undo and redo.
        /// </summary>
        private static void SetUnits(Model model, List<VUnit> units)
        {
            // The names are copied into a list first, so removing units does not change the
            // collection being looped over.
            foreach (var unit in model.AllUnits.ToList()) model.RemoveUnit(unit.Name);
            foreach (var unit in units) model.AddUnit(new VUnit(unit.Name, unit.SynonymForName, unit.CompoundExpression));
        }
    }
}
