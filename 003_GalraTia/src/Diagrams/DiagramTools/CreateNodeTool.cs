using Northwoods.Go;
using GarveRo;

namespace GalraTia.Diagrams.DiagramTools
{
    /// <summary>
    /// Armed by a click on a palette node: the next click in the diagram view adds a node of that
    /// kind there, through the view's undoable AddNewNode.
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
            ((DiagramGoView)View).AddNewNode(_nodeType, LastInput.DocPoint);
            StopTool();
        }
    }
}
