/*
 * Detach a mapping from a data file as an undoable step, raising the time-series-datasets-changed
 * notification each time.
 */
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using SynoLio;

namespace GalraTia.Undoable.TimeSeriesData
{
    public class RemoveDataFileMappingOp : UndoableOperation
    {
    public override string Description => "Remove Mapping from Data Source";

        public RemoveDataFileMappingOp(ModelDocument modelDoc, IModelDataFileMapping mapping, IModelDataSetFile dataFile) : base(modelDoc)
        {
            Mapping = mapping;
            DataFile = dataFile;
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // The link is cleared by setting it to null; the mapping object itself is kept in the
            // Mapping field.
            DataFile.Mapping = null;
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Undo reattaches the mapping supplied to the constructor, not whatever the file held
            // when DoOp ran.
            DataFile.Mapping = Mapping;
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        private IModelDataFileMapping Mapping;

        private IModelDataSetFile DataFile;
    }
}
