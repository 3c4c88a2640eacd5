using GarveRo;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Adds a new built-in data file (a table per entity type) to the input data set of that name.
    /// </summary>
    internal class AddBuiltinFileToDataSetOp : AddFileToDataSetOp
    {
        public AddBuiltinFileToDataSetOp(ModelDocument modelDoc, string dataSetName)
            : base(modelDoc, dataSetName, BuiltinDataSetFile.makeNew(modelDoc.ModelObj)) { }

        public override string Description => $"Add built-in file to {DataSet.Name} Data Set";
    }

    /// <summary>
    /// Adds an external data file, named by its path, to the input data set of that name.
    /// </summary>
    internal class AddExternalFileToDataSetOp : AddFileToDataSetOp
    {
        public AddExternalFileToDataSetOp(ModelDocument modelDoc, string dataSetName, string fileName)
            : base(modelDoc, dataSetName, new ExternalDataSetFile(fileName, modelDoc.StorageDirPath)) { }
    }
}
