using Northwoods.Go;
using GarveRo;

namespace GalraTia.Diagrams.DiagramTools
{
    /// <summary>
    /// Armed by a click on a palette node: the next click in the diagram view adds a node of that
    /// kind there, with its item or control definition, undoably.
    /// </summary>
    public class CreateNodeTool : GoTool
    {
        private readonly NodeTypes _nodeType;

        public CreateNodeTool(DiagramGoView view, GoObject paletteNode) : base(view)
        {
            _nodeType = (paletteNode as ISurrogateIconicNode)?.ReplacementNodeType ?? ((BasicNode)paletteNode).NodeType;
        }

        public override void DoMouseUp()
        {
            var view = (DiagramGoView)View;
            var pt = LastInput.DocPoint;
            switch (_nodeType)
            {
                case NodeTypes.Cloud:
                case NodeTypes.Note:
                case NodeTypes.Diagram: view.AddDiagramOnlyNode(_nodeType, pt); break;
                case NodeTypes.Button: view.AddControlNode(NodeTypes.Button, name => new VButton(name), pt); break;
                case NodeTypes.ImageNode: view.AddControlNode(NodeTypes.Image, name => new VImage(name), pt); break;
                case NodeTypes.MultiSlider: view.AddControlNode(NodeTypes.MultiSlider, name => new VMultiSlider(name), pt); break;
                case NodeTypes.Plot: view.AddControlNode(NodeTypes.Plot, name => new GarveRo.Charting.VChartDefinition(name), pt); break;
                default: view.AddNewNode(_nodeType, pt); break;
            }
            StopTool();
        }
    }
}
