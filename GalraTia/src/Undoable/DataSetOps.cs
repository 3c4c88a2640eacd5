/*
 * Undoable operations that edit the model's input data: which data sets exist, the files in each
 * set, the active set, single builtin data values, per-entity-type data and builtin file names.
 * Each DoOp changes the model and each UndoOp reverses that change from state kept in fields. Some
 * ops save that state in the constructor (a data row's old value, the previously active set).
 * Others save it inside DoOp (a file's active flag, the active set replaced by a new set). Most
 * ops call RaiseInputDatasetsChanged after changing data. Every op here returns a single UNKNOWN
 * change descriptor.
 */
using System;
using GalraTia.ModelChangeDescriptors;
using GarveRo;
using SynoLio;
using System.Linq;
using System.Collections.Generic;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Adds a file to an existing data set found by name. With no name, it adds a new empty data
    /// set holding a new builtin file.
    /// </summary>
    internal class AddFileToDataSetOp : UndoableOperation
    {
        /// <summary>
        /// FirstOrDefault leaves this null when no input data set has the given name, and
        /// Description then reads "New".
        /// </summary>
        protected IModelDataSet DataSet;

        public IModelDataSetFile NewDataFile { get; private set; }

        /// <summary>
        /// The position where the file is inserted into the set's file list. Only the four-argument
        /// constructor sets it, and when it is null the file is appended.
        /// </summary>
        private int? Index;

        /// <summary>
        /// True when the op made its own data set, which Do adds to the model and Undo removes.
        /// </summary>
        private bool IsNewDataSet;

        /// <summary>
        /// This first runs the three-argument constructor, so DataSet and NewDataFile are already
        /// set when Index is assigned.
        /// </summary>
        public AddFileToDataSetOp(ModelDocument modelDoc, string dataSetName, IModelDataSetFile file, int idx)
            : this(modelDoc, dataSetName, file)
        {
            Index = idx;
        }


        public AddFileToDataSetOp(ModelDocument modelDoc, string dataSetName, IModelDataSetFile file)
            : base(modelDoc)
        {
            // With no data set name, a fresh empty data set and builtin file are made here, and
            // DoOp adds the set to the model's input data sets.
            if (!string.IsNullOrEmpty(dataSetName))
            {
                // The name match uses string.Equals, so it is case-sensitive, and if several sets
                // share the name the first one is used.
                DataSet = ModelDoc.ModelObj.InputDataSets.FirstOrDefault(ds => ds.Name.Equals(dataSetName));
                NewDataFile = file;
            }
            else
            {
                DataSet = ModelDataSet.makeEmpty(ModelDoc.ModelObj);

                // In this branch NewDataFile is a new builtin file made for the new set, so the
                // file argument plays no part.
                NewDataFile = BuiltinDataSetFile.makeNew(ModelDoc.ModelObj);

                IsNewDataSet = true;
            }
        }

        public override string Description => string.Format("Add external file to {0} Data Set", DataSet == null ? "New" : DataSet.Name);

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // The new set is added to the model before the file goes into it, so both appear
            // together once the change event fires.
            if (IsNewDataSet)
            {
                ModelDoc.ModelObj.InputDataSets.Add(DataSet);
            }
            if (Index.HasValue)
            {
                // For example, an Index of 0 puts the file at the front of the list, while
                // appending puts it after the existing files.
                DataSet.Files.Insert(Index.Value, NewDataFile);
            }
            else
            {
                DataSet.Files.Add(NewDataFile);
            }

            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // The file is removed before the set, which is the reverse of the order Do used.
            DataSet.Files.Remove(NewDataFile);
            if (IsNewDataSet)
            {
                ModelDoc.ModelObj.InputDataSets.Remove(DataSet);
            }

            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new[] {ModelChangeDescriptor.UNKNOWN};
        }
    }

    /// <summary>
    /// Sets one keyed value in a builtin data row, and puts the earlier value back on undo.
    /// </summary>
    internal class ChangeBultinDataRowOp : UndoableOperation
    {
        private BuiltinEntityData DataRow;
        private string ColumnKey;
        private object NewValue, OldValue;

        public ChangeBultinDataRowOp(ModelDocument modelDocument, BuiltinEntityData entityPair, string key, object newValue)
            : base(modelDocument)
        {
            DataRow = entityPair;
            ColumnKey = key;
            NewValue = newValue;

            // The old value is read here in the constructor, so undo restores the value the row
            // had when the op was built, not when Do ran.
            OldValue = DataRow[ColumnKey];
        }

        public override string Description => "Change Input Data";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            DataRow[ColumnKey] = NewValue;

            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            DataRow[ColumnKey] = OldValue;

            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new[] {ModelChangeDescriptor.UNKNOWN};
        }
    }

    internal class ChangeDataSetFileOp : UndoableOperation
    {
        private IModelDataSetFile File;

        private DataNodeEnabledStatus NewSelectedStatus;

        // The file's state before Do, which Undo puts back.
        private bool WasActive;

        /// <summary>
        /// With Preserve, the default, neither Do nor Undo changes the file's active flag.
        /// </summary>
        public ChangeDataSetFileOp(ModelDocument modelDoc, IModelDataSetFile file, DataNodeEnabledStatus enabled = DataNodeEnabledStatus.Preserve)
            : base(modelDoc)
        {
            File = file;
            NewSelectedStatus = enabled;
        }

        public override string Description => "Change Input Data";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // Saved on every Do, so the value reflects the file's state just before that run.
            WasActive = File.IsActive;
            // Enable sets IsActive to true, and any status other than Preserve or Enable sets it
            // to false.
            if (NewSelectedStatus != DataNodeEnabledStatus.Preserve)
            { File.IsActive = NewSelectedStatus == DataNodeEnabledStatus.Enable; }

            return new[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // The saved flag is restored only when Do may have changed it, which matches the
            // condition in DoOp.
            if (NewSelectedStatus != DataNodeEnabledStatus.Preserve)
            { File.IsActive = WasActive; }

            return new[] {ModelChangeDescriptor.UNKNOWN};
        }
    }

    internal class ChangeDataSetOp : UndoableOperation
    {
        private IModelDataSet OldDataSet;
        private IModelDataSet NewDataSet;

        public ChangeDataSetOp(ModelDocument modelDoc, IModelDataSet ds, DataNodeEnabledStatus enabled = DataNodeEnabledStatus.Preserve)
            : base(modelDoc)
        {
            // The active set is saved at construction, so undo goes back to the set that was
            // active when the op was made.
            OldDataSet = ModelDoc.ModelObj.ActiveDataSet;
            NewDataSet = ds;
        }

        public ChangeDataSetOp(ModelDocument modelDoc, string ds_name, DataNodeEnabledStatus enabled = DataNodeEnabledStatus.Preserve)
            : base(modelDoc)
        {
            OldDataSet = ModelDoc.ModelObj.ActiveDataSet;
            // Looks up the target set by exact name match.
            NewDataSet = ModelDoc.ModelObj.InputDataSets.Find(ds => ds.Name.Equals(ds_name));
        }


        public override string Description => "Change Input Data";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // If no set was found, Do leaves the active set as it is.
            if (NewDataSet != null)
            {
                ModelDoc.ModelObj.ActiveDataSet = NewDataSet;
            }

            return new[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // If no set was active when the op was built, Undo leaves the active set as it is.
            if (OldDataSet != null)
            {
                ModelDoc.ModelObj.ActiveDataSet = OldDataSet;
            }

            return new[] {ModelChangeDescriptor.UNKNOWN};
        }
    }

    internal class NewBuiltinDataSetOp : UndoableOperation
    {
        /// <summary>
        /// Made only on the first Do, so a redo adds back the same object that the earlier Do
        /// added.
        /// </summary>
        private ModelDataSet _newScenario;
        private IModelDataSet _oldActiveDataSet;

        public NewBuiltinDataSetOp(ModelDocument modelDoc)
            : base(modelDoc)
        {}

        /// <summary>
        /// The base version returns null, so the new set starts with no files. The subclass
        /// overrides this to add one file.
        /// </summary>
        protected virtual IModelDataSetFile MakeNewFileShim(Model modelDoc) => null;

        public override string Description => "New Input Data Set";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            if (_newScenario == null)
            {
                _newScenario = ModelDataSet.makeEmpty(ModelDoc.ModelObj);

                var fileShim = MakeNewFileShim(ModelDoc.ModelObj);
                if (fileShim != null)
                { _newScenario.Files.Add(fileShim); }
            }

            ModelDoc.ModelObj.InputDataSets.Add(_newScenario);

            // The old active set is saved on each Do, just before the new set becomes active, so
            // undo restores that set.
            _oldActiveDataSet = ModelDoc.ModelObj.ActiveDataSet;
            ModelDoc.ModelObj.ActiveDataSet = _newScenario;

            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            ModelDoc.ModelObj.InputDataSets.Remove(_newScenario);
            // The new set is removed from the list first, and then the earlier active set is made
            // active again.
            ModelDoc.ModelObj.ActiveDataSet = _oldActiveDataSet;

            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new[] {ModelChangeDescriptor.UNKNOWN};
        }
    }
    /// <summary>
    /// Does the same as its base, but the new set starts with one new builtin file.
    /// </summary>
    internal class NewBuiltinDataSetFileOp : NewBuiltinDataSetOp
    {
        public override string Description => "New Input Data Set & File";
        public NewBuiltinDataSetFileOp(ModelDocument modelDoc)
            :base (modelDoc)
        {
        }

        protected override IModelDataSetFile MakeNewFileShim(Model modelDoc) => BuiltinDataSetFile.makeNew(modelDoc);
    }

    /// <summary>
    /// ensures that all builtin datasets have a column for this enttype.
    /// </summary>
    public class NewEntityTypeBuiltinDataOp : UndoableOperation
    {
        CapsuleTag enttypeTag;

        public NewEntityTypeBuiltinDataOp(ModelDocument modelDoc, CapsuleTag enttypeTag) 
            : base(modelDoc)
        {
            this.enttypeTag = enttypeTag;
        }

        public override string Description => "Create new data for " + enttypeTag.TargetName;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // Goes through every file of every input data set and changes only the builtin files.
            // Other file types are skipped.
            foreach (var iDs in ModelDoc.ModelObj.InputDataSets)
            {
                foreach (var iDsf in iDs.Files)
                {
                    if (iDsf is BuiltinDataSetFile)
                    {
                        BuiltinDataSetFile builtinDsf = (BuiltinDataSetFile)iDsf;
                        // The entity type is looked up by tag once for each builtin file. Using
                        // "as" gives null when the tag resolves to something other than an
                        // EntityType.
                        EntityType et = ModelDoc.ModelObj.CapsuleByTag(enttypeTag) as EntityType;
                        builtinDsf.Data.AddEntityType(et);
                    }
                }
            }

            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            foreach (var iDs in ModelDoc.ModelObj.InputDataSets)
            {
                foreach (var iDsf in iDs.Files)
                {
                    if (iDsf is BuiltinDataSetFile)
                    {
                        BuiltinDataSetFile builtinDsf = (BuiltinDataSetFile)iDsf;
                        EntityType et = ModelDoc.ModelObj.CapsuleByTag(enttypeTag) as EntityType;
                        // Undo removes the type from every builtin file present at undo time. That
                        // set of files can differ from the one Do went through.
                        builtinDsf.Data.RemoveEntityType(et);
                    }
                }
            }

            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new[] {ModelChangeDescriptor.UNKNOWN};
        }
    }

    /// <summary>
    /// Removes one file from a data set, and adds it back on undo.
    /// </summary>
    internal class RemoveBuiltinDataSetFileOp : UndoableOperation
    {
        private ModelDataSet DataSet;
        private IModelDataSetFile FileShim;
        
        public RemoveBuiltinDataSetFileOp(ModelDocument modelDoc, ModelDataSet modelDataSet, IModelDataSetFile modelDataSetFileShim)
            : base(modelDoc)
        {
            DataSet = modelDataSet;
            FileShim = modelDataSetFileShim;
        }

        public override string Description => "Remove Input Data";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            DataSet.Files.Remove(FileShim);

            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Add appends the file, so after undo it sits at the end of the file list rather than
            // where it was before.
            DataSet.Files.Add(FileShim);

            ModelDoc.ModelObj.RaiseInputDatasetsChanged();
            return new[] {ModelChangeDescriptor.UNKNOWN};
        }
    }

    public class RenameBuiltinDataFileOp : UndoableOperation
    {
        private string _oldName;
        private string _newName;
        private string _description;

        public RenameBuiltinDataFileOp(ModelDocument modelDoc, string oldName, string newName)
            : base(modelDoc)
        {
            _oldName = oldName;
            _newName = newName;
            // The text is built once here from both names. For example, renaming "A" to "B" gives:
            // Rename "A" to "B".
            _description = $"Rename \"{_oldName}\" to \"{_newName}\"";
        }

        public override string Description => _description;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            renameDataFiles(_oldName, _newName);
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();

            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            renameDataFiles(_newName, _oldName);
            ModelDoc.ModelObj.RaiseInputDatasetsChanged();

            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        /// <summary>
        /// Renames every builtin file named fromName in every input data set. It also sets the
        /// file's Data.DataSetName so that both names stay the same. Undo calls this with the two
        /// names swapped.
        /// </summary>
        private void renameDataFiles(string fromName, string toName)
        {
            // Distinct makes sure a file object that appears in more than one data set is
            // collected only once.
            var dataFiles = (from ds in ModelDoc.ModelObj.InputDataSets
                            from dsf in ds.Files
                            where dsf is BuiltinDataSetFile
                            where ((BuiltinDataSetFile)dsf).Name.Equals(fromName)
                            select dsf as BuiltinDataSetFile).Distinct();

            if(dataFiles.Any())
            {
                foreach(var dataFile in dataFiles)
                {
                    dataFile.Name = toName;
                    dataFile.Data.DataSetName = toName;
                }
            }
        }
    }
}
