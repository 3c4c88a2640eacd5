/*
 * Adds one file to a time-series data set as an undoable step, either appending it or inserting it
 * at a given index. The data set is looked up by name once, in the constructor, and the same
 * object is used by both DoOp and UndoOp. Each direction raises the model's time-series changed
 * event and reports only an unknown change.
 */
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable.TimeSeriesData
{
    public class AddFileToTimeSeriesDataSetOp : UndoableOperation
    {
        /// <summary>
        /// Null when no data set name was given or no data set matched it; Description then shows
        /// "New".
        /// </summary>
        protected IModelDataSet DataSet;

        public IModelDataSetFile NewDataFile { get; private set; }

        /// <summary>
        /// Null means append; a value means insert at that position.
        /// </summary>
        private int? Index;

        public AddFileToTimeSeriesDataSetOp(ModelDocument modelDoc, string dataSetName, IModelDataSetFile file, int idx) :
                this(modelDoc, dataSetName, file) => Index = idx;

        public AddFileToTimeSeriesDataSetOp(ModelDocument modelDoc, string dataSetName, IModelDataSetFile file) : base(modelDoc)
        {
            if (!string.IsNullOrEmpty(dataSetName))
            {
                // string.Equals here is ordinal and case-sensitive, so the match must be exact.
                DataSet = ModelDoc.ModelObj.TimeSeriesDataSets.FirstOrDefault(ds => ds.Name.Equals(dataSetName));
                // The file is stored only when a name was supplied; with an empty name NewDataFile
                // stays null.
                NewDataFile = file;
            }
        }

        public override string Description => $"Add external file to {( DataSet == null ? "New" : DataSet.Name )} Data Set";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            if ( Index.HasValue )
            {
                DataSet.Files.Insert( Index.Value, NewDataFile );
            }
            else
            {
                DataSet.Files.Add( NewDataFile );
            }

            // Raised after the change so listeners see the updated file list.
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();

            return new[] { ModelChangeDescriptor.UNKNOWN };
        }


        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Removal is by object, so undo works the same whether DoOp appended the file or
            // inserted it.
            DataSet.Files.Remove(NewDataFile);
            ModelDoc.ModelObj.RaiseTimeSeriesDatasetsChanged();

            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
