namespace GarveRo.Validation
{
    /// <summary>
    /// The settings that model checking follows.
    /// </summary>
    public class ModelChecker
    {
        /// <summary>
        /// Whether sequencing reports possible circularities as information.
        /// </summary>
        public bool WarnForSequenceCircularity { get; set; }
    }
}
