/*
 * Keeps an action's list of entity key attribute values in step with the attributes it names, as
 * an undoable model edit. An instance holds the new pairs from construction. DoOp snapshots the
 * current pairs, then replaces them with the new ones. UndoOp puts the snapshot back, so it relies
 * on DoOp having run first. The two static factories only build one pending operation per matching
 * Get Entity action and run nothing; the caller executes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
    public class ChangeActionEntityKeyAttributesOp : UndoableOperation
    {
        private readonly CapsuleTag _actionTag;
        private readonly IList<KeyValuePair<String, VExpressionText>> _newKeyAttrPairs;
        /// <summary>
        /// Set only by DoOp, as a copy of the pairs it replaces; UndoOp reads it to restore them.
        /// </summary>
        private IList<KeyValuePair<String, VExpressionText>> _oldKeyAttrPairs;

        public ChangeActionEntityKeyAttributesOp(ModelDocument modelDoc, CapsuleTag actionTag,
                                            IEnumerable<KeyValuePair<String, VExpressionText>> keyAttrPairs)
            : base(modelDoc)
        {
            _actionTag = actionTag;
            // Copied into a list so later changes to the caller's sequence don't alter what DoOp
            // writes.
            _newKeyAttrPairs = keyAttrPairs.ToList();
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            var theAction = ModelDoc.ModelObj.CapsuleByTag(_actionTag) as VAction;
            // ToList makes a separate list before the Clear below, so the snapshot keeps the old
            // entries.
            _oldKeyAttrPairs = theAction.EntityKeyAttributeValues.ToList();

            // Clearing first makes the new pairs replace the old ones instead of adding to them.
            theAction.EntityKeyAttributeValues.Clear();

            foreach (var attPair in _newKeyAttrPairs)
            {
                theAction.EntityKeyAttributeValues.Add(attPair.Key, attPair.Value);
            }

            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItem(theAction);
            }
            // Both DoOp and UndoOp report the change only as UNKNOWN, not as a specific
            // descriptor.
            return new ModelChangeDescriptor[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            var theAction = ModelDoc.ModelObj.CapsuleByTag(_actionTag) as VAction;

            // The undo rewrites the list from the saved snapshot in its original order, dropping
            // whatever DoOp wrote.
            theAction.EntityKeyAttributeValues.Clear();

            foreach (var attPair in _oldKeyAttrPairs)
            {
                theAction.EntityKeyAttributeValues.Add(attPair.Key, attPair.Value);
            }

            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItem(theAction);
            }
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }

        public static IEnumerable<ChangeActionEntityKeyAttributesOp> InstancesForNewKeyAttribute(ModelDocument modelDoc,
                                                        CapsuleTag attrOwnerTag, String newAttrName)
        {
            List<ChangeActionEntityKeyAttributesOp> opsList = new List<ChangeActionEntityKeyAttributesOp>();

            // Only Get Entity actions whose target is the attribute's owner are affected; with no
            // match the returned list is empty.
            foreach (VAction action in modelDoc.ModelObj.AllCapsules.OfType<VAction>())
            {
                if (action.ActionType == ActionTypes.GetEntity &&
                                                        action.EntityTagToGet == attrOwnerTag)
                {
                    var newKeys = new List<KeyValuePair<String, VExpressionText>>(action.EntityKeyAttributeValues);

                    // The existing pairs keep their values, and the new name is appended with a
                    // default value; for example [("id", e1)] plus "code" gives [("id", e1),
                    // ("code", default)].
                    newKeys.Add(new KeyValuePair<String, VExpressionText>(newAttrName, default(VExpressionText)));
                    opsList.Add(new ChangeActionEntityKeyAttributesOp(modelDoc, action.MyTag, newKeys));
                }
            }
            return opsList;
        }

        public static IEnumerable<ChangeActionEntityKeyAttributesOp> InstancesForRemovedKeyAttribute(
                                ModelDocument modelDoc, CapsuleTag attrOwnerTag, String delAttrName)
        {
            var opsList = new List<ChangeActionEntityKeyAttributesOp>();

            foreach (var action in modelDoc.ModelObj.AllCapsules.OfType<VAction>())
            {
                if (action.ActionType == ActionTypes.GetEntity &&
                                                        action.EntityTagToGet == attrOwnerTag)
                {
                    // String.Equals here is an ordinal, case-sensitive match, so [("id", e1),
                    // ("code", e2)] minus "code" leaves [("id", e1)], while "Code" would remove
                    // nothing.
                    var newKeys = new List<KeyValuePair<String, VExpressionText>>(
                        action.EntityKeyAttributeValues.Where(p => !p.Key.Equals(delAttrName)));

                    opsList.Add(new ChangeActionEntityKeyAttributesOp(modelDoc, action.MyTag, newKeys));
                }
            }
            return opsList;
        }
    }
}
