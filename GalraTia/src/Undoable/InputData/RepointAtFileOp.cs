/*
 * An undoable operation that points one input data set file at a new location. DoOp turns the new
 * path into a path relative to the document's storage directory. It sets that path as the file's
 * name and derives the UniqueID from it with CreateGuid; built-in files also lose their extension.
 * UndoOp restores the old name and rebuilds the ID from it. Only external and built-in files are
 * changed, yet the input data sets change event is raised for every file type.
 */
using System.Collections.Generic;
using GarveRo;
using GalraTia.ModelChangeDescriptors;
using VenUtils;
using SynoLio;

namespace GalraTia.Undoable.InputData 
{
    public class RepointAtFileOp : UndoableOperation
    {
        private string _oldName;
        private string _newName;
        private string _description;
        private ModelDocument _modelDoc;
        private IModelDataSetFile _file;
        
        public override string Description
        {
            get { return _description; }
        }

        public RepointAtFileOp(ModelDocument modelDoc, IModelDataSetFile file, string oldName, string newName) : base(modelDoc)
        {
            _modelDoc = modelDoc;
            _oldName = oldName;
            _newName = newName;
            _file = file;

            // Built once in the constructor, so the text always shows the paths as they were
            // passed in.
            _description = string.Format("Repoint the file \"{0}\" at the location \"{1}\"", _oldName, _newName);
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            if (_file is ExternalDataSetFile)
            {
                var temp = _file as ExternalDataSetFile;
                string repoint_location = _newName.GetRelativePath(_modelDoc.StorageDirPath);
                temp.Name = repoint_location;
                // The ID is recomputed from the new name, so it stays in step with the repointed
                // location.
                temp.UniqueID = repoint_location.CreateGuid();
            }
            else if (_file is BuiltinDataSetFile)
            {
                var temp = _file as BuiltinDataSetFile;
                string repoint_location = _newName.GetRelativePath(_modelDoc.StorageDirPath);

                // removing extension is needed for model structure file to work out.
                var ext = System.IO.Path.GetExtension(repoint_location);
                if (!string.IsNullOrWhiteSpace(ext))
                {
                    // String.Replace removes every occurrence of the extension text, so
                    // Data\run.csv becomes Data\run.
                    repoint_location = repoint_location.Replace(ext, "");
                }

                temp.Name = repoint_location;
                temp.UniqueID = repoint_location.CreateGuid();
            }
            // Raised after either branch, and also when the file is neither external nor built-in.
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            if (_file is ExternalDataSetFile)
            {
                var temp = _file as ExternalDataSetFile;
                // Restores _oldName exactly as passed in, with no relative-path conversion or
                // extension removal.
                temp.Name = _oldName;
                temp.UniqueID = _oldName.CreateGuid();
            }
            else if (_file is BuiltinDataSetFile)
            {
                var temp = _file as BuiltinDataSetFile;
                temp.Name = _oldName;
                temp.UniqueID = _oldName.CreateGuid();
            }
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
