using System.Windows.Forms;
using SynoLio.Results;

namespace VE_RuntimeManager;

/// <summary>
/// The last run's results kept in memory (IRuntimeAdapter.LastMemTabularResults), put out as tables.
/// </summary>
public static class MemTabularResults
{
    /// <summary>
    /// Copies the results as CSV text; false when there is nothing to copy. Call on an STA thread.
    /// </summary>
    public static bool CopyDataToClipbord(this ScenarioResult result)
    {
        var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
        try
        {
            TabularFileReporter.CreateReport(result, file, null, null, "csv", ReportingStyle.Horizontal, false);
            var text = File.Exists(file) ? File.ReadAllText(file) : "";
            if (text.Length == 0)
                return false;
            Clipboard.SetText(text);
            return true;
        }
        finally
        {
            File.Delete(file);
        }
    }

    public static void WriteToExcelFile(this ScenarioResult result, string filename) =>
        TabularFileReporter.CreateReport(result, filename, null, null, "xlsx", ReportingStyle.Horizontal, false);
}
