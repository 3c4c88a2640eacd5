/*
 * Shows every capsule of a model document and its elements (attributes, variables, flows,
 * references, triggers) as a read-only DevExpress grid, and exports the same flat listing to an
 * Excel workbook. UpdateGrid rebuilds the grid from the model: in Hierarchical view it builds a
 * master table of capsules related to a detail table of elements, and in Flat view a single table
 * with one row per capsule or element. Double-clicks and context menus read the focused row's
 * Component, Component Parent, Element and Element Type cells into shared fields. The menu click
 * handlers then read those fields, so each handler must run after a row has been focused that way.
 * When the model changes, the grid is rebuilt and the focused rows saved in those fields are
 * refocused.
 */
using DevExpress.Spreadsheet;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraSpreadsheet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SynoLio;
using VenUtils;
using GarveRo;

namespace GalraTia.DataVisualization
{
    /// <summary>
    /// Dockable pane whose grid layout is fixed by the view type passed at construction. The
    /// parameterless constructor leaves the view type at Hierarchical, the enum's zero value, and
    /// sets no model document, so nothing is loaded until ModelDocument is assigned.
    /// </summary>
    public class EquationReviewOverviewPane : UserControl, IDockableControl
    {
        /// <summary>
        /// Selects how UpdateGrid fills the grid. Export is accepted but UpdateGrid has no branch
        /// for it, so a pane of that type keeps whatever data source it already had.
        /// </summary>
        public enum EquationsViewType
        {
            Hierarchical,
            Flat,
            Export
        }
            
        private ModelDocument _modelDoc;
        /// <summary>
        /// Master row handle saved by the double-click and menu handlers so _model_ModelChanged can
        /// refocus it after the grid is rebuilt.
        /// </summary>
        private int _masterViewFocusedRow;
        /// <summary>
        /// Row handle inside the detail view, saved only by the detail handlers. It is used only
        /// while _isDetailedViewSelected is true.
        /// </summary>
        private int _detailViewFocusedRow;
        /// <summary>
        /// Flag indicates whether the user has double clicked on a detailed view component.
        /// </summary>
        private bool _isDetailedViewSelected;
        /// <summary>
        /// Readonly, so the view layout cannot change after construction. Equals also uses it to
        /// tell panes of the same model apart.
        /// </summary>
        private readonly EquationsViewType _equationsViewType;
        /// <summary>
        /// Flat view specific: Type of the selected node.
        /// </summary>
        private string _elementType;
        /// <summary>
        /// Flat view specific: Name of the selected node.
        /// </summary>
        private string _elementName;
        /// <summary>
        /// Capsule resolved from the last double-clicked or right-clicked row. The Edit, Show In
        /// Diagram and Inspect handlers pass it to App.
        /// </summary>
        private Capsule _selectedCapsule;
        /// <summary>
        /// Variable or attribute the last context menu was built for. It is found by element name
        /// in _selectedCapsule: first as a variable, then as an attribute if no variable matched
        /// and run results exist.
        /// </summary>
        private ICausalTreeNode _contextMenuItem;

        private IContainer components;
        private GridControl modelReviewGrid;
        private GridView gridView;
        private GridView gridViewChild;

        /// <summary>
        /// Currently active capsule in the equation review overview, whether in flat or hierarchical view.
        /// </summary>
        public Capsule TargetCapsule { get; private set; }

        /// <summary>
        /// Swapping the document moves the ModelChanged subscription from the old document to the
        /// new one, so only the current model triggers rebuilds. The grid is refilled at once.
        /// Assigning the same instance does nothing.
        /// </summary>
        public ModelDocument ModelDocument
        {
            get { return _modelDoc; }
            set
            {
                if (_modelDoc != value)
                {
                    if (_modelDoc != null) _modelDoc.ModelChanged -= _model_ModelChanged;
                    _modelDoc = value;
                    if (_modelDoc != null) _modelDoc.ModelChanged += _model_ModelChanged;
                    UpdateGrid();
                }
            }
        }

        /// <summary>
        /// Converts the Element Type text stored in the grid (a TargetTreeNodeType name, or
        /// "Reference" or "Trigger") into the node type App expects. If parsing throws for any
        /// reason, including a null type on a component-only row, the result is NotDefined instead
        /// of an exception.
        /// </summary>
        private ModelTreeNodeType ElementTypeAsEnum
        {
            get
            {
                try
                {
                    return EnumUtils.Parse<ModelTreeNodeType>(_elementType);
                }
                catch
                {
                    return ModelTreeNodeType.NotDefined;
                }
            }
        }

        public EquationReviewOverviewPane()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view type is stored before ModelDocument is assigned because that setter calls
        /// UpdateGrid, which branches on _equationsViewType. Flat view also keeps the grid's find
        /// panel always visible, since it has no grouping to browse by.
        /// </summary>
        public EquationReviewOverviewPane(ModelDocument modelDoc, IAppCommandTarget appCommandTarget, EquationsViewType equationsViewType)
            : this()
        {
            _equationsViewType = equationsViewType;
            ModelDocument = modelDoc;
            App = appCommandTarget;
            if (equationsViewType.Equals(EquationsViewType.Flat))
            {
                gridView.OptionsFind.AlwaysVisible = true;
            }
        }

        /// <summary>
        /// Rebuilds the whole grid from the model, then refocuses the saved rows. Rows are
        /// refocused by row handle, that is by position in the rebuilt table, not by which element
        /// they showed. The detail view is refocused only when the last selection was made in it.
        /// </summary>
        private void _model_ModelChanged(object sender, ModelChangedEventArgs e)
        {
            UpdateGrid();
            gridView.FocusedRowHandle = _masterViewFocusedRow;
            if (_isDetailedViewSelected)
            {
                modelReviewGrid.FocusedView = gridViewChild;
                gridViewChild.FocusedRowHandle = _detailViewFocusedRow;
            }
        }

        /// <summary>
        /// Handles double-clicks on master rows. It records the row and resolves its capsule. In
        /// Flat view it also reads the element cells and opens that element for editing. Otherwise
        /// it inspects the capsule. Example: in Flat view, a capsule's own row has no Element Type
        /// value, so _elementType is null and the capsule is inspected instead.
        /// </summary>
        private void gridView_DoubleClick(object sender, EventArgs e)
        {
            if (modelReviewGrid.FocusedView is GridView view)
            {
                var focusedRowHandle = view.FocusedRowHandle;
                _masterViewFocusedRow = focusedRowHandle;
                _isDetailedViewSelected = false;
                _selectedCapsule = GetCapsule(focusedRowHandle, view);
                if (_equationsViewType.Equals(EquationsViewType.Flat))
                {
                    _elementName = GetElementName(focusedRowHandle, view);
                    _elementType = GetElementType(focusedRowHandle, view);
                }

                if (_equationsViewType.Equals(EquationsViewType.Flat) && !string.IsNullOrWhiteSpace(_elementType))
                {
                    App.EditItemAndShowInInspectorAndDiagram(_elementName, ElementTypeAsEnum, _selectedCapsule);
                }
                else
                {
                    // Reached for every row in Hierarchical view, where master rows are capsules,
                    // and for component-only rows in Flat view.
                    App.DoInspectCapsuleCmd(_selectedCapsule.MyTag, true);
                }
            }
        }

        /// <summary>
        /// Handles double-clicks on element rows in the Hierarchical detail view. FocusedRowHandle
        /// is the element row inside the detail. SourceRowHandle is the master row the detail
        /// belongs to, so both are saved for refocusing after a rebuild.
        /// </summary>
        private void gridViewChild_DoubleClick(object sender, EventArgs e)
        {
            if (modelReviewGrid.FocusedView is GridView view)
            {
                var rowHandle = view.FocusedRowHandle;
                var focusedRowHandle = view.SourceRowHandle;
                _masterViewFocusedRow = focusedRowHandle;
                _detailViewFocusedRow = rowHandle;
                _isDetailedViewSelected = true;
                _elementName = GetElementName(rowHandle, view);
                _elementType = GetElementType(rowHandle, view);
                // The detail rows do not show the capsule directly, so the capsule is resolved
                // from the owning master row's data (its Component and Component Parent values).
                if (view.SourceRow is DataRowView row)
                {
                    _selectedCapsule = GetCapsule(row);
                    App.EditItemAndShowInInspectorAndDiagram(_elementName, ElementTypeAsEnum, _selectedCapsule);
                }
            }
        }

        /// <summary>
        /// Builds the context menu for a master row and records which capsule and element it
        /// targets. In Flat view, element rows get Edit and Show In Diagram items. Plot, data-table
        /// and causal-tracing items are added only when the model has run results. Causal-tree
        /// items are added for any variable. All other rows get a single Inspect item.
        /// </summary>
        private void gridView_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (modelReviewGrid.FocusedView is GridView view)
            {
                var focusedRowHandle = view.FocusedRowHandle;
                _masterViewFocusedRow = focusedRowHandle;
                _isDetailedViewSelected = false;
                _selectedCapsule = GetCapsule(focusedRowHandle, view);
                _elementName = GetElementName(focusedRowHandle, view);
                _elementType = GetElementType(focusedRowHandle, view);
                // Looked up by element name before the view type is checked. For an element that
                // is not a variable, this holds whatever GetVariable returns for that name, and
                // the attribute lookup below may replace it.
                _contextMenuItem = _selectedCapsule.GetVariable(_elementName);
                if (_equationsViewType.Equals(EquationsViewType.Flat))
                {
                    _elementName = GetElementName(focusedRowHandle, view);
                    _elementType = GetElementType(focusedRowHandle, view);
                }

                if (_equationsViewType.Equals(EquationsViewType.Flat) && !string.IsNullOrWhiteSpace(_elementType))
                {
                    var editItem = new DXMenuItem("Edit " + _elementType, Edit_ItemClick);
                    e.Menu.Items.Add(editItem);
                    var showDiagram = new DXMenuItem("Show In Diagram", ShowInDiagram_ItemClick);
                    e.Menu.Items.Add(showDiagram);

                    var anyRunResults = this.ModelDocument.ModelRunResults.Any();
                    // Tells the plot menu builder whether results exist for this particular item,
                    // as opposed to anyRunResults, which only says the model has any results.
                    var modelResultsContain = _modelDoc.ResultsContain(_contextMenuItem);

                    if (_contextMenuItem is Variable)
                    {
                        if (anyRunResults)
                        {
                            MenuBuilding.MenuBuilder.AddPlotMenuItems(App, _modelDoc, _contextMenuItem, (DXSubMenuItem)e.Menu, modelResultsContain);
                            MenuBuilding.MenuBuilder.AddDataTableMenuItems(App, _modelDoc, _contextMenuItem, (DXSubMenuItem)e.Menu);
                            MenuBuilding.MenuBuilder.AddCausalTracingTableMenuItem(App, _modelDoc, (Variable)_contextMenuItem, (DXSubMenuItem)e.Menu);
                        }
                        MenuBuilding.MenuBuilder.AddCausalTreeMenuItems(App, (VCausalElement)_contextMenuItem, (DXSubMenuItem)e.Menu);
                    }
                    else
                    {
                        // Items that are not variables are tried as attributes. Only a data-table
                        // item is offered, and only if results exist and an attribute with that
                        // name is found.
                        if (anyRunResults)
                        {
                            _contextMenuItem = _selectedCapsule.GetAttribute(_elementName);
                            if (_contextMenuItem != null)
                            {
                                MenuBuilding.MenuBuilder.AddDataTableMenuItems(App, _modelDoc, _contextMenuItem, (DXSubMenuItem)e.Menu);
                            }
                        }
                    }
                }
                else
                {
                    var itemInspect = new DXMenuItem("Inspect", Inspect_ItemClick);
                    e.Menu.Items.Add(itemInspect);
                }
            }
        }

        /// <summary>
        /// Same menu as the master handler builds for Flat element rows, but for Hierarchical
        /// detail rows. The capsule is taken from the owning master row, and both row handles are
        /// saved for refocusing. This view holds only element rows, so it never offers Inspect.
        /// </summary>
        private void gridViewChild_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (modelReviewGrid.FocusedView is GridView view)
            {
                var rowHandle = view.FocusedRowHandle;
                var focusedRowHandle = view.SourceRowHandle;
                _masterViewFocusedRow = focusedRowHandle;
                _detailViewFocusedRow = rowHandle;
                _isDetailedViewSelected = true;
                _elementName = GetElementName(rowHandle, view);
                _elementType = GetElementType(rowHandle, view);
                if (view.SourceRow is DataRowView row)
                {
                    _selectedCapsule = GetCapsule(row);
                    _contextMenuItem = _selectedCapsule.GetVariable(_elementName);
                    var editItem = new DXMenuItem("Edit " + _elementType, Edit_ItemClick);
                    e.Menu.Items.Add(editItem);

                    var showDiagram = new DXMenuItem("Show In Diagram", ShowInDiagram_ItemClick);
                    e.Menu.Items.Add(showDiagram);

                    var anyRunResults = this.ModelDocument.ModelRunResults.Any();
                    var modelResultsContain = _modelDoc.ResultsContain(_contextMenuItem);

                    if (_contextMenuItem is Variable)
                    {
                        if (anyRunResults)
                        {
                            MenuBuilding.MenuBuilder.AddPlotMenuItems(App, _modelDoc, _contextMenuItem, (DXSubMenuItem)e.Menu, modelResultsContain);
                            MenuBuilding.MenuBuilder.AddDataTableMenuItems(App, _modelDoc, _contextMenuItem, (DXSubMenuItem)e.Menu);
                            MenuBuilding.MenuBuilder.AddCausalTracingTableMenuItem(App, _modelDoc, (VCausalElement)_contextMenuItem, (DXSubMenuItem)e.Menu);
                        }
                        MenuBuilding.MenuBuilder.AddCausalTreeMenuItems(App, (Variable)_contextMenuItem, (DXSubMenuItem)e.Menu);
                    }
                    else
                    {
                        if (anyRunResults)
                        {
                            _contextMenuItem = _selectedCapsule.GetAttribute(_elementName);
                            if (_contextMenuItem != null)
                            {
                                MenuBuilding.MenuBuilder.AddDataTableMenuItems(App, _modelDoc, _contextMenuItem, (DXSubMenuItem)e.Menu);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Menu handlers act on the fields captured when the menu opened, not on the row focused at
        /// click time.
        /// </summary>
        private void Edit_ItemClick(object sender, EventArgs e)
        {
            App.EditItemAndShowInInspectorAndDiagram(_elementName, ElementTypeAsEnum, _selectedCapsule);
        }

        private void ShowInDiagram_ItemClick(object sender, EventArgs e)
        {
            App.ShowItemInInspectorAndDiagram(_elementName, ElementTypeAsEnum, _selectedCapsule);
        }

        private void Inspect_ItemClick(object sender, EventArgs e)
        {
            App.DoInspectCapsuleCmd(_selectedCapsule.MyTag, true);
        }

        /// <summary>
        /// Reads a cell by column caption. The result is null when the cell is empty or not a
        /// string, for example the Element cell of a component-only row in Flat view.
        /// </summary>
        private string GetElementName(int rowHandle, GridView view)
        {
            return view.GetRowCellValue(rowHandle, view.Columns["Element"]) as string;
        }

        private string GetElementType(int rowHandle, GridView view)
        {
            return view.GetRowCellValue(rowHandle, view.Columns["Element Type"]) as string;
        }

        /// <summary>
        /// Finds the row's capsule among all capsules in the model. Entity rows store an empty
        /// parent name and are matched by name alone. Other capsules are matched by name together
        /// with their parent's name. Single throws unless exactly one capsule matches.
        /// </summary>
        private Capsule GetCapsule(int currentRowHandle, GridView view)
        {
            var componentName = view.GetRowCellValue(currentRowHandle, view.Columns["Component"]) as string;
            var componentParentName = view.GetRowCellValue(currentRowHandle, view.Columns["Component Parent"]) as string;
            if (string.IsNullOrWhiteSpace(componentParentName))
            {
                return _modelDoc.ModelObj.AllCapsules.Single(capsule => capsule.Name.Equals(componentName));
            }

            return _modelDoc.ModelObj.AllCapsules.Single(capsule =>
                capsule.Name.Equals(componentName) && capsule.Parent.Name.Equals(componentParentName));
        }

        /// <summary>
        /// Same lookup as the grid-based overload, but reads a DataRowView directly. The detail
        /// handlers use it because their capsule data sits on the master row, not on the focused
        /// detail row.
        /// </summary>
        private Capsule GetCapsule(DataRowView dataSourceRowView)
        {
            var componentName = dataSourceRowView["Component"] as string;
            var componentParentName = dataSourceRowView["Component Parent"] as string;
            if (string.IsNullOrWhiteSpace(componentParentName))
            {
                return _modelDoc.ModelObj.AllCapsules.Single(capsule => capsule.Name.Equals(componentName));
            }

            var retVal = _modelDoc.ModelObj.AllCapsules.Single(capsule =>
                capsule.Name.Equals(componentName) && capsule.Parent.Name.Equals(componentParentName));
            return retVal;
        }

        /// <summary>
        /// The detail rows repeat the master row's key columns, so those columns are hidden in each
        /// expanded detail. The detail view is also made read-only and its columns are fitted to
        /// their content.
        /// </summary>
        private void gridView_MasterRowExpanded(object sender, CustomMasterRowEventArgs e)
        {
            if (gridView.GetDetailView(e.RowHandle, 0) is GridView detailView)
            {
                detailView.Columns["Component Parent"].Visible = false;
                detailView.Columns["Component"].Visible = false;
                detailView.OptionsBehavior.Editable = false;
                detailView.BestFitColumns(true);
            }
        }

        /// <summary>
        /// Expands every master row so the Hierarchical view opens with all elements visible.
        /// BeginUpdate and EndUpdate batch the expansions into one redraw. The finally block ends
        /// the update even if an expansion throws, so the view is not left suspended.
        /// </summary>
        private void ExpandAllRows()
        {
            var view = gridView;
            view.BeginUpdate();
            try
            {
                int dataRowCount = view.DataRowCount;
                for (int rowHandle = 0; rowHandle < dataRowCount; rowHandle++)
                    view.SetMasterRowExpanded(rowHandle, true);
            }
            finally
            {
                view.EndUpdate();
            }
        }

        /// <summary>
        /// Replaces the grid's data source with a freshly built table for the current view type.
        /// Column widths are reset in Flat view, and all master rows are expanded in Hierarchical
        /// view.
        /// </summary>
        public void UpdateGrid()
        {
            if (_equationsViewType.Equals(EquationsViewType.Hierarchical))
            {
                modelReviewGrid.DataSource = HierarchicalData();
                ExpandAllRows();
            }
            else if (_equationsViewType.Equals(EquationsViewType.Flat))
            {
                modelReviewGrid.DataSource = FlatData(ModelDocument);
                AdjustColumnWidth(gridView);
            }
        }

        /// <summary>
        /// Assigns one shared memo editor to every column of the given view, so each cell can show
        /// multi-line text.
        /// </summary>
        private void AddRepository(GridView view)
        {
            var repositoryMemoedit = new RepositoryItemMemoEdit();
            view.BeginUpdate();
            foreach (GridColumn col in view.Columns)
             {
                 col.ColumnEdit = repositoryMemoedit;
             }
            view.EndUpdate();
        }

        /// <summary>
        /// Gives every column a fixed width of 200 pixels. This is applied after binding, because
        /// binding creates the columns.
        /// </summary>
        private void AdjustColumnWidth(GridView view)
        {
            view.BeginUpdate();
            foreach (GridColumn col in view.Columns)
            {
                col.Width = 200;
            }
            view.EndUpdate();
        }

        /// <summary>
        /// Builds a DataSet in which capsule rows are linked to their element rows through the
        /// "ComponentElements" relation, and returns the capsule table. The grid finds the child
        /// rows through that table's DataSet. The relation name must match the level node set up in
        /// InitializeComponent, or the detail view gets no rows.
        /// </summary>
        private DataTable HierarchicalData()
        {
            // Create the master table
            var parentTable = new DataTable();
            var dataColumn1 = new DataColumn("Component", typeof(string))
            {
                Unique = false
            };
            parentTable.Columns.Add(dataColumn1);

            var dataColumn2 = new DataColumn("Component Parent", typeof(string))
            {
                Unique = false
            };
            parentTable.Columns.Add(dataColumn2);

            var parentHeader = new[] { "Component Type", "Other Properties" };
            parentTable.Columns
                .AddRange(parentHeader.Select(m => new DataColumn(m) { Unique = false })
                    .ToArray());
            // The key is (Component Parent, Component), so two capsules may share a name under
            // different parents. Adding a second capsule with the same pair raises a constraint
            // error.
            parentTable.PrimaryKey = new[] { dataColumn2, dataColumn1 };

            // Create the child table
            var childTable = new DataTable();
            // The child columns are added in the order Parent, Component, unlike the master table,
            // which has Component first. That is why master rows are added with the name first and
            // child rows with the parent name first.
            var childTableDataColumn2 = childTable.Columns.Add("Component Parent", typeof(string));
            var childTableDataColumn1 = childTable.Columns.Add("Component", typeof(string));
            var childTableHeader = new[] { "Element", "Element Type", "Expression", "Units", "Other Properties", "Description" };
            childTable.Columns
                .AddRange(childTableHeader.Select(m => new DataColumn(m) { Unique = false })
                    .ToArray());

            var dataSet = new DataSet();
            dataSet.Tables.AddRange(new[] { parentTable, childTable });
            dataSet.Relations.Add("ComponentElements", parentTable.PrimaryKey, new[]
            {
                childTableDataColumn2,
                childTableDataColumn1
            });

            // Within each component, elements are listed in this order: attributes, auxiliaries,
            // table functions, stocks each followed by their flows, other flows, data variables, aggregates,
            // references, triggers.
            foreach (var capsule in _modelDoc.ModelObj.AllCapsules)
            {
                string componentParentName;
                if (capsule is EntityType)
                {
                    // Entities have no parent in the grid, so their parent name is stored as
                    // empty. Their Other Properties value combines the flags. Example: an entity
                    // that is both singular and a data entity gets "singleton, data entity"; one
                    // with neither flag gets null.
                    var entity = capsule as EntityType;
                    string otherProps = null;

                    if (entity.IsSingular) otherProps = "singleton";
                    if (entity.IsDataEntity)
                    {
                        if (string.IsNullOrEmpty(otherProps)) otherProps = "data entity";
                        else otherProps += ", data entity";
                    }

                    componentParentName = "";
                    parentTable.Rows.Add(capsule.Name, componentParentName, "Entity", otherProps);
                }
                else
                {
                    componentParentName = capsule.Parent.Name;
                    // Non-entity rows supply only three values, so their Other Properties cell is
                    // left empty.
                    parentTable.Rows.Add(capsule.Name, componentParentName, capsule.TargetTreeNodeType.ToString());
                }

                foreach (var attribute in capsule.AllAttributes)
                {
                    childTable.Rows.Add(componentParentName, capsule.Name, attribute.Name
                        , attribute.TargetTreeNodeType.ToString(), attribute.EquationText, "", attribute.IsKey ? "key" : ""
                        , attribute.Description);
                }

                // Macro variables are listed only when the user preference for showing macro
                // variables in inspectors is on. Stocks and flows below follow the same rule.
                foreach (var auxVar in capsule.AllVariables.OfType<AuxiliaryVariable>())
                {
                    if (!auxVar.IsMacroVariable ||
                        _modelDoc.UserPrefs.MacroVarsInInspectors)
                    {
                        childTable.Rows.Add(componentParentName, capsule.Name, auxVar.Name
                            , (auxVar).TargetTreeNodeType.ToString(), auxVar.EquationText
                            , auxVar.Units, auxVar.IsConstant ? "Constant Value" : "Value"
                            , auxVar.Description);
                    }
                }

                foreach (var tableFunction in capsule.AllVariables.OfType<TableFunction>())
                {
                    childTable.Rows.Add(componentParentName, capsule.Name, tableFunction.Name
                        , tableFunction.TargetTreeNodeType.ToString(), tableFunction.EquationText
                        , tableFunction.Units, "", tableFunction.Description);
                }

                foreach (var stockVar in capsule.AllVariables.OfType<StockVariable>())
                {
                    if (!stockVar.IsMacroVariable ||
                        _modelDoc.UserPrefs.MacroVarsInInspectors)
                    {
                        childTable.Rows.Add(componentParentName, capsule.Name, stockVar.Name
                            , stockVar.TargetTreeNodeType.ToString(), stockVar.EquationText
                            , stockVar.Units, "", stockVar.Description);
                        // Flows are listed right after a stock they connect to: inflows first,
                        // then outflows. A flow joining two stocks of this capsule appears twice.
                        // A flow tied only to a hidden macro stock never appears.
                        foreach (var flowVar in capsule.AllVariables.OfType<FlowVariable>()
                            .Where(m => m.ToStock == stockVar.Name).ToList())
                        {
                            if (!flowVar.IsMacroVariable ||
                        _modelDoc.UserPrefs.MacroVarsInInspectors)
                            {
                                childTable.Rows.Add(componentParentName, capsule.Name, flowVar.Name
                                    , flowVar.TargetTreeNodeType.ToString(), flowVar.EquationText
                                    , flowVar.Units, "Inflow (" + stockVar.Name + ")"
                                    , flowVar.Description);
                            }
                        }

                        foreach (var flowVar in capsule.AllVariables.OfType<FlowVariable>()
                            .Where(m => m.FromStock == stockVar.Name).ToList())
                        {
                            if (!flowVar.IsMacroVariable ||
                        _modelDoc.UserPrefs.MacroVarsInInspectors)
                            {
                                childTable.Rows.Add(componentParentName, capsule.Name, flowVar.Name
                                    , flowVar.TargetTreeNodeType.ToString(), flowVar.EquationText
                                    , flowVar.Units, "Outflow (" + stockVar.Name + ")"
                                    , flowVar.Description);
                            }
                        }
                    }
                }

                // Flows tied to no stock of this capsule (from cloud to cloud).
                foreach (var flowVar in UnstockedFlows(capsule))
                {
                    if (!flowVar.IsMacroVariable ||
                        _modelDoc.UserPrefs.MacroVarsInInspectors)
                    {
                        childTable.Rows.Add(componentParentName, capsule.Name, flowVar.Name
                            , flowVar.TargetTreeNodeType.ToString(), flowVar.EquationText
                            , flowVar.Units, "", flowVar.Description);
                    }
                }

                foreach (var dataVar in capsule.AllVariables.OfType<DataVariable>())
                {
                    childTable.Rows.Add(componentParentName, capsule.Name, dataVar.Name
                        , dataVar.TargetTreeNodeType.ToString(), dataVar.EquationText
                        , dataVar.Units, dataVar.InterpolationMethod
                        , dataVar.Description);
                }

                foreach (var aggrVar in capsule.AllVariables.OfType<AggregateVariable>())
                {
                    childTable.Rows.Add(componentParentName, capsule.Name, aggrVar.Name
                        , aggrVar.TargetTreeNodeType.ToString(), aggrVar.AggregateFunction
                        , aggrVar.Units, "Target Variable: " + aggrVar.TargetVariableName
                        , aggrVar.Description);
                }

                // Joins a reference's conditions into one Expression text. Example: two conditions
                // give "Condition: k1 v1, Condition: k2 v2". A reference with no conditions gets
                // an empty Expression.
                foreach (var aggrVar in capsule.AllReferences)
                {
                    var sb = new StringBuilder();
                    var isFirstCondition = true;
                    foreach (var condition in aggrVar.Conditions)
                    {
                        if (isFirstCondition)
                        {
                            isFirstCondition = false;
                            sb.Append("Condition: " + condition.Key + " " + condition.Value.UserText);
                        }
                        else
                        {
                            sb.Append(", Condition: " + condition.Key + " " + condition.Value.UserText);
                        }
                    }
                    childTable.Rows.Add(componentParentName, capsule.Name, aggrVar.Name
                        , "Reference", sb
                        , "", "Target Type: " + aggrVar.SecondaryTreeNode.Name
                        , aggrVar.Description);
                }

                // The Other Properties cell for a trigger combines the action to invoke, the
                // schedule type and the sequence number into one readable text.
                foreach (var aggrVar in capsule.AllTriggers)
                {
                    childTable.Rows.Add(componentParentName, capsule.Name, aggrVar.Name
                        , "Trigger", aggrVar.ConditionExpression, ""
                        , "Action to Invoke: " + aggrVar.ActionRefToInvoke + ", When: " + aggrVar.ScheduleType.ToString() + ", Sequence No.: " + aggrVar.SequenceNumber.ToString()
                        , aggrVar.Description);
                }
            }

            return parentTable;
        }

        /// <summary>
        /// Returns the flows whose To and From stock names both differ from the names of every
        /// stock in the capsule. Stock names are compared whether or not the stock is a macro
        /// variable. The list is built once per call, so later changes to the capsule do not affect
        /// the result.
        /// </summary>
        private static IEnumerable<FlowVariable> UnstockedFlows(Capsule capsule)
        {
            var stocks = capsule.AllVariables.OfType<StockVariable>().Select(m => m.Name).ToList();
            return capsule.AllVariables.OfType<FlowVariable>().Where(m => !stocks.Contains(m.ToStock) && !stocks.Contains(m.FromStock)).ToList();
        }

        /// <summary>
        /// Builds one flat table that lists, for each capsule, first a row with only the component
        /// columns filled, then one row per element with the component columns repeated. Elements
        /// are taken in the same order and with the same macro filter as in HierarchicalData. The
        /// table has no relations, so the grid's detail level never shows rows in Flat view. It is
        /// static so ExportToExcelFile can build the same table without a pane.
        /// </summary>
        private static DataTable FlatData(ModelDocument modelDocument)
        {
            // Create parent table (IE: Group by component)
            var parentTable = new DataTable();
            parentTable.Columns.Add("Component", typeof(string));
            parentTable.Columns.AddRange(new[] { "Component Parent", "Component Type", "Component Properties", "Element"
                , "Element Type", "Expression", "Units", "Element Properties", "Description" }.Select(m => new DataColumn(m) { Unique = false }).ToArray());

            var dataSet = new DataSet();
            dataSet.Tables.AddRange(new[] { parentTable });

            foreach (var capsule in modelDocument.ModelObj.AllCapsules)
            {
                string otherProps = null;
                string componentParentName;
                var componentType = capsule.TargetTreeNodeType.ToString();
                if (capsule is EntityType)
                {
                    componentType = "Entity";
                    var entity = capsule as EntityType;
                    if ((capsule as EntityType).IsSingular) otherProps = "singleton";
                    if (entity.IsDataEntity)
                    {
                        if (string.IsNullOrEmpty(otherProps)) otherProps = "data entity";
                        else otherProps += ", data entity";
                    }
                    componentParentName = "";
                }
                else
                {
                    componentParentName = capsule.Parent.Name;
                }

                // Component-only row. Its four values leave every element column empty, which is
                // how the double-click and menu handlers tell a component row from an element row.
                parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps);

                foreach (var attribute in capsule.AllAttributes)
                {
                    parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps, attribute.Name
                        , attribute.TargetTreeNodeType.ToString(), attribute.EquationText, "", attribute.IsKey ? "key" : "", attribute.Description);
                }

                foreach (var auxVar in capsule.AllVariables.OfType<AuxiliaryVariable>())
                {
                    if (!auxVar.IsMacroVariable ||
                        modelDocument.UserPrefs.MacroVarsInInspectors)
                    {
                        parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps, auxVar.Name, auxVar.TargetTreeNodeType.ToString(), auxVar.EquationText
                            , auxVar.Units, auxVar.IsConstant ? "Constant Value" : "Value", auxVar.Description);
                    }
                }

                foreach (var tableFunction in capsule.AllVariables.OfType<TableFunction>())
                {
                    parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps, tableFunction.Name, tableFunction.TargetTreeNodeType.ToString(), tableFunction.EquationText
                        , tableFunction.Units, "", tableFunction.Description);
                }

                foreach (var stockVar in capsule.AllVariables.OfType<StockVariable>())
                {
                    if (!stockVar.IsMacroVariable ||
                        modelDocument.UserPrefs.MacroVarsInInspectors)
                    {
                        parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps, stockVar.Name, stockVar.TargetTreeNodeType.ToString(), stockVar.EquationText
                            , stockVar.Units, "", stockVar.Description);
                        // Inflows are listed first, then outflows, both right after their stock. A
                        // flow connecting two stocks in the same capsule is therefore listed under
                        // each of them.
                        foreach (var flowVar in capsule.AllVariables.OfType<FlowVariable>()
                            .Where(m => m.ToStock == stockVar.Name).ToList())
                        {
                            if (!flowVar.IsMacroVariable ||
                                modelDocument.UserPrefs.MacroVarsInInspectors)
                            {
                                parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps, flowVar.Name, flowVar.TargetTreeNodeType.ToString(), flowVar.EquationText
                                    , flowVar.Units, "Inflow (" + stockVar.Name + ")", flowVar.Description);
                            }
                        }

                        foreach (var flowVar in capsule.AllVariables.OfType<FlowVariable>()
                            .Where(m => m.FromStock == stockVar.Name).ToList())
                        {
                            if (!flowVar.IsMacroVariable ||
                                modelDocument.UserPrefs.MacroVarsInInspectors)
                            {
                                parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps, flowVar.Name, flowVar.TargetTreeNodeType.ToString(), flowVar.EquationText
                                    , flowVar.Units, "Outflow (" + stockVar.Name + ")", flowVar.Description);
                            }
                        }
                    }
                }

                // Flows not attached to any stock of this capsule are added after all stock
                // groups, so they are not lost from the listing.
                foreach (var flowVar in UnstockedFlows(capsule))
                {
                    if (!flowVar.IsMacroVariable ||
                        modelDocument.UserPrefs.MacroVarsInInspectors)
                    {
                        parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps, flowVar.Name, flowVar.TargetTreeNodeType.ToString(), flowVar.EquationText
                            , flowVar.Units, "", flowVar.Description);
                    }
                }

                foreach (var dataVar in capsule.AllVariables.OfType<DataVariable>())
                {
                    parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps, dataVar.Name, dataVar.TargetTreeNodeType.ToString(), dataVar.EquationText
                        , dataVar.Units, dataVar.InterpolationMethod, dataVar.Description);
                }

                foreach (var aggrVar in capsule.AllVariables.OfType<AggregateVariable>())
                {
                    parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps, aggrVar.Name, aggrVar.TargetTreeNodeType.ToString(), aggrVar.AggregateFunction
                        , aggrVar.Units, "Target Variable: " + aggrVar.TargetVariableName, aggrVar.Description);
                }

                foreach (var aggrVar in capsule.AllReferences)
                {
                    var sb = new StringBuilder();
                    var isFirstCondition = true;
                    foreach (var condition in aggrVar.Conditions)
                    {
                        if (isFirstCondition)
                        {
                            isFirstCondition = false;
                            sb.Append("Condition: " + condition.Key + " " + condition.Value.UserText);
                        }
                        else
                        {
                            sb.Append(", Condition: " + condition.Key + " " + condition.Value.UserText);
                        }
                    }
                    parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps, aggrVar.Name, "Reference", sb
                        , "", "Target Type: " + aggrVar.SecondaryTreeNode.Name, aggrVar.Description);
                }

                foreach (var aggrVar in capsule.AllTriggers)
                {
                    parentTable.Rows.Add(capsule.Name, componentParentName, componentType, otherProps, aggrVar.Name, "Trigger", aggrVar.ConditionExpression
                        , "", "Action to Invoke: " + aggrVar.ActionRefToInvoke + ", When: " + aggrVar.ScheduleType.ToString() + ", Sequence No.: " + aggrVar.SequenceNumber.ToString()
                        , aggrVar.Description);
                }
            }

            return parentTable;
        }

        /// <summary>
        /// Exports the two-dimensional table containing component infomation to an Excel file.
        /// </summary>
        /// <param name="modelDocument">Contains the necessary data to process the equation.</param>
        /// <param name="fileName">Path to the excel file in which the export operation will be performed.</param>
        public static void ExportToExcelFile(ModelDocument modelDocument, string fileName)
        {
            // Path.GetExtension returns the extension with its leading dot, for example ".xlsx". A
            // name without an extension is treated as XLSX and saved under the name as given.
            var extension = Path.GetExtension(fileName);
            if (string.IsNullOrEmpty(extension))
            {
                extension = "XLSX";
            }

            // A SpreadsheetControl is created only to build and save the workbook, and the using
            // block disposes it afterwards. It is never shown.
            using (var spreadsheetControl = new SpreadsheetControl())
            {
                spreadsheetControl.CreateNewDocument();
                var workbook = spreadsheetControl.Document;

                spreadsheetControl.BeginUpdate();
                var worksheet = workbook.Worksheets[0];
                var table = FlatData(modelDocument);
                // Passing true writes the DataTable's column names as a header row starting at
                // cell A1, with the data below.
                worksheet.Import(table, true, 0, 0);
                worksheet.DefaultColumnWidthInCharacters = 30;
                workbook.Worksheets.ActiveWorksheet = workbook.Worksheets[0];
                spreadsheetControl.EndUpdate();
                // The format is chosen by a case-insensitive ending match. Example: "model.xls"
                // gives ".xls", which does not end with "XLSX", so the XLS branch saves it. An
                // extension such as ".csv" matches neither branch and no file is written.
                if (extension.EndsWith("XLSX", StringComparison.InvariantCultureIgnoreCase))
                {
                    spreadsheetControl.SaveDocument(fileName, DocumentFormat.Xlsx);
                }
                else if (extension.EndsWith("XLS", StringComparison.InvariantCultureIgnoreCase))
                {
                    spreadsheetControl.SaveDocument(fileName, DocumentFormat.Xls);
                }
            }
        }

        /// <summary>
        /// Does nothing until a window proxy has been set. The WinProxy setter calls this method,
        /// so the caption and tab text are applied as soon as the pane is docked.
        /// </summary>
        public void UpdateWindowDressing()
        {
            if (WinProxy != null)
            {
                WinProxy.SetCaption("Equations for - " + Text);
                WinProxy.SetTabText(Text);
            }
        }

        private IWinStyleProxy _winProxy;
        /// <summary>
        /// Can be set only once. A second assignment throws, even if it assigns null or the same
        /// proxy.
        /// </summary>
        public IWinStyleProxy WinProxy
        {
            get { return _winProxy; }
            set
            {
                if (_winProxy != null) throw new InvalidOperationException("Already set!");
                _winProxy = value;
                UpdateWindowDressing();
            }
        }
        public IAppCommandTarget App { get; set; }

        /// <summary>
        /// Two panes are treated as the same when they show a model with the same name in the same
        /// view type. This lets the docking host find an existing pane instead of opening a
        /// duplicate. The argument's ModelDocument must not be null, or the comparison throws.
        /// </summary>
        public bool Equals(IDockableControl panel)
        {
            // Panes match on model name and view type.
            if (panel is EquationReviewOverviewPane && ((EquationReviewOverviewPane)panel).ModelDocument.ModelName == ModelDocument.ModelName
                && ((EquationReviewOverviewPane)panel)._equationsViewType == _equationsViewType) return true;
        
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes from the model so that a disposed pane no longer receives ModelChanged
            // events and is not kept alive by the document's event.
            if (disposing && _modelDoc != null) _modelDoc.ModelChanged -= _model_ModelChanged;
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with two views: gridView as the master view, and gridViewChild as the
        /// template for the detail level bound to the "ComponentElements" relation. It also wires
        /// the double-click, context-menu and row-expansion handlers of both views to this pane.
        /// </summary>
        private void InitializeComponent()
        {
            var gridLevelNode = new GridLevelNode();
            this.gridViewChild = new GridView();
            this.modelReviewGrid = new GridControl();
            this.gridView = new GridView();
            ((ISupportInitialize)(this.gridViewChild)).BeginInit();
            ((ISupportInitialize)(this.modelReviewGrid)).BeginInit();
            ((ISupportInitialize)(this.gridView)).BeginInit();
            this.SuspendLayout();
            // 
            // gridViewChild
            // 
            this.gridViewChild.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            this.gridViewChild.GridControl = this.modelReviewGrid;
            this.gridViewChild.Name = "gridViewChild";
            this.gridViewChild.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewChild.BestFitColumns(true);
            this.gridViewChild.OptionsView.ColumnAutoWidth = false;
            this.gridViewChild.OptionsView.ColumnHeaderAutoHeight = DefaultBoolean.True;
            this.gridViewChild.OptionsView.RowAutoHeight = true;
            this.gridViewChild.PopupMenuShowing += new PopupMenuShowingEventHandler(this.gridViewChild_PopupMenuShowing);
            this.gridViewChild.DoubleClick += new EventHandler(this.gridViewChild_DoubleClick);
            // 
            // modelReviewGrid
            // 
            this.modelReviewGrid.Dock = DockStyle.Fill;
            gridLevelNode.LevelTemplate = this.gridViewChild;
            gridLevelNode.RelationName = "ComponentElements";
            this.modelReviewGrid.LevelTree.Nodes.AddRange(new GridLevelNode[] { gridLevelNode });
            this.modelReviewGrid.Location = new Point(0, 0);
            this.modelReviewGrid.MainView = this.gridView;
            this.modelReviewGrid.Name = "modelReviewGrid";
            this.modelReviewGrid.Size = new Size(833, 411);
            this.modelReviewGrid.TabIndex = 0;
            this.modelReviewGrid.ViewCollection.AddRange(new BaseView[] { this.gridView, this.gridViewChild });
            // 
            // gridView
            // 
            this.gridView.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            this.gridView.GridControl = this.modelReviewGrid;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsBehavior.ReadOnly = true;
            this.gridView.OptionsDetail.ShowDetailTabs = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsView.RowAutoHeight = true;
            this.gridView.BestFitColumns(true);
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ColumnHeaderAutoHeight = DefaultBoolean.True;
            this.gridView.MasterRowExpanded += new CustomMasterRowEventHandler(this.gridView_MasterRowExpanded);
            this.gridView.PopupMenuShowing += new PopupMenuShowingEventHandler(this.gridView_PopupMenuShowing);
            this.gridView.DoubleClick += new EventHandler(this.gridView_DoubleClick);
            // 
            // EquationReviewOverviewPane
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.modelReviewGrid);
            this.Name = "EquationReviewOverviewPane";
            this.Size = new Size(833, 411);
            ((ISupportInitialize)(this.gridViewChild)).EndInit();
            ((ISupportInitialize)(this.modelReviewGrid)).EndInit();
            ((ISupportInitialize)(this.gridView)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
