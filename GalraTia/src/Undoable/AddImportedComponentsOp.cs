using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo;


namespace GalraTia.Undoable
{
    /// <summary>
    /// Undoable operation that imports a group of components into Ventity,
    /// replacing existing components with the same names. This 
    /// operation exists to support batching import of components
    /// </summary>
    public class AddImportedComponentsOp : UndoableOperation
    {
        private readonly string _description;
        private List<VComponent> _newComponents;
        private List<VComponent> _oldComponents;

        public AddImportedComponentsOp(ModelDocument modelDoc, IEnumerable<VComponent> components) : base(modelDoc)
        {

            // Save the list of components we're adding
            _newComponents = new List<VComponent>(components);

            // Example: three components give the description "Import 3 Components".
            _description = _newComponents.Count == 1
                ? "Import " + _newComponents[0].Name
                : $"Import {_newComponents.Count} Components";

        }
        public override string Description => _description;
 
        public override bool ShouldCheckWholeModel => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // Reset on each Do so a redo only records components replaced this time.
            _oldComponents = new List<VComponent>();

            // Replace any existing components with the same names, remembering them for undo
            foreach (var comp in _newComponents)
            {
                // A name already present is deleted before the import is added, so names stay
                // unique.
                VComponent exComp = ModelDoc.ModelObj.ComponentByName(comp.Name);
                if (exComp != null)
                {
                    if (!_newComponents.Contains(exComp))
                        _oldComponents.Add(exComp);
                    ModelDoc.ModelObj.DeleteComponent(exComp);
                }
                ModelDoc.ModelObj.AddComponent(comp);
            }
  
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Remove the components we've imported upon the initial process execution
            foreach (var comp in _newComponents)
            {
                // Components are deleted by their imported name, then the replaced ones are added
                // back after all deletions.
                ModelDoc.ModelObj.DeleteComponent(ModelDoc.ModelObj.ComponentByName(comp.Name));
            }


            // Restore the old components
            foreach (var comp in _oldComponents)
            {
                ModelDoc.ModelObj.AddComponent(comp);
            }

            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };

        }

     
    }
}
