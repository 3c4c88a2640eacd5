using Northwoods.Go;

namespace GalraTia.Diagrams
{
    public static class DiagramUtils
    {
        /// <summary>Tells the diagram that the node's text changed, as an edit of its label does.</summary>
        public static void RaiseNamechanged(IDiagramNode node) =>
            node.Label.Changed(GoText.ChangedText, 0, node.Label.Text, GoObject.NullRect, 0, node.Label.Text, GoObject.NullRect);

        /// <summary>Pops a node's control out of the diagram into a window of its own, if the control can.</summary>
        public static bool DoPopOut(IDiagramNode node, GarveRo.Model model, GarveRo.Capsule owner) =>
            ((node as ICustomControlNode)?.ContainedControl.CustomControl as IPopoutControl)?.DoPopOut(node, model, owner) ?? false;
    }
}
