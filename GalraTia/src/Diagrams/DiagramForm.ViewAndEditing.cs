/*
 * Holds the view and editing part of a diagram window. InitializeGoView must run after
 * construction: it links the view to the capsule's named diagram and the palette, then fills the
 * title and header grids through UpdateForModelChanges. Model edits go through the App command
 * target using the owner tag and member name. Diagram-only nodes and control nodes are added
 * straight to the view at the last click point. ShowContextMenu chooses a menu from the selection
 * and node type after adjusting which items are visible, and clicks in the header grids select the
 * nodes of the item named in a row's first cell.
 */
namespace GalraTia.Diagrams
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraBars;
    using GalraTia.ModelChangeDescriptors;
    using GalraTia.Undoable;
    using GarveRo;
    using Northwoods.Go;
    using SynoLio;
    using VE_RuntimeManager.ModelInput;

    /// <summary>
    /// The window of one diagram of a capsule: the view with its palette, the header grids of the
    /// capsule's attributes and references, the toolbar and the context menus.
    /// </summary>
    public partial class DiagramForm
    {
        /// <summary>
        /// Null until App is set, and the handlers that call App rely on it being set.
        /// </summary>
        private IAppCommandTarget _app;
        /// <summary>
        /// These flags mirror what is shown, so the toggle handlers can flip the current state.
        /// </summary>
        private bool _showGrids = true;
        private bool _showPalette = true;
        private bool _showToolbar = true;

        /// <summary>
        /// Only stores the document, capsule and diagram name; InitializeGoView does the wiring.
        /// </summary>
        public DiagramForm(ModelDocument theModelDoc, Capsule owner, string diagramName)
        {
            InitializeComponent();
            TheModelDoc = theModelDoc;
            MyOwner = owner;
            DiagramName = diagramName;
        }

        /// <summary>The setter also passes the target to the view and the palette's view.</summary>
        public IAppCommandTarget App
        {
            get => _app;
            set
            {
                _app = value;
                diagramGoView1.App = value;
            }
        }

        public ModelDocument TheModelDoc { get; }

        public Capsule MyOwner { get; }

        public string DiagramName { get; }

        public DiagramGoView MyView => diagramGoView1;

        public ContextMenuStrip DiagramMultiSliderStrip => contextMenu_MultiSlider;

        /// <summary>
        /// Null when the runtime context's input manager is not a ModelInputDataManager.
        /// </summary>
        public InputDataFromGuiManager MyInputDataFromGuiManager => (TheModelDoc.CurrentRuntimeContext.MyModelInputDataManager as ModelInputDataManager)?.MyInputDataFromGuiManager;

        /// <summary>Gives the view its diagram and shows the diagram's nodes and the header grids.</summary>
        public void InitializeGoView()
        {
            diagramGoView1.TheModelDoc = TheModelDoc;
            diagramGoView1.MyOwner = MyOwner;
            diagramGoView1.MyDiagram = MyOwner.GetDiagram(DiagramName);
            diagramGoView1.MyForm = this;
            diagramGoView1.MyPaletteView = diagramNodesPalettePane1.Palette;
            diagramNodesPalettePane1.Palette.DiagramView = diagramGoView1;
            // An empty change list simply forces a full refresh of the title, grids and view.
            UpdateForModelChanges(Enumerable.Empty<IModelChangeDescriptor>());
        }

        /// <summary>
        /// Every call rebuilds the title and both header lists from the capsule's current
        /// attributes and references, then refreshes the view.
        /// </summary>
        public void UpdateForModelChanges(IEnumerable<IModelChangeDescriptor> changes)
        {
            Text = MyOwner.Name + " : " + DiagramName;
            var lists = new DS_CapsuleLists();
            foreach (var attr in MyOwner.AllAttributes)
                lists.Attributes.AddAttributesRow(attr.Name, attr.BaseTypeName, attr.IsKey);
            foreach (var vref in MyOwner.AllReferences)
                lists.References.AddReferencesRow(vref.Name, vref.TargetType, vref.ConditionString());
            // The grids are unbound while their lists are replaced: Mono's grid fails to move its current row into an emptied list.
            dataGridView_Attributes.DataSource = dg_References.DataSource = null;
            attributesDataTableBindingSource.DataSource = lists.Attributes;
            referencesDataTableBindingSource1.DataSource = lists.References;
            dataGridView_Attributes.DataSource = attributesDataTableBindingSource;
            dg_References.DataSource = referencesDataTableBindingSource1;
            diagramGoView1.UpdateForModelChanges();
        }

        public void DoCut() => diagramGoView1.EditCut();

        public void DoCopy() => diagramGoView1.EditCopy();

        public void DoPaste() => diagramGoView1.DoPaste(false);

        public void DoPasteAsNew() => diagramGoView1.DoPaste(true);

        public void SetGridsVisibility(bool show)
        {
            _showGrids = show;
            splitContainer1_Header.Panel1Collapsed = !show;
        }

        public void SetToolbarVisibility(bool show)
        {
            _showToolbar = show;
            toolBarDx.Visible = show;
            // The menu text follows the state, so it always offers the opposite of what is shown.
            toggleToolbarMenuItem.Text = show ? "Hide Toolbar" : "Show Toolbar";
        }

        /// <summary>The flow link with this part ID, or, with byLabel, the flow link whose mid-label has it.</summary>
        public DiagramLink GetDiagramLink(int partID, bool byLabel) =>
            diagramGoView1.Document.OfType<DiagramLink>().FirstOrDefault(l => byLabel ? (l.MidLabel as IDiagramNode)?.PartID == partID : l.PartID == partID);

        /// <summary>The model item a node shows: in the diagram's capsule, or in the capsule its reference leads to.</summary>
        public IModelTreeNode GetItemFromNode(IDiagramNode bnode)
        {
            // A node with a reference name stands for an item of another capsule, found through
            // GetFirstNodeReference's BaseTypeTag. UpdateItemNodeMenuItems treats a null result as
            // a missing item.
            var owner = string.IsNullOrEmpty(bnode.ReferenceName) ? MyOwner : TheModelDoc.ModelObj.CapsuleByTag(GetFirstNodeReference(bnode).BaseTypeTag);
            return TheModelDoc.ModelObj.GetModelItem(owner.MyTag, bnode.NodeType, bnode.MemberName);
        }

        public void EditVariableNode(IDiagramNode bnode) => App.DoEditVariableCmd(bnode.OwnerTag, bnode.MemberName);

        public void EditAttributeNode(IDiagramNode bnode) => App.DoEditAttributeCmd(bnode.OwnerTag, bnode.MemberName);

        /// <summary>Points the node's image at a file that loads as an image, through one undoable step.</summary>
        public void EditImageNode(IDiagramNode bnode, string fileName)
        {
            // Loading and disposing the image right away makes an unreadable or non-image file
            // throw here, before any model change.
            Image.FromFile(fileName).Dispose();
            var image = MyOwner.GetImage(bnode.MemberName);
            // The current source, the new file name and a setter for the image are handed to the
            // undoable operation, which applies the change through App.
            App.DoUndoableOperation(new ChangeModelPropertyOp<string>(TheModelDoc, image.ImageSource, fileName, (model, source) => image.ImageSource = source));
            // ImageSelector reloads its picture only because the source path is now different.
            diagramGoView1.UpdateForModelChanges();
        }

        /// <summary>
        /// Null when the primary selection is not an IDiagramNode. The menu handlers that use it
        /// expect a node.
        /// </summary>
        private IDiagramNode PrimarySelection => diagramGoView1.Selection.Primary as IDiagramNode;

        /// <summary>
        /// Document coordinates of the last input, so new nodes appear where the context menu was
        /// opened.
        /// </summary>
        private PointF ClickPoint => diagramGoView1.LastInput.DocPoint;

        private void DiagramForm_Activated(object sender, EventArgs e) => diagramGoView1.Focus();

        private void CutMenuItem_Click(object sender, EventArgs e) => DoCut();

        private void copyMenuItem_Click(object sender, EventArgs e) => DoCopy();

        private void pasteMenuItem_Click(object sender, EventArgs e) => DoPaste();

        private void button_ToggleGrids_ItemClick(object sender, ItemClickEventArgs e) => SetGridsVisibility(!_showGrids);

        private void button_HideToolbar_ItemClick(object sender, ItemClickEventArgs e) => SetToolbarVisibility(false);

        private void toggleToolbarMenuItem_Click(object sender, EventArgs e) => SetToolbarVisibility(!_showToolbar);

        /// <summary>
        /// Model-item nodes are added with AddNewNode at the right-click point.
        /// </summary>
        private void newStockMenuItem_Click(object sender, EventArgs e) => diagramGoView1.AddNewNode(NodeTypes.Stock, ClickPoint);

        private void newFlowMenuItem_Click(object sender, EventArgs e) => diagramGoView1.AddNewNode(NodeTypes.Flow, ClickPoint);

        private void newAuxiliaryMenuItem_Click(object sender, EventArgs e) => diagramGoView1.AddNewNode(NodeTypes.Auxiliary, ClickPoint);

        /// <summary>
        /// Commands for new model items take only the capsule's tag.
        /// </summary>
        private void newAttributeMenuItem_Click(object sender, EventArgs e) => App.DoNewAttributeCmd(MyOwner.MyTag);

        private void newAggregateMenuItem_Click(object sender, EventArgs e) => App.DoNewAggregateVarCmd(MyOwner.MyTag);

        private void newTableFunctionMenuItem_Click(object sender, EventArgs e) => App.DoNewTableFunctionCmd(MyOwner.MyTag);

        private void newDataVariableMenuItem_Click(object sender, EventArgs e) => App.DoNewDataVarCmd(MyOwner.MyTag);

        private void newTriggerMenuItem_Click(object sender, EventArgs e) => App.DoNewTriggerCmd(MyOwner.MyTag);

        private void NewDiagramMenuItem_Click(object sender, EventArgs e) => App.DoNewDiagramCmd(MyOwner.MyTag);

        /// <summary>
        /// Clouds, labels and notes exist only on the diagram, so they are added without any model
        /// command.
        /// </summary>
        private void NewCloudMenuItem_Click(object sender, EventArgs e) => diagramGoView1.AddDiagramOnlyNode(NodeTypes.Cloud, ClickPoint);

        private void NewLabelMenuItem_Click(object sender, EventArgs e) => diagramGoView1.AddDiagramOnlyNode(NodeTypes.Label, ClickPoint);

        private void NewNoteMenuItem_Click(object sender, EventArgs e) => diagramGoView1.AddDiagramOnlyNode(NodeTypes.Note, ClickPoint);

        /// <summary>
        /// Control nodes get a factory that receives a name and builds the matching model
        /// definition.
        /// </summary>
        private void newButtonMenuItem_Click(object sender, EventArgs e) => diagramGoView1.AddControlNode(NodeTypes.Button, name => new VButton(name), ClickPoint);

        private void newImageMenuItem_Click(object sender, EventArgs e) => diagramGoView1.AddControlNode(NodeTypes.Image, name => new VImage(name), ClickPoint);

        private void newMultiSliderMenuItem_Click(object sender, EventArgs e) => diagramGoView1.AddControlNode(NodeTypes.MultiSlider, name => new VMultiSlider(name), ClickPoint);

        private void NewChartMenuItem_Click(object sender, EventArgs e) => diagramGoView1.AddControlNode(NodeTypes.Plot, name => new GarveRo.Charting.VChartDefinition(name), ClickPoint);

        /// <summary>
        /// Creates the missing variable under the node's own owner and name, then opens it for
        /// editing.
        /// </summary>
        private void createVariableMenuItem_Click(object sender, EventArgs e)
        {
            var bn = PrimarySelection;
            App.DoNewAuxiliaryVarCmd(bn.OwnerTag, bn.MemberName);
            EditVariableNode(bn);
        }

        private void createAttributeMenuItem_Click(object sender, EventArgs e)
        {
            var bn = PrimarySelection;
            App.DoNewAttributeCmd(bn.OwnerTag, bn.MemberName);
        }

        private void createTriggerMenuItem_Click(object sender, EventArgs e)
        {
            var bn = PrimarySelection;
            App.DoNewTriggerCmd(bn.OwnerTag, bn.MemberName);
        }

        private void editVariableMenuItem_Click(object sender, EventArgs e) => EditVariableNode(PrimarySelection);

        private void editAttributeMenuItem_Click(object sender, EventArgs e) => EditAttributeNode(PrimarySelection);

        private void editTriggerMenuItem_Click(object sender, EventArgs e) => EditTriggerNode(PrimarySelection);

        private void editReferenceMenuItem_Click(object sender, EventArgs e) => App.DoEditReferenceCmd(MyOwner.MyTag, GetFirstNodeReference(PrimarySelection).Name);

        /// <summary>
        /// The cast requires the trigger's invoked action to be a capsule, which is then inspected
        /// without showing its diagram.
        /// </summary>
        private void editInvokedActionMenuItem_Click(object sender, EventArgs e)
        {
            var action = MyOwner.GetTrigger(PrimarySelection.MemberName).GetInvokedAction();
            App.DoInspectCapsuleCmd(((Capsule)action).MyTag, showDiagram: false);
        }

        private void deleteVariableFromModelMenuItem_Click(object sender, EventArgs e)
        {
            var bn = PrimarySelection;
            App.DoDeleteVariableCmd(bn.OwnerTag, bn.MemberName);
        }

        private void removeFromDiagramMenuItem_Click(object sender, EventArgs e) => diagramGoView1.DeleteSelectedItems(false);

        private void renameMenuItem_Click(object sender, EventArgs e) => diagramGoView1.EditObject((GoObject)PrimarySelection);

        /// <summary>Shows the item's own (primary) node, in whatever diagram of its capsule holds it.</summary>
        private void showPrimaryNodeMenuItem_Click(object sender, EventArgs e) => App.DoSelectItemInDiagram(GetItemFromNode(PrimarySelection).ToLocator());

        /// <summary>Shows the variable an aggregate sums, in its home diagram.</summary>
        private void ShowBaseVarForAggMenuItem_Click(object sender, EventArgs e)
        {
            // The cast needs an aggregate node. This item is visible only for aggregate nodes,
            // because NodeContextMenu sets its visibility by node type.
            var agg = (AggregateVariable)GetItemFromNode(PrimarySelection);
            // The target name may point into another capsule. The resolver returns that capsule
            // and the bare variable name.
            TheModelDoc.ModelObj.ResolveReferencedItemName(MyOwner, agg.TargetVariableName, out Capsule capsule, out string name);
            App.DoSelectItemInDiagram(capsule.GetVariable(name).ToLocator());
        }

        private void convertToPrimaryMenuItem_Click(object sender, EventArgs e) => diagramGoView1.ConvertToPrimary(PrimarySelection);

        /// <summary>
        /// The node's item must be an ICausalTreeNode for the line plot command.
        /// </summary>
        private void lineChartMenuItem_Click(object sender, EventArgs e) => App.DoLinePlotCmd((ICausalTreeNode)GetItemFromNode(PrimarySelection), MyOwner.MyTag);

        /// <summary>
        /// Shows the menu for a right click at a point of the view: the diagram's menu on the
        /// background, the menu for several objects when more than one is selected, else the menu
        /// of the node's kind (a flow link has its flow's).
        /// </summary>
        public void ShowContextMenu(GoObject obj, Point viewPoint)
        {
            var selected = diagramGoView1.Selection.ToList();
            // The multi-object items are prepared only when an object is clicked while several are
            // selected.
            if (obj != null && selected.Count > 1)
                UpdateMultipleObjsContextMenuItems(selected);
            // A background click shows the diagram menu whatever is selected. Example: with two
            // nodes selected, a right-click on one gives contextMenu_MultipleObjs; with one
            // selected, the menu is that node's. A node type without a menu shows nothing.
            var menu = obj == null ? contextMenu_DiagramViewBackground : selected.Count > 1 ? contextMenu_MultipleObjs : NodeContextMenu(GetNodeOfSelection());
            menu?.Show(diagramGoView1, viewPoint);
        }

        /// <summary>
        /// Item-node kinds set the visibility of their create, edit, reference and primary entries
        /// first, so a shared strip matches the node that was clicked.
        /// </summary>
        private ContextMenuStrip NodeContextMenu(IDiagramNode bnode)
        {
            switch (bnode?.NodeType)
            {
                case NodeTypes.Stock:
                case NodeTypes.Auxiliary:
                case NodeTypes.Aggregate:
                case NodeTypes.Data:
                case NodeTypes.TableFunction:
                    UpdateItemNodeMenuItems(bnode, createVariableMenuItem, editVariableMenuItem, editVariableReferenceMenuItem, showPrimaryVariableNodeMenuItem, convertVariableToPrimaryMenuItem);
                    // The base-variable entry appears only for aggregate nodes.
                    showBaseVarForAggMenuItem.Visible = bnode.NodeType == NodeTypes.Aggregate;
                    // The inflow and outflow entries and their divider appear only for stocks.
                    preFlowItemsDivider.Visible = addInflowMenuItem.Visible = addOutflowMenuItem.Visible = bnode.NodeType == NodeTypes.Stock;
                    return contextMenu_VariableNode;
                case NodeTypes.Flow:
                    UpdateItemNodeMenuItems(bnode, createFlowMenuItem, editFlowMenuItem, editFlowReferenceMenuItem, showPrimaryFlowNodeMenuItem, convertFlowToPrimaryMenuItem);
                    return contextMenu_FlowNode;
                case NodeTypes.Attribute:
                    UpdateItemNodeMenuItems(bnode, createAttributeMenuItem, editAttributeMenuItem, editAttributeReferenceMenuItem, showPrimaryAttributeNodeMenuItem, convertAttributeToPrimaryMenuItem);
                    return contextMenu_AttributeNode;
                case NodeTypes.Trigger:
                    UpdateTriggerContextMenuItems(bnode);
                    return contextMenu_TriggerNode;
                case NodeTypes.Cloud: return contextMenu_CloudNode;
                case NodeTypes.Diagram: return contextMenu_Groups;
                case NodeTypes.Label:
                case NodeTypes.Note: return contextMenu_NoteOrLabel;
                case NodeTypes.Slider: return contextMenu_Slider;
                case NodeTypes.RichText: return contextMenu_Text;
                case NodeTypes.Plot:
                case NodeTypes.Chart:
                case NodeTypes.Button:
                case NodeTypes.Image:
                case NodeTypes.MultiSlider:
                case NodeTypes.MultiChart:
                    // Control nodes share one strip update by part ID and type, then each picks
                    // its own menu. Plots and charts share contextMenu_Plots.
                    DiagramControlStripUpdate(bnode.PartID, bnode.NodeType);
                    return bnode.NodeType == NodeTypes.Button ? contextMenu_Button : bnode.NodeType == NodeTypes.Image ? contextMenu_Image
                        : bnode.NodeType == NodeTypes.MultiSlider ? contextMenu_MultiSlider : bnode.NodeType == NodeTypes.MultiChart ? contextMenu_MultiChart : contextMenu_Plots;
                // Returns null, so nothing is shown, for a null node or an unlisted type.
                default: return null;
            }
        }

        /// <summary>
        /// Create shows for a node whose item is missing, edit for one whose item exists; edit
        /// reference for a node reached through a reference; show and convert to primary for a
        /// node of this capsule's item that is not its primary node.
        /// </summary>
        private void UpdateItemNodeMenuItems(IDiagramNode bnode, ToolStripItem create, ToolStripItem edit, ToolStripItem editReference, ToolStripItem showPrimary, ToolStripItem convertToPrimary)
        {
            // Example: a local node of a missing item shows only create. A reference node of an
            // existing item shows edit and edit reference. A local node of an existing item that
            // is not its primary node shows edit, show primary and convert.
            var hasItem = GetItemFromNode(bnode) != null;
            var isReference = !string.IsNullOrEmpty(bnode.ReferenceName);
            create.Visible = !hasItem && !isReference;
            edit.Visible = hasItem;
            editReference.Visible = isReference;
            showPrimary.Visible = convertToPrimary.Visible = hasItem && !isReference && !bnode.IsPrimary;
        }

        /// <summary>A click on a row of a header grid selects the nodes of its attribute or reference.</summary>
        private void SelectNodesOfRow(DataGridView grid, DataGridViewCellMouseEventArgs e, ModelTreeNodeType itemType)
        {
            // A header row has index −1, so a click on the header leaves the selection alone.
            if (e.RowIndex < 0)
                return;
            diagramGoView1.Selection.Clear();
            // The first cell holds the item name, matching the first column filled in
            // UpdateForModelChanges.
            foreach (var node in diagramGoView1.GetItemNodes(MyOwner.MyTag, (string)grid.Rows[e.RowIndex].Cells[0].Value, itemType))
                diagramGoView1.Selection.Add(node);
        }

        private void dataGridView_Attributes_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e) => SelectNodesOfRow(dataGridView_Attributes, e, ModelTreeNodeType.Attribute);

        private void dataGridView_Attributes_CellMouseDoubleClick_1(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Opens the attribute editor for the row's name. Double-clicks on the header are
            // ignored.
            if (e.RowIndex >= 0)
                App.DoEditAttributeCmd(MyOwner.MyTag, (string)dataGridView_Attributes.Rows[e.RowIndex].Cells[0].Value);
        }

        private void dg_References_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e) => SelectNodesOfRow(dg_References, e, ModelTreeNodeType.Reference);

        private void dg_References_CellMouseDoubleClick_1(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0)
                App.DoEditReferenceCmd(MyOwner.MyTag, (string)dg_References.Rows[e.RowIndex].Cells[0].Value);
        }
    }
}
