/*
 * Adds a component inclusion, built from the given identifier, component name and prefix, to the
 * capsule found by tag, and undo removes it again. Both steps report a single UNKNOWN change
 * descriptor instead of listing the affected items.
 */
using System.Collections.Generic;
using GarveRo;
using GalraTia.ModelChangeDescriptors;


namespace GalraTia.Undoable
{
    public class NewComponentInclusionOp : UndoableOperation
    {
        private CapsuleTag _destCapTag;
        private string _componentName;
        private string _prefix;
        private string _compInclId;

        public NewComponentInclusionOp(ModelDocument modelDoc, CapsuleTag destCapTag, string compInclId,
            string componentName, string prefix): base(modelDoc)
        {
            _destCapTag = destCapTag;
            _compInclId = compInclId;
            _componentName = componentName;
            _prefix = prefix;
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
          
            // Create a new component inclusion
            Capsule destCapsule = ModelDoc.ModelObj.CapsuleByTag(_destCapTag);
            var inclusion = new ComponentInclusion(_compInclId, _componentName, _prefix);
            destCapsule.AddComponentInclusion(inclusion);

            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Removal goes by inclusion identifier alone, so the undo relies on that identifier
            // naming the inclusion added in the do step, not on its component name or prefix.
            ModelDoc.ModelObj.CapsuleByTag(_destCapTag).RemoveComponentInclusion(_compInclId);
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
