/*
 * Swap the positions of two files in a named time-series data set as an undoable step. The set and
 * the two files are fixed at construction. DoOp swaps them and UndoOp swaps them back through the
 * same helper. The Description shows "New" when no set was found.
 */
using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;
using GarveRo;
using GarveRo.TimeSeriesData;

namespace GalraTia.Undoable.TimeSeriesData
{
    public class ReorderFileInTimeSeriesDataSetOp : UndoableOperation
    {
        public override string Description
        {
            get { return string.Format("Reorder file in {0} Data Set", DataSet == null ? "New" : DataSet.Name); }
        }

        public ReorderFileInTimeSeriesDataSetOp(ModelDocument modelDoc, string dataset_name, SynoLio.IModelDataSetFile file_from, SynoLio.IModelDataSetFile file_to) : base(modelDoc)
        {
            // With an empty name the data set and files stay unset.
            if (!string.IsNullOrEmpty(dataset_name))
            {
                DataSet = ModelDoc.ModelObj.TimeSeriesDataSets.FirstOrDefault(ds => ds.Name.Equals(dataset_name));
                ShimFrom = file_from;
                ShimTo = file_to;
            }
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            Reorder(ShimFrom, ShimTo);
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // A swap is its own inverse, so passing the files in reverse order undoes it.
            Reorder(ShimTo, ShimFrom);
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        /// <summary>
        /// Each file takes the other's slot. With files [a,F,c,T], indexFrom is 1 and indexTo is 3:
        /// [a,c,T] becomes [a,T,c,T], then [a,T,c], then [a,T,c,F].
        /// </summary>
        private void Reorder(SynoLio.IModelDataSetFile from, SynoLio.IModelDataSetFile to)
        {
            int indexFrom = DataSet.Files.IndexOf(from);
            // Both indices are read before any change, so the later RemoveAt and Insert calls use
            // the original positions.
            int indexTo = DataSet.Files.IndexOf(to);

            DataSet.Files.RemoveAt(indexFrom);
            DataSet.Files.Insert(indexFrom, to);
            DataSet.Files.RemoveAt(indexTo);
            DataSet.Files.Insert(indexTo, from);
        }

        protected GarveRo.IModelDataSet DataSet;

        private SynoLio.IModelDataSetFile ShimFrom;

        private SynoLio.IModelDataSetFile ShimTo;
    }
}
