/*
 * Undoable operations on user macros: importing a batch, changing one macro's input variable
 * names, deleting a macro and creating an empty one. The ops find macros by name or by tag each
 * time Do or Undo runs, rather than holding on to the same object. After changing a macro, the
 * import, input-list and create ops call RegisterUserMacro on it. Model checks run when the user's
 * preferences turn checking on. New-macro creation returns one descriptor for each created item,
 * while the other ops return UNKNOWN.
 */
using GarveRo;
using GalraTia.ModelChangeDescriptors;
using SynoLio;

using System.Collections.Generic;
using System.Linq;

namespace GalraTia.Undoable
{
    public class AddImportedMacrosOp : UndoableOperation
    {
        private readonly string _description;
        private List<VUserMacro> _newMacros;
        private List<VUserMacro> _oldMacros;

        public AddImportedMacrosOp(ModelDocument modelDoc, IEnumerable<VUserMacro> macros) : base(modelDoc)
        {
            // The incoming sequence is copied into a list once, so every Do works on the same
            // fixed set of macros.
            _newMacros = new List<VUserMacro>(macros);
            // One macro gives "Import" followed by that macro's name, while three give "Import 3
            // Macros".
            _description = _newMacros.Count == 1 ? "Import " + _newMacros[0].Name : $"Import {_newMacros.Count} Macros";
        }

        public override string Description => _description;

        public override bool ShouldCheckWholeModel => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // This list is rebuilt on every Do, so it holds only the macros replaced in the latest
            // run.
            _oldMacros = new List<VUserMacro>();
            foreach (var importMacro in _newMacros)
            {
                var nameCollision = ModelDoc.ModelObj.MacroByName(importMacro.Name);
                if (nameCollision != null)
                {
                    // A macro that has the same name as an import is deleted before the import is
                    // added. It is saved for undo only if it is not one of the imports itself. For
                    // example, if two imports share a name, the second one replaces the first and
                    // the first is not saved.
                    if (!_newMacros.Contains(nameCollision))
                        _oldMacros.Add(nameCollision);
                    ModelDoc.ModelObj.DeleteMacro(nameCollision);
                }
                ModelDoc.ModelObj.AddMacro(importMacro);
                UndoableUtils.RegisterUserMacro(importMacro);
            }

            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            foreach (var macro in _newMacros)
            {
                // Each import is found again by name before deletion. After that, the macros it
                // replaced are added back.
                ModelDoc.ModelObj.DeleteMacro(ModelDoc.ModelObj.MacroByName(macro.Name));
            }
            foreach (var macro in _oldMacros)
            {
                ModelDoc.ModelObj.AddMacro(macro);
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    /// <summary>
    /// Replaces the list of input variable names of the macro found by tag, and restores the
    /// earlier list on undo.
    /// </summary>
    internal class ChangeMacroInputList : UndoableOperation
    {
        private readonly CapsuleTag _macroTag;
        private readonly List<string> _newListItems;
        private List<string> _oldListItems;

        public ChangeMacroInputList(ModelDocument modelDoc, CapsuleTag macroTag, IEnumerable<string> newListItems)
            : base(modelDoc)
        {
            _macroTag = macroTag;

            _newListItems = new List<string>(newListItems);
        }


        public override string Description => "Modify " + _macroTag.TargetName;

        public override bool ShouldCheckUnits => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            var macro = (VUserMacro)ModelDoc.ModelObj.CapsuleByTag(_macroTag);

            // The old names are copied into a new list before Clear, so the saved copy is not
            // emptied along with the macro's list.
            _oldListItems = new List<string>(macro.InputVarNames);
            macro.InputVarNames.Clear();
            macro.InputVarNames.AddRange(_newListItems);

            UndoableUtils.RegisterUserMacro(macro);

            // ask for modelChecks
            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                // Only the macro's variables for which IsMacroVariable is false are sent to the
                // model checker.
                ModelDoc.ModelObj.MyModelChecker.CheckItems(macro.AllVariables.Where(v => !v.IsMacroVariable).ToArray());
            }

            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            var macro = (VUserMacro)ModelDoc.ModelObj.CapsuleByTag(_macroTag);

            macro.InputVarNames.Clear();
            macro.InputVarNames.AddRange(_oldListItems);

            UndoableUtils.RegisterUserMacro(macro);

            // ask for modelChecks
            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItems(macro.AllVariables.Where(v => !v.IsMacroVariable).ToArray());
            }

            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    public class DeleteMacroOp : UndoableOperation
    {
        private string _macroName;
        private VUserMacro _deletedMacro;

        public DeleteMacroOp(ModelDocument modelDoc, string macroName) : base(modelDoc)
        {
            _macroName = macroName;
        }

        public override string Description => "Delete " + _macroName;

        public override bool ShouldCheckWholeModel => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // The macro is looked up by name at the moment Do runs, and that object is the one
            // Undo adds back.
            _deletedMacro = ModelDoc.ModelObj.MacroByName(_macroName);
            ModelDoc.ModelObj.DeleteMacro(_deletedMacro);

            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            ModelDoc.ModelObj.AddMacro(_deletedMacro);
            // The reference is cleared after undo, and the next Do looks the macro up by name
            // again.
            _deletedMacro = null;

            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    public class NewMacroOp : UndoableOperation
    {
        private readonly string _name;

        public NewMacroOp(ModelDocument modelDoc, string name) : base(modelDoc)
        {
            _name = name;
        }

        public override string Description => "Create " + _name;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // Every new macro starts with one diagram named "Main".
            var newMacro = new VUserMacro(_name);
            newMacro.AddItem(new Diagram("Main"));
            ModelDoc.ModelObj.AddMacro(newMacro);

            // register the macro
            UndoableUtils.RegisterUserMacro(newMacro);

            // ask for modelChecks. includes the new macro itself
            var newNodes = newMacro.GetAllDescendants().ToList();
            // The macro is added to its own descendants so that it is checked and reported as
            // created along with them.
            newNodes.Add(newMacro);

            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItems(newNodes);
            }

            // inform tree views
            return newNodes
                .Select(item => ModelChangeDescriptor.NewForModelItemCreated(item.ToLocator()))
                .ToList();
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            var newMacro = ModelDoc.ModelObj.MacroByName(_name);

            // Undo finds the macro by name and builds the same list of items that Do reported.
            var newNodes = newMacro.GetAllDescendants().ToList();
            newNodes.Add(newMacro);

            // The descriptors are built while the macro is still in the model, before it is
            // unregistered and deleted.
            var modelChanges = newNodes
                .Select(item => ModelChangeDescriptor.NewForUndoModelItemCreated(item.ToLocator()))
                .ToList();

            // Errors for these items are cleared whether or not model checking is turned on.
            ModelDoc.ModelObj.MyModelChecker.RemoveErrorsForMany(newNodes);

            // unregister the macro
            UndoableUtils.UnregisterUserMacro(newMacro.Name);

            // delete the macro
            ModelDoc.ModelObj.DeleteMacro(newMacro);

            return modelChanges;
        }
    }
}
