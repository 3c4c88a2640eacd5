using GarveRo;

namespace GalraTia.Undoable
{
    /// <summary>
    /// A diagram node or link together with the owner and name of the diagram that holds it.
    /// Equal when all three are, so a set keeps each once.
    /// </summary>
    public class ItemFromDiagram
    {
        public CapsuleTag DiagramOwnerTag { get; }
        public string DiagramName { get; }
        public IDiagramItem Item { get; }

        public ItemFromDiagram(CapsuleTag diagramOwnerTag, string diagramName, IDiagramItem item)
        {
            DiagramOwnerTag = diagramOwnerTag;
            DiagramName = diagramName;
            Item = item;
        }

        public override bool Equals(object obj) => obj is ItemFromDiagram other && Equals(DiagramOwnerTag, other.DiagramOwnerTag)
            && DiagramName == other.DiagramName && Equals(Item, other.Item);

        public override int GetHashCode() => (DiagramName?.GetHashCode() ?? 0) ^ (Item?.GetHashCode() ?? 0);
    }
}
