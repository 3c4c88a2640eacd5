/*
 * Delete an input data set as an undoable step, remembering its list position so undo can put it
 * back in the same place. The constructor finds the set by exact name and records its index. DoOp
 * and UndoOp then act only when a set was found and it is neither the default nor the global set.
 * Both raise the input-datasets-changed notification whether or not the list changed.
 */
using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable.InputData
{
    class DeleteDataSetOp : UndoableOperation
    {
        /// <summary>
        /// Null when the name was empty or matched no set; every later step checks for null.
        /// </summary>
        private IModelDataSet ToBeDeletedDataSet;

        /// <summary>
        /// Stays -1 unless a set was found, and UndoOp only reads it in that case.
        /// </summary>
        private int Index = -1;
        public DeleteDataSetOp(ModelDocument modelDoc, string dataSetName) : base(modelDoc)
        {
            if (!string.IsNullOrEmpty(dataSetName))
            {
                // Name matching is exact and case-sensitive, and only the first set with that name
                // is taken.
                ToBeDeletedDataSet = ModelDoc.ModelObj.InputDataSets.FirstOrDefault(ds => ds.Name.Equals(dataSetName));
                if (ToBeDeletedDataSet != null)
                {
                    Index = ModelDoc.ModelObj.InputDataSets.IndexOf(ToBeDeletedDataSet);
                }
            }
        }

        public override string Description => "Delete Of Entity Initialization Data Set";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            if (ToBeDeletedDataSet != null && !ToBeDeletedDataSet.IsDefaultDataSet && !ToBeDeletedDataSet.IsGlobalDataSet)
            {
                ModelDoc.ModelObj.InputDataSets.Remove(ToBeDeletedDataSet);
            }
            // Raised even when nothing was removed, so listeners refresh in every case.
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            if (ToBeDeletedDataSet != null && !ToBeDeletedDataSet.IsDefaultDataSet && !ToBeDeletedDataSet.IsGlobalDataSet)
            {
                // Re-inserting at the recorded index restores the original order if the list is as
                // DoOp left it. For example, deleting B from [A,B,C] records 1, and undo turns
                // [A,C] back into [A,B,C].
                ModelDoc.ModelObj.InputDataSets.Insert(Index, ToBeDeletedDataSet);
            }
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();

            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }
    }
}
