/*
 * Add a new input data set, either a fresh one or a copy of an existing set, as an undoable step.
 * The constructor builds the new set and chooses its list position. DoOp inserts that set and
 * UndoOp removes the same instance. When the constructor leaves NewDataSet null, as it does for
 * the default set, both steps do nothing but report a change.
 */
using System.Collections.Generic;
using System.Linq;
using VenUtils;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable.InputData
{
    class MakeCopyOfDataSetOp : UndoableOperation
    {
        public MakeCopyOfDataSetOp(ModelDocument modelDoc, string dataSetName, ReplicationType rep_tp) : base(modelDoc)
        {
            this.ReplicationType = rep_tp;
            // An empty name means a brand-new set rather than a copy.
            if (string.IsNullOrEmpty(dataSetName))
            {
                NewDataSet = ModelDataSet.makeEmpty(ModelDoc.ModelObj);
                // The fresh set starts with one new builtin file.
                NewDataSet.Files.Add(BuiltinDataSetFile.makeNew(ModelDoc.ModelObj));
                // A fresh set goes to the head of the list.
                Index = 0;
            }
            else
            {
                OldDataSet= ModelDoc.ModelObj.InputDataSets.FirstOrDefault(ds => ds.Name.Equals(dataSetName));
                if(OldDataSet.IsDefaultDataSet)
                {
                    // Copying the default set is refused. NewDataSet stays null, so DoOp and
                    // UndoOp make no change.
                    return;
                }
                if (this.ReplicationType == ReplicationType.Duplicate)
                {
                    NewDataSet = OldDataSet.Clone() as ModelDataSet;
                    string name_newdataset = "Copy of " + OldDataSet.Name + " ";
                    // The numbering starts from the highest numeric suffix already used after
                    // "Copy of <name> ", or 1 if none. The result is accepted only if no existing
                    // set has exactly that name.
                    var num = ModelDoc.ModelObj.InputDataSets.Select(ds => ds.Name).GetHighestNumericSuffix(
                        name_newdataset) ?? 1;
                    (NewDataSet as ModelDataSet).Name = StringUtils.CreateUniqueName(name_newdataset,
                        name => !ModelDoc.ModelObj.InputDataSets.Any(ds => ds.Name.Equals(name)), true, num);
                }
                else
                {
                    // Any other replication type makes a shallow clone named "Duplicate of
                    // <name>", without the uniqueness check.
                    NewDataSet = (OldDataSet as ModelDataSet).ShalowClone("Duplicate of " + OldDataSet.Name) as ModelDataSet;
                }
                // The copy takes the original's index, so Insert places it just before the
                // original. Copying B in [A,B,C] gives [A,copy,B,C].
                Index = ModelDoc.ModelObj.InputDataSets.IndexOf(OldDataSet);
            } 
        }

  public override string Description => "Make Copy Of Input Data";

    protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            if (null != NewDataSet)
            {
                ModelDoc.ModelObj.InputDataSets.Insert(Index, NewDataSet);
                ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            }
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            if (null != NewDataSet)
            {
                // Removal is by reference, so it takes out exactly the inserted instance even if
                // it was renamed or moved.
                ModelDoc.ModelObj.InputDataSets.Remove(NewDataSet);
                ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            }
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }
        private IModelDataSet OldDataSet;

        private IModelDataSet NewDataSet;

        private int Index;

        private readonly ReplicationType ReplicationType;
  }
}
