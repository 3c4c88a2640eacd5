using Northwoods.Go;

namespace GalraTia.Diagrams
{
    public static class DiagramUtils
    {
        /// <summary>Tells the diagram that the node's text changed, as an edit of its label does.</summary>
        public static void RaiseNamechanged(IDiagramNode node) =>
            node.Label.Changed(GoText.ChangedText, 0, node.Label.Text, GoObject.NullRect, 0, node.Label.Text, GoObject.NullRect);
    }
}
