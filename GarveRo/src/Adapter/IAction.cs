namespace GarveRo.Adapter
{
    /// <summary>
    /// Marker Interface for runtime code-generation purposes.
    /// </summary>
    public interface IAction : IAcceptsModelVisitor
    {
        /// <summary>
        /// Read by runtime code generation for actions.
        /// </summary>
        string EntityTypeToCreateOrDelete { get; }
        string Description { get; }
        string ActionParentType { get; } 
    }
}
