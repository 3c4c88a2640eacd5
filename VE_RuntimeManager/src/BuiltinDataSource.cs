/*
 * Data source identified only by its location string: it has no unique identifier, and its id is
 * that string's index in the runtime string table, or -1 when the location is blank.
 */
using SynoLio;
using SynoLio.ModelInput;
namespace VE_RuntimeManager
{
    public class BuiltinDataSource : IDataSource
    {
        public string SourceLocation { get; set; }
        public DataSourceFormat DataSourceFormat { get; set; }
        public RuntimeContext MyRuntimeContext;
        public BuiltinDataSource(RuntimeContext myRuntimeContext)
        {
            MyRuntimeContext = myRuntimeContext;
        }
        public string UniqueIdentifier => null;
        public int SourceId =>
            string.IsNullOrWhiteSpace(SourceLocation) ? -1 : MyRuntimeContext.RuntimeStringManager.GetStringIndex(SourceLocation);
    }
}
