/*
 * Edits a multi-slider's bound variable, caption, precision, range, colours and flags through a
 * property grid, turning each edit into one undoable operation or a compound of several. The
 * constructor fills the editor combos from the model: capsule names sorted by name,
 * "Capsule.Variable" strings built from each capsule's slider-eligible variables, and precisions 0
 * to 4. Repopulate copies the slider's current values into the shared properties object.
 * OnCellValueChanged dispatches on field name and then calls Repopulate, so the grid shows the
 * model's values after the operation and the Minimum and Maximum rows are enabled or disabled to
 * match.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;
using SynoLio;
using SynoLio.Naming;
using GalraTia.Undoable;
using GarveRo;
using VenUtils;

namespace GalraTia.ItemEditor
{
    public partial class MultiSliderEditPane : UserControl
    {
        private readonly IAppCommandTarget _app;


        private readonly ModelDocument _modelDoc;
        /// <summary>
        /// The object the grid edits. Repopulate overwrites it from _multiSliderDef, and the
        /// handlers read new values from the event arguments rather than from this object.
        /// </summary>
        private readonly MultiSliderPaneProperties _propertiesObj = new();
        private readonly VMultiSlider _multiSliderDef;
        private readonly Capsule _parent;
        public MultiSliderEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, VMultiSlider vMultiSlider)
        {
            InitializeComponent();

            // With the text editor disabled, users can only pick listed entries, so handlers
            // receive exact combo strings or integers.
            varCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            entityCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            precisionCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;

            varCombo.SelectedIndexChanged += (s, e) =>
            {
                //Forcing editors to end edit on selection (single click) rather than on focus loss (double-click)
                propertyGridControl1.PostEditor();
            };

            _app = app;
            _modelDoc = modelDoc;
            _parent = parent;
            _multiSliderDef = vMultiSlider;

            //Populate the grid
            propertyGridControl1.SelectedObject = _propertiesObj;
            propertyGridControl1.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;

            // One sorted list feeds both combos, so entities and variables both appear in
            // capsule-name order.
            List<Capsule> allCaps = _modelDoc.ModelObj.AllCapsules.OrderBy(cap => cap.Name).ToList();

            //Populate the combo
            entityCombo.Items.Clear();
            foreach (Capsule cap in allCaps)
            {
                entityCombo.Items.Add(cap.Name);
            }
            varCombo.Items.Clear ();

            foreach (var cap in allCaps)
            {
                foreach (var variable in cap.AllEligibleForSliders)
                {
                    varCombo.Items.Add(cap.Name + "." + variable.Name);
                }
            }

            precisionCombo.Items.Clear();
            for (int i = 0; i < 5; i++)
            {
                precisionCombo.Items.Add(i);
            }

            // Repopulate looks rows up by field name, so it runs after SelectedObject has been
            // set.
            Repopulate();
        }

        /// <summary>
        /// Refreshes every displayed value from the slider definition, and locks the Minimum and
        /// Maximum rows while AutoSetMinMax is on.
        /// </summary>
        private void Repopulate()
        {
            _propertiesObj.BoundVariable = _multiSliderDef.BoundVar;
            _propertiesObj.SliderCaption = _multiSliderDef.SliderCaption;
            _propertiesObj.Precision = _multiSliderDef.Precision;
            _propertiesObj.AutoSet = _multiSliderDef.AutoSetMinMax;
            _propertiesObj.Maximum = _multiSliderDef.GlobalMax;
            _propertiesObj.Minimum = _multiSliderDef.GlobalMin;
            _propertiesObj.IgnoreBaseRun = _multiSliderDef.IgnoreBaseRun;
            _propertiesObj.BackClr = _multiSliderDef.BackClr;
            _propertiesObj.ForeClr = _multiSliderDef.ForeClr;

            ((EditorRow)propertyGridControl1.GetRowByFieldName("Minimum")).Enabled = !_multiSliderDef.AutoSetMinMax;
            ((EditorRow)propertyGridControl1.GetRowByFieldName("Maximum")).Enabled = !_multiSliderDef.AutoSetMinMax;
        }

        /// <summary>
        /// Same rule as elsewhere: only a changed name that is both valid and available is renamed,
        /// as one undoable operation.
        /// </summary>
        private void CommitNameChange(string nameText)
        {
            if (!StringUtils.EqualOrBothNOE(nameText, _multiSliderDef.Name))
            {
                var isValidName = NamingService.IsValidModelItemName(nameText);
                bool isUniqueName = Model.IsNameAvailableFor(_multiSliderDef, nameText);
                if (isValidName & isUniqueName)
                {
                    var renameOp = new RenameModelItemOp(_modelDoc, _multiSliderDef, nameText);
                    _app.DoUndoableOperation(renameOp);
                }
            }
        }

        /// <summary>
        /// Builds every step of a rebinding and submits them together as one compound operation.
        /// </summary>
        private void CommitBoundVariableChange(string varname)
        {
            List<UndoableOperation> operationList = new List<UndoableOperation>();

            //Re-link to the entity that the variable points to
            int index = 1 + varname.LastIndexOf('.');
            string batname = varname.Substring(index);
            string entname = varname.Substring(0, index - 1);
            // Stays NaN when no capsule has the name entname; in that case no EditMultiSliderOp is
            // queued.
            double iniVal = double.NaN;
            foreach (Capsule cap in _modelDoc.ModelObj.AllCapsules)
            {

                if (cap.Name == entname)
                {
                    // Set directly on the definition, outside the queued operations.
                    _multiSliderDef.IsSet = false;

                    Variable bat = (Variable)cap.GetVariable(batname);
                    operationList.Add(new EditMultiSliderOp(_modelDoc, _parent.MyTag, _multiSliderDef.Name, varname, bat.EquationText));

                    // Only a literal constant that is not a table function supplies its equation
                    // text as the start value; any other variable falls back to 1.0.
                    if (bat.IsLiteralConstant && !(bat is TableFunction))
                    {
                        iniVal = Convert.ToDouble(bat.EquationText);
                    }
                    else
                    {
                        iniVal = 1.0;
                    }

                    break;
                }
            }

            // This capsule name is taken up to the first dot, while entname above runs up to the
            // last dot.
            var capsuleName = varname.Substring(0, varname.IndexOf("."));


            operationList.Add(new ChangeModelItemPropertyOp<VMultiSlider, string>(_modelDoc, _multiSliderDef.ToLocator(),
                            _multiSliderDef.EntityTypeName, capsuleName,
                            (item, value) => item.EntityTypeName = value));

            // The value is formatted with the current culture. For 2.5, the text after the dot is
            // ".5" (length 2), so precision is 3; a value with no dot gives 1.
            int decimalPointPosition = iniVal.ToString().LastIndexOf(".");
            int precision = decimalPointPosition < 0 ? 1 : iniVal.ToString().Substring(decimalPointPosition).Length + 1;

            if (_multiSliderDef.AutoSetMinMax)
            {
                AddOpsToSetMinAndMax(iniVal, operationList);
            }

            operationList.Add(new EditMultiSliderPrecisionOp(_modelDoc, _parent.MyTag, _multiSliderDef.Name, precision));
            // Candidate names start from varname plus "_C" and are accepted when the parent has no
            // multi-slider by that name.
            string name = StringUtils.CreateUniqueName(varname + "_C", newName => _parent.GetMultiSlider(newName) == null);
            // The rename is queued after all the other operations, each of which was built with
            // the slider's current name.
            operationList.Add(new RenameModelItemOp(_modelDoc, _multiSliderDef, name));

            _app.DoUndoableOperation(new CompoundUndoableOp("Bind Multi-Slider to " + name, operationList));
        }

        private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            switch (e.Row.Properties.FieldName)
            {
                case "BoundVariable":
                    CommitBoundVariableChange(e.Value.ToString());
                    break;
                case "Name":
                    CommitNameChange(e.Value.ToString());
                    break;
                case "Precision":
                    // The cast works because precisionCombo holds boxed ints 0 to 4.
                    _app.DoUndoableOperation(new EditMultiSliderPrecisionOp(_modelDoc, _parent.MyTag,
                                                                            _multiSliderDef.Name, (int)e.Value));
                    break;
                case "AutoSet":
                    List<UndoableOperation> operationList = new List<UndoableOperation>();
                    operationList.Add(new EditMultiSliderAutoSetOp(_modelDoc, _parent.MyTag, _multiSliderDef.Name, Convert.ToBoolean(e.Value)));
                    // This reads the value from before the edit: false here means auto-set is
                    // being switched on, so a range is derived from the initial value, with 1.0
                    // used if it does not parse. For example, "4" gives min 2 and max 8.
                    if(!_multiSliderDef.AutoSetMinMax){
                        //We can only access the Variable being sliderized if the MultiSlider is bound
                        double iniVal;
                        if(!double.TryParse(_multiSliderDef.InitialValue, out iniVal)){
                            iniVal = 1.0;
                        }

                        AddOpsToSetMinAndMax(iniVal, operationList);
                    }
                    _app.DoUndoableOperation(new CompoundUndoableOp("Edit " + _multiSliderDef.Name, operationList));
                    break;
                // The final bool picks the colour: false for background, true for foreground.
                case "BackClr":
                    _app.DoUndoableOperation(new EditMultiSliderColorOp(_modelDoc, _parent.MyTag,
                                                                     _multiSliderDef.Name, (System.Drawing.Color)e.Value, false));
                    break;
                case "ForeClr":
                    _app.DoUndoableOperation(new EditMultiSliderColorOp(_modelDoc, _parent.MyTag,
                                                                     _multiSliderDef.Name, (System.Drawing.Color)e.Value, true));
                    break;
                // true marks the minimum and false the maximum, matching AddOpsToSetMinAndMax.
                case "Minimum":
                    _app.DoUndoableOperation(new EditMultiSliderGlobalMinMaxOp(_modelDoc, _parent.MyTag,
                                                                     _multiSliderDef.Name, Convert.ToDouble(e.Value), true));
                    break;
                case "Maximum":
                    _app.DoUndoableOperation(new EditMultiSliderGlobalMinMaxOp(_modelDoc, _parent.MyTag,
                                                                     _multiSliderDef.Name, Convert.ToDouble(e.Value), false));
                    break;
                case "IgnoreBaseRun":
                    _app.DoUndoableOperation(new EditMultiSliderIgnoreBaseRunOp(_modelDoc, _parent.MyTag, _multiSliderDef.Name, Convert.ToBoolean(e.Value)));
                    break;
                case "SliderCaption":
                    // A cleared caption arrives as null and is stored as an empty string.
                    string caption = e.Value?.ToString() ?? string.Empty;
                    _app.DoUndoableOperation(new EditMultiSliderCaptionOp(_modelDoc, _parent.MyTag, _multiSliderDef.Name, caption));
                    break;
            }
            // Runs for every field, including unmatched ones, so the grid is rebuilt from the
            // model after each edit.
            Repopulate();
        }

        /// <summary>
        /// Rows not listed here, such as booleans, use the grid's default editors, which map bool
        /// to boolCheckbox.
        /// </summary>
        private void OnCustomRecordCellEdited(object sender, GetCustomRowCellEditEventArgs e)
        {
            switch (e.Row.Properties.FieldName)
            {
                case "BoundVariable":
                    e.RepositoryItem = varCombo;
                    break;
                case "EntityTypeName":
                    e.RepositoryItem = entityCombo;
                    break;
                case "Precision":
                    e.RepositoryItem = precisionCombo;
                    break;
            }
        }

        /// <summary>
        /// Brackets the initial value between half and double, keeping min below max. For 4, the
        /// range is 2 to 8; for -4, the separate branch gives -8 to -2 instead of the reversed -2
        /// to -8. Zero gets -1 to 1. The maximum operation is queued before the minimum.
        /// </summary>
        private void AddOpsToSetMinAndMax(double initial, List<UndoableOperation> operations)
        {
            double max = initial * 2;
            double min = initial * 0.5;
            if (initial < 0.0)
            {
                min = -2 * Math.Abs(initial);
                max = -0.5 * Math.Abs(initial);
            }
            else if (initial == 0)
            {
                min = -1;
                max = 1;
            }

            operations.Add(new EditMultiSliderGlobalMinMaxOp(_modelDoc, _parent.MyTag, _multiSliderDef.Name, max, false));
            operations.Add(new EditMultiSliderGlobalMinMaxOp(_modelDoc, _parent.MyTag, _multiSliderDef.Name, min, true));
        }

        /// <summary>
        /// Only the AutoSet row's header text is drawn in red; other headers keep their default
        /// appearance.
        /// </summary>
        private void OnCustomDrawRowHeaderCell(object sender, CustomDrawRowHeaderCellEventArgs e)
        {
            if (e.Row.Properties.FieldName == "AutoSet")
            {
                e.Appearance.ForeColor = Color.Red;
            }
        }
    }
}
