/*
 * A model tree node carrying a settable inclusion identifier string.
 */
using SynoLio;
using SynoLio.Naming;

namespace GarveRo
{
    public interface IIncludableFromComponent : IModelTreeNode
    {
        string FromInclusionId { get; set; }
    }
}
