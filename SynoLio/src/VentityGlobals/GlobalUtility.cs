namespace VentityGlobals
{
    /// <summary>
    /// File extensions (without the dot) of the files the program exports.
    /// </summary>
    public static class GlobalUtility
    {
        public const string ExtCsvFiles = "csv";
        public const string ExtExcelFiles = "xlsx";
    }
}
