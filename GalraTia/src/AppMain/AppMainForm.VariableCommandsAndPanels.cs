/*
 * Implements the main form's commands for creating, editing and deleting model variables, buttons,
 * charts and collections, and for opening dockable palettes. Each creation command resolves the
 * parent capsule, picks a default name if none was given, runs an undoable operation, and only
 * then opens the matching item editor, because the editor looks the new variable up by name.
 * Editors and palettes go through _windowKeeper: an existing pane found by a finder is activated,
 * otherwise a floating palette is created. New item editors are then docked as a tab beside the
 * most recent other item editor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using SynoLio;
using GalraTia.AppMain.WinFinders;
using GalraTia.ItemEditor;
using GalraTia.Undoable;
using GarveRo;
using VenUtils;

namespace GalraTia.AppMain
{
    public partial class AppMainForm
    {
        // Command implementation methods
        public void DoNewAuxiliaryVarCmd(CapsuleTag parentTag, string auxName = null)
        {
            // parentTag must resolve to an existing capsule, because parent is dereferenced below
            // without a null check.
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);

            if (auxName == null)
            {
                string baseName = "Auxiliary";
                // The search starts at whatever GetHighestNumericSuffix reports for the existing
                // variable names, or at 1 when it yields null. CreateUniqueName then accepts a
                // candidate only when the predicate finds no variable of that name in this
                // capsule, so the result never clashes with a variable of any kind in the parent.
                int startNum = parent.AllVariables.Select(item => item.Name).GetHighestNumericSuffix(baseName) ?? 1;

                auxName = VenUtils.StringUtils.CreateUniqueName(baseName,
                  name => parent.GetVariable(name) == null, true, startNum);
            }

            // The operation must run before the editor opens, since EditAuxiliaryVar finds the
            // variable by name and would get null if it did not yet exist.
            DoUndoableOperation(new Undoable.NewAuxiliaryVarOp(ModelDoc, parentTag, auxName));

            // Open the item editor
            EditAuxiliaryVar(parentTag, auxName);
        }

        /// <summary>
        /// Follows the same name-then-operation-then-editor sequence as the auxiliary command, with
        /// "Aggregate" as the base name.
        /// </summary>
        public void DoNewAggregateVarCmd(CapsuleTag parentTag, string aggName = null)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);

            if (aggName == null)
            {
                string baseName = "Aggregate";
                // Every variable in the capsule is considered, not only aggregates, so the new
                // name is unique across all variable kinds.
                int startNum = parent.AllVariables.Select(item => item.Name).GetHighestNumericSuffix(baseName) ?? 1;

                aggName = VenUtils.StringUtils.CreateUniqueName(baseName,
                  name => parent.GetVariable(name) == null, true, startNum);
            }

            // The aggregate is created before the editor looks it up by name.
            DoUndoableOperation(new Undoable.NewAggregateVarOp(ModelDoc, parentTag, aggName));

            // Open the item editor
            EditAggregateVar(parentTag, aggName);
        }

        /// <summary>
        /// Unlike the other creation commands, a stock is created together with its surrogates.
        /// </summary>
        public void DoNewStockVarCmd(CapsuleTag parentTag, string stockName = null)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);

            if (stockName == null)
            {
                string baseName = "Stock";
                int startNum = parent.AllVariables.Select(item => item.Name).GetHighestNumericSuffix(baseName) ?? 1;

                stockName = VenUtils.StringUtils.CreateUniqueName(baseName,
                  name => parent.GetVariable(name) == null, true, startNum);
            }

            // The stock operation is listed first so that it runs before the surrogate operations
            // that refer to it.
            var operations = new List<UndoableOperation>();
            operations.Add(new Undoable.NewStockVarOp(ModelDoc, parentTag, stockName));
            operations.AddRange(Undoable.UndoableFactory.MakeOpsToCreateAllSurrogatesForItem(ModelDoc, parentTag,
              stockName, ModelTreeNodeType.StockVariable));
            // Wrapping everything in one compound operation means a single undo removes the stock
            // and all its surrogates together.
            DoUndoableOperation(new Undoable.CompoundUndoableOp(operations));

            // Open the item editor
            EditStockVar(parentTag, stockName);
        }

        /// <summary>
        /// There is no name parameter, so the flow name is always generated.
        /// </summary>
        public void DoNewFlowVarCmd(CapsuleTag parentTag)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);

            string baseName = "Flow";
            int startNum = parent.AllVariables.Select(item => item.Name).GetHighestNumericSuffix(baseName) ?? 1;

            string flowName = VenUtils.StringUtils.CreateUniqueName(baseName,
              name => parent.GetVariable(name) == null, true, startNum);

            // The flow is created first, because EditFlowVar locates it by the generated name.
            DoUndoableOperation(new Undoable.NewFlowVarOp(ModelDoc, parentTag, flowName));

            // Open the item editor
            EditFlowVar(parentTag, flowName);
        }

        /// <summary>
        /// "TableFunction" is the base name for the generated default.
        /// </summary>
        public void DoNewTableFunctionCmd(CapsuleTag parentTag, string varName = null)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);

            if (varName == null)
            {
                string baseName = "TableFunction";
                int startNum = parent.AllVariables.Select(item => item.Name).GetHighestNumericSuffix(baseName) ?? 1;

                varName = VenUtils.StringUtils.CreateUniqueName(baseName,
                  name => parent.GetVariable(name) == null, true, startNum);
            }

            // Creation precedes EditTableFunction, which needs the variable to exist.
            DoUndoableOperation(new Undoable.NewTableFunctionOp(ModelDoc, parentTag, varName));

            // Open the item editor
            EditTableFunction(parentTag, varName);
        }

        /// <summary>
        /// "Data" is the base name for the generated default.
        /// </summary>
        public void DoNewDataVarCmd(CapsuleTag parentTag, string varName = null)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);

            if (varName == null)
            {
                string baseName = "Data";
                int startNum = parent.AllVariables.Select(item => item.Name).GetHighestNumericSuffix(baseName) ?? 1;

                varName = VenUtils.StringUtils.CreateUniqueName(baseName,
                  name => parent.GetVariable(name) == null, true, startNum);
            }

            // The data variable must exist before EditDataVariable resolves it.
            DoUndoableOperation(new Undoable.NewDataVariableOp(ModelDoc, parentTag, varName));

            // Open the item editor
            EditDataVariable(parentTag, varName);
        }

        /// <summary>
        /// Opens the editor that matches the variable's runtime type and returns silently when the
        /// capsule or the variable cannot be found.
        /// </summary>
        public void DoEditVariableCmd(CapsuleTag parentTag, string varName)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            // A capsule deleted after the command was queued resolves to null here, and the
            // command then does nothing.
            if (parent == null) // this capsule no longer exists, so we don't want to edit it
            {
                return;
            }
            var v = parent.GetVariable(varName);
            if (v == null)
                return;

            // The first matching type test wins, so reordering these branches could change which
            // editor opens if any of these types share a base class.
            if (v is AggregateVariable)
                EditAggregateVar(parentTag, varName);
            else if (v is TableFunction)
                EditTableFunction(parentTag, varName);
            else if (v is AuxiliaryVariable)
                EditAuxiliaryVar(parentTag, varName);
            else if (v is StockVariable)
                EditStockVar(parentTag, varName);
            else if (v is FlowVariable)
                EditFlowVar(parentTag, varName);
            else if (v is DataVariable)
                EditDataVariable(parentTag, varName);
            else
                throw new NotImplementedException("Can't edit variable of type " + v.GetType().Name);
        }

        /// <summary>
        /// Sets a button's action through an undoable operation.
        /// </summary>
        public void DoEditButtonCmd(CapsuleTag parentTag, string varName, string action, CapsuleTag tag = null, string diagName = null)
        {
            WinFinder buttonEd = new WinFinderByTypes(false, true, typeof(ButtonEditPane));
            // Any open button editor pane is closed first, and this happens even when the checks
            // below end the command early.
            _windowKeeper.Close(buttonEd);

            // Search for owner capsule...
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            if (parent == null)
                return;
            // The command stops when no button of that name exists in the capsule.
            if (parent.GetButton(varName) == null)
                return;
            // tag and diagName are passed through to the operation as given, including when they
            // are null.
            DoUndoableOperation(new Undoable.EditButtonActionOp(ModelDoc, parentTag, varName, action, tag, diagName));
        }

        /// <summary>
        /// Sets a button's colour through an undoable operation, with backclr passed to the
        /// operation together with the colour.
        /// </summary>
        public void DoEditButtonCmd(CapsuleTag parentTag, string varName, System.Drawing.Color ButtonClr, bool backclr)
        {
            WinFinder buttonEd = new WinFinderByTypes(false, true, typeof(ButtonEditPane));
            // This closes the button editor the same way the action overload does.
            _windowKeeper.Close(buttonEd);

            // Search for owner capsule...
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            if (parent == null)
                return;
            if (parent.GetButton(varName) == null)
                return;

            // The colour change is applied only after the capsule and the button have been
            // confirmed to exist.
            DoUndoableOperation(new Undoable.EditButtonColorOp(ModelDoc, parentTag, varName, ButtonClr, backclr));
        }

        /// <summary>
        /// Routes a generic model item to the edit or open command for its tree node type. A
        /// missing item, or a node type with no case below, does nothing.
        /// </summary>
        public void DoEditModelItem(ModelItemLocator itemLoc)
        {
            IModelTreeNode modelItem = ModelDoc.ModelObj.GetModelItem(itemLoc);
            if (modelItem == null)
                return;
            switch (modelItem.TargetTreeNodeType)
            {
                case ModelTreeNodeType.Capsule:
                case ModelTreeNodeType.Action:
                case ModelTreeNodeType.Observer:
                case ModelTreeNodeType.Experiment:
                    // Debug.Assert is checked only in debug builds; in other builds a wrong type
                    // surfaces as an InvalidCastException from the cast on the next line.
                    Debug.Assert(modelItem is Capsule);
                    Capsule cap = (Capsule)modelItem;
                    // Capsules, actions, observers and experiments all open the capsule inspector
                    // using the item's own tag.
                    DoInspectCapsuleCmd(cap.MyTag);
                    break;
                case ModelTreeNodeType.Auxiliary:
                case ModelTreeNodeType.Aggregate:
                case ModelTreeNodeType.Flow:
                case ModelTreeNodeType.Stock:
                case ModelTreeNodeType.Data:
                    Debug.Assert(modelItem is Variable);
                    Variable variable = (Variable)modelItem;
                    Debug.Assert(variable.Parent is Capsule);
                    Capsule owner = (Capsule)variable.Parent;
                    // Variables are re-resolved through the owner's tag and name, so
                    // DoEditVariableCmd picks the editor by the variable's actual class.
                    DoEditVariableCmd(owner.MyTag, variable.Name);
                    break;
                case ModelTreeNodeType.Attribute:
                    Debug.Assert(modelItem is VAttribute);
                    VAttribute vAttribute = (VAttribute)modelItem;
                    Debug.Assert(vAttribute.Parent is Capsule);
                    Capsule owner2 = (Capsule)vAttribute.Parent;
                    DoEditAttributeCmd(owner2.MyTag, vAttribute.Name);
                    break;
                case ModelTreeNodeType.Diagram:
                    Debug.Assert(modelItem is Diagram);
                    Diagram diagram = (Diagram)modelItem;
                    Debug.Assert(diagram.Parent is Capsule);
                    Capsule owner3 = (Capsule)diagram.Parent;
                    DoOpenDiagram(owner3.MyTag, diagram.Name);
                    break;
                case ModelTreeNodeType.Reference:
                    Debug.Assert(modelItem is GarveRo.VReference);
                    GarveRo.VReference reference = (GarveRo.VReference)modelItem;
                    Debug.Assert(reference.Parent is GarveRo.Capsule);
                    GarveRo.Capsule owner4 = (GarveRo.Capsule)reference.Parent;
                    DoEditReferenceCmd(owner4.MyTag, reference.Name);
                    break;
                case ModelTreeNodeType.Trigger:
                    Debug.Assert(modelItem is Trigger);
                    Trigger vTrigger = (Trigger)modelItem;
                    Debug.Assert(vTrigger.Parent is Capsule);
                    Capsule owner5 = (Capsule)vTrigger.Parent;
                    DoEditTriggerCmd(owner5.MyTag, vTrigger.Name);
                    break;
                case ModelTreeNodeType.ModelMap:
                    // A model map is opened by name alone, through IHasName, with no owner capsule
                    // involved.
                    DoOpenModelMap(((IHasName)modelItem).Name);
                    break;
            }
        }

        /// <summary>
        /// Opens or activates the palette for one allocation configuration. The command does
        /// nothing unless the tag resolves to an action of type Allocate.
        /// </summary>
        public void DoEditActionAllocateConfig(CapsuleTag actionTag, int allocCfgIndex)
        {
            var action = ModelDoc.ModelObj.CapsuleByTag(actionTag) as VAction;
            if (action == null || action.ActionType != ActionTypes.Allocate)
                return;

            // The finder is keyed by both the action tag and the config index, so each index of
            // the same action gets its own palette.
            if (!_windowKeeper.Activate(new AllocationConfigPaletteFinder(actionTag, allocCfgIndex)))
            {
                // The wait cursor stays on only while the pane is built and its palette is
                // created.
                using (new VenUtils.WaitCursorManager(this))
                {
                    var panel = new Inspector.ActionTypeAllocatePane(this, ModelDoc, action, allocCfgIndex);
                    panel.WinProxy = _windowKeeper.CreatePalette(panel, DevExpress.XtraBars.Docking.DockingStyle.Float);
                }
            }
        }

        /// <summary>
        /// Works like the allocate command, but there is only one palette per action, because the
        /// finder takes no index.
        /// </summary>
        public void DoEditActionMarketConfig(CapsuleTag actionTag)
        {
            var action = ModelDoc.ModelObj.CapsuleByTag(actionTag) as VAction;
            if (action == null || action.ActionType != ActionTypes.Market)
                return;

            if (!_windowKeeper.Activate(new MarketConfigPaletteFinder(actionTag)))
            {
                using (new VenUtils.WaitCursorManager(this))
                {
                    var panel = new Inspector.ActionTypeMarketPane(this, ModelDoc, action);
                    panel.WinProxy = _windowKeeper.CreatePalette(panel, DevExpress.XtraBars.Docking.DockingStyle.Float);
                }
            }
        }

        /// <summary>
        /// Registers a dockable panel unless a matching pane is already open, in which case that
        /// pane is activated and the given panel is not used. newDockPanelCreated reports which of
        /// the two happened.
        /// </summary>
        public void RegisterNewDockablePanel(IDockableControl panel, out bool newDockPanelCreated)
        {
            if (!_windowKeeper.Activate(new RegisteredPanelFinder(panel)))
            {
                // WinProxy is set from the palette created for this panel before App is assigned.
                panel.WinProxy = _windowKeeper.CreatePalette(panel as Control, DevExpress.XtraBars.Docking.DockingStyle.Float);
                panel.App = this;
                (panel as Diagrams.IPopoutControl)?.AddPinButton(ModelDoc.ModelObj);
                newDockPanelCreated = true;
            }
            else
            {
                newDockPanelCreated = false;
            }
        }

        /// <summary>
        /// Activates any pane the registered-panel finder matches, then returns the first of those
        /// panes that is of type T, or default(T) when there is none.
        /// </summary>
        public T FindRegisterDockablePanelOfType<T>(T panel, bool activate = false) where T : IDockableControl
        {
            var finder = new RegisteredPanelFinder(panel);
            _windowKeeper.Activate(finder);
            var allPanels = _windowKeeper.GetWindowPanes(finder);
            var panelsOfType = allPanels.OfType<T>();
            return panelsOfType.FirstOrDefault();
        }

        /// <summary>
        /// A convenience overload for callers that do not need to know whether a new palette was
        /// created.
        /// </summary>
        public void RegisterNewDockablePanel(IDockableControl panel)
        {
            RegisterNewDockablePanel(panel, out _);
        }

        /// <summary>
        /// Docks pane as a tab alongside an existing item editor; if no other editor is open, the
        /// pane is left floating.
        /// </summary>
        private void DockToLastItemEditor(Control pane)
        {
            var allEditors = new WinFinderByTypes(false, true,
              typeof(AuxiliaryEditPane),
              typeof(AggregateEditPane),
              typeof(FlowEditPane),
              typeof(StockEditPane),
              typeof(TableFunctionVarEditPane),
              typeof(AttributeEditPane),
              typeof(ReferenceEditPane),
              typeof(TriggerEditPane),
              typeof(DataVariableEditPane));
            // The pane itself is excluded, because it is already registered and would otherwise be
            // chosen as its own tab partner. LastOrDefault takes the final match in the order
            // GetWindowPanes returns.
            var tabWithin = _windowKeeper.GetWindowPanes(allEditors).LastOrDefault(e => !ReferenceEquals(e, pane));
            if (tabWithin != null)
                _windowKeeper.DockAsTabs(tabWithin, pane);
        }

        /// <summary>
        /// All the Edit* helpers share one pattern. The editor finder is keyed on the variable
        /// object, so each variable has at most one editor, and a second request only activates it.
        /// </summary>
        private void EditTableFunction(GarveRo.CapsuleTag parentTag, string varName)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            // The as-cast yields null when the named variable is missing or is of another kind,
            // and that null is handed to both the finder and the pane.
            TableFunction varObj = parent.GetVariable(varName) as TableFunction;
            if (!_windowKeeper.Activate(new ModelItemEditorFinder(varObj)))
            {
                using (new VenUtils.WaitCursorManager(this))
                {
                    // The pane receives the application, document, parent capsule and variable,
                    // and is docked next to the last editor after its palette is created.
                    var panel = new ItemEditor.TableFunctionVarEditPane(this, ModelDoc, parent, varObj);
                    panel.WinProxy = _windowKeeper.CreatePalette(panel, DevExpress.XtraBars.Docking.DockingStyle.Float);
                    DockToLastItemEditor(panel);
                }
            }
        }

        /// <summary>
        /// Follows the same activate-or-create pattern as EditTableFunction, with an auxiliary
        /// editor pane.
        /// </summary>
        private void EditAuxiliaryVar(GarveRo.CapsuleTag parentTag, string varName)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            AuxiliaryVariable varObj = parent.GetVariable(varName) as AuxiliaryVariable;
            if (!_windowKeeper.Activate(new ModelItemEditorFinder(varObj)))
            {
                using (new VenUtils.WaitCursorManager(this))
                {
                    var panel = new ItemEditor.AuxiliaryEditPane(this, ModelDoc, parent, varObj);
                    panel.WinProxy = _windowKeeper.CreatePalette(panel, DevExpress.XtraBars.Docking.DockingStyle.Float);
                    DockToLastItemEditor(panel);
                }
            }
        }

        /// <summary>
        /// Follows the same activate-or-create pattern, with an aggregate editor pane.
        /// </summary>
        private void EditAggregateVar(GarveRo.CapsuleTag parentTag, string varName)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            AggregateVariable varObj = parent.GetVariable(varName) as AggregateVariable;
            if (!_windowKeeper.Activate(new ModelItemEditorFinder(varObj)))
            {
                using (new VenUtils.WaitCursorManager(this))
                {
                    var panel = new ItemEditor.AggregateEditPane(this, ModelDoc, parent, varObj);
                    panel.WinProxy = _windowKeeper.CreatePalette(panel, DevExpress.XtraBars.Docking.DockingStyle.Float);
                    DockToLastItemEditor(panel);
                }
            }
        }

        /// <summary>
        /// Follows the same activate-or-create pattern, with a stock editor pane.
        /// </summary>
        private void EditStockVar(GarveRo.CapsuleTag parentTag, string varName)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            StockVariable varObj = parent.GetVariable(varName) as StockVariable;
            if (!_windowKeeper.Activate(new ModelItemEditorFinder(varObj)))
            {
                using (new VenUtils.WaitCursorManager(this))
                {
                    var panel = new ItemEditor.StockEditPane(this, ModelDoc, parent, varObj);
                    panel.WinProxy = _windowKeeper.CreatePalette(panel, DevExpress.XtraBars.Docking.DockingStyle.Float);
                    DockToLastItemEditor(panel);
                }
            }
        }

        /// <summary>
        /// Follows the same activate-or-create pattern, with a flow editor pane.
        /// </summary>
        private void EditFlowVar(GarveRo.CapsuleTag parentTag, string varName)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            FlowVariable varObj = parent.GetVariable(varName) as FlowVariable;
            if (!_windowKeeper.Activate(new ModelItemEditorFinder(varObj)))
            {
                using (new VenUtils.WaitCursorManager(this))
                {
                    var panel = new ItemEditor.FlowEditPane(this, ModelDoc, parent, varObj);
                    panel.WinProxy = _windowKeeper.CreatePalette(panel, DevExpress.XtraBars.Docking.DockingStyle.Float);
                    DockToLastItemEditor(panel);
                }
            }
        }

        /// <summary>
        /// Follows the same activate-or-create pattern, with a data variable editor pane.
        /// </summary>
        private void EditDataVariable(GarveRo.CapsuleTag parentTag, string varName)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            DataVariable varObj = parent.GetVariable(varName) as DataVariable;
            if (!_windowKeeper.Activate(new ModelItemEditorFinder(varObj)))
            {
                using (new VenUtils.WaitCursorManager(this))
                {
                    var panel = new ItemEditor.DataVariableEditPane(this, ModelDoc, parent, varObj);
                    panel.WinProxy = _windowKeeper.CreatePalette(panel, DevExpress.XtraBars.Docking.DockingStyle.Float);
                    DockToLastItemEditor(panel);
                }
            }
        }

        public void DoDeleteVariableCmd(CapsuleTag parentTag, string varName)
        {
            // The factory supplies every operation needed to delete the variable. They are
            // materialised into an array and run as one compound step, so a single undo restores
            // them all.
            var operations = Undoable.UndoableFactory.MakeOpsToDeleteVariable(ModelDoc, parentTag, varName).ToArray();
            DoUndoableOperation(new Undoable.CompoundUndoableOp(operations));
        }

        /// <summary>
        /// Deletes a multichart and every chart it lists as one undoable step.
        /// </summary>
        public void DoDeleteMultiChartNodeCmd(CapsuleTag parentTag, string varName)
        {
            var operations = new List<UndoableOperation>();
            operations.Add(new Undoable.DeleteMultiChartOp(ModelDoc, parentTag, varName));
            // The chart list is read from the current model while the operations are built, before
            // any of them run.
            var multiChart = ModelDoc.ModelObj.CapsuleByTag(parentTag).GetMultiChart(varName);
            foreach(var chart in multiChart.Chartlist)
            {
                operations.Add(new Undoable.DeleteChartOp(ModelDoc, parentTag, chart.Name));
            }
            DoUndoableOperation(new Undoable.CompoundUndoableOp(operations));
        }

        /// <summary>
        /// Activates and/or closes the pane registered under guid. When no such pane exists, one is
        /// created only if activate is set.
        /// </summary>
        public void ActivateOrCloseControlByGuid(Type controlType, string guid, bool activate, bool close)
        {
            var panelFinder = new WinFinderByGuid(guid);
            if (_windowKeeper.GetWindowPanes(panelFinder).Count > 0)
            {
                // When both flags are set, the pane is activated first and then closed.
                if (activate)
                    _windowKeeper.Activate(panelFinder);
                if (close)
                    _windowKeeper.Close(panelFinder);
                return;
            }
            else // Need to create a new panel
            {
                // When close is requested for a pane that is not open, the command simply returns.
                if (!activate)
                    return;

                if (controlType == typeof(DataSourceBuiltinControl))
                {
                    using (new VenUtils.WaitCursorManager(this))
                    {
                        // A panel is registered for every builtin data set file whose UniqueID
                        // equals guid. If no file matches, nothing is created and no error is
                        // raised.
                        foreach (var dataSetFile in ModelDoc.ModelObj.GlobalDataSet.Files)
                        {
                            if (dataSetFile is BuiltinDataSetFile)
                            {
                                BuiltinDataSetFile builtinFile = dataSetFile as BuiltinDataSetFile;
                                if (builtinFile.UniqueID == guid)
                                {
                                    RegisterNewDockablePanel(new DataSourceBuiltinControl(this, ModelDoc, guid, builtinFile.Data));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Any other control type cannot be created from a guid and causes an
                    // exception.
                    throw new ApplicationException("GetControlByGuid doesn't know how to create an editor of type " + controlType);
                }
            }
        }

        /// <summary>
        /// Opens the multi-run configuration palette, or activates it if already open, with the
        /// caption "Run Control".
        /// </summary>
        public void ShowModelConfigControl()
        {
            if (!_windowKeeper.Activate(new WinFinderByTypes(true, true, typeof(RunConfig.ModelMultiRunConfigurationContol))))
            {
                using (new VenUtils.WaitCursorManager(this))
                {
                    var newCtrl = new RunConfig.ModelMultiRunConfigurationContol(ModelDoc);
                    // App is assigned before the control is placed into its palette.
                    newCtrl.App = this;
                    _windowKeeper.CreatePalette(newCtrl, DevExpress.XtraBars.Docking.DockingStyle.Float).SetCaption("Run Control");
                }
            }
        }

        /// <summary>
        /// Opens or activates the optimizations palette. Unlike the configuration palette, it shows
        /// no wait cursor and sets no App.
        /// </summary>
        public void DoViewOptimizations()
        {
            if (!_windowKeeper.Activate(new WinFinderByTypes(true, true, typeof(Optimization.ModelOptimizationsContol))))
            {
                var newCtrl = new Optimization.ModelOptimizationsContol(ModelDoc);
                _windowKeeper.CreatePalette(newCtrl, DevExpress.XtraBars.Docking.DockingStyle.Float).SetCaption("Optimizations");
            }
        }

        /// <summary>
        /// Opens or activates the sensitivities palette in the same way as the optimizations
        /// palette.
        /// </summary>
        public void DoViewSensitivities()
        {
            if (!_windowKeeper.Activate(new WinFinderByTypes(true, true, typeof(Sensitivity.ModelSensitivitiesContol))))
            {
                var newCtrl = new Sensitivity.ModelSensitivitiesContol(ModelDoc);
                _windowKeeper.CreatePalette(newCtrl, DevExpress.XtraBars.Docking.DockingStyle.Float).SetCaption("Sensitivities");
            }
        }

        /// <summary>
        /// The mapping is cast to the concrete ModelDataFileMapping type, so any other
        /// IModelDataFileMapping implementation throws an InvalidCastException here.
        /// </summary>
        public void DoShowDataSourceMappingControl(IModelDataFileMapping mapping)
        {
            var newCtrl = new DataMapping.DataSourceMappingControl(
              ModelDoc, (GarveRo.DataEntityTypes.ModelDataFileMapping)mapping, this);
            // A new control is built on every call, then passed to DockSameContolsAsTabs together
            // with its type.
            DockSameContolsAsTabs(newCtrl, typeof(DataMapping.DataSourceMappingControl));
        }

        /// <summary>
        /// Only external data set files open a mapping control; any other file type is ignored.
        /// </summary>
        public void DoShowDataSourceMappingControl(IModelDataSetFile timeSeriesFile)
        {
            if (timeSeriesFile is ExternalDataSetFile extFile)
            {
                var newCtrl = new DataMapping.DataSourceMappingControl(ModelDoc, extFile, this);
                DockSameContolsAsTabs(newCtrl, typeof(DataMapping.DataSourceMappingControl));
            }
        }

        /// <summary>
        /// Shows the collection dialog modally and disposes it afterwards through the using block.
        /// The model changes only when the dialog returns OK.
        /// </summary>
        public void DoNewCollectionCmd(CapsuleTag parentTag)
        {
            using (var dlg = new CreateOrModifyCollectionDialog(ModelDoc.ModelObj.CapsuleByTag(parentTag), null))
            {
                dlg.ShowDialog(this);
                if (dlg.DialogResult == DialogResult.OK)
                {
                    string collName = dlg.CollectionName;
                    // The factory builds the operation from the name, key attribute names and
                    // mapping attribute names entered in the dialog.
                    var operation = Undoable.UndoableFactory.MakeOpForNewCollection(
                      ModelDoc, parentTag, collName, dlg.KeyAttributeNames, dlg.MappingAttributeNames);
                    DoUndoableOperation(operation);
                    // The inspector is opened on a tag built from the parent tag and the new
                    // collection's name, after the operation has created the collection.
                    DoInspectCapsuleCmd(CapsuleTag.NewForCollection(parentTag, collName));
                }
            }
        }

    }
}
