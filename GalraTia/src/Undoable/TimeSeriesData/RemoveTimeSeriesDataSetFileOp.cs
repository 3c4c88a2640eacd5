/*
 * Remove one file from a time-series data set as an undoable step. Undo adds the same file object
 * back.
 */
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo.TimeSeriesData;

using SynoLio;

namespace GalraTia.Undoable.TimeSeriesData
{
    public class RemoveTimeSeriesDataSetFileOp : UndoableOperation
    {
        private TimeSeriesDataSet DataSet;

        private IModelDataSetFile FileShim;

    public override string Description => "Remove Time Series Data";

        public RemoveTimeSeriesDataSetFileOp(ModelDocument modelDoc, TimeSeriesDataSet timeSeriesDataSet, IModelDataSetFile dataSetFile) : base(modelDoc)
        {
            DataSet = timeSeriesDataSet;
            FileShim = dataSetFile;
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // Removal is by reference to the file object given at construction.
            DataSet.Files.Remove(FileShim);
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Add appends, so a file that sat earlier in the list comes back at the end.
            DataSet.Files.Add(FileShim);
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }
    }
}
