using System.Collections.Generic;
using System.Linq;
using GarveRo;
using GalraTia.ModelChangeDescriptors;
using SynoLio;

namespace GalraTia.Undoable.InputData
{
    /// <summary>
    /// Class to execute the action of reordering files inside a dataset
    /// </summary>
    internal class ReorderFileInDataSetOp : UndoableOperation
    {
        protected IModelDataSet DataSet;

        /// <summary>
        /// The file to move inside the _dataset
        /// </summary>
        private IModelDataSetFile ShimFrom;
        /// <summary>
        /// the place to move the _file to.
        /// </summary>
        private IModelDataSetFile ShimTo;
        /// <summary>
        /// the index the moved file had before the move.
        /// </summary>
        private int OriginalIndex;

        /// <summary>
        /// With a null or empty name the constructor returns early and DataSet stays null, so DoOp
        /// and UndoOp would fail on it.
        /// </summary>
        public ReorderFileInDataSetOp(ModelDocument modelDoc, string dataset_name, IModelDataSetFile file_from, IModelDataSetFile file_to)
            : base(modelDoc)
        {
            if (string.IsNullOrEmpty(dataset_name)) return;
            DataSet = ModelDoc.ModelObj.InputDataSets.FirstOrDefault(ds => ds.Name.Equals(dataset_name));
            ShimFrom = file_from;
            ShimTo = file_to;
        }

        /// <summary>
        /// Reorders the from file to the place of the to file.
        /// </summary>
        /// <param name="from">File to reorder</param>
        /// <param name="to">Where to reorder the file to</param>
        private void Reorder(IModelDataSetFile from, IModelDataSetFile to)
        {
            // The from file is removed before inserting at the index taken beforehand, so moving
            // down lands the file one past where the target now sits; with files A B C D, moving A
            // onto C gives B C A D.
            int from_index = DataSet.Files.IndexOf(from);
            int to_index = DataSet.Files.IndexOf(to);
            DataSet.Files.RemoveAt(from_index);
            DataSet.Files.Insert(to_index, from);
        }

        public override string Description
        {
            get
            {
                return $@"Reorder file in {(DataSet != null ? DataSet.Name : "New")} Data Set";
            }
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // The index is captured on every do, so a redo records the position it actually
            // started from.
            OriginalIndex = DataSet.Files.IndexOf(ShimFrom);
            Reorder(ShimFrom, ShimTo);
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Undo removes the file wherever it now is and puts it back at the recorded index,
            // which restores the order only if nothing else moved files in between.
            int current_index = DataSet.Files.IndexOf(ShimFrom);
            DataSet.Files.RemoveAt(current_index);
            DataSet.Files.Insert(OriginalIndex, ShimFrom);
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
