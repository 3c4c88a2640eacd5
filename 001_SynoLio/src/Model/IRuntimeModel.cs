namespace SynoLio.Model
{
    /// <summary>
    /// A model while it runs.
    /// </summary>
    public interface IRuntimeModel
    {
        int RTModel_NumberOfTimeSlices { get; }
    }
}
