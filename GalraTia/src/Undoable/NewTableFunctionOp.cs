/*
 * Creates a named table function in a capsule as an undoable step. DoOp adds a new TableFunction
 * carrying only its name and checks it when checking is enabled. UndoOp finds it through
 * GetVariable by that same name, so table functions share the name lookup used for variables. It
 * clears checker errors and removes the function.
 */
using System.Collections.Generic;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
    public class NewTableFunctionOp : UndoableOperation
    {
        private CapsuleTag _capsuleTag;
        private string _tableFuncName;

        public NewTableFunctionOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string tableFuncName)
            : base(modelDoc)
        {
            _capsuleTag = capsuleTag;
            _tableFuncName = tableFuncName;
        }

        public override string Description
        {
            get { return "Create " + _tableFuncName; }
        }

        public override bool ShouldCheckUnits => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            Capsule capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            // Only the name is given, so a redo yields a fresh table function without any points
            // added after creation.
            var tablefunc = new TableFunction(_tableFuncName);
            capsule.AddItem(tablefunc);
            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItem(tablefunc);
            }
            return new[] { ModelChangeDescriptor.NewForModelItemCreated(tablefunc.ToLocator()) };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            Capsule capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            Variable tablefunc = capsule.GetVariable(_tableFuncName);
            // The locator is read before removal, while the table function is still in the
            // capsule.
            ModelItemLocator tablefuncLoc = tablefunc.ToLocator();
            ModelDoc.ModelObj.MyModelChecker.RemoveErrorsFor(tablefunc);
            capsule.RemoveVariable(_tableFuncName);
            return new[] { ModelChangeDescriptor.NewForUndoModelItemCreated(tablefuncLoc) };
        }
    }
}
