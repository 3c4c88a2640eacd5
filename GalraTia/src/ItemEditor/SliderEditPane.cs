/*
 * Edits one slider of a capsule through a property grid, then sends each edit back to the model as
 * an undoable operation. The constructor copies the slider's values into a SliderPaneProperties
 * object shown in the grid, and fills three combo editors: bound-variable choices from every
 * capsule, entity names from the latest model run, and precisions 0 to 4. OnCustomRecordCellEdit
 * gives those combos to their rows. OnCellValueChanged routes each edited row by name to a handler
 * that builds the matching operation and passes it to the app's DoUndoableOperation. A one-count
 * semaphore serialises rename commits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Rows;
using GarveRo;
using VenUtils;
using SynoLio;
using GalraTia.Undoable;
using GalraTia.ModelChangeDescriptors;
using VE_RuntimeManager.ModelInput;
using SynoLio.Results;
using SynoLio.Naming;

namespace GalraTia.ItemEditor
{
    public class SliderEditPane : UserControl, IModelItemEditor, IUpdatableFromModel
    {
        private readonly IAppCommandTarget _app;
        private readonly ModelDocument _modelDoc;
        private readonly Capsule _parent;
        private readonly VSlider _targetAttr;


        /// <summary>
        /// Starts with one free slot, so it acts as a lock; CommitNameChange waits at most 500 ms
        /// and drops the rename if the slot is still taken.
        /// </summary>
        private readonly Semaphore _commitLock = new Semaphore(1, 1);

        public SliderEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, VSlider targetAttr)
        {
            InitializeComponent();

            this._app = app;
            this._modelDoc = modelDoc;
            this._parent = parent;
            this._targetAttr = targetAttr;

            // The grid edits this copy, not the slider; values are read once here and reach the
            // model only through OnCellValueChanged.
            var sliderProperties = new SliderPaneProperties(_targetAttr.Name, _targetAttr.BoundVar, _targetAttr.EntName, _targetAttr.EntType, _targetAttr.Precision, _targetAttr.BackClr, _targetAttr.ForeClr);
            propertyGridControl1.SelectedObject = sliderProperties;
            propertyGridControl1.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
            entityCombo.Items.Clear();

            if(!string.IsNullOrEmpty(_targetAttr.BoundVar))
            {
                // Splits at the first dot, while the handlers below split at the last. For
                // example, "Pond.Level" gives capsule "pond"; the name is lowercased before the
                // lookup.
                var dotIndex = _targetAttr.BoundVar.IndexOf(".");
                var capsuleName = _targetAttr.BoundVar.Substring(0, dotIndex).ToLower();
               
                var modelRunResults = _modelDoc.ModelRunResults.ToArray();

                if(modelRunResults.Length > 0)
                {
                    // Only the most recent run is read; with no runs, or no data for that capsule,
                    // the entity combo stays empty.
                    var capsuleResultData = modelRunResults.Last().ModelData.GetEntityTypeData(capsuleName);
                    if (capsuleResultData != null)
                    {
                        foreach(string name in capsuleResultData.EntityNames)
                        {
                            entityCombo.Items.Add(name);
                        }
                    }
                }

            }
            // load bound var selection
            varCombo.Items.Clear();
            // Each entry has the form "capsule.variable", which VarComboIndexChanged splits again.
            foreach (Capsule c in _modelDoc.ModelObj.AllCapsules)
                foreach(Variable v in c.AllEligibleForSliders)
                    varCombo.Items.Add(c.Name + "." + v.Name);

            // initialize slider precision
            precisionCombo.Items.Clear();
            // Offers precisions 0 to 4.
            for(int i = 0; i < 5; i++)
            {
                precisionCombo.Items.Add(i);
            }
            new ItemEditorKeyHandler(this);
        }

        #region IModelItemEditor
        /// <summary>
        /// Compares editors by the slider they edit, so two panes on the same slider instance count
        /// as equal.
        /// </summary>
        public bool Equals(IDockableControl panel)
        {
            if (!(panel is IModelItemEditor)) return false;

            return ((panel as IModelItemEditor).IsEditorFor(this._targetAttr));
        }

        /// <summary>
        /// Repopulate runs whatever the change descriptors contain.
        /// </summary>
        public void UpdateForModelChanges(IEnumerable<IModelChangeDescriptor> changes)
        {
            Repopulate();
        }

        public void Repopulate()
        {
        }

        /// <summary>
        /// An unchanged name, or a null or empty name on both sides, does nothing. A name that is
        /// invalid or already taken calls Repopulate. Otherwise the rename goes through as an
        /// undoable operation.
        /// </summary>
        private void CommitNameChange(string nameText)
        {
            // On timeout it returns before the try, so Release is called only after a successful
            // wait.
            if (!_commitLock.WaitOne(500)) return;

            try
            {
                if (!StringUtils.EqualOrBothNOE(nameText, _targetAttr.Name))
                {
                    bool validNM = NamingService.IsValidModelItemName(nameText);
                    bool available = Model.IsNameAvailableFor(_targetAttr, nameText);
                    if (validNM && available)
                    {
                        RenameModelItemOp cmdObj = new RenameModelItemOp(_modelDoc, _targetAttr, nameText);
                        this._app.DoUndoableOperation(cmdObj);
                    }
                    else
                        Repopulate();
                }
            }
            finally
            {
                // Releasing in finally keeps the lock from staying held if validation or the
                // operation throws.
                _commitLock.Release();
            }
        }

        public bool IsEditorFor(IModelTreeNode item)
        {
            // Reference equality: it matches this exact slider object, not one with the same name.
            return (item == _targetAttr);
        }

        /// <summary>
        /// Looks up the parent capsule by tag in the current model and checks that the slider found
        /// under this name is still the same instance. It returns false if the capsule is gone or
        /// the name now points elsewhere.
        /// </summary>
        public bool TargetExistsInModel()
        {
            Capsule c = _modelDoc.ModelObj.CapsuleByTag(_parent.MyTag);
            if (c == null) return false;
            return (c.GetSlider(_targetAttr.Name) == _targetAttr);
        }

        public void CommitChanges()
        {
        }
        #endregion IModelItemEditor

        /// <summary>
        /// Splits at the last dot. For "Pond.Level", lastDotindex is 5, varName is "Level" and
        /// capName is "Pond". The capsule name must match exactly, including case. Both operations
        /// go into one compound operation, so a single undo reverts them together. If no capsule
        /// matches, an empty compound operation is still submitted.
        /// </summary>
        private void VarComboIndexChanged(string newname)
        {
            int lastDotindex = 1 + newname.LastIndexOf('.');

            string varName = newname.Substring(lastDotindex);

            string capName = newname.Substring(0, lastDotindex - 1);
            List<UndoableOperation> cmdlist = new List<UndoableOperation>();
            foreach (Capsule cap in _modelDoc.ModelObj.AllCapsules)
            {
                if (cap.Name.Equals(capName))
                {
                    Variable varObj = cap.GetVariable(varName);
                    cmdlist.Add(new EditSliderOp(_modelDoc, _parent.MyTag, _targetAttr.Name, newname, varObj.EquationText));
                    // An equation text that contains a dot, such as "2.5", also sets the slider's
                    // precision to 3.
                    if (varObj.EquationText.ToString().Contains("."))
                    {
                        cmdlist.Add(new EditSliderPrecisionOp(_modelDoc, _parent.MyTag, _targetAttr.Name, 3));
                    }
                    break;
                }
            }
            _app.DoUndoableOperation(new CompoundUndoableOp("Edit " + newname, cmdlist));
        }

        /// <summary>
        /// Does nothing when the slider has no bound variable or the runtime has no GUI input
        /// manager. The runtime registration happens here, outside the undoable operation that
        /// follows.
        /// </summary>
        private void EntityComboIndexChanged(string entityName)
        {
            if (string.IsNullOrEmpty(_targetAttr.BoundVar))
                return;
            // Keeps the text before the last dot, lowercased to match the constructor's lookup;
            // "Pond.Level" gives "pond".
            var dotIndex = _targetAttr.BoundVar.LastIndexOf('.') + 1;
            var capsuleName = _targetAttr.BoundVar.Substring(0, dotIndex - 1).ToLower();

            InputDataFromGuiManager inputDataFromGui = (_modelDoc.CurrentRuntimeContext.MyModelInputDataManager as ModelInputDataManager)?.MyInputDataFromGuiManager;

            if (inputDataFromGui is null)
                return;

            inputDataFromGui.AddInputDataFromSlider(this._parent.MyTag, _targetAttr.Name, capsuleName, entityName);
            
            this._app.DoUndoableOperation(new AssignEntityToSliderOp(_modelDoc, _parent.MyTag, _targetAttr.Name, entityName, capsuleName));
        }
        #region Designer stuff

        /// <summary>
        /// Row names are compared exactly; a row not listed here changes nothing in the model.
        /// </summary>
        private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Row.Name.Equals("rowBoundVar"))
            {
                VarComboIndexChanged(e.Value.ToString());
            }
            else if (e.Row.Name.Equals("rowName"))
            {
                CommitNameChange(e.Value.ToString());
            }
            else if (e.Row.Name.Equals("rowPrecision"))
            {
                // The precision combo holds ints 0 to 4; they are converted to short for the
                // operation.
                this._app.DoUndoableOperation(new EditSliderPrecisionOp(_modelDoc, _parent.MyTag, _targetAttr.Name, Convert.ToInt16(e.Value)));
            }
            else if (e.Row.Name.Equals("rowEntityName"))
            {
                EntityComboIndexChanged(e.Value.ToString());
            }
            else if (e.Row.Name.Equals("rowBackClr"))
            {
                // The final flag picks the colour: true for background here, false for foreground
                // below.
                this._app.DoUndoableOperation(new EditSliderColorOp(_modelDoc, _parent.MyTag, _targetAttr.Name, (System.Drawing.Color)e.Value, true));
            }
            else if (e.Row.Name.Equals("rowForeClr"))
            {
                this._app.DoUndoableOperation(new EditSliderColorOp(_modelDoc, _parent.MyTag, _targetAttr.Name, (System.Drawing.Color)e.Value, false));
            }
        }

        /// <summary>
        /// Only these three rows get a combo editor; every other row keeps the grid's default
        /// editor.
        /// </summary>
        private void OnCustomRecordCellEdit(object sender, GetCustomRowCellEditEventArgs e)
        {
            if (e.Row.Name.Equals("rowBoundVar"))
            {
                e.RepositoryItem = varCombo;
            }
            else if (e.Row.Name.Equals("rowEntityName"))
            {
                e.RepositoryItem = entityCombo;
            }
            else if (e.Row.Name.Equals("rowPrecision"))
            {
                e.RepositoryItem = precisionCombo;
            }

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        private DevExpress.XtraVerticalGrid.PropertyGridControl propertyGridControl1;
        private RepositoryItemComboBox varCombo;
        private RepositoryItemComboBox entityCombo;
        private RepositoryItemComboBox precisionCombo;

        private void InitializeComponent()
        {
            this.propertyGridControl1 = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.varCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.entityCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.precisionCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.varCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.entityCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.precisionCombo)).BeginInit();
            this.SuspendLayout();
            // 
            // propertyGridControl1
            // 
            this.propertyGridControl1.DefaultEditors.AddRange(new DevExpress.XtraVerticalGrid.Rows.DefaultEditor[] {
            new DevExpress.XtraVerticalGrid.Rows.DefaultEditor(typeof(string), this.varCombo),
            new DevExpress.XtraVerticalGrid.Rows.DefaultEditor(typeof(string), this.entityCombo),
            new DevExpress.XtraVerticalGrid.Rows.DefaultEditor(typeof(short), this.precisionCombo),
            new DevExpress.XtraVerticalGrid.Rows.DefaultEditor(null, null)});
            this.propertyGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridControl1.Location = new System.Drawing.Point(0, 0);
            this.propertyGridControl1.Name = "propertyGridControl1";
            this.propertyGridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.varCombo,
            this.entityCombo,
            this.precisionCombo});
            this.propertyGridControl1.Size = new System.Drawing.Size(343, 200);
            this.propertyGridControl1.TabIndex = 3;
            this.propertyGridControl1.CustomRecordCellEdit += OnCustomRecordCellEdit;
            this.propertyGridControl1.CellValueChanged += OnCellValueChanged;
            // 
            // varCombo
            // 
            this.varCombo.AutoHeight = false;
            this.varCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.varCombo.Name = "varCombo";
            // 
            // entityCombo
            // 
            this.entityCombo.AutoHeight = false;
            this.entityCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.entityCombo.Name = "entityCombo";
            // 
            // precisionCombo
            // 
            this.precisionCombo.AutoHeight = false;
            this.precisionCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.precisionCombo.Name = "precisionCombo";
            // 
            // SliderEditPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyGridControl1);
            this.Name = "SliderEditPane";
            this.Size = new System.Drawing.Size(343, 200);
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.varCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.entityCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.precisionCombo)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Holds the values shown and edited in the grid; EntityType has no setter, so only the
    /// constructor can set it.
    /// </summary>
    public class SliderPaneProperties
    {

        public string Name
        {
            get;
            set;
        }
        public string BoundVar
        {
            get;
            set;
        }
        public string EntityName
        {
            get;
            set;
        }
        public string EntityType
        {
            get;
        }
        public int Precision
        {
            get;
            set;
        }

        public System.Drawing.Color BackClr
        {
            get;
            set;
        }
        public System.Drawing.Color ForeClr
        {
            get;
            set;
        }

        /// <summary>
        /// Precision is stored as an int, though OnCellValueChanged converts an edited precision to
        /// short.
        /// </summary>
        public SliderPaneProperties(string name, string boundvar, string entname, string enttype, int precis, System.Drawing.Color BClr, System.Drawing.Color FClr)
        {
            this.Name = name;
            this.BoundVar = boundvar;
            this.EntityName = entname;
            this.EntityType = enttype;
            this.Precision = precis;
            this.BackClr = BClr;
            this.ForeClr = FClr;
        }
    }

}
