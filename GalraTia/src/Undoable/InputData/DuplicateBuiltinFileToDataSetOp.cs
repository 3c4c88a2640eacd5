/*
 * Add a copy of a builtin file to a named data set, reusing the add-file operation and giving it
 * only a file-specific description.
 */
using GarveRo;

namespace GalraTia.Undoable.InputData
{
    class DuplicateBuiltinFileToDataSetOp : AddFileToDataSetOp
    {
        private readonly string _fileName;

        /// <summary>
        /// DuplicateFile runs once, while the base constructor arguments are evaluated, and the
        /// base operation receives the copy it returns.
        /// </summary>
        public DuplicateBuiltinFileToDataSetOp(ModelDocument modelDoc, string dataSetName, string fileName, string uniqueId) : base(modelDoc, dataSetName, BuiltinDataSetFile.DuplicateFile(modelDoc.ModelObj, fileName, uniqueId))
        {
            _fileName = fileName;
        }

    public override string Description => $"Duplicate builtin file {_fileName}";
  }
}
