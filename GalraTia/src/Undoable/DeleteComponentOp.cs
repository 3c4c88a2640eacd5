/*
 * Deletes a named component from the model as an undoable step. The do step looks the component up
 * by name and keeps the removed object, and the undo step adds that same object back, so an undo
 * has to follow a matching do. Both steps report one UNKNOWN change descriptor.
 */
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo;


namespace GalraTia.Undoable
{
    public class DeleteComponentOp : UndoableOperation
    {
        private readonly string _compName; // Preserve the component name prior to the deletion

        private VComponent _deletedComp; // Component removed prior to the undo operation

        public DeleteComponentOp(ModelDocument modelDoc, string compName) : base(modelDoc)
        {
            _compName = compName;
        }

        public override string Description => "Delete " + _compName;

        public override bool ShouldCheckWholeModel => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            _deletedComp = ModelDoc.ModelObj.ComponentByName(_compName);
            ModelDoc.ModelObj.DeleteComponent(_deletedComp);
            return new ModelChangeDescriptor[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            ModelDoc.ModelObj.AddComponent(_deletedComp);
            // Cleared so the field holds a component only while it is deleted; the next do call
            // looks it up again by name.
            _deletedComp = null;
            return new ModelChangeDescriptor[] {ModelChangeDescriptor.UNKNOWN};
        }

    }
}
