/*
 * Undoable edit that turns a data set file's active flag on or off: DoOp records the prior flag
 * before writing the new one, and UndoOp writes that recorded flag back.
 */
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
        // The file's state before Do, which Undo puts back.
        bool WasActive;

        /// <summary>
        /// The status defaults to Preserve, so a caller that omits it gets an operation whose Do
        /// and Undo change nothing.
        /// </summary>
        public ChangeTimeSeriesDataSetFileOp(ModelDocument modelDoc, IModelDataSetFile file, DataNodeEnabledStatus enabled = DataNodeEnabledStatus.Preserve) : base(modelDoc)
        {
            File = file;
            NewSelectedStatus = enabled;
        }

        public override string Description => "Change Time Series Data";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            WasActive = File.IsActive;
            if ( NewSelectedStatus != DataNodeEnabledStatus.Preserve )
            {
                // Any non-Preserve status other than Enable sets the flag to false.
                File.IsActive = NewSelectedStatus == DataNodeEnabledStatus.Enable;
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            if ( NewSelectedStatus != DataNodeEnabledStatus.Preserve )
            {
                // Relies on DoOp having run first, since WasActive is only set there.
                File.IsActive = WasActive;
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
