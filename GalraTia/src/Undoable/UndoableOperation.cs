using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable
{
    /// <summary>
    /// One undoable edit of a model document. Subclasses change the model in DoOp and put it back
    /// in UndoOp; Do and Undo run them and tell the document what changed, which marks it
    /// modified. An operation made only of other operations has no document of its own: they
    /// tell theirs.
    /// </summary>
    public abstract class UndoableOperation : IUndoable
    {
        protected ModelDocument ModelDoc { get; }

        protected UndoableOperation(ModelDocument modelDoc)
        {
            ModelDoc = modelDoc;
        }

        public virtual string Description => null;

        public virtual bool ShouldCheckWholeModel => false;

        public virtual bool ShouldCheckUnits => false;

        public IEnumerable<IModelChangeDescriptor> Do() => Report(DoOp());

        public IEnumerable<IModelChangeDescriptor> Undo() => Report(UndoOp());

        protected abstract IEnumerable<IModelChangeDescriptor> DoOp();

        protected abstract IEnumerable<IModelChangeDescriptor> UndoOp();

        private IEnumerable<IModelChangeDescriptor> Report(IEnumerable<IModelChangeDescriptor> changes)
        {
            var changeList = changes.ToList();
            ModelDoc?.KnowModelWasModified(changeList);
            return changeList;
        }
    }
}
