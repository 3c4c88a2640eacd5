using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Several operations done as one, in order, and undone in reverse order. Without a
    /// description it takes the first operation's. The checking flags hold when any operation's
    /// do; shouldCheckWholeModel = true asks for a whole-model check in any case.
    /// </summary>
    public class CompoundUndoableOp : UndoableOperation
    {
        private readonly List<UndoableOperation> _ops;
        private readonly string _description;
        private readonly bool _shouldCheckWholeModel;

        public CompoundUndoableOp(IEnumerable<UndoableOperation> ops, bool shouldCheckWholeModel = false)
            : this(null, ops, shouldCheckWholeModel) { }

        public CompoundUndoableOp(string description, IEnumerable<UndoableOperation> ops, bool shouldCheckWholeModel = false)
            : base(null)
        {
            _ops = ops.ToList();
            _description = description;
            _shouldCheckWholeModel = shouldCheckWholeModel;
        }

        public override string Description => _description ?? _ops.FirstOrDefault()?.Description;

        public override bool ShouldCheckWholeModel => _shouldCheckWholeModel || _ops.Any(op => op.ShouldCheckWholeModel);

        public override bool ShouldCheckUnits => _ops.Any(op => op.ShouldCheckUnits);

        protected override IEnumerable<IModelChangeDescriptor> DoOp() => _ops.SelectMany(op => op.Do()).ToList();

        protected override IEnumerable<IModelChangeDescriptor> UndoOp() => Enumerable.Reverse(_ops).SelectMany(op => op.Undo()).ToList();
    }
}
