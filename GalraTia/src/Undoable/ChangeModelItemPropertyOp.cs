/*
 * An undoable property edit that stores the old and new values when constructed. On every Do and
 * Undo it looks the item up afresh in the model by parent tag, type and name instead of holding a
 * reference, and then calls the setter.
 */
using System;
using System.Collections.Generic;
using GarveRo;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Sets one property of the model item found by its locator, through the given setter: the
    /// new value on Do, the old one on Undo.
    /// </summary>
    public class ChangeModelItemPropertyOp<TItem, TValue> : UndoableOperation
    {
        private readonly ModelItemLocator _itemLoc;
        private readonly TValue _oldValue;
        private readonly TValue _newValue;
        private readonly Action<TItem, TValue> _setValue;

        public ChangeModelItemPropertyOp(ModelDocument modelDoc, ModelItemLocator itemLoc, TValue oldValue, TValue newValue, Action<TItem, TValue> setValue)
            : base(modelDoc)
        {
            _itemLoc = itemLoc;
            _oldValue = oldValue;
            _newValue = newValue;
            _setValue = setValue;
        }

        public override string Description => $"Change {_itemLoc.ItemName}";

        /// <summary>
        /// The whole model is checked afterwards, since the setter may change any property.
        /// </summary>
        public override bool ShouldCheckWholeModel => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp() => SetValue(_newValue);

        protected override IEnumerable<IModelChangeDescriptor> UndoOp() => SetValue(_oldValue);

        private IEnumerable<IModelChangeDescriptor> SetValue(TValue value)
        {
            // The cast throws if the item found under the locator is not a TItem. The locator's
            // name must still match the item when the op runs.
            _setValue((TItem)ModelDoc.ModelObj.GetModelItem(_itemLoc.ParentTag, _itemLoc.ItemType, _itemLoc.ItemName), value);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
