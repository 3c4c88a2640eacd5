using SynoLio.Utils;

namespace SynoLio.Results
{
  /// <summary>
  /// A report an analysis task leaves behind (sensitivity, optimization), kept by the model
  /// document under its name and id.
  /// </summary>
  public abstract class RuntimeTaskReportBase
  {
    public string Name { get; set; }

    /// <summary>
    /// Where the report is kept on disk; null while it has never been saved.
    /// </summary>
    public string Filepath { get; set; }

    /// <summary>
    /// A new id for every report made; a report read back from disk keeps the one it was saved with.
    /// </summary>
    public string UniqueID { get; set; } = IdentifierUtils.GenerateUniqueIdString();
  }
}
