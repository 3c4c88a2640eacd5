using System;
using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable
{
    /// <summary>
    /// A chain of operations each made only when its turn comes, so it sees the model as the
    /// ones before it left it. The first Do makes and does them in order; Undo undoes them in
    /// reverse; a redo does the same operations again.
    /// </summary>
    public class GeneratedChainUndoableOp : UndoableOperation
    {
        private readonly string _description;
        private readonly Func<UndoableOperation>[] _producers;
        private List<UndoableOperation> _ops;

        public GeneratedChainUndoableOp(ModelDocument modelDoc, string description, params Func<UndoableOperation>[] producers)
            : base(null)
        {
            _description = description;
            _producers = producers;
        }

        public override string Description => _description;

        public override bool ShouldCheckWholeModel => _ops?.Any(op => op.ShouldCheckWholeModel) == true;

        public override bool ShouldCheckUnits => _ops?.Any(op => op.ShouldCheckUnits) == true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            var changes = new List<IModelChangeDescriptor>();
            if (_ops == null)
            {
                _ops = new List<UndoableOperation>();
                foreach (var produce in _producers)
                {
                    var op = produce();
                    _ops.Add(op);
                    changes.AddRange(op.Do());
                }
            }
            else
            {
                foreach (var op in _ops)
                    changes.AddRange(op.Do());
            }
            return changes;
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp() => Enumerable.Reverse(_ops).SelectMany(op => op.Undo()).ToList();
    }
}
