/*
 * Point an external time-series file at a new location as an undoable step. DoOp stores the new
 * path relative to the document's storage directory. It then derives the file's UniqueID from that
 * stored path. UndoOp restores the old name and recomputes the ID from it. For any other kind of
 * file, both steps only raise the change notification.
 */
using System.Collections.Generic;
using VenUtils;
using GalraTia.ModelChangeDescriptors;
using GarveRo;
using GarveRo.TimeSeriesData;
using SynoLio;

namespace GalraTia.Undoable.TimeSeriesData
{
  public class RepointAtTimeSeriesFileOp : UndoableOperation
    {
    public override string Description => _description;

        private ModelDocument _modelDoc;

        private SynoLio.IModelDataSetFile _file;

        public RepointAtTimeSeriesFileOp(ModelDocument modelDoc, SynoLio.IModelDataSetFile file, string oldName, string newName) : base(modelDoc)
        {
            _modelDoc = modelDoc;
            _oldName = oldName;
            _newName = newName;
            _file = file;
            _description = string.Format("Repoint the file \"{0}\" at the location \"{1}\"", _oldName, _newName);
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            if (_file is ExternalDataSetFile)
            {
                var shim = _file as ExternalDataSetFile;

                // The new location is made relative to the storage directory before it is stored,
                // while undo stores the old name exactly as given.
                var rel_file_path = FileUtils.GetRelativePath(_newName, _modelDoc.StorageDirPath);
                shim.Name = rel_file_path;
                // The ID is derived from the stored path, so it changes whenever the name does and
                // stays in step with it.
                shim.UniqueID = StringUtils.CreateGuid(rel_file_path);
            }
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            if (_file is ExternalDataSetFile)
            {
                var shim = _file as ExternalDataSetFile;

                shim.Name = _oldName;
                // The ID is rebuilt from the restored name rather than saved and reused.
                shim.UniqueID = StringUtils.CreateGuid(_oldName);
            }
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        private readonly string _oldName, _newName, _description;
    }
}
