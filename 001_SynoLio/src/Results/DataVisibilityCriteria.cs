namespace SynoLio.Results
{
    /// <summary>
    /// Which scenarios and attribute values of a model's results are shown. The criteria
    /// themselves come with the results windows.
    /// </summary>
    public partial class DataVisibilityCriteria { }
}
