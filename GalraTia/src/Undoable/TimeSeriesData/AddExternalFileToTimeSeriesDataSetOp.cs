/*
 * Adds a file to a named time-series data set. The file name is wrapped in an ExternalDataSetFile
 * built together with the document's storage directory path. All insertion, removal and undo
 * behaviour comes from the base operation.
 */
using SynoLio;
using GarveRo;

namespace GalraTia.Undoable.TimeSeriesData
{
    public class AddExternalFileToTimeSeriesDataSetOp : AddFileToTimeSeriesDataSetOp
    {
        public AddExternalFileToTimeSeriesDataSetOp(ModelDocument modelDoc, string dataSetName, string fileName) : 
             base(modelDoc, dataSetName, new ExternalDataSetFile(fileName, modelDoc.StorageDirPath)) {}

        public override string Description => $"Add external file to {( DataSet == null ? "New" : DataSet.Name )} Data Set";
    }
}
