/*
 * An undoable operation that carries a data-variable change into the model's data source mappings.
 * The constructor only records the capsule tag, the input name, the old and new values and two
 * flags, so the model does not change until DoOp runs. DoOp and UndoOp each build a data-variable
 * RenameDescriptor and pass it to UpdateDataSourceMappings with the Rename update type. Undo swaps
 * the old and new values, so the same call reverses the change. Both report UNKNOWN as the change
 * descriptor.
 */
using static GarveRo.Model;
using GarveRo;
using GarveRo.Rename;
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using SynoLio;

namespace GalraTia.Undoable.DataSourceMapping
{
    /// <summary>
    /// This class is responsible to modify a data source mapping,
    /// when modifing a data variable
    /// </summary>
    public class UpdateMappingOnChangeDataVariableOp : UndoableOperation
    {
        private CapsuleTag _parentTag;
        private string _dataVarInputName;
        private string _oldValue;
        private string _newValue;
        private bool _isModifyingUnits;
        private bool _isModifyingInterpolationType;

        /// <summary>
        /// The same document that is passed to the base constructor; DoOp and UndoOp read the model
        /// through this copy.
        /// </summary>
        private ModelDocument _modelDoc { get; }

        public override string Description
        {
            get
            {
                return "Modify Data source Mappings according to the change of the data variable: " + _dataVarInputName;
            }
        }

        public UpdateMappingOnChangeDataVariableOp(ModelDocument modelDoc, CapsuleTag parentTag, string dataVarInputName, string oldValue, string newValue,
            bool isModifyingUnits, bool isModifyingInterpolationType) : base(modelDoc)
        {
            _modelDoc = modelDoc;
            _parentTag = parentTag;
            _dataVarInputName = dataVarInputName;
            _oldValue = oldValue;
            _newValue = newValue;
            _isModifyingUnits = isModifyingUnits;
            _isModifyingInterpolationType = isModifyingInterpolationType;

        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {


            // The descriptor maps _oldValue to _newValue under _parentTag, and its last two
            // arguments are passed as null.
            var renameDescriptor = new RenameDescriptor(_parentTag, ModelTreeNodeType.DataVariable, _oldValue,
                        _newValue, null, null);

            _modelDoc.ModelObj.UpdateDataSourceMappings(DataSourceMappingUpdateType.Rename, renameDescriptor,
                _isModifyingUnits, _isModifyingInterpolationType, _dataVarInputName);

            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };

        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Old and new are swapped here, so if Do renames A to B, Undo renames B back to A.
            var renameDescriptor = new RenameDescriptor(_parentTag, ModelTreeNodeType.DataVariable, _newValue,
                        _oldValue, null, null);

            // Passes the same flags and input name as DoOp, so undo touches units and
            // interpolation type only in the cases where Do did.
            _modelDoc.ModelObj.UpdateDataSourceMappings(DataSourceMappingUpdateType.Rename, renameDescriptor,
                _isModifyingUnits, _isModifyingInterpolationType, _dataVarInputName);

            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };

        }

    }



}
