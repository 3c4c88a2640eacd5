/*
 * Shows one model variable as a grid of sliders, with one row per entity, per singular entity
 * type, or a single row for a collection. Each row has a read-only min and max, a track bar, and a
 * typed input. OnContainerControlCreated finds the VMultiSlider definition and the GUI input
 * manager, then calls OnUpdateContainerNode, whose SetMultiSlider copies the settings and calls
 * UpdateUnset. While IsSet is false, UpdateUnset rebuilds _dataToUse from the initial model input
 * data and binds it to the grid as SliderData rows. Typing a value or releasing a track bar stores
 * it in the input manager, runs the model and copies the value to matching sliders on open
 * diagrams. IsSet is shared with the definition and gates rebuilding, while _valueChange blocks
 * stores during drags and copying.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using SynoLio.Results;
using VE_RuntimeManager;
using GarveRo;

namespace GalraTia.Diagrams.DiagramCustomControls
{
    public partial class MultiSliderControl : System.Windows.Forms.UserControl, INotifyResultsChanged, IAppModeElement, ICustomControlInternal
    {
        /// <summary>
        /// Set in OnUpdateContainerNode and used to run the model and to find other diagram forms,
        /// so that call must happen before any edit handler fires.
        /// </summary>
        private IAppCommandTarget _app;
        private Model _modelDefinition;

        /// <summary>
        /// Keyed by row label: an entity name, a singular entity type name, or an empty string for
        /// a collection. ConstructBuiltInData fills it and AssignSliders turns it into grid rows.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, MultiSliderControl.SliderInit> _dataToUse = new System.Collections.Generic.Dictionary<string, MultiSliderControl.SliderInit>();
        /// <summary>
        /// Input stays settable so that a later model input data entry for the same key replaces
        /// the value while keeping the first entry's Time and CalendarTime.
        /// </summary>
        private class SliderInit {
            public double Input {
                get;
                set;
            }

            public double? Time {
                get;
            }

            public DateTime? CalendarTime {
                get;
            }

            public SliderInit(double input, double? time, DateTime? calendarTime) {
                Input = input;
                Time = time;
                CalendarTime = calendarTime;
            }

        }
        /// <summary>
        /// The grid's data source; the handlers index it directly by grid row handle.
        /// </summary>
        private readonly System.ComponentModel.BindingList<SliderData> _datalist = new System.ComponentModel.BindingList<SliderData>();

        private VE_RuntimeManager.ModelInput.InputDataFromGuiManager _inputDataFromGuiManager;

        /// <summary>
        /// True once rows are built for the current BoundVar and InitialValue. SetMultiSlider
        /// clears it when either changes, and UpdateUnset rebuilds only while it is false.
        /// </summary>
        public bool IsSet { get; set; }

        private DiagramGoView _view;
        private string _initialValue;
        /// <summary>
        /// Normalized entity type name used for lookups. ConstructBuiltInData replaces it with the
        /// prefix of a qualified BoundVar.
        /// </summary>
        private string _entityTypeName;
        private int _partID;
        public string BoundVar { get; private set; }
        private int _precision;
        private double _globalMin;
        private double _globalMax;
        /// <summary>
        /// Starts as the host node's member name and becomes BoundVar plus "_" once a bound
        /// variable exists. It groups this slider's entries in the input manager and picks out
        /// identical sliders.
        /// </summary>
        private string _internalName;
        /// <summary>
        /// Focused row's input text captured at track bar mouse-down. Mouse-up compares against it
        /// to skip unchanged releases, and TrackBar_EditValueChanged compares against it too.
        /// </summary>
        private string _existingInputValue;

        private GarveRo.VMultiSlider _multiSlider;
        /// <summary>
        /// False while a track bar is held or while another control copies a value in.
        /// HandleInputCellChanged then updates only the grid, without storing input or running the
        /// model.
        /// </summary>
        private bool _valueChange;

        public MultiSliderControl()
        {

            InitializeComponent();
            _valueChange = true; //on startup assume we're going to set the value according to backend input
            IsSet = false;
            gridView.OptionsMenu.EnableColumnMenu = false;

        }
        //could correspond to a collection OR the hosting entity type
        private string GetEntityName(int row) => gridView.GetRowCellValue(row, entityCol).ToString();
        /// <summary>
        /// Gives each row its own repository item, so each row keeps its own track bar range; for
        /// example, entity "Farm1" gives "tBar_Farm1".
        /// </summary>
        private string GetTrackBarName(int row) => "tBar_" + GetEntityName(row);
    

        /// <summary>
        /// A null result means GridView_CustomRowCellEdit has not yet created this row's item.
        /// </summary>
        private RepositoryItemTrackBar GetTrackBarItem(int row) => (RepositoryItemTrackBar) gridControl.RepositoryItems[GetTrackBarName(row)];

        /// <summary>
        /// Rebuilds every row from _dataToUse, giving each row the shared precision and the current
        /// global range. The finally block calls EndUpdate even if binding throws, so the grid is
        /// not left locked.
        /// </summary>
        private void AssignSliders()
        {
            _datalist.Clear();
            if (_dataToUse == null ) {
                return;
            }
            //Get the data
            foreach (var item in _dataToUse)
            {
                var val = new SliderData(item.Key, item.Value.Input, _precision, _globalMin, _globalMax, item.Value.Time, item.Value.CalendarTime);
                _datalist.Add(val);
            }
            gridControl.BeginUpdate();
            try
            {
                // Setting the source to null first makes the grid rebind, even though the same
                // list instance is assigned again.
                gridControl.DataSource = null;
                gridControl.DataSource = _datalist;
            }
            finally
            {
                gridControl.EndUpdate();
            }
        }
        /// <summary>
        /// Copies the definition's settings into the control. A change in BoundVar or InitialValue
        /// clears IsSet so that UpdateUnset rebuilds the rows. If the slider is then still unset
        /// with no bound variable or entity type, it drops all rows and this slider's stored GUI
        /// input.
        /// </summary>
        private void SetMultiSlider()
        {

            if (BoundVar != _multiSlider.BoundVar)
            {
                BoundVar = _multiSlider.BoundVar;
                IsSet = false;
            }

            if (!String.IsNullOrEmpty(BoundVar))
            {
                    // For example, BoundVar "Farm.Yield" gives "Farm.Yield_".
                    _internalName = BoundVar + "_";
            }

            if (_initialValue != _multiSlider.InitialValue) 
            {
              _initialValue = _multiSlider.InitialValue;
              IsSet = false;
            }

            // v is null when the name does not resolve; the caption then loses the variable name
            // and units become empty.
            Variable v = _modelDefinition.GetVariableUsingQualifiedName(BoundVar);
            
            string units = v?.Units ?? String.Empty;
            
            // added to accommodate custom slider caption
            if (!string.IsNullOrEmpty(_multiSlider.SliderCaption))
                sliderCol.Caption = _multiSlider.SliderCaption + ":  (" + units + ")";
            else
                sliderCol.Caption = v?.Name + ":  (" + units + ")"; 


            _globalMin = _multiSlider.GlobalMin;
            _globalMax = _multiSlider.GlobalMax;

            // The normalized name is kept for lookups, while the caption shows the name as the
            // user entered it.
            _entityTypeName = SynoLio.Naming.VarNameNormalizer.FromUserInputForm(_multiSlider.EntityTypeName, false);
            entityCol.Caption = _multiSlider.EntityTypeName;
            _precision = _multiSlider.Precision;

            // Pushes the new global range into existing rows; GridView_CustomRowCellEdit later
            // reads these cells for each row's track bar limits.
            for(int i = 0; i < gridView.RowCount; i++) {
                gridView.SetRowCellValue(i, minCol, _globalMin);
                gridView.SetRowCellValue(i, maxCol, _globalMax);
            }

            // Runs before the IsSet check so that a rebuild triggered above uses the settings just
            // copied.
            UpdateUnset();

            if (IsSet) return;
            if (string.IsNullOrEmpty(BoundVar) || string.IsNullOrEmpty(_entityTypeName))
            {
                if (_dataToUse.Count > 0)
                {
                    _datalist.Clear();
                    _dataToUse.Clear();
                    _inputDataFromGuiManager.ClearInputDataFromMultiSlider(_internalName);
                    IsSet = true;
                    //This order of events prevents us from accidentally bouncing
                    _multiSlider.IsSet = IsSet;
                }
            }
        }
        /// <summary>
        /// Converts the track bar position to an input value and writes it into the focused row's
        /// input cell, which raises HandleInputCellChanged. It writes only after a mouse-down has
        /// captured _existingInputValue, and only when the new value differs from that value, so
        /// dragging back to the start writes nothing.
        /// </summary>
        private void TrackBar_EditValueChanged(object sender, EventArgs e)
        {
            TrackBarControl tBar = sender as TrackBarControl;
            int row = gridView.FocusedRowHandle;
            double newVal = SliderData.SliderToInputVal(tBar.Value, _precision);
            if (!(string.IsNullOrEmpty(_existingInputValue)) && double.TryParse(_existingInputValue, out var existVal) && !existVal.Equals(newVal)) 
                    gridView.SetRowCellValue(row, inputCol, newVal.ToString(System.Globalization.CultureInfo.InvariantCulture));
                
        }
        /// <summary>
        /// Supplies the slider editor for each row. It creates a per-row track bar copied from the
        /// designer template on first use, fills blank min or max cells from the global range and
        /// recomputes the track bar limits on every call. It then moves the row's Slider to match
        /// its stored Value.
        /// </summary>
        private void GridView_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
        {
            if (e.Column == sliderCol)
            {
                if (gridView.GetRowCellValue(e.RowHandle, entityCol) == null || gridView.GetRowCellValue(e.RowHandle, minCol) == null || gridView.GetRowCellValue(e.RowHandle, maxCol) == null) return;
                 RepositoryItemTrackBar tBar = GetTrackBarItem(e.RowHandle);
                if (tBar == null)
                {
                    tBar = (RepositoryItemTrackBar)gridControl.RepositoryItems.Add("TrackBarControl");
                    tBar.Assign(repositoryItemTrackBar1);
                    tBar.Name = GetTrackBarName(e.RowHandle);
                    tBar.ShowValueToolTip = true;
                }
                if (string.IsNullOrWhiteSpace(gridView.GetRowCellValue(e.RowHandle, minCol).ToString()))
                    gridView.SetRowCellValue(e.RowHandle, minCol, _globalMin);
                double minVal = Convert.ToDouble(gridView.GetRowCellValue(e.RowHandle, minCol));
                if (string.IsNullOrWhiteSpace(gridView.GetRowCellValue(e.RowHandle, maxCol).ToString()))
                    gridView.SetRowCellValue(e.RowHandle, maxCol, _globalMax);
                double maxVal = Convert.ToDouble(gridView.GetRowCellValue(e.RowHandle, maxCol));
                // Lowers min to max when they cross; for example, min 10 and max 5 sets the min
                // cell to 5.
                if (minVal > maxVal)
                    gridView.SetRowCellValue(e.RowHandle, minCol, maxVal);
                tBar.Minimum = SliderData.InputToSliderVal(minVal, _precision);
                tBar.Maximum = SliderData.InputToSliderVal(maxVal, _precision);
                // Keeps the slider position in step with the typed value, converted at the current
                // precision.
                _datalist[e.RowHandle].Slider = SliderData.InputToSliderVal(Convert.ToDouble(_datalist[e.RowHandle].Value), _precision);
                e.RepositoryItem = tBar;
            }
        }
        private void GridView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            if (e.Column == inputCol)
                HandleInputCellChanged(e);
            else if (e.Column == minCol)
                HandleMinCellChanged(e);
            else if (e.Column == maxCol)
                HandleMaxCellChanged(e);
        }

        /// <summary>
        /// Text that does not parse is replaced with the value at the slider's current position. A
        /// value outside the row range widens the range instead of being clamped: with min 0, max
        /// 10 and input 15, max becomes 15. Only when _valueChange is true is the value stored, the
        /// model run and the value copied to identical sliders.
        /// </summary>
        private void HandleInputCellChanged(DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            if (!double.TryParse(e.Value.ToString(), out double newValue))
            {
                newValue = SliderData.SliderToInputVal(_datalist[e.RowHandle].Slider, _precision);
                _datalist[e.RowHandle].Value = newValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                return;
            }
            double min = Convert.ToDouble(gridView.GetRowCellValue(e.RowHandle, minCol));
            double max = Convert.ToDouble(gridView.GetRowCellValue(e.RowHandle, maxCol));
            if (newValue > max)
                gridView.SetRowCellValue(e.RowHandle, maxCol, newValue);
            else if (newValue < min)
                gridView.SetRowCellValue(e.RowHandle, minCol, newValue);
            gridView.SetRowCellValue(e.RowHandle, sliderCol, SliderData.InputToSliderVal(newValue, _precision));
            if (_valueChange)
            {
                var entityName = (GetEntityName(e.RowHandle));
                //need to change the input based on this slider's info
                var track = GetTrackBarName(e.RowHandle);
                // Update returns false when this row has no entry yet, so the entry is added with
                // its entity, time and owner, then updated again.
                if (!_inputDataFromGuiManager.UpdateInputDataFromMultiSlider(_internalName, track, e.Value.ToString()))
                {
                    var time = _datalist[e.RowHandle].Time;
                    var calendartime = _datalist[e.RowHandle].CalendarTime;
                    _inputDataFromGuiManager.AddInputDataFromMultiSlider(_view.MyForm.MyOwner.MyTag, _internalName, track, _entityTypeName, entityName, _multiSlider.Name, time, calendartime);
                    //we need to make sure that it gets in there.
                    _inputDataFromGuiManager.UpdateInputDataFromMultiSlider(_internalName, track, e.Value.ToString());
                }

                _app.DoRunModelCmd();
                UpdateIdenticalMultiSliders(e.Value.ToString());
            }
        }

        /// <summary>
        /// Does nothing before the row's track bar exists. Text that does not parse restores Min
        /// from the track bar's current minimum; otherwise the track bar's lower limit follows the
        /// cell.
        /// </summary>
        private void HandleMinCellChanged ( DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e )
        {
            RepositoryItemTrackBar tBar = GetTrackBarItem(e.RowHandle);
            if (tBar == null)
                return;
            if (!double.TryParse(e.Value.ToString(), out double newVal))
            {
                _datalist[e.RowHandle].Min = SliderData.SliderToInputVal(tBar.Minimum, _precision).ToString();
                return;
            }
            tBar.Minimum = SliderData.InputToSliderVal(newVal, _precision);
        }

        /// <summary>
        /// Same as the min handler, for the upper limit.
        /// </summary>
        private void HandleMaxCellChanged ( DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e )
        {
            RepositoryItemTrackBar tBar = GetTrackBarItem(e.RowHandle);
            if (tBar == null)
                return;
            if (!double.TryParse(e.Value.ToString(), out double newVal))
            {
                _datalist[e.RowHandle].Max = SliderData.SliderToInputVal(tBar.Maximum, _precision).ToString();
                return;
            }
            tBar.Maximum = SliderData.InputToSliderVal(newVal, _precision);
        }

        /// <summary>
        /// Shows the value in input units with precision applied, not the raw integer track bar
        /// position.
        /// </summary>
        private void TrackBar_BeforeShowValueToolTip(object sender, TrackBarValueToolTipEventArgs e)
        {
            (sender as TrackBarControl).ShowToolTips = true;
            var val = SliderData.SliderToInputVal((sender as TrackBarControl).Value, _precision);
            e.ShowArgs.ToolTip = val.ToString();
        }

        /// <summary>
        /// Ends a drag. _valueChange is restored first so that later typed edits store input again.
        /// A release that leaves the input unchanged does nothing; otherwise the value is stored as
        /// in HandleInputCellChanged, the abort flag is reset before the model runs, and the value
        /// is copied to identical sliders.
        /// </summary>
        private void TrackBar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _valueChange = true;
            string inputVal = gridView.GetRowCellValue(gridView.FocusedRowHandle, inputCol).ToString();
            if (inputVal.Equals(_existingInputValue))
                return;
            var entityName = (GetEntityName(gridView.FocusedRowHandle));
            //need to change the input based on this slider's info
            var track = GetTrackBarName(gridView.FocusedRowHandle);
            var time = _datalist[gridView.FocusedRowHandle].Time;
            var calendartime = _datalist[gridView.FocusedRowHandle].CalendarTime;
            if (!_inputDataFromGuiManager.UpdateInputDataFromMultiSlider(_internalName, track, inputVal))
            {
                _inputDataFromGuiManager.AddInputDataFromMultiSlider(_view.MyForm.MyOwner.MyTag, _internalName, track, _entityTypeName, entityName, _multiSlider.Name, time, calendartime);
                _inputDataFromGuiManager.UpdateInputDataFromMultiSlider(_internalName, track, inputVal);
            }
            RuntimeManager.Instance.InitializeAbortFlag();
            _app.DoRunModelCmd();
            UpdateIdenticalMultiSliders(inputVal);
        }

    /// <summary>
    /// Blocks input stores during the drag and records the starting value for comparison on
    /// release.
    /// </summary>
    private void TrackBar_MouseDown ( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            _valueChange = false;
            _existingInputValue = gridView.GetRowCellValue(gridView.FocusedRowHandle, inputCol).ToString();
        }

        /// <summary>
        /// GridView_RowStyle reads these colors, so rows follow the definition's colors after this
        /// call.
        /// </summary>
        public void SetColors()
        {
            this.BackColor = _multiSlider.BackClr;
            this.ForeColor = _multiSlider.ForeClr;
        }
        private void GridView_RowStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowStyleEventArgs e)
        {
            e.Appearance.BackColor = this.BackColor;
            e.Appearance.ForeColor = this.ForeColor;
            e.Appearance.BackColor2 = this.BackColor;
            // Lets the control colors override the grid's own row appearance.
            e.HighPriority = true;
            gridView.Invalidate();
        }

        /// <summary>
        /// Rebuilds rows only if the slider is not yet set; the results themselves are not read.
        /// </summary>
        public void NotifyResultsChanged(IEnumerable<ScenarioResult> results)
        {
            UpdateUnset();
        }

        /// <summary>
        /// Fills _dataToUse from the initial model input data. A qualified BoundVar such as
        /// "Farm.Yield" is split at the first dot into entity type "Farm" and variable "Yield",
        /// both normalized.
        /// </summary>
        private void ConstructBuiltInData()
        {
            if (String.IsNullOrEmpty(_entityTypeName))
                return;
            string boundvar = BoundVar;
            var ind = BoundVar.IndexOf('.');
            if (ind > 0 && ind < BoundVar.Length + 1)
            {
                boundvar = SynoLio.Naming.VarNameNormalizer.FromUserInputForm(BoundVar.Substring(ind + 1), false);
                _entityTypeName = SynoLio.Naming.VarNameNormalizer.FromUserInputForm(BoundVar.Substring(0, ind), false);
            }
            
            Variable var = _modelDefinition.EntityTypeOrCollection(_entityTypeName)?.GetVariable(boundvar);
            // The default stays NaN when the variable is missing or is a table function. A literal
            // constant uses its parsed equation text, and any other variable uses 1.
            double defaultVal = Double.NaN;
            if (var != null && var is not TableFunction) {
                if (var.IsLiteralConstant) {
                    if (Double.TryParse(((VCausalElement) var).EquationText, out double valu))
                        defaultVal = valu;
                }
                else
                    defaultVal = 1;
            }
            
            // With no input data, _dataToUse stays empty, because UpdateUnset has already cleared
            // it.
            var mids = _inputDataFromGuiManager.GetInitialModelInputDataForSlider();
            if (mids == null) {
                return;
            }
            
            _dataToUse.Clear();
            // For each model input data entry, the entity type's map gives the variable index,
            // first from the map's names and then from the entry's per-type index table.
            foreach (var md in mids) {
                var entityType = _modelDefinition.EntityTypeByName(_entityTypeName);
                if (md.MapEntitiesByEntityTypeName.ContainsKey(_entityTypeName)) {
                    var map = md.MapEntitiesByEntityTypeName[_entityTypeName];

                    var varIdx = -1;
                    if (map.VariableNames.ContainsKey(boundvar))
                        varIdx = map.VariableNames[boundvar];
                    else {
                        if (md is SynoLio.ModelInput.ModelInputData md2) {
                            // A missing entity type here throws; UpdateUnset swallows the
                            // exception and keeps the rows added so far.
                            Dictionary<string, int> varIndexesInEntityType = md2.VariableIndexesByEntityType[_entityTypeName];
                            if (varIndexesInEntityType.ContainsKey(boundvar))
                                varIdx = varIndexesInEntityType[boundvar];
                        }
                        // An unknown variable stops the whole loop, not just this input data
                        // entry.
                        if (varIdx < 0) break;
                    }

                    // A singular type with no entities still gets one row under its type name,
                    // holding the default value.
                    if (map.Entities.Count == 0 && entityType.IsSingular &&  !_dataToUse.ContainsKey(entityType.Name))
                    {
                        _dataToUse.Add(entityType.Name, new MultiSliderControl.SliderInit(defaultVal, 0, null));
                    }
                    foreach (var entity in map.Entities) {
                        // All entities of a singular type share one row keyed by the type name;
                        // otherwise each entity has its own row.
                        var linkKey = entityType.IsSingular ? entityType.Name : entity.Key.Name;
                        var val = defaultVal;
                        // Takes the value stored at the variable's index, or the default when the
                        // entity has none.
                        foreach (var value in entity.Value.VariableValues) {
                            if (value.Item1 == varIdx) {
                                val = value.Item2;
                                break;
                            }
                        }

                        if (!_dataToUse.ContainsKey(linkKey))
                            _dataToUse.Add(linkKey, new MultiSliderControl.SliderInit(val, entity.Key.Time, entity.Key.CalendarTime));
                        else
                            _dataToUse[linkKey].Input = val;
                    }
                } else //It was not found, simple. Just add the item.
                {
                    // The entity type is missing from this input map: it is registered there, then
                    // a singular type gets one default row, or a collection gets one row keyed by
                    // an empty string.
                    var map = _modelDefinition.EntityTypeByName(_entityTypeName);
                    if (map != null && !md.MapEntitiesByEntityTypeName.ContainsKey(_entityTypeName)) {
                        ((SynoLio.ModelInput.ModelInputData)md).AddEntityTypeToInputMap(map.Name);
                    }
                    if (map != null && map.IsSingular)
                    {
                        if (!_dataToUse.ContainsKey(map.Name))
                        {
                            _dataToUse.Add(map.Name, new MultiSliderControl.SliderInit(defaultVal, 0, null));
                        }
                    }
                    else if (_modelDefinition.CollectionByName(_entityTypeName) != null) {
                        _dataToUse.Add("", new MultiSliderControl.SliderInit(defaultVal, 0, null));
                    }
                }
            }
            // Widens the definition's range around the data. For inputs 3 and 8 with a global max
            // of 5: max 8 exceeds 5 and doubles to 16, min 3 halves to 1.5, and GlobalMax becomes
            // 16. A negative max of -4 becomes -2, a negative min of -4 becomes -8, and all zeros
            // give -1 to 1. The range is only ever widened.
            if (_dataToUse != null && _dataToUse.Count > 0 && _multiSlider.AutoSetMinMax) {
                double globalmax = Convert.ToDouble(_dataToUse.Values.Select(si => si.Input).Max());
                double globalmin = Convert.ToDouble(_dataToUse.Values.Select(si => si.Input).Min());
                if (globalmax < 0)
                    globalmax = -0.5*Math.Abs(globalmax);
                else if (globalmax > _globalMax)
                    globalmax = 2 * globalmax;
                if (globalmin < 0)
                    globalmin = -2 * Math.Abs(globalmin);
                else
                    globalmin = 0.5 * globalmin;

                if (globalmax == globalmin && globalmax == 0) {
                    globalmin = -1.0;
                    globalmax = 1.0;
                }
                if (globalmin < _globalMin) {
                    _multiSlider.GlobalMin = globalmin;
                }
                if (globalmax > _globalMax) {
                    _multiSlider.GlobalMax = globalmax;
                }
            }
        }

        /// <summary>
        /// Rebuilds and binds the rows unless they are already set or nothing is bound. Exceptions
        /// from the build are swallowed, so a partial row set can be bound. Both IsSet flags are
        /// then set, so later calls do nothing until SetMultiSlider clears them.
        /// </summary>
        public void UpdateUnset()
        {
            if (IsSet || _entityTypeName == null || String.IsNullOrEmpty(BoundVar)) return;
            _dataToUse.Clear();
            try
            {
                ConstructBuiltInData();
            }
            catch (Exception) { }

            if (_dataToUse != null && !String.IsNullOrEmpty(BoundVar))
            {
                AssignSliders();
                IsSet = true;
                _multiSlider.IsSet = true;
            }
        }

        public void AppModeChanged(bool appMode)
        {
        }

        /// <summary>
        /// Tells the host to hide this node's label in app mode.
        /// </summary>
        public bool HideLabelInAppMode => true;

        /* This is the way to reload data from the Model Objects at runtime, or when the model definition changes.*/
        public void OnUpdateContainerNode(DiagramGoView v, IDiagramNode containerNode)
        {
            // The definition can be missing when no owner or capsule has a multi-slider with this
            // member name.
            if (_multiSlider == null)
                return;
            _app = v.App;
            // Reads IsSet from the definition before SetMultiSlider may clear it, then writes the
            // result back, so a rebuild happens once and is shared.
            IsSet=_multiSlider.IsSet;
            SetMultiSlider();
            SetColors();
            _multiSlider.IsSet = IsSet; //Ordering on IsSet matters
        }


        /* This is the 'constructor' of sorts. Used when first placed.  */
        public void OnContainerControlCreated(DiagramGoView view, IDiagramNode containerNode)
        {
            _view = view;
            // The container's parent node supplies the member name used as the first internal name
            // and the part ID used for the header and to exclude this control when copying values.
            var hostNode = (IDiagramNode) ((Northwoods.Go.GoNode)containerNode).ParentNode;
            _internalName = hostNode.MemberName;
            _partID = hostNode.PartID; 
            _modelDefinition = view.TheModelDoc.ModelObj;
            _inputDataFromGuiManager = (view.TheModelDoc.CurrentRuntimeContext.MyModelInputDataManager as VE_RuntimeManager.ModelInput.ModelInputDataManager).MyInputDataFromGuiManager;
            // Looks on the owning view first, then in every capsule, and the first match wins.
            _multiSlider = view.MyOwner.GetMultiSlider(containerNode.MemberName);
            if (_multiSlider == null) {
                foreach (var c in _modelDefinition.AllCapsules) {
                    _multiSlider = c.GetMultiSlider(containerNode.MemberName);
                    if (_multiSlider != null) {
                        break;
                    }
                }
            }
        
            this.OnUpdateContainerNode(view, containerNode);
            // Does nothing if OnUpdateContainerNode already set the rows.
            this.UpdateUnset();
            // A part ID of 0 skips the header update.
            if (_partID != 0)
            {
                view.UpdateNodeHeader( this._partID, containerNode.CaptionHidden, false );
            }
        }

        /// <summary>
        /// Copies a value into every other multi-slider on an open diagram form that has the same
        /// internal name and BoundVar. It writes to the row handle focused here. Each target's
        /// _valueChange is off during the write, so it updates only its grid and does not store
        /// input, run the model or copy the value on.
        /// </summary>
        private void UpdateIdenticalMultiSliders ( string newvalue )
        {
            foreach ( var cs in _modelDefinition.AllCapsules )
            {
                foreach ( var di in cs.AllDiagrams )
                {
                    foreach ( var nd in di.AllNodes.Where( n => n.NodeType == NodeTypes.MultiSlider ) )
                    {
                        DiagramForm df = _app.DoGetDiagramForm ( cs.MyTag, di.Name );
                        if ( df != null )
                        {
                            IDiagramNode node = df.MyView.GetBasicNode ( nd.PartID );
                            var msc = ((ICustomControlNode)node)?.ContainedControl.CustomControl as MultiSliderControl;
                            if ( msc != null && node.PartID != _partID && _internalName == msc._internalName &&
                                 BoundVar == msc.BoundVar )
                                //Added BoundVar check to make sure we are changing sliders on the diagram that actually
                                //refer to the same bound var! This can cause a problem if a user creates two sliders for the same entity type and collection
                                //but are referring to different bound variables!
                            {
                                msc._valueChange = false;
                                msc.gridView.SetRowCellValue ( gridView.FocusedRowHandle, inputCol, newvalue );
                                msc._valueChange = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A right-click opens the multi-slider context strip for this part at the click position
        /// and runs the shared custom node right-click handling.
        /// </summary>
        private void GridView_MouseDown ( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            if ( e.Button == System.Windows.Forms.MouseButtons.Right )
            {
                _view.MyForm.DiagramControlStripUpdate ( _partID, NodeTypes.MultiSlider );
                _view.MyForm.DiagramMultiSliderStrip.Show ( this, e.Location );
                _view.MyForm.CustomNodeContextMenu_RightClick(_partID);
            }
        }

        private void ToolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // as long as there is no tootip at this point 
            // and the mouse is over the grid control 
            if ((e.Info == null) && e.SelectedControl == gridControl)
            {
                // Calculate hit information inside the grid control. 
                // Standard GridView.CalcHitInfo method is used. 
                GridHitInfo gInfo = gridView.CalcHitInfo(e.ControlMousePosition);
                // If the mouse is over a row cell 
                if (gInfo.InRowCell)
                {
                    // The same description, that of the bound variable, is shown for every cell.
                    string descText = _modelDefinition.GetVariableUsingQualifiedName(BoundVar)?.Description;
                    // If there is a description, create a tooltip for it 
                    if (!String.IsNullOrWhiteSpace(descText))
                    {
                        // A distinct identifier for each cell makes the controller treat moving to
                        // another cell as a new tooltip object.
                        string cellIdentifier = gInfo.RowHandle.ToString() + " - " + gInfo.Column.ToString();
                        e.Info = new ToolTipControlInfo(cellIdentifier, descText);
                    }
                }
            }
        }
    }
}
