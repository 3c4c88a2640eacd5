/*
 * Supplies the Excel data loader for sources in ExcelLinked or ExcelReadonly format, and gives
 * every caller one shared loader.
 */
using SynoLio.ModelInput;

namespace VE_RuntimeManager.DataLoaders.Excel
{
    public class ExcelIDataLoaderFactory : DataLoaderFactory
    {
        #region private members

        private static ExcelDataLoader _instance;
        #endregion private members

        #region public virtual methods

        /// <summary>
        /// _instance is static, so every factory object returns the same ExcelDataLoader, which is
        /// built on the first call.
        /// </summary>
        public override DataLoaderBase GetInstance()
        {
            if (_instance == null)
                _instance = new ExcelDataLoader();

            return _instance;
        }

        public override bool CanHandleDataSource(IDataSource spec)
        {
            return spec.DataSourceFormat == DataSourceFormat.ExcelLinked || spec.DataSourceFormat == DataSourceFormat.ExcelReadonly;
        }
        #endregion public virtual methods
    }
}
