/*
 * Create an empty time-series data set, add it to the model and make it the active set, all as one
 * undoable step. The set is created lazily on the first DoOp and then kept, so redo re-adds the
 * same instance. Subclasses can override the hook to give the new set an initial file.
 */
using System.Collections.Generic;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;
using GarveRo.TimeSeriesData;

namespace GalraTia.Undoable.TimeSeriesData
{
    public class NewTimeSeriesDataSetOp : UndoableOperation
    {
    public override string Description => "New Time Series Data Set";

       
        public NewTimeSeriesDataSetOp(ModelDocument modelDoc) : base(modelDoc) { }

        /// <summary> Allows sub-classes to provide shims.</summary>
        /// <returns> Can be null, if no new shim is desired.</returns>
        protected virtual IModelDataSetFile MakeNewFileShim(Model modelDoc) { return null; }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // Building the set only once keeps its identity stable across undo and redo, so later
            // operations that refer to it still match.
            if (_newScenario == null)
            {
                _newScenario = TimeSeriesDataSet.MakeEmpty(ModelDoc.ModelObj);
                IModelDataSetFile shim = MakeNewFileShim(ModelDoc.ModelObj);
                if (shim != null) _newScenario.Files.Add(shim);
            }

            ModelDoc.ModelObj.TimeSeriesDataSets.Add(_newScenario);
            // The active set is read just before switching, so undo restores whatever was active
            // at the time of this DoOp.
            _oldActiveDataSet = ModelDoc.ModelObj.ActiveTimeSeriesDataSet;
            ModelDoc.ModelObj.ActiveTimeSeriesDataSet = _newScenario;
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // UndoOp assumes DoOp has run, since it removes and restores the values DoOp stored.
            ModelDoc.ModelObj.TimeSeriesDataSets.Remove(_newScenario);
            ModelDoc.ModelObj.ActiveTimeSeriesDataSet = _oldActiveDataSet;
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        private TimeSeriesDataSet _newScenario;

        private IModelDataSet _oldActiveDataSet;
    }
}
