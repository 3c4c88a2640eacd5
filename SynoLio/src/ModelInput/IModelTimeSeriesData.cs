namespace SynoLio
{
    /// <summary>
    /// Time-series input of a run: data entities with their series, interpolated onto the run's
    /// time grid (SynoLio.ModelInput.ModelTimeSeriesData).
    /// </summary>
    public interface IModelTimeSeriesData
    {
    }
}
