using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SynoLio;
using VenUtils;
using GarveRo;
using GarveRo.DiagramStyles;
using GalraTia.Diagrams.DiagramCustomControls;
using GalraTia.Plotting;
using Northwoods.Go;


namespace GalraTia.Diagrams
{
    /// <summary>
    /// Basic node for capsule diagrams.
    /// This node all serves as the base node for systems, environment levels, as well as from the bases of their behaviors and outputs.
    /// </summary>
    [Serializable]
    public partial class BasicNode : GoBasicNode, IDiagramNode
    {
        /// <summary>
        /// Boolean indicating if the capsule instance that this node represents has been replaced by another type with an active sub diagram link.
        /// </summary>
        public bool IsGhost => !string.IsNullOrEmpty(this.ReferenceName) || !this.IsPrimary;

        /// <summary>
        /// Type of this node in GarveRo.Nodes.
        /// </summary>
        public NodeTypes NodeType { get; protected set; }

        /// <summary>
        /// CapsuleTag of the capsule definition to which this node belongs.
        /// </summary>
        public CapsuleTag OwnerTag { get; set; }

        /// <summary>
        /// The text currently displayed. Accounts for the ReferenceName suffix.
        /// </summary>
        public string LabelText { get; set; }

        /// <summary>
        /// Determines whether wrked nodes will be rendered with labels on the middle.
        /// </summary>
        public bool IsMidLabel {get;set;}

        /// <summary>
        /// Boolean to determine whether to attach a little popup window in the bottom left.
        /// </summary>
        public bool CaptionHidden { get; set; }

        /// <summary>
        /// Name of the Member that this node represents.
        /// </summary>
        public string MemberName { get; set; }

        /// <summary>
        /// Name of the capsule type that this node represents.
        /// </summary>
        public string ReferenceName { get; set; }

        /// <summary>
        /// If the text is editable by the diagram user.
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// Flag indicating if this is the primary node for its type.
        /// </summary>
        public bool IsPrimary { get; set; }

        /// <summary>
        /// Associated CapsuleTag of the sub diagram.
        /// </summary>
        public CapsuleTag NodeDiagramCapsuleTag { get; set; }

        /// <summary>
        /// Name of the diagram node associated with this node.
        /// </summary>
        public string NodeDiagramName { get; set; }

        /// <summary>
        /// Minimum width that this node will resize to.
        /// </summary>
        public int MinWidth { get; set; }

        /// <summary>
        /// Minimum height that this node will resize to.
        /// </summary>
        public int MinHeight { get; set; }

        /// <summary>
        /// Maximum width that this node will resize to.
        /// </summary>
        public int MaxWidth { get; set; }

        /// <summary>
        /// Maximum height that this node will resize to.
        /// </summary>
        public int MaxHeight { get; set; }

        /// <summary>
        /// VErrorStatus of this node.
        /// </summary>
        public VErrorStatus ErrorStatus { get; set; }

        /// <summary>
        /// Rectangle in canvas space of the glyph position if an error icon is shown.
        /// </summary>
        public RectangleF GlyphRect { get; private set; }

        /// <summary>
        /// Boolean indicating if an error glyph is displayed (not none).
        /// </summary>
        public bool IsShowingGlyph => this.ErrorStatus != VErrorStatus.NONE;

        /// <summary>
        /// The model element that this diagram node represents.
        /// </summary>
        public VCausalElement? ModelElement { get; set; }

        /// <summary>
        /// Parameterless constructor leaves every property at its default, so MinWidth and the
        /// other limits start at zero and ComputeResize then falls back to the limits passed in by
        /// the diagram.
        /// </summary>
        protected BasicNode()
        {

        }

        /// <summary>
        /// Shared setup for every factory method: a 56 by 56 editable, resizable node with a
        /// centred multiline label, white fill and size limits of 30 to 400 that each factory may
        /// override.
        /// </summary>
        protected BasicNode(CapsuleTag ownerTag)
        {
            this.OwnerTag = ownerTag;
            Text = ("Name");
            this.LabelSpot = GoObject.Middle;
            Shape.Visible = true;


            Editable = true;
            Shape.PenColor = Color.Black;
            
            Label.EditableWhenSelected = true;
            this.Label.Editable = true;
            Label.Multiline = true;

            // Duplicate links between the same pair of nodes are allowed, but a link from a node
            // back to itself is not.
            this.Port.IsValidDuplicateLinks = true;
            this.Port.IsValidSelfNode = false;
            this.Resizable = true;
            this.AutoRescales = true;
            this.AutoResizes = false;

            this.ResizesRealtime = true;
            this.Reshapable = true;
            this.Size = new SizeF(56, 56);

            //For Mid - Lables
            this.MiddleLabelMargin = new SizeF(2, 2);
            IsMidLabel = false;
            ReferenceName = "";
            LabelText = "";
            //Set the default brush for background
            Shape.BrushColor = Color.White;

            MinHeight = 30;
            MinWidth = 30;
            MaxHeight = 400;
            MaxWidth = 400;
        }

        #region Methods
        /// <summary>
        /// Ghost nodes, those with a ReferenceName or that are not primary, never draw the error
        /// glyph, so only the primary node of a type shows its error state.
        /// </summary>
        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);
            if (!IsGhost)
            {
                this.DrawErrorGlyph(g);
            }
        }

        /// <summary>
        /// Draws an error glphy if ErrorStatus is not none.
        /// </summary>
        /// <param name="g"></param>
        private void DrawErrorGlyph(Graphics g)
        {
            // Cleared before the status check so that a node whose status goes back to none no
            // longer reports the old glyph rectangle.
            this.GlyphRect = RectangleF.Empty;

            Icon icn;
            switch (this.ErrorStatus)
            {
                // Any status other than ERROR or WARNING draws nothing and leaves GlyphRect empty.
                default:
                    return;
                case VErrorStatus.ERROR:
                    icn = SystemIcons.Error;
                    break;
                case VErrorStatus.WARNING:
                    icn = SystemIcons.Warning;
                    break;
            }

            // The icon is taken at 10 by 10 but drawn into a 20 by 20 rectangle, so it is scaled
            // up twice when drawn.
            using Icon glyphIcon = new Icon(icn, 10, 10);
            using Bitmap glyphBitmap = glyphIcon.ToBitmap();
            int glyphWitdh = 20;
            int glyphHeight = 20;

            // The glyph is anchored to the visible shape when there is one, otherwise to the whole
            // node's bounds.
            var curShape = this.Shape?.Visible ?? false ? this.Shape as GoObject : this as GoObject;

            // Centre of the glyph sits 10 units in from the bottom-right corner; with a right edge
            // of 100 the rectangle runs from X 80 to 100.
            this.GlyphRect = new RectangleF
            {
                X = curShape.Right - 10 - glyphWitdh * 0.5f,
                Y = curShape.Bottom - 10 - glyphHeight * 0.5f,
                Width = glyphWitdh,
                Height = glyphHeight,
            };

            g.DrawImage(glyphBitmap, GlyphRect);
        }

        /// <summary>
        /// Creates a basic node with a 'Table Function' nodetype.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateTableFunctionNode(CapsuleTag ownerTag = null)
        {
            BasicNode tableNode = new BasicNode(ownerTag);
            tableNode.NodeType = NodeTypes.TableFunction;
            tableNode.Text = ("Lookup");
            tableNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.TableFunction);
            tableNode.AutoResizes = false;
            tableNode.Label.Clipping = false;
            return tableNode;
        }

        /// <summary>
        /// Creates a node to be used as an iconic rich text node.
        /// </summary>
        /// <returns>The newly create node.</returns>
        public static GoObject CreateIconicRichTextNode()
        {
            // Each iconic factory wraps a custom control node in a SurrogateIconicNode and returns
            // it as a GoObject, not a BasicNode, so it gets no owner tag and none of the BasicNode
            // defaults.
            GoObject ioNode = new SurrogateIconicNode<GoCustomControlNode<GoCustomControl<RichTextCustomControl>>>(NodeTypes.RichText, ModelTreeNodeType.RichTextNode.GetDisplayName(), NodeShapeFactory.CreateNodeShape(NodeTypes.RichText));

            return ioNode;
        }

        /// <summary>
        /// Creates a node to be used as an iconic button.
        /// </summary>
        /// <returns>The newly create node.</returns>
        public static GoObject CreateIconicButtonNode()
        {
            GoObject ioNode = new SurrogateIconicNode<GoCustomControlNode<GoCustomControl<ButtonControl>>>(NodeTypes.Button, ModelTreeNodeType.ButtonNode.GetDisplayName(), NodeShapeFactory.CreateNodeShape(NodeTypes.Button));

            return ioNode;
        }

        /// <summary>
        /// Creates a node to be used as an iconic plot.
        /// </summary>
        /// <returns>The newly create node.</returns>
        public static GoObject CreateIconicPlotNode()
        {
            GoObject ioNode = new SurrogateIconicNode<GoCustomControlNode<GoCustomControl<VLineChartView>>>(NodeTypes.Plot, ModelTreeNodeType.PlotNode.GetDisplayName(), NodeShapeFactory.CreateNodeShape(NodeTypes.Plot));

            return ioNode;
        }

        /// <summary>
        /// Creates a node to be used as an iconic image.
        /// </summary>
        /// <returns>The newly create node.</returns>
        public static GoObject CreateIconicImageNode()
        {
            GoObject ioNode = new SurrogateIconicNode<GoCustomControlNode<GoCustomControl<ImageSelector>>>(NodeTypes.ImageNode, ModelTreeNodeType.ImageNode.GetDisplayName(), NodeShapeFactory.CreateNodeShape(NodeTypes.ImageNode));

            return ioNode;
        }

        /// <summary>
        /// Creates a node to be used as an iconic slider.
        /// </summary>
        /// <returns>The newly create node.</returns>
        public static GoObject CreateIconicSliderNode()
        {
            GoObject ioNode = new SurrogateIconicNode<GoCustomControlNode<GoCustomControl<SliderControl>>>(NodeTypes.Slider, ModelTreeNodeType.SliderNode.GetDisplayName(), NodeShapeFactory.CreateNodeShape(NodeTypes.Slider));

            return ioNode;
        }

        /// <summary>
        /// Creates a node to be used as an iconic multislider.
        /// </summary>
        /// <returns>The newly create node.</returns>
        public static GoObject CreateIconicMultiSliderNode()
        {
            GoObject ioNode = new SurrogateIconicNode<GoCustomControlNode<GoCustomControl<MultiSliderControl>>>(NodeTypes.MultiSlider, ModelTreeNodeType.MultiSliderNode.GetDisplayName(), NodeShapeFactory.CreateNodeShape(NodeTypes.MultiSlider));

            return ioNode;
        }

        /// <summary>
        /// Creates a node to be used as an iconic multichart.
        /// </summary>
        /// <returns>The newly create node.</returns>
        public static GoObject CreateIconicMultiChartNode()
        {
            GoObject ioNode = new SurrogateIconicNode<GoCustomControlNode<GoCustomControl<MultiChartControl>>>(NodeTypes.MultiChart, ModelTreeNodeType.MultiChartNode.GetDisplayName(), NodeShapeFactory.CreateNodeShape(NodeTypes.MultiChart));

            return ioNode;
        }


        /// <summary>
        /// Creates a basic node with a 'Stock' nodetype.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateStockNode(CapsuleTag ownerTag = null)
        {
            BasicNode stockNode = new BasicNode(ownerTag);
            stockNode.NodeType = NodeTypes.Stock;
            stockNode.Text = ("Stock");
            stockNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Stock);
            stockNode.AutoResizes = false;
            stockNode.Resizable = true;
            stockNode.Editable = true;
            stockNode.Reshapable = true;
            stockNode.ResizesRealtime = true;
            stockNode.Selectable = true;
            
            return stockNode;
        }

        /// <summary>
        /// Creates a basic node with a 'Cloud' nodetype.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateCloudNode(CapsuleTag ownerTag = null)
        {
            BasicNode cloudNode = new BasicNode(ownerTag);
            cloudNode.NodeType = NodeTypes.Cloud;
            cloudNode.Text = ("");
            cloudNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Cloud);
            cloudNode.Label.Clipping = false;

            return cloudNode;
        }

        /// <summary>
        /// Creates a basic node with an 'Auxiliary' nodetype.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateAuxiliaryNode(CapsuleTag ownerTag = null)
        {
            BasicNode auxNode = new BasicNode(ownerTag);
            auxNode.NodeType = NodeTypes.Auxiliary;
            auxNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Auxiliary);
            auxNode.Text = "Auxiliary";
            auxNode.AutoResizes = false;
            auxNode.Resizable = true;
            auxNode.Editable = true;
            auxNode.Reshapable = true;
            auxNode.ResizesRealtime = true;
            auxNode.Selectable = true;
            auxNode.MinWidth = 50;
            auxNode.MinHeight = 25;
            auxNode.MaxWidth = 500;
            auxNode.MaxHeight = 300;

            return auxNode;
        }

        /// <summary>
        /// A limit of zero on this node means no limit is set, so the limit passed in by the caller
        /// is used for that side instead.
        /// </summary>
        public override RectangleF ComputeResize(RectangleF origRect, PointF newPoint, int handle, SizeF min, SizeF max, bool reshape)
        {
            // Example: MinWidth 50 and MinHeight 0 with min (10, 10) give a minimum of (50, 10).
            SizeF minSize = new SizeF(this.MinWidth != 0 ? this.MinWidth : min.Width, this.MinHeight != 0 ? this.MinHeight : min.Height);
            SizeF maxSize = new SizeF(this.MaxWidth != 0 ? this.MaxWidth : max.Width, this.MaxHeight != 0 ? this.MaxHeight : max.Height);
            return base.ComputeResize(origRect, newPoint, handle, minSize, maxSize, reshape);
        }

        /// <summary>
        /// Creates a basic node with a 'Statistic' nodetype.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateStatisticsNode(CapsuleTag ownerTag)
        {
            BasicNode statsNode = new BasicNode(ownerTag);
            // Statistic nodes reuse the Auxiliary node type and shape, so after saving they come
            // back as Auxiliary nodes with the "Statistic" text only if LabelText was stored.
            statsNode.NodeType = NodeTypes.Auxiliary;
            statsNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Auxiliary);
            statsNode.Text = "Statistic";

            return statsNode;
        }

        /// <summary>
        /// Creates a basic node with a 'Flow' nodetype. Is a MyMidLabel specialization.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateFlowNode(CapsuleTag ownerTag)
        {
            // Flow nodes are built as MyMidLabel, so the factory's settings are applied on top of
            // that subclass.
            BasicNode flowNode = new MyMidLabel(ownerTag);
            flowNode.NodeType = NodeTypes.Flow;
            flowNode.Text = "Flow";
            flowNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Flow);
            flowNode.AutoResizes = false;
            flowNode.Resizable = true;
            flowNode.Editable = true;
            flowNode.Reshapable = true;
            flowNode.ResizesRealtime = true;
            flowNode.Selectable = true;
            flowNode.MinWidth = 50;
            flowNode.MinHeight = 25;
            flowNode.MaxWidth = 200;
            flowNode.MaxHeight = 300;

            return flowNode;
        }

        /// <summary>
        /// Trigger nodes use a fixed 50 by 42 size with AutoRescales off,
        /// and a TriggerTextLabel placed below the shape.
        /// </summary>
        public static BasicNode CreateTriggerNode(CapsuleTag ownerTag = null)
        {
            BasicNode triggerNode = new BasicNode(ownerTag);
            triggerNode.NodeType = NodeTypes.Trigger;
            triggerNode.Text = "Trigger";
            triggerNode.AutoResizes = false;
            triggerNode.AutoRescales = false;
            triggerNode.LabelSpot = GoObject.MiddleBottom;
            triggerNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Trigger);
            triggerNode.Size = new SizeF(50, 42);
            // Setting Label replaces the BasicNodeTextLabel made by CreateLabel in the
            // constructor.
            triggerNode.Label = new TriggerTextLabel("Trigger");

            return triggerNode;
        }

        /// <summary>
        /// Creates a basic node with an 'Aggregate' nodetype.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateAggregateNode(CapsuleTag ownerTag = null)
        {
            BasicNode aggNode = new BasicNode(ownerTag);
            aggNode.NodeType = NodeTypes.Aggregate;
            aggNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Aggregate);
            aggNode.Text = "Aggregate";
            aggNode.AutoResizes = false;
            aggNode.Resizable = true;
            aggNode.Editable = false;
            aggNode.Reshapable = true;
            aggNode.ResizesRealtime = true;
            aggNode.Selectable = true;
            aggNode.MinWidth = 50;
            aggNode.MinHeight = 25;
            aggNode.MaxWidth = 500;
            aggNode.MaxHeight = 300;
            aggNode.Label.Editable = false;

            return aggNode;
        }

        /// <summary>
        /// Creates a basic node with a 'Data' nodetype.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateDataNode(CapsuleTag ownerTag = null)
        {
            BasicNode dataNode = new BasicNode(ownerTag);
            dataNode.NodeType = NodeTypes.Data;
            dataNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Data);
            dataNode.Text = "Data";
            dataNode.AutoResizes = false;
            dataNode.Resizable = true;
            dataNode.Editable = false;
            dataNode.Reshapable = true;
            dataNode.ResizesRealtime = true;
            dataNode.Selectable = true;
            dataNode.MinWidth = 50;
            dataNode.MinHeight = 25;
            dataNode.MaxWidth = 500;
            dataNode.MaxHeight = 300;
            dataNode.Label.Editable = false;

            return dataNode;
        }

        /// <summary>
        /// Creates a basic node with an 'Attribute' nodetype.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateAttributeNode(CapsuleTag ownerTag = null)
        {
            BasicNode attributeNode = new BasicNode(ownerTag);
            attributeNode.NodeType = NodeTypes.Attribute;
            attributeNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Attribute);
            attributeNode.Text = "Attribute";
            attributeNode.Size = new SizeF(76, 40);
            attributeNode.AutoRescales = false;
            attributeNode.Resizable = true;

            return attributeNode;
        }

        /// <summary>
        /// Creates a basic node with a 'Diagram' nodetype.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateDiagramNavNode(CapsuleTag ownerTag = null)
        {
            BasicNode diagNavNode = new BasicNode(ownerTag);
            diagNavNode.NodeType = NodeTypes.Diagram;
            diagNavNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Diagram);
            diagNavNode.Text = "Diagram";
            diagNavNode.Size = new SizeF(60, 60);
            diagNavNode.Label.Editable = false;

            return diagNavNode;
        }

        /// <summary>
        /// Creates a basic node with a 'Label' nodetype.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateLabelNode(CapsuleTag ownerTag = null)
        {
            BasicNode labelNode = new BasicNode(ownerTag);
            labelNode.NodeType = NodeTypes.Label;
            labelNode.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Label);
            labelNode.Text = "Label";
            labelNode.Size = new SizeF(86, 70);
            labelNode.AutoRescales = false;
            labelNode.Resizable = true;
            // Label nodes get much wider size limits, so text with a large font can stretch the
            // node far past the usual 400.
            labelNode.MaxWidth = 10000;
            labelNode.MaxHeight = 5000;
            labelNode.Label.FontSize = 20f;
            labelNode.Label.TransparentBackground = true;

            return labelNode;
        }

        /// <summary>
        /// Creates a basic node with a 'Note' nodetype.
        /// </summary>
        /// <param name="ownerTag">CapsuleTag of the capsule this node belongs to.</param>
        /// <returns>The newly created node ready to add to a go diagram.</returns>
        public static BasicNode CreateNote(CapsuleTag ownerTag = null)
        {
            BasicNode note = new BasicNode(ownerTag);
            note.NodeType = NodeTypes.Note;
            note.Shape = NodeShapeFactory.CreateNodeShape(NodeTypes.Note);
            note.Text = "Notes";
            note.Size = new SizeF(60, 60);
            note.AutoRescales = false;
            note.Resizable = true;
            note.Label.Alignment = GoObject.TopLeft;

            return note;
        }

        #region Serialize Methods
        /// <summary>
        /// Converts this node into a struct for serialization.
        /// </summary>
        /// <returns>Serialized Node version of this node.</returns>
        public virtual Node NodeToStruct()
        {
            Node nodestruct = new Node
            {
                PartID = this.PartID,
                LocationX = this.Location.X,
                LocationY = this.Location.Y,
                Height = this.Height,
                Width = this.Width,
                MemberName = this.MemberName,
                NodeType = this.NodeType,
                IsMidLabel = this.IsMidLabel,
                OwnerTag = this.OwnerTag,
                NodeDiagramName = this.NodeDiagramName,
                LabelText = this.LabelText,
                LabelSize = this.Label.Size,
                LabelPosition = this.Label.Position,
                ReferenceName = this.ReferenceName,
                IsPrimary = this.IsPrimary,
                ModelElement = this.ModelElement,
            };

            return nodestruct;
        }

        /// <summary>
        /// Loads the fields of this node from a node struct.
        /// </summary>
        /// <param name="nodestruct">The node struct to load from.</param>
        public bool LoadStruct(Node nodestruct, DiagramGoView view)
        {
            bool hasChanged = true;

            this.PartID = nodestruct.PartID;

            // Size limits are the ones already on this node, so the matching factory has to build
            // the node before this call for the clamping to use the right limits.
            if (this.IsMidLabel != nodestruct.IsMidLabel)
            {
                this.IsMidLabel = nodestruct.IsMidLabel;
            }

            var nodeHeight = nodestruct.Height;
            var nodeWidth = nodestruct.Width;

            if (nodeHeight < this.MinHeight)
            {
                nodeHeight = this.MinHeight;
                hasChanged = false;
            }

            if (nodeWidth < this.MinWidth)
            {
                nodeWidth = this.MinWidth;
                hasChanged = false;
            }

            if (nodeHeight > this.MaxHeight)
            {
                nodeHeight = this.MaxHeight;
                hasChanged = false;
            }

            if (nodeWidth > this.MaxWidth)
            {
                nodeWidth = this.MaxWidth;
                hasChanged = false;
            }

            this.Size = new SizeF(nodeWidth, nodeHeight);
            this.NodeType = nodestruct.NodeType;
            this.MemberName = nodestruct.MemberName;
            this.IsPrimary = nodestruct.IsPrimary;
            // Trigger nodes are always primary, whatever was saved, so they never
            // load as ghosts.
            if (this.NodeType == NodeTypes.Trigger)
                this.IsPrimary = true;
            this.ModelElement = nodestruct.ModelElement;
            this.OwnerTag = nodestruct.OwnerTag;
            this.NodeDiagramName = nodestruct.NodeDiagramName;
            this.ReferenceName = nodestruct.ReferenceName;

            // The tag comes from the view doing the loading, not from the saved record;
            // DisplayTextPrefix uses it to tell whether a diagram node points to another capsule.
            this.NodeDiagramCapsuleTag = view.MyOwner.MyTag;

            // A record with no label text falls back to the member name, which is only right if
            // MemberName was set just above.
            if (string.IsNullOrEmpty(nodestruct.LabelText))
            {
                this.LabelText = MemberName;
            }
            else
            {
                this.LabelText = nodestruct.LabelText;
            }

            // The label text is rebuilt, prefix included, before measuring, so the measured size
            // covers the ReferenceName or owner line.
            this.UpdateLabelText();
            SizeF newSize = CalculateSizeForText(Label.Text, view);
            // The tolerance skips a resize, and a false result, for float rounding alone.
            if (Math.Abs(this.Size.Width - newSize.Width) > 5e-05f || Math.Abs(this.Size.Height - newSize.Height) > 5e-05f)
            {
                this.SetSizeKeepingLocation(newSize);
                hasChanged = false;
            }

            // Location is set after all resizing so the saved position wins over any move
            // SetSizeKeepingLocation made.
            this.Location = new PointF(nodestruct.LocationX, nodestruct.LocationY);

            if (!nodestruct.LabelSize.IsEmpty)
            {
                // A stored label size is applied only if it is at least as large as the current
                // label on both sides, so a saved layout can never shrink a label below what its
                // text now needs.
                if (this.Label.Size.Height <= nodestruct.LabelSize.Height)
                {
                    if (this.Label.Size.Width <= nodestruct.LabelSize.Width)
                    {
                        this.Label.Size = nodestruct.LabelSize;
                    }
                    else
                    {
                        hasChanged = false;
                    }
                }
                else
                {
                    hasChanged = false;
                }
            }

            if (!nodestruct.LabelPosition.IsEmpty)
            {
                this.Label.Position = nodestruct.LabelPosition;
            }

            // Diagram (navigation) nodes get their gradient fill again on every load.
            if (this.NodeType == NodeTypes.Diagram)
            {
                this.Shape.FillShadedGradient(Color.LightGreen, Color.LightYellow, 256);
            }

            return hasChanged;
        }

        /// <summary>
        /// Calculates the size of this node to fit its text entirely inside the node.
        /// </summary>
        public SizeF CalculateSizeForText(string text, GoView view)
        {
            if (view == null || string.IsNullOrEmpty(text))
            {
                return this.Size;
            }

            // Labels that are not ZenratorTextLabel are not measured and the current size is kept.
            if (Label is not ZenratorTextLabel { } label)
            {
                return this.Size;
            }

            SizeF labelSize;
            using (var g = view.CreateGraphics())
            { 
                // Measured as a single line so the total width can be divided into a number of
                // wrapped lines.
                var originalGraphicsLabelSize = g.MeasureString(text.Replace('\n', ' '), label.Font);

                // A text made only of spaces and line breaks splits into no words and leaves the
                // size unchanged.
                string[] words = text.Split(new char[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    return this.Size;
                }
                int maxLength = words.Max(p => p.Length);
                // The widest word in characters sets the smallest usable width, so no single word
                // is broken across lines.
                string longWord = words.First(w => w.Length == maxLength);
                SizeF longWordSize = g.MeasureString(longWord, label.Font);

                // get label sizes
                var minwidth = Math.Max(longWordSize.Width, label.Size.Width);
                // The 5 percent margin allows for wrapping loss; a 300-wide line at width 100
                // gives ceil(3.15) = 4 lines.
                var numLines = Math.Ceiling(1.05f * originalGraphicsLabelSize.Width / minwidth);

                minwidth += (this.MiddleLabelMargin.Width * 2);
                if (this.MaxWidth > 0)
                {
                    minwidth = Math.Min(minwidth, this.MaxWidth);
                }

                // Example: 4 lines with a font height of 15 and a margin of 2 give 4 × 15 + 4 =
                // 64.
                float minHeight = (float)(numLines * (label.Font.Height) + (this.MiddleLabelMargin.Height * 2));
                if (this.MaxHeight > 0)
                {
                    minHeight = Math.Min(minHeight, this.MaxHeight);
                }

                labelSize = new SizeF(Math.Max(this.Width, minwidth), Math.Max(this.Height, minHeight));
            }

            return labelSize;
        }

        /// <summary>
        /// Updated the node's text using the ReferenceName.
        /// </summary>
        public void UpdateLabelText()
        {
            // The result is used for display only; LabelText stays free of the prefix so it can be
            // edited and saved on its own.
            Label.Text = this.DisplayTextPrefix + this.LabelText;
        }
        public string DisplayTextPrefix
        {
            get
            {
                if (!string.IsNullOrEmpty(this.ReferenceName))
                {
                    // The prefix is put on its own line with "\r", which CalculateSizeForText also
                    // treats as a word break.
                    return this.ReferenceName + "\r";
                }

                // A diagram node from a different capsule shows that capsule's target name above
                // its own text.
                if (this.NodeType == NodeTypes.Diagram && this.OwnerTag != this.NodeDiagramCapsuleTag)
                {
                    return this.OwnerTag.TargetName + "\r";
                }

                return "";
            }
        }
        #endregion

        #region Overrides
        protected override GoText CreateLabel(string name)
        {
            return new BasicNodeTextLabel(name);
        }

        protected override GoPort CreatePort()
        {
            return new BasicNodePort();
        }

        public override string GetCursorName(GoView view)
        {
            if (this.NodeType == NodeTypes.Trigger)
            {
                return "move";
            }
            return base.GetCursorName(view);
        }

        /// <summary>
        /// Compound pen bands: a line from 0 to 0.2 and another from 0.8 to 1 of the pen width,
        /// drawing a double line.
        /// </summary>
        static readonly float[] _CompoundLineFloats = new float[]{0.0f, 0.2f, 0.8f, 1.0f};

        public void ApplyNodeStyle(DiagramNodeStyle style)
        {
            if(style.PenIsCompound)
            {
                this.Pen = new Pen(style.PenColor){CompoundArray = BasicNode._CompoundLineFloats};
                // Width 8 gives each of the two bands about 1.6 units, with a visible gap between
                // them.
                this.Shape.PenWidth = 8;
            }
            else
            {
                try
                {
                    this.Pen = new Pen(style?.PenColor ?? Color.Black);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

                this.Shape.PenWidth = 1;
            }
            
            this.Shape.Visible = style.ShapeIsVisible;
            this.Shape.PenColor = style.PenColor;
            this.Shape.BrushColor = style.BrushColor;
            this.Shape.BrushForeColor = style.BrushForeColor;
            this.Shape.BrushMidColor = style.BrushMidColor;
            // The port is drawn fully transparent so only the shape shows the style.
            this.Port.BrushColor = Color.FromArgb(0,0,0,0);
            this.Port.PenColor = Color.FromArgb(0, 0, 0, 0);

            if (string.IsNullOrEmpty(style.BrushStyleName))
            {
                this.Shape.BrushStyle = GoBrushStyle.Solid;
            }
            else
            {
                try
                {
                    // A name that does not parse to a GoBrushStyle falls back to a solid brush,
                    // the same as an empty name.
                    this.Shape.BrushStyle = EnumUtils.Parse<GoBrushStyle>(style.BrushStyleName, true);
                }
                catch
                {
                    this.Shape.BrushStyle = GoBrushStyle.Solid;
                }
            }

            this.Label.TextColor = style.LabelTextColor;
            this.Label.Bold = style.LabelTextIsBold;
            this.Label.Italic = style.LabelTextIsItalic;
            this.Label.Underline = style.LabelTextIsUnderlined;

            if (style.NodeType == NodeTypes.Label)
            {
                // Label nodes keep a transparent background whatever the style sets, as
                // CreateLabelNode does.
                this.Label.TransparentBackground = true;
            }
        }

        public override string ToString() => $"{GetType().Name} : \"{this.Text}\" <{NodeType} Node>";

        #endregion
        #endregion

        PointF IDiagramNode.Position { get => this.Position; set => this.Position = value; }

        float IDiagramNode.Width { get => this.Width; set => this.Width = value; }

        float IDiagramNode.Height { get => this.Height; set => this.Height = value; }
    }
}
