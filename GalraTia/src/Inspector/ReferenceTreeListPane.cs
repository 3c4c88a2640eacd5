/*
 * Shows the references of one capsule as a two-level tree: each reference on top, and under it the
 * attributes and variables of the capsule it points to. Repopulate rebuilds the whole tree from
 * TargetCapsule and ModelDoc, keeping the selection and the expanded state of each reference
 * across rebuilds. Mouse, key and menu handlers turn clicks on nodes into edit, delete, inspect,
 * diagram, plot and drag commands through the App property. Each node carries a NodeTargetInfo
 * tag, which every handler reads, and a node's depth tells whether it is a reference or a member.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using VenUtils;
using GarveRo;
using SynoLio;

namespace GalraTia.Inspector
{
    public class ReferenceTreeListPane : UserControl
    {
        /// <summary>
        /// Tag stored on every tree node: the dotted path shown to commands and the model object
        /// behind the node. For a reference the path is just its name, and for a member it is
        /// "reference.member".
        /// </summary>
        private struct NodeTargetInfo {
            /// <summary>
            /// Chaining to this() zero-fills the struct so the auto-properties can be assigned in a
            /// struct constructor.
            /// </summary>
            public NodeTargetInfo(string itemPath, IModelTreeNode itemObj) : this() {
                ItemPath = itemPath;
                ItemObj = itemObj;
            }

            public string ItemPath { get; private set; }
            public IModelTreeNode ItemObj { get; private set; }
        }

        private const int NAME_COL = 0;

        /// <summary>
        /// Set for the length of Repopulate so that FocusedNodeChanged and NodeChanged, raised
        /// while nodes are cleared and rebuilt, do not record expansion or update the delete
        /// button.
        /// </summary>
        private bool _isPopulating;
        /// <summary>
        /// Member node pressed with the mouse and not yet dragged. It stays null for reference
        /// nodes, so only members can be dragged.
        /// </summary>
        private TreeListNode _dragNode;
        private Point _dragLocation;
        /// <summary>
        /// Node last right-clicked, kept so the context-menu click handlers know which item the
        /// menu was opened for.
        /// </summary>
        private TreeListNode _rightClickedNode;

        /// <summary>
        /// The order of this list fixes the image indices, because node images are looked up with
        /// IndexOf. For example, MI16_ATTRIBUTE sits fifth, so attribute nodes get image index 4.
        /// </summary>
        private static readonly List<ImageKeeper.ImageID> _nodeImageIds = new List<ImageKeeper.ImageID>() {
            ImageKeeper.MI16_REFERENCE,
            ImageKeeper.MI16_AUXILIARY,
            ImageKeeper.MI16_FLOW,
            ImageKeeper.MI16_STOCK,
            ImageKeeper.MI16_ATTRIBUTE,
            ImageKeeper.MI16_TABLE_FUNC,
            ImageKeeper.MI16_AGGREGATE
        };


        /// <summary>
        /// Command sink for edits, deletes and plots. Most handlers do nothing while it is null.
        /// </summary>
        public IAppCommandTarget App { private get; set; }

        /// <summary>
        /// Must be set before Repopulate, which throws otherwise. It is also used to resolve
        /// reference targets and to check for run results.
        /// </summary>
        public ModelDocument ModelDoc { private get; set; }

        /// <summary>
        /// Capsule whose references are listed. Its tag is passed with edit, delete, new and drag
        /// commands.
        /// </summary>
        public Capsule TargetCapsule { private get; set; }

        /// <summary>
        /// Expanded state of each reference node, keyed by ItemPath, which for a reference is its
        /// name. It survives Repopulate so that rebuilding does not collapse what the user had
        /// opened.
        /// </summary>
        private readonly Dictionary<string, bool> _expansionDict = new Dictionary<string, bool>();


        public ReferenceTreeListPane()
        {
            InitializeComponent();
            itemTreeList.SelectImageList = ImageKeeper.MakeImageList(this, _nodeImageIds);
        }


        /// <summary>
        /// Clears and rebuilds every node, then refocuses the node that was selected before, if an
        /// equal node still exists.
        /// </summary>
        public void Repopulate()
        {
            if (ModelDoc == null) {
                throw new InvalidOperationException(
                    "The ModelDoc property of ReferenceTreeListPane must be set before calling Repopulate().");
            }

            _isPopulating = true;

            // The selection must be read before ClearNodes, because clearing drops the node and
            // its tag.
            NodeTargetInfo oldSelNodeInfo = new NodeTargetInfo();
            bool hadOldSel = false;
            if (itemTreeList.Selection.Count > 0) {
                oldSelNodeInfo = (NodeTargetInfo)itemTreeList.Selection[0].Tag;
                hadOldSel = true;
            }

            itemTreeList.BeginUnboundLoad();
            itemTreeList.ClearNodes();

            foreach (VReference rfc in TargetCapsule.AllReferences) {
                // A built-in reference whose name starts with "new" hides its auxiliary and flow
                // variables. Its attributes, stocks, table functions and aggregates are still
                // listed.
                bool areNewRefsHidden = rfc.IsBuiltIn && rfc.Name.StartsWith("new");
                // Text is the reference name followed by its target name in angle brackets, e.g.
                // reference "pump" aimed at "Tank" shows as "pump <Tank>".
                string itemText = rfc.Name + " <" + rfc.BaseTypeTag.TargetName + ">";
                var rfcNode = itemTreeList.AppendNode(new object[] { itemText }, null);
                rfcNode.Tag = new NodeTargetInfo(rfc.Name, rfc);
                rfcNode.ImageIndex = _nodeImageIds.IndexOf(ImageKeeper.MI16_REFERENCE);
                rfcNode.SelectImageIndex = rfcNode.ImageIndex;

                // If the target capsule cannot be found, the reference still appears but with no
                // children. Its stored expansion is then not restored either.
                Capsule baseCap = ModelDoc.ModelObj.CapsuleByTag(rfc.BaseTypeTag);
                if (baseCap != null) {
                    // Attributes come first, in the capsule's own order.
                    foreach (VAttribute attr in baseCap.AllAttributes) {
                        var attrNode = itemTreeList.AppendNode(new object[] { attr.Name }, rfcNode);
                        attrNode.Tag = new NodeTargetInfo(rfc.Name + "." + attr.Name, attr);
                        attrNode.ImageIndex = _nodeImageIds.IndexOf(ImageKeeper.MI16_ATTRIBUTE);
                        attrNode.SelectImageIndex = attrNode.ImageIndex;
                    }
                    // Variables are grouped by node type and then sorted by name within each
                    // group. Any variable type not matched below keeps the default image index.
                    foreach (Variable vbl in baseCap.AllVariables
                        .OrderBy(vbl => vbl.TargetTreeNodeType).ThenBy(vbl => vbl.Name)) {
                        if (areNewRefsHidden &&
                            (vbl is AuxiliaryVariable || vbl is FlowVariable))
                            continue;
                        var vblNode = itemTreeList.AppendNode(new object[] { vbl.Name }, rfcNode);
                        vblNode.Tag = new NodeTargetInfo(rfc.Name + "." + vbl.Name, vbl);
                        if (vbl is AuxiliaryVariable) {
                            vblNode.ImageIndex = _nodeImageIds.IndexOf(ImageKeeper.MI16_AUXILIARY);
                            vblNode.SelectImageIndex = vblNode.ImageIndex;
                        } else if (vbl is StockVariable) {
                            vblNode.ImageIndex = _nodeImageIds.IndexOf(ImageKeeper.MI16_STOCK);
                            vblNode.SelectImageIndex = vblNode.ImageIndex;
                        } else if (vbl is FlowVariable) {
                            vblNode.ImageIndex = _nodeImageIds.IndexOf(ImageKeeper.MI16_FLOW);
                            vblNode.SelectImageIndex = vblNode.ImageIndex;
                        } else if (vbl is TableFunction) {
                            vblNode.ImageIndex = _nodeImageIds.IndexOf(ImageKeeper.MI16_TABLE_FUNC);
                            vblNode.SelectImageIndex = vblNode.ImageIndex;
                        } else if (vbl is AggregateVariable) {
                            vblNode.ImageIndex = _nodeImageIds.IndexOf(ImageKeeper.MI16_AGGREGATE);
                            vblNode.SelectImageIndex = vblNode.ImageIndex;
                        }
                    }
                    // Restored only when a state was recorded, so a reference never toggled by the
                    // user keeps the tree list's default.
                    if (_expansionDict.ContainsKey(rfc.Name)) {
                        rfcNode.Expanded = _expansionDict[rfc.Name];
                    }
                }
            }

            itemTreeList.EndUnboundLoad();

            // NodeTargetInfo is a struct, so Equals compares both ItemPath and ItemObj. A node
            // whose object was replaced by a different one with the same path will not match, and
            // the focus is then left as is.
            if (hadOldSel) {
                TreeListNode oldSelNode =
                    itemTreeList.FindNode(node => oldSelNodeInfo.Equals((NodeTargetInfo)node.Tag));
                if (oldSelNode != null) {
                    itemTreeList.FocusedNode = oldSelNode;
                }
            }

            _isPopulating = false;

            // Run once after the rebuild, because the focus change above was suppressed while
            // _isPopulating was still true.
            UpdateDeleteButton();
        } // method Repopulate


        private void ItemTreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (_isPopulating)  return;
            UpdateDeleteButton();
        }


        /// <summary>
        /// True only when the first selected node is a top-level node, which is always a reference.
        /// </summary>
        private bool IsReferenceSelected {
            get {
                if (itemTreeList.Selection.Count <= 0)  return false;
                return (itemTreeList.Selection[0].ParentNode == null);
            } // get
        } // property IsReferenceSelected


        /// <summary>
        /// Null unless a reference is selected. For a top-level node the ItemPath is the reference
        /// name.
        /// </summary>
        private string SelectedReferenceName {
            get {
                if (IsReferenceSelected == false)  return null;
                return ((NodeTargetInfo)itemTreeList.Selection[0].Tag).ItemPath;
            } // get
        } // property SelectedReferenceName


        /// <summary>
        /// Only non-built-in references can be deleted. Members and built-in references cannot.
        /// </summary>
        private bool IsSelectedItemDeletable()
        {
            if (IsReferenceSelected == false)  return false;
            VReference rfc = ((NodeTargetInfo)itemTreeList.Selection[0].Tag).ItemObj as VReference;
            return (rfc != null && rfc.IsBuiltIn == false);
        } // method IsSelectedItemDeletable


        private void UpdateDeleteButton()
        {
            deleteButton.Enabled = IsSelectedItemDeletable();
        } // method UpdateDeleteButton


        /// <summary>
        /// Checks the button's Enabled state, so the Delete key follows the same rule as the
        /// button.
        /// </summary>
        private void DeleteSelectedReference()
        {
            if (deleteButton.Enabled == false || App == null)  return;
            App.DoDeleteReferenceCmd(TargetCapsule.MyTag, SelectedReferenceName);
        } // method DeleteSelectedReference


        private void NewReferenceButton_Click(object sender, EventArgs e)
        {
            if (App != null) {
                App.DoNewReferenceCmd(TargetCapsule.MyTag);
            }
        } // method NewReferenceButton_Click


        private void DeleteButton_Click(object sender, EventArgs e)
        {
            DeleteSelectedReference();
        } // method DeleteButton_Click


        private void ItemTreeList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            TreeListHitInfo hitInfo = itemTreeList.CalcHitInfo(e.Location);
            if (hitInfo.Node == null)  return;

            EditModelItemFromNode(hitInfo.Node);
        } // method ItemTreeList_MouseDoubleClick


        /// <summary>
        /// For a reference, an attribute of the same name on its owner capsule takes precedence and
        /// is edited instead. Members are edited in the capsule that owns them, which is the
        /// reference's target, not TargetCapsule. Node types not listed in the switch do nothing.
        /// </summary>
        private void EditModelItemFromNode(TreeListNode node)
        {
            if (App == null)  return;

            NodeTargetInfo nodeInfo = (NodeTargetInfo)node.Tag;
            IModelTreeNode nodeObj = nodeInfo.ItemObj;
            if (nodeObj.TargetTreeNodeType == ModelTreeNodeType.Reference) {
                var ownerCapsule = nodeObj.Parent as Capsule;
                if (ownerCapsule != null && ownerCapsule.GetAttribute(nodeObj.Name) != null) {
                    App.DoEditAttributeCmd(TargetCapsule.MyTag, nodeObj.Name);
                    return;
                }

                App.DoEditReferenceCmd(TargetCapsule.MyTag, nodeObj.Name);
                return;
            }

            // The cast assumes every non-reference item's Parent is a Capsule.
            CapsuleTag ownerCapTag = ((Capsule)nodeObj.Parent).MyTag;

            switch (nodeObj.TargetTreeNodeType) {
                case ModelTreeNodeType.Attribute:
                    App.DoEditAttributeCmd(ownerCapTag, nodeObj.Name);
                    break;

                case ModelTreeNodeType.AggregateVariable:
                case ModelTreeNodeType.AuxiliaryVariable:
                case ModelTreeNodeType.FlowVariable:
                case ModelTreeNodeType.StockVariable:
                case ModelTreeNodeType.TableFunction:
                    App.DoEditVariableCmd(ownerCapTag, nodeObj.Name);
                    break;
            } // switch on node kind
        } // method EditModelItemFromNode


        /// <summary>
        /// Members that have no home diagram in their owner capsule, or that are not owned by a
        /// capsule, are drawn in italics. References are always drawn plainly.
        /// </summary>
        private void ItemTreeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            NodeTargetInfo nodeInfo = (NodeTargetInfo)e.Node.Tag;
            IModelTreeNode nodeObj = nodeInfo.ItemObj;
            var ownerCapsule = nodeObj.Parent as Capsule;
            if (nodeObj.TargetTreeNodeType != ModelTreeNodeType.Reference &&
                (ownerCapsule == null || ownerCapsule.GetHomeDiagram(nodeObj) == null)) {
                var boldFont = new Font(e.Appearance.Font, FontStyle.Italic);
                e.Appearance.Font = boldFont;
            }
        } // method ItemTreeList_NodeCellStyle


        /// <summary>
        /// Records each user expand or collapse so the next Repopulate can restore it. Members have
        /// no children, so in practice only reference nodes reach this.
        /// </summary>
        private void ItemTreeList_NodeChanged(object sender, NodeChangedEventArgs e)
        {
            if (_isPopulating)  return;

            if (e.ChangeType == NodeChangeTypeEnum.Expanded) {
                NodeTargetInfo nodeInfo = (NodeTargetInfo)e.Node.Tag;
                _expansionDict[nodeInfo.ItemPath] = e.Node.Expanded;
            }
        } // method ItemTreeList_NodeChanged


        /// <summary>
        /// Also focuses the node under the pointer for every button, so a right-click selects the
        /// node the menu is about.
        /// </summary>
        private void ItemTreeList_MouseDown(object sender, MouseEventArgs e)
        {
            TreeListHitInfo hitInfo = itemTreeList.CalcHitInfo(e.Location);
            if (hitInfo.Node != null && hitInfo.Node.ParentNode != null) {
                _dragNode = hitInfo.Node;
            } else {
                _dragNode = null;
            }
            _dragLocation = e.Location;

            if (hitInfo.Node != null) {
                itemTreeList.FocusedNode = hitInfo.Node;
            }
        } // method ItemTreeList_MouseDown


        /// <summary>
        /// Moving by any amount with the left button held starts the drag, since the only check is
        /// inequality with the press point. The drag source is cleared after one DoDragDrop, so
        /// each press gives at most one drag.
        /// </summary>
        private void ItemTreeList_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) {
                _dragNode = null;
            }
            if (_dragNode == null || _dragLocation == e.Location)  return;

            // A member's parent is its reference, whose ItemPath is the reference name. The drag
            // data therefore carries the member's dotted path and the tag of the capsule the
            // reference points to.
            VReference rfc = TargetCapsule.GetReference(
                ((NodeTargetInfo)_dragNode.ParentNode.Tag).ItemPath);
            NodeTargetInfo nodeInfo = (NodeTargetInfo)_dragNode.Tag;
            string itemPath = nodeInfo.ItemPath;
            ModelTreeNodeType itemType = nodeInfo.ItemObj.TargetTreeNodeType;
            var dragData = new ModelItemDragData(itemPath, itemType, TargetCapsule.MyTag, 
                rfc.BaseTypeTag);
            itemTreeList.DoDragDrop(new DataObject(dragData), DragDropEffects.Copy);
            _dragNode = null;
        } // method ItemTreeList_MouseMove


        /// <summary>
        /// The menu is picked by depth: the reference menu for top-level nodes, the variable menu
        /// for members. Item texts and states are refreshed just before the menu is shown.
        /// </summary>
        private void ItemTreeList_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) {
                TreeListHitInfo hitInfo = itemTreeList.CalcHitInfo(e.Location);
                if (hitInfo.Node != null) {
                    _rightClickedNode = hitInfo.Node;
                    if (_rightClickedNode.ParentNode == null) {
                        UpdateReferenceMenuItems();
                        referenceContextMenu.Show(itemTreeList, e.Location);
                    } else {
                        UpdateVariableMenuItems();
                        variableContextMenu.Show(itemTreeList, e.Location);
                    }
                }
            }
        } // method ItemTreeList_MouseUp


        private void ItemTreeList_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete) {
                DeleteSelectedReference();
            }
        } // method ItemTreeList_KeyUp


        /// <summary>
        /// Names the target's type and name in the "Edit Target" item. It falls back to the plain
        /// text when the node's object is not a VReference.
        /// </summary>
        private void UpdateReferenceMenuItems()
        {
            string nodeEditText = "Edit Target";
            if (_rightClickedNode != null && _rightClickedNode.ParentNode == null) {
                VReference rfc = ((NodeTargetInfo)_rightClickedNode.Tag).ItemObj as VReference;
                if (rfc != null) {
                    CapsuleTag bctag = rfc.BaseTypeTag;
                    nodeEditText = string.Format("Edit {0} \"{1}\"",
                        StringUtils.CamelCaseToPhrase(bctag.TargetType.ToString()),
                        bctag.TargetName);
                }
            }
            editReferenceTargetMenuItem.Text = nodeEditText;
        } // method UpdateReferenceMenuItems


        /// <summary>
        /// The edit item's text names the member's node type. "Show In Diagram" is enabled only
        /// when the member has a home diagram. Plot items are hidden for attributes and enabled
        /// only when at least one model run result exists.
        /// </summary>
        private void UpdateVariableMenuItems()
        {
            IModelTreeNode varObj = ((NodeTargetInfo)_rightClickedNode.Tag).ItemObj;
            string nodeEditText = "Edit Variable";
            if (_rightClickedNode != null && _rightClickedNode.ParentNode != null) {
                nodeEditText = string.Format("Edit {0}",
                    StringUtils.CamelCaseToPhrase(varObj.TargetTreeNodeType.ToString()));
            }
            editVariableMenuItem.Text = nodeEditText;

            if (_rightClickedNode != null && _rightClickedNode.ParentNode != null) {
                var ownerCapsule = varObj.Parent as Capsule;
                showVariableInDiagramMenuItem.Enabled = (ownerCapsule != null && 
                    ownerCapsule.GetHomeDiagram(varObj) != null);
            }

            bool showPlotMenuOptions =
                (varObj.TargetTreeNodeType != ModelTreeNodeType.Attribute);
            prePlotSeparator.Visible = showPlotMenuOptions;
            lineChartForVariableMenuItem.Visible = showPlotMenuOptions;
            lineChartForVariableMenuItem.Enabled = (ModelDoc.ModelRunResults.Count() > 0);
        } // method UpdateVariableMenuItems


        private void EditReferenceMenuItem_Click(object sender, EventArgs e)
        {
            EditModelItemFromNode(_rightClickedNode);
        } // method EditReferenceMenuItem_Click


        private void DeleteReferenceMenuItem_Click(object sender, EventArgs e)
        {
            if (App != null) {
                App.DoDeleteReferenceCmd(TargetCapsule.MyTag,
                    ((NodeTargetInfo)_rightClickedNode.Tag).ItemPath);
            }
        } // method DeleteReferenceMenuItem_Click


        /// <summary>
        /// Opens the inspector on the capsule that the right-clicked reference points to.
        /// </summary>
        private void EditReferenceTargetMenuItem_Click(object sender, EventArgs e)
        {
            if (App != null) {
                VReference rfc =
                    ((NodeTargetInfo)_rightClickedNode.Tag).ItemObj as VReference;
                CapsuleTag baseTypeTag = rfc.BaseTypeTag;
                App.DoInspectCapsuleCmd(baseTypeTag, true);
            }
        } // method EditReferenceTargetMenuItem_Click


        private void EditVariableMenuItem_Click(object sender, EventArgs e)
        {
            EditModelItemFromNode(_rightClickedNode);
        } // method EditVariableMenuItem_Click


        private void ShowVariableInDiagramMenuItem_Click(object sender, EventArgs e)
        {
            IModelTreeNode node = ((NodeTargetInfo)_rightClickedNode.Tag).ItemObj;
            var nodeLocator = node.ToLocator();
            App.DoSelectItemInDiagram(nodeLocator, null);
        } // method ShowVariableInDiagramMenuItem_Click


        /// <summary>
        /// The plot uses the member's object and the target tag of its parent reference, so the
        /// values plotted are those of that reference's capsule.
        /// </summary>
        private void LineChartForVariableMenuItem_Click(object sender, EventArgs e)
        {
            ICausalTreeNode cnode =
                    ((NodeTargetInfo)_rightClickedNode.Tag).ItemObj as ICausalTreeNode;
            var containerNodeInfo = (NodeTargetInfo)_rightClickedNode.ParentNode.Tag;
            var containingRef = (VReference)containerNodeInfo.ItemObj;
            App.DoLinePlotCmd(cnode, containingRef.BaseTypeTag);
        } // method LineChartForVariableMenuItem_Click


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        } // method Dispose


        #region Windows Form Designer generated code

        /// <summary>
        /// Designer-built layout: the tree fills the top row across both columns, with the new and
        /// delete buttons below. The tree is read-only, and double-click does not expand nodes, so
        /// a double-click only opens an editor. Every tree handler above is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (ReferenceTreeListPane));
            newReferenceButton = new Button();
            buttonImages = new ImageList(components);
            deleteButton = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            itemTreeList = new TreeList();
            nameColumn = new TreeListColumn();
            toolTips = new DevExpress.Utils.ToolTipController(components);
            referenceContextMenu = new ContextMenuStrip(components);
            editReferenceMenuItem = new ToolStripMenuItem();
            editReferenceTargetMenuItem = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            deleteReferenceMenuItem = new ToolStripMenuItem();
            variableContextMenu = new ContextMenuStrip(components);
            editVariableMenuItem = new ToolStripMenuItem();
            showVariableInDiagramMenuItem = new ToolStripMenuItem();
            prePlotSeparator = new ToolStripSeparator();
            lineChartForVariableMenuItem = new ToolStripMenuItem();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)(itemTreeList)).BeginInit();
            referenceContextMenu.SuspendLayout();
            variableContextMenu.SuspendLayout();
            SuspendLayout();
            // 
            // newReferenceButton
            // 
            newReferenceButton.ImageKey = "NewReference";
            newReferenceButton.ImageList = buttonImages;
            newReferenceButton.Location = new Point(3, 283);
            newReferenceButton.Name = "newReferenceButton";
            newReferenceButton.Size = new Size(24, 24);
            newReferenceButton.TabIndex = 1;
            toolTips.SetToolTip(newReferenceButton, "New Reference");
            newReferenceButton.UseVisualStyleBackColor = true;
            newReferenceButton.Click += NewReferenceButton_Click;
            // 
            // buttonImages
            // 
            buttonImages.ImageStream =
                ((ImageListStreamer) (resources.GetObject("buttonImages.ImageStream")));
            buttonImages.TransparentColor = Color.Transparent;
            buttonImages.Images.SetKeyName(0, "NewReference");
            buttonImages.Images.SetKeyName(1, "Delete");
            // 
            // deleteButton
            // 
            deleteButton.Dock = DockStyle.Right;
            deleteButton.Enabled = false;
            deleteButton.ImageKey = "Delete";
            deleteButton.ImageList = buttonImages;
            deleteButton.Location = new Point(135, 283);
            deleteButton.Name = "deleteButton";
            deleteButton.Size = new Size(24, 24);
            deleteButton.TabIndex = 2;
            toolTips.SetToolTip(deleteButton, "Delete");
            deleteButton.UseVisualStyleBackColor = true;
            deleteButton.Click += DeleteButton_Click;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Controls.Add(newReferenceButton, 0, 1);
            tableLayoutPanel1.Controls.Add(deleteButton, 1, 1);
            tableLayoutPanel1.Controls.Add(itemTreeList, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(162, 310);
            tableLayoutPanel1.TabIndex = 3;
            // 
            // itemTreeList
            // 
            itemTreeList.Columns.AddRange(new TreeListColumn[] { nameColumn });
            tableLayoutPanel1.SetColumnSpan(itemTreeList, 2);
            itemTreeList.Cursor = Cursors.Default;
            itemTreeList.Dock = DockStyle.Fill;
            itemTreeList.Location = new Point(3, 3);
            itemTreeList.Name = "itemTreeList";
            itemTreeList.OptionsBehavior.Editable = false;
            itemTreeList.OptionsBehavior.AllowExpandOnDblClick = false;
            itemTreeList.OptionsMenu.EnableColumnMenu = false;
            itemTreeList.OptionsMenu.ShowExpandCollapseItems = false;
            itemTreeList.OptionsSelection.InvertSelection = true;
            itemTreeList.OptionsView.ShowColumns = false;
            itemTreeList.OptionsView.ShowHorzLines = false;
            itemTreeList.OptionsView.ShowIndicator = false;
            itemTreeList.OptionsView.ShowVertLines = false;
            itemTreeList.Size = new Size(156, 274);
            itemTreeList.TabIndex = 4;
            itemTreeList.NodeCellStyle += ItemTreeList_NodeCellStyle;
            itemTreeList.NodeChanged += ItemTreeList_NodeChanged;
            itemTreeList.FocusedNodeChanged += ItemTreeList_FocusedNodeChanged;
            itemTreeList.KeyUp += ItemTreeList_KeyUp;
            itemTreeList.MouseDoubleClick += ItemTreeList_MouseDoubleClick;
            itemTreeList.MouseDown += ItemTreeList_MouseDown;
            itemTreeList.MouseMove += ItemTreeList_MouseMove;
            itemTreeList.MouseUp += ItemTreeList_MouseUp;
            // 
            // nameColumn
            // 
            nameColumn.Caption = "Name";
            nameColumn.FieldName = "Name";
            nameColumn.MinWidth = 33;
            nameColumn.Name = "nameColumn";
            nameColumn.OptionsColumn.AllowMove = false;
            nameColumn.OptionsColumn.AllowSort = false;
            nameColumn.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            nameColumn.Visible = true;
            nameColumn.VisibleIndex = 0;
            nameColumn.Width = 79;
            // 
            // referenceContextMenu
            // 
            referenceContextMenu.Items.AddRange(new ToolStripItem[] { editReferenceMenuItem, editReferenceTargetMenuItem, toolStripSeparator3, deleteReferenceMenuItem });
            referenceContextMenu.Name = "referenceContextMenu";
            referenceContextMenu.Size = new Size(150, 76);
            // 
            // editReferenceMenuItem
            // 
            editReferenceMenuItem.Name = "editReferenceMenuItem";
            editReferenceMenuItem.Size = new Size(149, 22);
            editReferenceMenuItem.Text = "Edit Reference";
            editReferenceMenuItem.Click += EditReferenceMenuItem_Click;
            // 
            // editReferenceTargetMenuItem
            // 
            editReferenceTargetMenuItem.Name = "editReferenceTargetMenuItem";
            editReferenceTargetMenuItem.Size = new Size(149, 22);
            editReferenceTargetMenuItem.Text = "Edit Target";
            editReferenceTargetMenuItem.Click += EditReferenceTargetMenuItem_Click;
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(146, 6);
            // 
            // deleteReferenceMenuItem
            // 
            deleteReferenceMenuItem.Name = "deleteReferenceMenuItem";
            deleteReferenceMenuItem.Size = new Size(149, 22);
            deleteReferenceMenuItem.Text = "Delete";
            deleteReferenceMenuItem.Click += DeleteReferenceMenuItem_Click;
            // 
            // variableContextMenu
            // 
            variableContextMenu.Items.AddRange(new ToolStripItem[] { editVariableMenuItem, showVariableInDiagramMenuItem, prePlotSeparator, lineChartForVariableMenuItem });
            variableContextMenu.Name = "variableContextMenu";
            variableContextMenu.Size = new Size(165, 76);
            // 
            // editVariableMenuItem
            // 
            editVariableMenuItem.Name = "editVariableMenuItem";
            editVariableMenuItem.Size = new Size(164, 22);
            editVariableMenuItem.Text = "Edit Variable";
            editVariableMenuItem.Click += EditVariableMenuItem_Click;
            // 
            // showVariableInDiagramMenuItem
            // 
            showVariableInDiagramMenuItem.Name = "showVariableInDiagramMenuItem";
            showVariableInDiagramMenuItem.Size = new Size(164, 22);
            showVariableInDiagramMenuItem.Text = "Show In Diagram";
            showVariableInDiagramMenuItem.Click += ShowVariableInDiagramMenuItem_Click;
            // 
            // prePlotSeparator
            // 
            prePlotSeparator.Name = "prePlotSeparator";
            prePlotSeparator.Size = new Size(161, 6);
            // 
            // lineChartForVariableMenuItem
            // 
            lineChartForVariableMenuItem.Name = "lineChartForVariableMenuItem";
            lineChartForVariableMenuItem.Size = new Size(164, 22);
            lineChartForVariableMenuItem.Text = "Line Chart";
            lineChartForVariableMenuItem.Click += LineChartForVariableMenuItem_Click;
            // 
            // ReferenceTreeListPane
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "ReferenceTreeListPane";
            Size = new Size(162, 310);
            tableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)(itemTreeList)).EndInit();
            referenceContextMenu.ResumeLayout(false);
            variableContextMenu.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Holds the image list, tool-tip controller and context menus so that Dispose releases
        /// them together.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Button newReferenceButton;
        private Button deleteButton;
        private ImageList buttonImages;
        private DevExpress.Utils.ToolTipController toolTips;
        private TreeList itemTreeList;
        private TreeListColumn nameColumn;
        private ContextMenuStrip referenceContextMenu;
        private ContextMenuStrip variableContextMenu;
        private ToolStripMenuItem editVariableMenuItem;
        private ToolStripMenuItem showVariableInDiagramMenuItem;
        private ToolStripMenuItem lineChartForVariableMenuItem;
        private ToolStripSeparator prePlotSeparator;
        private ToolStripMenuItem editReferenceMenuItem;
        private ToolStripMenuItem editReferenceTargetMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem deleteReferenceMenuItem;
    }
}
