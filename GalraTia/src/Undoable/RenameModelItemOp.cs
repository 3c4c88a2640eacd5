using System.Collections.Generic;
using SynoLio;
using GarveRo;
using GarveRo.Rename;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Renames a model item through the renaming engine, which also changes the equations and
    /// typed uses that name it; undo renames it back the same way. A capsule's tag changes with
    /// its name.
    /// </summary>
    public class RenameModelItemOp : UndoableOperation
    {
        private readonly CapsuleTag _parentTag;
        private readonly ModelTreeNodeType _itemType;
        private readonly string _oldName;
        private readonly string _newName;
        private readonly CapsuleTag _oldTag;

        public RenameModelItemOp(ModelDocument modelDoc, IModelTreeNode item, string newName) : base(modelDoc)
        {
            _parentTag = (item.Parent as Capsule)?.MyTag;
            _itemType = item.TargetTreeNodeType;
            _oldName = item.Name;
            _newName = newName;
            _oldTag = (item as Capsule)?.MyTag;
        }

        public override string Description => $"Rename \"{_oldName}\" to \"{_newName}\"";

        public override bool ShouldCheckWholeModel => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp() => Rename(_oldName, _newName, _oldTag, _oldTag?.ReplaceTargetName(_newName));

        protected override IEnumerable<IModelChangeDescriptor> UndoOp() => Rename(_newName, _oldName, _oldTag?.ReplaceTargetName(_newName), _oldTag);

        private IEnumerable<IModelChangeDescriptor> Rename(string fromName, string toName, CapsuleTag fromTag, CapsuleTag toTag)
        {
            RenamingEngine.RenameModelItems(ModelDoc.ModelObj, new[] { new RenameDescriptor(_parentTag, _itemType, fromName, toName, fromTag, toTag) });
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
