
/*
 * An item placed on a diagram, identified by a settable integer part ID.
 */
namespace GarveRo
{
    public interface IDiagramItem
    {
        int PartID { get; set; }
    }
}
