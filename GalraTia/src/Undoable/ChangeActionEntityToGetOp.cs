/*
 * Changes which entity an action fetches and resets the action's key attribute values to match the
 * new entity, with undo. DoOp saves the old target and pairs before overwriting them. UndoOp
 * restores both from those saved fields, so it relies on DoOp having run first.
 */
using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
    public class ChangeActionEntityToGetOp : UndoableOperation
    {
        private readonly CapsuleTag _actionTag;
        private readonly CapsuleTag _newEntityTagToGet;
        private CapsuleTag _oldEntityTagToGet;
        private IList<KeyValuePair<string, VExpressionText>> _oldKeyAttributeValues;

        public ChangeActionEntityToGetOp(ModelDocument modelDoc, CapsuleTag actionTag, CapsuleTag newEntityTagToGet)
            : base(modelDoc)
        {
            _actionTag = actionTag;
            _newEntityTagToGet = newEntityTagToGet;
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            var theAction = ModelDoc.ModelObj.CapsuleByTag(_actionTag) as VAction;

            _oldEntityTagToGet = theAction.EntityTagToGet;
            // The snapshot is taken before the Clear below, so it still holds the old pairs.
            _oldKeyAttributeValues = theAction.EntityKeyAttributeValues.ToList();

            theAction.EntityTagToGet = _newEntityTagToGet;
            theAction.EntityKeyAttributeValues.Clear();

            // If the new target is null or can't be found, the key list stays empty after the
            // Clear.
            if (_newEntityTagToGet != null)
            {
                var tagToGet = ModelDoc.ModelObj.CapsuleByTag(_newEntityTagToGet);
                if (tagToGet != null)
                {
                    foreach (VAttribute keyAtt in tagToGet.AllAttributes.Where(at => at.IsKey))
                    {
                        // One entry per key attribute of the new entity, each with a default
                        // value; any values entered for the old entity are discarded.
                        theAction.EntityKeyAttributeValues.Add(keyAtt.Name, default(VExpressionText));
                    }
                }
            }

            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItem(theAction);
            }
            return new ModelChangeDescriptor[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            var theAction = ModelDoc.ModelObj.CapsuleByTag(_actionTag) as VAction;

            // The old target and its old key values are restored together, so the keys match the
            // entity again.
            theAction.EntityTagToGet = _oldEntityTagToGet;

            theAction.EntityKeyAttributeValues.Clear();
            foreach (var attPair in _oldKeyAttributeValues)
            {
                theAction.EntityKeyAttributeValues.Add(attPair.Key, attPair.Value);
            }

            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItem(theAction);
            }
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
