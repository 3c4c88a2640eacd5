/*
 * Switch the model's active time-series data set as an undoable step. The previously active set is
 * captured when the operation is built. DoOp installs the new set and UndoOp puts back the
 * captured one.
 */
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable.TimeSeriesData
{
    public class ChangeTimeSeriesDataSetOp : UndoableOperation
    {
        public ChangeTimeSeriesDataSetOp(ModelDocument modelDoc, IModelDataSet ds,
            DataNodeEnabledStatus enabled = DataNodeEnabledStatus.Preserve) : base(modelDoc)
        {
            // The previous set is captured here, not in DoOp, so undo returns to whatever was
            // active when the operation was created.
            OldDataSet = ModelDoc.ModelObj.ActiveTimeSeriesDataSet;
            NewDataSet = ds;
        }

        public ChangeTimeSeriesDataSetOp(ModelDocument modelDoc, string ds_name,
            DataNodeEnabledStatus enabled = DataNodeEnabledStatus.Preserve) : base(modelDoc)
        {
            OldDataSet = ModelDoc.ModelObj.ActiveTimeSeriesDataSet;
            // Find returns the first set whose name matches exactly, or null if none does.
            NewDataSet = ModelDoc.ModelObj.TimeSeriesDataSets.Find(ds => ds.Name.Equals(ds_name));
        }

        public override string Description => "Change Time Series Data";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // When no set was found the active set is left unchanged, though a change is still
            // reported.
            if (null != NewDataSet) ModelDoc.ModelObj.ActiveTimeSeriesDataSet = NewDataSet;
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

    protected override IEnumerable<IModelChangeDescriptor> UndoOp()
    {
      if (null != OldDataSet) ModelDoc.ModelObj.ActiveTimeSeriesDataSet = OldDataSet;
      return new[] { ModelChangeDescriptor.UNKNOWN, };
    }

    private IModelDataSet OldDataSet;

    private IModelDataSet NewDataSet;
  }
}
