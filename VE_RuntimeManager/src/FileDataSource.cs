/*
 * File-backed data source whose unique identifier joins the path with the file's last write time,
 * so editing the file changes it. The identifier is null when the file is absent, and the id is
 * the path's string-table index.
 */
using System.IO;
using SynoLio;
using SynoLio.ModelInput;
namespace VE_RuntimeManager
{
    public class FileDataSource : IDataSource
    {
        public string SourceLocation { get; set; }
        public DataSourceFormat DataSourceFormat { get; set; }
        public RuntimeContext MyRuntimeContext;
        public FileDataSource(RuntimeContext myRuntimeContext)
        {
            MyRuntimeContext = myRuntimeContext;
        }
        public string UniqueIdentifier =>
            File.Exists(SourceLocation)
                ? $"{SourceLocation}_{new FileInfo(SourceLocation).LastWriteTime}"
                : null;
        public int SourceId => MyRuntimeContext.RuntimeStringManager.GetStringIndex(SourceLocation);
    }
}
