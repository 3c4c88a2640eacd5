/*
 * Two lookups keyed by node kind. NodeShapeFactory picks the outline shape a node is drawn with.
 * DiagramNode builds a fresh node object of a kind: plain kinds come from BasicNode's factory
 * methods, while control kinds are wrapped in a custom-control node hosting the matching control
 * type. Kinds neither lookup handles get a rounded rectangle and null respectively.
 */
using System.Windows.Forms;
using GarveRo;
using Northwoods.Go;
using GalraTia.Diagrams.DiagramCustomControls;

namespace GalraTia.Diagrams
{
    /// <summary>The shape each kind of diagram node is drawn with.</summary>
    public static class NodeShapeFactory
    {
        /// <summary>
        /// Returns a new shape on every call. Stock, Label and Note share a plain rectangle, and
        /// TableFunction and Diagram share a parallelogram. Every other kind, including all control
        /// kinds, falls to the rounded rectangle.
        /// </summary>
        public static GoShape CreateNodeShape(NodeTypes nodeType)
        {
            switch (nodeType)
            {
                case NodeTypes.Stock:
                case NodeTypes.Label:
                case NodeTypes.Note:
                    return new GoRectangle();
                case NodeTypes.Auxiliary:
                    return new GoEllipse();
                case NodeTypes.Flow:
                    return new GoDrawing(GoFigure.Hexagon);
                case NodeTypes.Cloud:
                    return new GoDrawing(GoFigure.Cloud);
                case NodeTypes.Attribute:
                    return new GoDrawing(GoFigure.Capsule);
                case NodeTypes.Aggregate:
                    return new GoDrawing(GoFigure.Octagon);
                case NodeTypes.Data:
                    return new GoDrawing(GoFigure.Cylinder);
                case NodeTypes.Trigger:
                    return new GoDrawing(GoFigure.Triangle);
                case NodeTypes.TableFunction:
                case NodeTypes.Diagram:
                    return new GoDrawing(GoFigure.Parallelogram);
                default:
                    return new GoRoundedRectangle();
            }
        }
    }

    /// <summary>Makes a plain node of a kind; style previews make them owned by no capsule.</summary>
    public static class DiagramNode
    {
        /// <summary>
        /// ownerTag defaults to null, giving a node owned by no capsule. Any kind without a case
        /// here returns null, so callers must check the result.
        /// </summary>
        public static IDiagramNode CreateNode(NodeTypes nodeType, CapsuleTag ownerTag = null)
        {
            switch (nodeType)
            {
                case NodeTypes.Stock: return BasicNode.CreateStockNode(ownerTag);
                case NodeTypes.Auxiliary: return BasicNode.CreateAuxiliaryNode(ownerTag);
                case NodeTypes.Flow: return BasicNode.CreateFlowNode(ownerTag);
                case NodeTypes.Cloud: return BasicNode.CreateCloudNode(ownerTag);
                case NodeTypes.Attribute: return BasicNode.CreateAttributeNode(ownerTag);
                case NodeTypes.Aggregate: return BasicNode.CreateAggregateNode(ownerTag);
                case NodeTypes.Data: return BasicNode.CreateDataNode(ownerTag);
                case NodeTypes.TableFunction: return BasicNode.CreateTableFunctionNode(ownerTag);
                case NodeTypes.Trigger: return BasicNode.CreateTriggerNode(ownerTag);
                case NodeTypes.Diagram: return BasicNode.CreateDiagramNavNode(ownerTag);
                case NodeTypes.Label: return BasicNode.CreateLabelNode(ownerTag);
                case NodeTypes.Note: return BasicNode.CreateNote(ownerTag);
                // All control kinds go through one generic helper; only the hosted control type
                // differs from case to case.
                case NodeTypes.Button: return CreateControlNode<ButtonControl>(nodeType, ownerTag);
                case NodeTypes.Image: return CreateControlNode<ImageSelector>(nodeType, ownerTag);
                case NodeTypes.Slider: return CreateControlNode<SliderControl>(nodeType, ownerTag);
                case NodeTypes.RichText: return CreateControlNode<RichTextCustomControl>(nodeType, ownerTag);
                case NodeTypes.MultiSlider: return CreateControlNode<MultiSliderControl>(nodeType, ownerTag);
                case NodeTypes.Plot: return CreateControlNode<Plotting.VLineChartView>(nodeType, ownerTag);
                case NodeTypes.MultiChart: return CreateControlNode<MultiChartControl>(nodeType, ownerTag);
                default: return null;
            }
        }

        /// <summary>
        /// T only selects the control hosted inside the node. The node is initialised with the
        /// owner tag, the kind and an empty string, the same for every control kind.
        /// </summary>
        private static IDiagramNode CreateControlNode<T>(NodeTypes nodeType, CapsuleTag ownerTag) where T : Control, new()
        {
            var node = new GoCustomControlNode<GoCustomControl<T>>();
            node.Initialize(ownerTag, nodeType, "");
            return node;
        }
    }
}
