/*
 * Delete a time-series data set as an undoable step, keeping its index so undo can restore its
 * position. The constructor looks the set up by exact name. DoOp and UndoOp act only when a set
 * was found and it is neither the default nor the global set. Both always raise the
 * time-series-datasets-changed notification.
 */
using System.Collections.Generic;
using System.Linq;

using GalraTia.ModelChangeDescriptors;

using SynoLio;

using GarveRo;

namespace GalraTia.Undoable.TimeSeriesData
{
    public class DeleteTimeSeriesDataSetOp : UndoableOperation
    {
        private IModelDataSet ToBeDeletedDataSet;

    public override string Description => "Delete Of Time Series Data Set";

        /// <summary>
        /// Left at -1 when nothing was found. UndoOp reads it only when a set was found, in which
        /// case it holds a valid position.
        /// </summary>
        private readonly int _index = -1;
        
        public DeleteTimeSeriesDataSetOp(ModelDocument modelDoc, string dataSetName) : base(modelDoc)
        {
            if (!string.IsNullOrEmpty(dataSetName))
            {
                ToBeDeletedDataSet = ModelDoc.ModelObj.TimeSeriesDataSets.FirstOrDefault(ds => ds.Name.Equals(dataSetName));
                if (ToBeDeletedDataSet != null)
                {
                    _index = ModelDoc.ModelObj.TimeSeriesDataSets.IndexOf(ToBeDeletedDataSet);
                }
            }
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            if (ToBeDeletedDataSet != null && !ToBeDeletedDataSet.IsDefaultDataSet && !ToBeDeletedDataSet.IsGlobalDataSet)
            {
                // The default and global sets are never removed, although the notification below
                // still fires.
                ModelDoc.ModelObj.TimeSeriesDataSets.Remove(ToBeDeletedDataSet);
            }
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            if (ToBeDeletedDataSet != null && !ToBeDeletedDataSet.IsDefaultDataSet && !ToBeDeletedDataSet.IsGlobalDataSet)
            {
                // Re-inserting at the stored index returns the set to its old slot. For example,
                // deleting index 2 of [A,B,C,D] and undoing gives [A,B,C,D] again.
                ModelDoc.ModelObj.TimeSeriesDataSets.Insert(_index, ToBeDeletedDataSet);
            }

            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
