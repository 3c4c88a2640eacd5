using SynoLio;

namespace GarveRo.Adapter
{
        
    /// <summary>
    /// Provides additional method for derived classes such as EntityType capsule to be used with custom adapter classes
    /// </summary>
    public interface IAcceptsModelVisitor : IReadOnlyModelTreeNode
    {
        /// <summary>
        /// Returns true once the visitor has entered and left this node.
        /// </summary>
        bool Accept(IModelVisitor visitor);
    }
}
