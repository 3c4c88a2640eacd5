using SynoLio;

namespace GarveRo.Adapter
{
    /// <summary>
    /// Provides additional method for derived classes such as EntityType capsule to be used with custom adapter classes
    /// </summary>
    public interface IAttribute : IAcceptsModelVisitor, IModelTreeNode
    {
        /// <summary>
        /// Attribute data needed to generate storage and initialization code.
        /// </summary>
        bool IsUniqueID { get; }
        bool IsKey { get; }
        string ConstrainedType { get; }
        string InitialValue { get; }

        /// <summary>
        /// Whether the attribute's value is null.
        /// </summary>
        bool IsValueNull { get; }

        VAttribute MyVAttribute { get; }
    }
}
