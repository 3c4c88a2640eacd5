namespace GarveRo.Adapter
{
    /// <summary>
    /// Marker for a data (input-data) element of the runtime model, so that visitors can offer an
    /// Enter/LeaveVisit pair for it (<see cref="AbstractModelVisitor"/>). No adapter implements it yet.
    /// </summary>
    public interface IData
    {
    }
}
