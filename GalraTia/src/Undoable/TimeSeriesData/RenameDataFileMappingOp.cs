/*
 * Rename data-file mappings in the global time-series data set as an undoable step. DoOp renames
 * every mapping whose name matches the old name and records how to restore each one. UndoOp
 * replays those records. Each DoOp clears the records first, so after a redo, undo restores only
 * the renames made by that latest run.
 */
using System;
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo.TimeSeriesData;

namespace GalraTia.Undoable.TimeSeriesData
{
    public class RenameDataFileMappingOp : UndoableOperation
    {
        public override string Description => _description;

        public RenameDataFileMappingOp(ModelDocument modelDoc, string oldName, string newName) : base(modelDoc)
        {
            _oldName = oldName;
            _newName = newName;
            _description = string.Format("Rename \"{0}\" to \"{1}\"", _oldName, _newName);
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // Stale records from an earlier do would otherwise restore names a second time on
            // undo.
            _restoreNames.Clear();
            RenameDataFileMapping(_oldName, _newName);
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Each action writes back the name the mapping had just before it was renamed.
            foreach (var restoreName in _restoreNames)
                restoreName();
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        private void RenameDataFileMapping(string fromName, string toName)
        {
            // Only the files of the global time-series set are searched, and the set is cast to
            // its concrete type to reach Files.
            foreach(var file in (ModelDoc.ModelObj.GlobalTimeSeriesDataSet as TimeSeriesDataSet).Files)
            {
                // Matching ignores surrounding spaces and letter case on both sides. With old name
                // "flow", a mapping named " Flow " matches and is renamed.
                if (null != file.Mapping && file.Mapping.Name.Trim().Equals(fromName.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    // The name is stored exactly as given; undo restores each renamed mapping's
                    // previous name.
                    var mapping = file.Mapping;
                    var previousName = mapping.Name;
                    _restoreNames.Add(() => mapping.Name = previousName);
                    mapping.Name = toName;
                }
            }
        }

        private readonly string _oldName, _newName, _description;
        private readonly List<Action> _restoreNames = new List<Action>();
    }
}
