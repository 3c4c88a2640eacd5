/*
 * Add a time-series data set, either an empty one or a copy of an existing set, as an undoable
 * step. Everything is decided in the constructor: which set is inserted and at which index. DoOp
 * inserts it and UndoOp removes that same instance. Both skip all work when the constructor left
 * NewDataSet null.
 */
using System.Collections.Generic;
using System.Linq;
using VenUtils;
using GalraTia.ModelChangeDescriptors;
using GalraTia.Undoable.InputData;
using GarveRo;
using GarveRo.TimeSeriesData;

namespace GalraTia.Undoable.TimeSeriesData
{
    public class MakeCopyOfTimeSeriesDataSetOp : UndoableOperation
    {
    public override string Description => "Make Copy Of Time Series Data Set";

        public MakeCopyOfTimeSeriesDataSetOp(ModelDocument modelDoc,string dataSetName, ReplicationType rep_tp) : base(modelDoc)
        {
            ReplicationType = rep_tp;
            if (string.IsNullOrEmpty(dataSetName))
            {
                // Unlike the input-data version, the empty set gets no initial file here.
                NewDataSet = TimeSeriesDataSet.MakeEmpty(ModelDoc.ModelObj);
                Index = 0;
            }
            else
            {
                OldDataSet= ModelDoc.ModelObj.TimeSeriesDataSets.FirstOrDefault(ds => ds.Name.Equals(dataSetName));
                // Copying the default set, or a name that matches no set, is refused: NewDataSet
                // stays null, so DoOp and UndoOp do nothing.
                if(OldDataSet == null || OldDataSet.IsDefaultDataSet)
                {
                    return;
                }
                if (ReplicationType == ReplicationType.Duplicate)
                {
                    NewDataSet = OldDataSet.Clone() as TimeSeriesDataSet;
                    var fullname = "Copy of " + OldDataSet.Name + " ";
                    // Names look like "Copy of X " followed by a number. The count starts at the
                    // highest numeric suffix already used after that prefix, or 1 if there is
                    // none. A candidate is accepted only if no existing time-series set has
                    // exactly that name.
                    var num = ModelDoc.ModelObj.TimeSeriesDataSets.Select(ds => ds.Name).GetHighestNumericSuffix(fullname) ?? 1;
                    (NewDataSet as TimeSeriesDataSet).Name = StringUtils.CreateUniqueName(fullname,
                        name => !ModelDoc.ModelObj.TimeSeriesDataSets.Any(ds => ds.Name.Equals(name)),
                        true, num);
                }
                else
                {
                    // Any non-Duplicate replication type makes a shallow clone named "Duplicate of
                    // X", and this name is not checked for uniqueness.
                    NewDataSet = (OldDataSet as TimeSeriesDataSet).ShalowClone("Duplicate of " + OldDataSet.Name) as TimeSeriesDataSet;
                }
                // The copy is inserted at the original's index, so it appears just before the
                // original. Copying C in [A,C] yields [A,copy,C].
                Index = ModelDoc.ModelObj.TimeSeriesDataSets.IndexOf(OldDataSet);
            } 
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            if (null != NewDataSet)
            {
                ModelDoc.ModelObj.TimeSeriesDataSets.Insert(Index, NewDataSet);
                ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            }
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            if (null != NewDataSet)
            {
                // Removal is by reference, so a later rename of the copy does not stop undo from
                // finding it.
                ModelDoc.ModelObj.TimeSeriesDataSets.Remove(NewDataSet);
                ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            }
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        private GarveRo.IModelDataSet OldDataSet;

        private GarveRo.IModelDataSet NewDataSet;

        private int Index;

        private readonly ReplicationType ReplicationType;
    }
}
