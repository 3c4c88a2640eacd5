using System.Collections.Generic;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable.TimeSeriesData
{
    /// <summary>
    /// Switches a data file on or off. Preserve leaves the flag unchanged in both directions.
    /// </summary>
    public class ChangeTimeSeriesDataSetFileOp : UndoableOperation
    {
        IModelDataSetFile File;
        DataNodeEnabledStatus NewSelectedStatus;

        public ChangeTimeSeriesDataSetFileOp(ModelDocument modelDoc, IModelDataSetFile file, DataNodeEnabledStatus enabled = DataNodeEnabledStatus.Preserve) : base(modelDoc)
        {
            File = file;
            NewSelectedStatus = enabled;
        }

        public override string Description => "Change Time Series Data";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            if ( NewSelectedStatus != DataNodeEnabledStatus.Preserve )
            {
                File.IsActive = NewSelectedStatus == DataNodeEnabledStatus.Enable;
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        /// <summary>
        /// Undo sets the opposite of the requested state instead of restoring a saved one. So it
        /// matches the earlier state only if the file was in the other state before the operation.
        /// </summary>
        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            if ( NewSelectedStatus != DataNodeEnabledStatus.Preserve )
            {
                File.IsActive = NewSelectedStatus != DataNodeEnabledStatus.Enable;
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
