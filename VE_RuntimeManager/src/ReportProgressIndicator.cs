namespace VE_RuntimeManager
{
    /// <summary>
    /// How far a results report has been written: entity types and entities done out of all, the
    /// entity type being written, and whether the report is complete. TabularFileReporter reports
    /// it through an IProgress.
    /// </summary>
    public class ReportProgressIndicator
    {
        public int TotalEntityTypes { get; set; }
        public int TotalEntites { get; set; }
        public int TotalEntitesForType { get; set; }
        public int EntityTypesProcessed { get; set; }
        public int EntitesProcessed { get; set; }
        public int EntitesForTypeProcessed { get; set; }
        public string CurrentEntityType { get; set; }
        public bool Completed { get; set; }
    }
}
