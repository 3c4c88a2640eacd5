using System.Collections.Generic;

namespace SynoLio.ModelInput
{
    /// <summary>
    /// Where a data source's records come from. A linked Excel file is an external file, so
    /// ExcelLinked is another name for File (declared first, so that ToString gives "File" on
    /// Mono too).
    /// </summary>
    public enum DataSourceFormat
    {
        Builtin,
        ExcelLinked = File,
        File = 1,
        Alias,
        ExcelReadonly,
    }

    /// <summary>
    /// One source of input records: the model's built-in data or a data file.
    /// </summary>
    public interface IDataSource
    {
        string SourceLocation { get; set; }
        DataSourceFormat DataSourceFormat { get; set; }
        string UniqueIdentifier { get; }
        int SourceId { get; }
    }

    /// <summary>
    /// The data sources of one scenario, loaded in turn into one set of input data.
    /// </summary>
    public interface IScenariosDataSource
    {
        string Name { get; }
        string ModelDataSetUniqueID { get; }
        ICollection<IDataSource> DataSources { get; }
    }
}
