/*
 * Creates an empty data variable in a capsule by name as an undoable step, with no units, equation
 * or description set. Undo looks the variable up by the same name, captures its locator, clears
 * its checker errors and removes it. Redo builds a new DataVariable object rather than reusing the
 * removed one.
 */
using System.Collections.Generic;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
    public class NewDataVariableOp : UndoableOperation
    {
        private CapsuleTag _capsuleTag;
        private string _dataVarName;

        public NewDataVariableOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string dataVarName)
            : base(modelDoc)
        {
            _capsuleTag = capsuleTag;
            _dataVarName = dataVarName;
        }

        public override string Description
        {
            get { return "Create " + _dataVarName; }
        }

        public override bool ShouldCheckUnits => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            Capsule capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            // Only the name is set, so any further properties must be applied by later operations
            // on the created variable.
            var dataVar = new DataVariable(_dataVarName);
            capsule.AddItem(dataVar);
            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItem(dataVar);
            }
            return new[] { ModelChangeDescriptor.NewForModelItemCreated(dataVar.ToLocator()) };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            Capsule capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            Variable dataVar = capsule.GetVariable(_dataVarName);
            // Taken before removal, because the undo descriptor needs the variable's locator while
            // it still exists.
            ModelItemLocator dataVarLoc = dataVar.ToLocator();
            // Clearing errors first leaves no checker entries for a variable that no longer
            // exists.
            ModelDoc.ModelObj.MyModelChecker.RemoveErrorsFor(dataVar);
            capsule.RemoveVariable(_dataVarName);
            return new[] { ModelChangeDescriptor.NewForUndoModelItemCreated(dataVarLoc) };
        }
    }
}
