using System.Linq;
using System.Collections.Generic;
using GarveRo;
using GalraTia.ModelChangeDescriptors;
using SynoLio;

namespace GalraTia.Undoable.InputData
{
    /// <summary>    
    /// Direct child class of <see cref="UndoableOperation" />
    /// This class executes a change of renaming a data set
    /// </summary>
    public class RenameInputDataSetOp : UndoableOperation
    {
        /// <summary>
        /// Both names are kept so undo can run the same rename in reverse; they are fixed when the
        /// operation is built.
        /// </summary>
        private string _oldName;
        private string _newName;
        private string _description;

        public RenameInputDataSetOp(ModelDocument modelDoc, string oldName, string newName)
            : base(modelDoc)
        {
            _oldName = oldName;
            _newName = newName;

            // The description is fixed at construction, so it shows the names as given even if no
            // data set matched.
            _description = string.Format("Rename \"{0}\" to \"{1}\"", _oldName, _newName);
        }

        public override string Description
        {
            get { return _description; }
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            renameDataSet(_oldName, _newName);
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            renameDataSet(_newName, _oldName);
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }

        /// <summary>
        /// Renames the First Data Set With the Specified Name to a new name
        /// The First Data Set To Have the fromName is taken
        /// If there is no Data Set of that name then no change is made
        /// </summary>
        /// <param name="fromName"></param>
        /// <param name="toName"></param>
        private void renameDataSet(string fromName, string toName)
        {
            // Name matching is ordinal and case-sensitive, and only the first match is renamed, so
            // duplicate names leave the later sets untouched.
            IModelDataSet result = ModelDoc.ModelObj.InputDataSets.FirstOrDefault(s => s.Name.Equals(fromName));

            if (result != null)
            {
                // The default data set is never renamed, so both do and undo leave it unchanged
                // while still raising the change event.
                if (!(result is DefaultModelDataSet))
                {
                    (result as ModelDataSet).Name = toName;
                }
            }
        }
    }
}
