/*
 * A WinForms pane that edits one data variable of a capsule. Name and owner are shown read-only,
 * while units, input name, interpolation type and description can be changed. Each edit is
 * committed from a Validating or SelectedValueChanged handler as an undoable operation, sometimes
 * compound, sent through the app. Model change notifications come back through
 * UpdateForModelChanges into Repopulate, which rewrites every field. A shared semaphore serializes
 * the commit handlers, and _isPopulating keeps programmatic field writes from being taken as user
 * edits. Changing the input name or the interpolation can also rename the variable through
 * GenerateVariableName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using VenUtils;
using VentityGlobals;
using GalraTia.Undoable;
using SynoLio;
using SynoLio.Naming;
using SynoLio.Utils;
using SynoLio.Variables;
using GarveRo;

namespace GalraTia.ItemEditor
{
    public class DataVariableEditPane : UserControl, IModelItemEditor, IUpdatableFromModel
    {
        /// <summary>
        /// Milliseconds a commit handler waits for _commitLock; if the wait times out, the handler
        /// returns without committing anything.
        /// </summary>
        private const int _commitWaitTimeout = 500;

        private readonly IAppCommandTarget _app;
        private readonly ModelDocument _modelDoc;
        private readonly Capsule _parent;
        private readonly DataVariable _targetVar;
        /// <summary>
        /// Count-one semaphore shared by the commit handlers; it is not re-entrant, so a handler
        /// raised on the same thread while another holds it would block until the timeout.
        /// </summary>
        private readonly Semaphore _commitLock = new(1, 1);

        private IWinStyleProxy? _winProxy;
        /// <summary>
        /// True while fields are written from code; handlers that check it return at once, before
        /// taking the lock.
        /// </summary>
        private bool _isPopulating;

        private IContainer? components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private TextBox nameField;
        private TextBox ownerField;
        private TextBox unitsField;
        private TextBox inputNameField;
        private ComboBox interpolationCombo;
        private RichTextBox descriptionField;
        private ErrorProvider myErrorProvider;

        public DataVariableEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent,
                DataVariable targetVar)
        {
            InitializeComponent();
            // Error icons for the two fields that can report a duplicate input/interpolation
            // pairing sit to their left.
            myErrorProvider.SetIconAlignment(inputNameField, ErrorIconAlignment.MiddleLeft);
            myErrorProvider.SetIconPadding(inputNameField, 2);
            myErrorProvider.SetIconAlignment(interpolationCombo, ErrorIconAlignment.MiddleLeft);
            myErrorProvider.SetIconPadding(interpolationCombo, 2);
            myErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            Size = AppGlobals.DefaultEditorSize;

            _app = app;
            _modelDoc = modelDoc;
            _parent = parent;
            _targetVar = targetVar;
            new ItemEditorKeyHandler(this);

            // Every enum value is listed; any SelectedValueChanged raised while attaching the data
            // source is ignored because _isPopulating is set.
            _isPopulating = true;
            ObjectListDataSource<DataInterpolationType> interpolationDS = new();
            foreach (DataInterpolationType t in Enum.GetValues(typeof(DataInterpolationType)))
            {
                interpolationDS.Add(t, null);
            }
            interpolationDS.AttachToControl(interpolationCombo);
            _isPopulating = false;

            Repopulate();
        }

        /// <summary>
        /// Can be assigned only while no proxy is held; a second non-null assignment throws.
        /// Assigning immediately applies caption, tab text and icon.
        /// </summary>
        public IWinStyleProxy? WinProxy
        {
            private get { return _winProxy; }
            set
            {
                if (_winProxy != null) throw new InvalidOperationException("Already set!");
                _winProxy = value;
                UpdateWindowDressing();
            }
        }

        private void UpdateWindowDressing()
        {
            if (WinProxy != null)
            {
                // E.g. capsule "Tank" and variable "Flow" give the caption "Data Variable -
                // Tank.Flow".
                WinProxy.SetCaption($"Data Variable - {_parent.Name}.{_targetVar.Name}");
                WinProxy.SetTabText(_targetVar.Name);
                WinProxy.SetTabImage(ImageKeeper.GetImage(ImageKeeper.MI16_DATA_VARIABLE));
            }
        }

        public void UpdateForModelChanges(IEnumerable<ModelChangeDescriptors.IModelChangeDescriptor> changes)
        {
            Repopulate();
        }

        /// <summary>
        /// Overwrites every field from the model, discarding any text not yet committed.
        /// </summary>
        public void Repopulate()
        {
            _isPopulating = true;
            nameField.Text = _targetVar.Name;
            ownerField.Text = _parent.Name;
            unitsField.Text = _targetVar.Units ?? "";
            inputNameField.Text = _targetVar.InputVarName ?? "";
            descriptionField.Text = _targetVar.Description ?? "";
            interpolationCombo.SelectedValue = _targetVar.InterpolationMethod;
            // Falls back to the first entry when the stored method is not found among the combo
            // values.
            if (interpolationCombo.SelectedIndex == -1) interpolationCombo.SelectedIndex = 0;
            UpdateWindowDressing();
            _isPopulating = false;
        }

        DataInterpolationType SelectedInterpolation => (DataInterpolationType)interpolationCombo.SelectedValue;

        /// <summary>
        /// Builds the name the variable should carry for the current input name and interpolation
        /// selection. An empty or invalid input name keeps a name of the exact form
        /// Data&lt;digits&gt; (e.g. "Data3") and otherwise asks for a unique name starting from
        /// "Data". A valid input "Flow" gives "Flow" for None, or "Flow" plus a space and the enum
        /// name otherwise.
        /// </summary>
        private string GenerateVariableName()
        {
            var newInputName = inputNameField.Text;
            if (string.IsNullOrWhiteSpace(newInputName) || !NamingService.IsValidModelItemName(newInputName))
            {
                if (Regex.IsMatch(_targetVar.Name, @"\AData\d+\z")) return _targetVar.Name; //keep the auto-name
                else
                {
                    return StringUtils.CreateUniqueName("Data", n => _parent.GetVariable(n) == null);
                }
            }

            string newName = (SelectedInterpolation == DataInterpolationType.None)
                ? newInputName
                : newInputName + " " + SelectedInterpolation.ToString();
            // Checked before the conflict lookup, because GetVariable would find the target itself
            // under its own name and force a needless unique name.
            if (_targetVar.Name == newName) return _targetVar.Name; //don't change out from under user!
            if (_parent.GetVariable(newName) != null) //deconflict
            {
                // Only reached when another variable already has the candidate name; a free
                // variant is built from the name plus a space.
                newName = StringUtils.CreateUniqueName(newName + " ", n => _parent.GetVariable(n) == null, true, 2);
            }

            return newName;
        }

        /// <summary>
        /// True when some other DataVariable in the same capsule has the same normalized input name
        /// as the trimmed field text and the same interpolation as the current combo selection.
        /// </summary>
        private bool OtherDataVarForSelectionsExists()
        {
            var normInputName = VarNameNormalizer.FromUserInputForm(inputNameField.Text?.Trim() ?? "");
            return _parent.AllVariables.OfType<DataVariable>().Any(dv =>
                dv != _targetVar &&
                (dv.InterpolationMethod == SelectedInterpolation &&
                 String.Equals(VarNameNormalizer.FromUserInputForm(dv.InputVarName ?? ""), normInputName)));
        }

        /// <summary>
        /// Commits the units. One compound operation sets the units, creates units from the new
        /// expression if needed, copies the units to sibling data variables sharing the input name
        /// and updates the data source mapping, so a single undo reverts all of it.
        /// </summary>
        private void UnitsField_Validating(object? sender, CancelEventArgs? e)
        {
            if (!_commitLock.WaitOne(_commitWaitTimeout))
            {
                return;
            }

            try
            {
                ClearErrors();
                var newUnits = unitsField.Text.Trim();
                // No change: the field is reset to the stored value, which also drops added
                // surrounding whitespace.
                if (newUnits.EqualOrBothNOE(_targetVar.Units))
                {
                    unitsField.Text = _targetVar.Units ?? "";
                    return; //Nothing to commit
                }


                List<UndoableOperation> ops = new();
                ops.Add(new ChangeModelItemPropertyOp<DataVariable, string>(_modelDoc,
                    ModelUtils.ToLocator(_targetVar),
                    _targetVar.Units, newUnits, (dataVar, value) => { dataVar.Units = value; }));
                var unitsFromNewExpr = new CreateUnitsFromUnitsExprOp(_modelDoc, newUnits);
                if (unitsFromNewExpr.HasWorkToDo()) ops.Add(unitsFromNewExpr);

                if (_targetVar.InputVarName != null)
                {
                    //Propagate to "linked" data in container and out to containment structure
                    foreach (DataVariable dv in _parent.AllVariables.Where((variable) => variable.IsDataVariable))
                    {
                        // Exact string comparison of input names here, unlike the normalized
                        // comparison in OtherDataVarForSelectionsExists.
                        if (string.Equals(dv.InputVarName, _targetVar.InputVarName) && dv != _targetVar)
                            ops.Add(new ChangeModelItemPropertyOp<DataVariable, string>(_modelDoc,
                                ModelUtils.ToLocator(dv), dv.Units, newUnits, (dataVar, value) => { dataVar.Units = value; }));
                    }

                    // _targetVar.Units still holds the old units, since none of the collected ops
                    // has run yet.
                    ops.Add(new Undoable.DataSourceMapping.UpdateMappingOnChangeDataVariableOp(_modelDoc,
                            _parent.MyTag,
                            _targetVar.InputVarName, _targetVar.Units, newUnits, true, false
                        )
                    );
                }


                _app.DoUndoableOperation(new CompoundUndoableOp(ops, false));
            }
            finally
            {
                _commitLock.Release();
            }
        }

        /// <summary>
        /// Gives live feedback only; it marks a duplicate pairing and commits nothing.
        /// </summary>
        private void InputNameField_TextChanged(object? sender, EventArgs? e)
        {
            if (_isPopulating) return;
            ClearErrors();
            if (!string.IsNullOrWhiteSpace(inputNameField.Text) && OtherDataVarForSelectionsExists())
            {
                myErrorProvider.SetError(inputNameField,
                    "A Data variable for input \"" + inputNameField.Text + "\" with interpolation type " +
                    SelectedInterpolation.ToString() + " already exists");
            }
        }

        /// <summary>
        /// Commits the input name together with any rename it implies.
        /// </summary>
        private void InputNameField_Validating(object? sender, CancelEventArgs? e)
        {
            if (_isPopulating) return;
            if (!_commitLock.WaitOne(_commitWaitTimeout))
            {
                return;
            }

            try
            {
                ClearErrors();
                var newInputName = inputNameField.Text.Trim();
                if (newInputName.EqualOrBothNOE(_targetVar.InputVarName))
                {
                    inputNameField.Text = _targetVar.InputVarName ?? "";
                    return; //Nothing to commit
                }

                // A duplicate pairing is not committed: Repopulate restores the stored input name,
                // and the error shown while typing is already cleared by ClearErrors above.
                if (!string.IsNullOrWhiteSpace(inputNameField.Text) && OtherDataVarForSelectionsExists())
                {
                    //You can't set the text to a conflic (user provokes error), so revert, update, and return.
                    Repopulate();
                    return;
                }

                List<UndoableOperation> ops = new();
                ops.Add(new ChangeModelItemPropertyOp<DataVariable, string>(_modelDoc,
                    ModelUtils.ToLocator(_targetVar),
                    _targetVar.InputVarName, newInputName, (dataVar, value) => { dataVar.InputVarName = value; }));
                // Runs before any op executes, so _targetVar.Name is still the old name; the
                // candidate is built from the field text and the combo selection.
                var newName = GenerateVariableName();
                if (_targetVar.Name != newName) ops.Add(new RenameModelItemOp(_modelDoc, _targetVar, newName));
                
                _app.DoUndoableOperation(new CompoundUndoableOp(ops, false));
            }
            finally
            {
                _commitLock.Release();
            }
        }

        /// <summary>
        /// Commits on every selection change instead of on validation.
        /// </summary>
        private void InterpolationCombo_SelectedValueChanged(object? sender, EventArgs? e)
        {
            if (_isPopulating) return;
            if (!_commitLock.WaitOne(_commitWaitTimeout))
            {
                return;
            }

            try
            {
                ClearErrors();
                if (_targetVar.InterpolationMethod == SelectedInterpolation) return; //No change, return!

                // The error stays visible after Repopulate because Repopulate clears no errors.
                // Repopulate resets the combo, which raises this handler again, but _isPopulating
                // makes it return before waiting on the lock held here.
                if (!string.IsNullOrWhiteSpace(inputNameField.Text) && OtherDataVarForSelectionsExists())
                {
                    //We just provoked an error, revert and return
                    myErrorProvider.SetError(interpolationCombo,
                        "A Data variable for input \"" + inputNameField.Text + "\" with interpolation type " +
                        SelectedInterpolation.ToString() + " already exists");
                    Repopulate();
                    return;
                }

                //Add the change to interp method 
                List<UndoableOperation> ops = new();
                ops.Add(new ChangeModelItemPropertyOp<DataVariable, DataInterpolationType>(_modelDoc,
                    ModelUtils.ToLocator(_targetVar), _targetVar.InterpolationMethod, SelectedInterpolation,
                    (dataVar, value) => { dataVar.InterpolationMethod = value; }));
                //Add an op to change the var name to match
                string newName = GenerateVariableName();
                if (_targetVar.Name != newName)
                    ops.Add(new RenameModelItemOp(_modelDoc, _targetVar, newName));

                // The old label comes from the model and the new one from the combo, both read
                // before the ops run.
                var oldLabel = _targetVar.InterpolationMethod.GetFields().InterpolationTypeLabel;
                var newLabel = SelectedInterpolation.GetFields().InterpolationTypeLabel;
                ops.Add(new Undoable.DataSourceMapping.UpdateMappingOnChangeDataVariableOp(_modelDoc, _parent.MyTag,
                        _targetVar.InputVarName, oldLabel, newLabel, false, true
                    )
                );

                //Do all of these
                _app.DoUndoableOperation(new CompoundUndoableOp(ops, false));
            }
            finally
            {
                _commitLock.Release();
            }
        }

        /// <summary>
        /// Commits the trimmed description as a single undoable property change.
        /// </summary>
        private void DescriptionField_Validating(object? sender, CancelEventArgs? e)
        {
            if (_isPopulating) return;
            if (!_commitLock.WaitOne(_commitWaitTimeout))
            {
                return;
            }

            try
            {
                ClearErrors();
                var newDesc = descriptionField.Text.Trim();
                // An unchanged description only resets the field to the stored text.
                if (_targetVar.Description.EqualOrBothNOE(newDesc))
                {
                    descriptionField.Text = _targetVar.Description ?? "";
                    return; //Nothing to commit
                }

                ChangeModelItemPropertyOp<DataVariable, string> op = new(_modelDoc,
                    ModelUtils.ToLocator(_targetVar),
                    _targetVar.Description, newDesc, (dataVar, value) => { dataVar.Description = value; });
                _app.DoUndoableOperation(op);
            }
            finally
            {
                _commitLock.Release();
            }
        }

        /// <summary>
        /// Runs at the start of each commit so stale duplicate warnings do not linger.
        /// </summary>
        private void ClearErrors()
        {
            myErrorProvider.SetError(inputNameField, string.Empty);
            myErrorProvider.SetError(interpolationCombo, string.Empty);
        }

        #region IModelItemEditor

        public bool IsEditorFor(IModelTreeNode item)
        {
            return item == _targetVar;
        }

        /// <summary>
        /// Looks the capsule up again by tag in the current model and requires the name to resolve
        /// to this exact instance, so it returns false after deletion or replacement.
        /// </summary>
        public bool TargetExistsInModel()
        {
            var p = _modelDoc.ModelObj.CapsuleByTag(_parent.MyTag);
            return (p != null && p.GetVariable(_targetVar.Name) == _targetVar);
        }

        /// <summary>
        /// Runs all four handlers with null arguments in a fixed order: units, input name,
        /// interpolation, description. Each one compares with the model and commits only what
        /// differs.
        /// </summary>
        public void CommitChanges()
        {
            UnitsField_Validating(null, null);
            InputNameField_Validating(null, null);
            InterpolationCombo_SelectedValueChanged(null, null);
            DescriptionField_Validating(null, null);
        }

        #endregion

        /// <summary>
        /// Disposes the designer container, which owns the error provider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a seven-row, two-column table: labels on the left, editors on the right, an
        /// 8-pixel spacer in row 5 and the description in the stretching last row. It also wires
        /// the handlers that commit edits.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            tableLayoutPanel1 = new TableLayoutPanel();
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            label6 = new Label();
            nameField = new TextBox();
            ownerField = new TextBox();
            unitsField = new TextBox();
            inputNameField = new TextBox();
            interpolationCombo = new ComboBox();
            descriptionField = new RichTextBox();
            myErrorProvider = new ErrorProvider(components);
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)myErrorProvider).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(label2, 0, 1);
            tableLayoutPanel1.Controls.Add(label3, 0, 2);
            tableLayoutPanel1.Controls.Add(label4, 0, 3);
            tableLayoutPanel1.Controls.Add(label5, 0, 4);
            tableLayoutPanel1.Controls.Add(label6, 0, 6);
            tableLayoutPanel1.Controls.Add(nameField, 1, 0);
            tableLayoutPanel1.Controls.Add(ownerField, 1, 1);
            tableLayoutPanel1.Controls.Add(unitsField, 1, 2);
            tableLayoutPanel1.Controls.Add(inputNameField, 1, 3);
            tableLayoutPanel1.Controls.Add(interpolationCombo, 1, 4);
            tableLayoutPanel1.Controls.Add(descriptionField, 1, 6);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 7;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(315, 227);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock = DockStyle.Fill;
            label1.Location = new System.Drawing.Point(3, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(68, 26);
            label1.TabIndex = 0;
            label1.Text = "Name:";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Dock = DockStyle.Fill;
            label2.Location = new System.Drawing.Point(3, 26);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(68, 26);
            label2.TabIndex = 2;
            label2.Text = "Owner:";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Dock = DockStyle.Fill;
            label3.Location = new System.Drawing.Point(3, 52);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(68, 26);
            label3.TabIndex = 4;
            label3.Text = "Units:";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Dock = DockStyle.Fill;
            label4.Location = new System.Drawing.Point(3, 78);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(68, 26);
            label4.TabIndex = 6;
            label4.Text = "Input Name:";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Dock = DockStyle.Fill;
            label5.Location = new System.Drawing.Point(3, 104);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(68, 27);
            label5.TabIndex = 8;
            label5.Text = "Interpolation:";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Dock = DockStyle.Fill;
            label6.Location = new System.Drawing.Point(3, 139);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(68, 88);
            label6.TabIndex = 10;
            label6.Text = "Description:";
            label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // nameField
            // 
            nameField.Dock = DockStyle.Fill;
            nameField.Location = new System.Drawing.Point(77, 3);
            nameField.Name = "nameField";
            nameField.ReadOnly = true;
            nameField.Size = new System.Drawing.Size(235, 20);
            nameField.TabIndex = 1;
            // 
            // ownerField
            // 
            ownerField.Dock = DockStyle.Fill;
            ownerField.Location = new System.Drawing.Point(77, 29);
            ownerField.Name = "ownerField";
            ownerField.ReadOnly = true;
            ownerField.Size = new System.Drawing.Size(235, 20);
            ownerField.TabIndex = 3;
            // 
            // unitsField
            // 
            unitsField.Dock = DockStyle.Fill;
            unitsField.Location = new System.Drawing.Point(77, 55);
            unitsField.Name = "unitsField";
            unitsField.Size = new System.Drawing.Size(235, 20);
            unitsField.TabIndex = 5;
            unitsField.Validating += new CancelEventHandler(UnitsField_Validating);
            // 
            // inputNameField
            // 
            inputNameField.Dock = DockStyle.Fill;
            inputNameField.Location = new System.Drawing.Point(77, 81);
            inputNameField.Name = "inputNameField";
            inputNameField.Size = new System.Drawing.Size(235, 20);
            inputNameField.TabIndex = 7;
            inputNameField.TextChanged += new EventHandler(InputNameField_TextChanged);
            inputNameField.Validating += new CancelEventHandler(InputNameField_Validating);
            // 
            // interpolationCombo
            // 
            interpolationCombo.Dock = DockStyle.Fill;
            interpolationCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            interpolationCombo.FormattingEnabled = true;
            interpolationCombo.Location = new System.Drawing.Point(77, 107);
            interpolationCombo.Name = "interpolationCombo";
            interpolationCombo.Size = new System.Drawing.Size(235, 21);
            interpolationCombo.TabIndex = 9;
            interpolationCombo.SelectedValueChanged += new EventHandler(InterpolationCombo_SelectedValueChanged);
            // 
            // descriptionField
            // 
            descriptionField.Dock = DockStyle.Fill;
            descriptionField.Location = new System.Drawing.Point(77, 142);
            descriptionField.Name = "descriptionField";
            descriptionField.Size = new System.Drawing.Size(235, 82);
            descriptionField.TabIndex = 11;
            descriptionField.Text = "";
            descriptionField.Validating += new CancelEventHandler(DescriptionField_Validating);
            // 
            // myErrorProvider
            // 
            myErrorProvider.ContainerControl = this;
            // 
            // DataVariableEditPane
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "DataVariableEditPane";
            Size = new System.Drawing.Size(315, 227);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)myErrorProvider).EndInit();
            ResumeLayout(false);
        }
    }
}
