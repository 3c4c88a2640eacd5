/*
 * Adds an auxiliary variable to a capsule as an undoable operation and removes it again on undo.
 * Every property value is captured at construction, and DoOp builds a new AuxiliaryVariable from
 * those values each time it runs. A redo after an undo therefore produces a fresh object with the
 * same settings. Both directions find the capsule by its tag, and undo finds the variable by name,
 * so the pair stays matched only while that name still identifies the created variable.
 */
using System.Collections.Generic;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
    public class NewAuxiliaryVarOp : UndoableOperation
    {
        /// <summary>
        /// The capsule is stored as a tag and resolved on each run, so each run uses whichever
        /// Capsule currently answers to that tag.
        /// </summary>
        readonly CapsuleTag _capsuleTag;
        readonly string _auxiliaryName;
        readonly string _units;
        readonly string _equationText;
        readonly bool _isConstant;
        readonly string _description;
        readonly string _fromInclusionId;

        public NewAuxiliaryVarOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string auxiliaryName,
            string units = null, string equationText = null, bool isConstant = false, string description = null, string fromInclusionId = null) : base(
            modelDoc)
        {
            _capsuleTag = capsuleTag;
            _auxiliaryName = auxiliaryName;
            _units = units;
            _equationText = equationText;
            _isConstant = isConstant;
            _description = description;
            _fromInclusionId = fromInclusionId;
        }

        public override string Description => $"Create {_auxiliaryName}";

        /// <summary>
        /// Returning true marks this creation as one after which units should be checked, since the
        /// new variable may carry units.
        /// </summary>
        public override bool ShouldCheckUnits => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            Capsule capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            var auxVar = new AuxiliaryVariable(_auxiliaryName);
            auxVar.Units = _units;
            auxVar.EquationText = _equationText;
            auxVar.IsConstant = _isConstant;
            auxVar.Description = _description;
            auxVar.FromInclusionId = _fromInclusionId;
            capsule.AddItem(auxVar);
            // The new item is checked only when the preference is on, but undo clears its errors
            // either way.
            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItem(auxVar);
            }
            return new[] { ModelChangeDescriptor.NewForModelItemCreated(auxVar.ToLocator()) };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            Capsule capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            Variable auxVar = capsule.GetVariable(_auxiliaryName);
            // The locator is read before RemoveVariable, while the variable is still in the
            // capsule.
            ModelItemLocator auxVarLoc = auxVar.ToLocator();
            // Errors are cleared before removal so the checker keeps no entries tied to an item
            // that is about to leave the model.
            ModelDoc.ModelObj.MyModelChecker.RemoveErrorsFor(auxVar);
            capsule.RemoveVariable(_auxiliaryName);
            return new[] { ModelChangeDescriptor.NewForUndoModelItemCreated(auxVarLoc) };
        }
    }
}
