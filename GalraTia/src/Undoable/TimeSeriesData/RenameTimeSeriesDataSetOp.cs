using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;
using GarveRo;
using GarveRo.TimeSeriesData;

namespace GalraTia.Undoable.TimeSeriesData
{ 
  /// <summary>
  /// Rename a time-series data set as an undoable step. DoOp renames from the old name to the new
  /// one, and UndoOp runs the same lookup in reverse.
  /// </summary>
  public class RenameTimeSeriesDataSetOp : UndoableOperation
    {
    public override string Description => _description;

        public RenameTimeSeriesDataSetOp(ModelDocument modelDoc, string oldName, string newName) : base(modelDoc)
        {
            _oldName = oldName;
            _newName = newName;
            _description = string.Format("Rename \"{0}\" to \"{1}\"", _oldName, _newName);
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            renameDataSet(_oldName, _newName);
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Undo finds the set by its new name, so it relies on that name still leading to the
            // set DoOp renamed.
            renameDataSet(_newName, _oldName);
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN, };
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and only the first set with that name is used. A
        /// missing set or a DefaultTimeSeriesDataSet is left unchanged.
        /// </summary>
        private void renameDataSet(string fromName, string toName)
        {
            var specifiedDataSet = ModelDoc.ModelObj.TimeSeriesDataSets.FirstOrDefault(s => s.Name.Equals(fromName));
            if (null != specifiedDataSet && !(specifiedDataSet is DefaultTimeSeriesDataSet))
            {
                (specifiedDataSet as TimeSeriesDataSet).Name = toName;
            }
        }

        private readonly string _oldName, _newName, _description; 
  }
}
