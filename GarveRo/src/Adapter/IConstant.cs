namespace GarveRo.Adapter
{
    /// <summary>
    /// Marker for a constant element of the runtime model, so that <see cref="IModelVisitor"/>
    /// implementations can offer an Enter/LeaveVisit pair for it (<see cref="AbstractModelVisitor"/>).
    /// No adapter implements it yet: constants are visited as <see cref="IAuxiliary"/>
    /// (see <see cref="IAuxiliary.IsConstant"/>).
    /// </summary>
    public interface IConstant
    {
    }
}
