/*
 * Creates new model items as undoable operations: attributes, aggregate variables, diagrams,
 * actions and triggers inside a capsule, plus whole entity types, components and batches of
 * imported entity types. The capsule-item ops share a generic base whose Do builds the item from
 * the op's saved settings, adds it to the capsule found by tag, and may run the model checker on
 * it. Its Undo clears that item's checker errors and then calls the subclass to remove the item by
 * name. The top-level ops add directly to the model. Their Undo finds the item again by name, or,
 * for imports, puts back the entity types the import replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using GarveRo;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Base of the ops that add one item to a capsule found by tag: Do makes the item and adds
    /// it, Undo takes that item out again. Checking runs when the user preference enables it.
    /// </summary>
    public abstract class NewCapsuleItemOp<T> : UndoableOperation where T : IModelTreeNode
    {
        /// <summary>
        /// Read by subclasses in MakeItem and RemoveItem, so the same tag and name reach both the
        /// creation and the removal.
        /// </summary>
        protected readonly CapsuleTag _capsuleTag;
        protected readonly string _itemName;
        /// <summary>
        /// Set on each Do, so a redo builds and adds a new instance rather than the one an undo
        /// removed; Undo relies on a Do having run first.
        /// </summary>
        private T _item;

        protected NewCapsuleItemOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string itemName) : base(modelDoc)
        {
            _capsuleTag = capsuleTag;
            _itemName = itemName;
        }

        public override string Description => $"Create {_itemName}";

        /// <summary>
        /// Must return a new item named _itemName built only from the op's stored settings, so
        /// every redo produces an equal item.
        /// </summary>
        protected abstract T MakeItem();

        /// <summary>
        /// Removes the item from the capsule by name; the capsule passed in is the one found by tag
        /// at undo time.
        /// </summary>
        protected abstract void RemoveItem(Capsule capsule);

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            _item = MakeItem();
            ModelDoc.ModelObj.CapsuleByTag(_capsuleTag).AddItem(_item);
            // Checking runs only when the user preference is on, and only for the new item.
            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
                ModelDoc.ModelObj.MyModelChecker.CheckItem(_item);
            return new[] { ModelChangeDescriptor.NewForModelItemCreated(ModelUtils.ToLocator(_item)) };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // The locator is taken before the item leaves the capsule.
            var itemLoc = ModelUtils.ToLocator(_item);
            // Runs whatever the checking preference says, and before removal, so no checker errors
            // stay attached to an item that no longer exists.
            ModelDoc.ModelObj.MyModelChecker.RemoveErrorsFor(_item);
            RemoveItem(ModelDoc.ModelObj.CapsuleByTag(_capsuleTag));
            return new[] { ModelChangeDescriptor.NewForUndoModelItemCreated(itemLoc) };
        }
    }

    /// <summary>
    /// Builds a VAttribute from settings that all default to false or null except the name.
    /// </summary>
    public class NewAttributeOp : NewCapsuleItemOp<VAttribute>
    {
        private readonly string _baseTypeName;
        private readonly bool _isKey;
        private readonly bool _autoIncrement;
        private readonly bool _isUnique;
        private readonly bool _isMappingAttribute;
        private readonly string _description;
        private readonly string _expression;
        private readonly string _fromInclusionId;

        public NewAttributeOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string attrName, string baseTypeName = null, bool isKey = false,
            bool autoIncrement = false, bool isUnique = false, bool isMappingAttribute = false, string description = null,
            string expression = null, string fromInclusionId = null) : base(modelDoc, capsuleTag, attrName)
        {
            _baseTypeName = baseTypeName;
            _isKey = isKey;
            _autoIncrement = autoIncrement;
            _isUnique = isUnique;
            _isMappingAttribute = isMappingAttribute;
            _description = description;
            _expression = expression;
            _fromInclusionId = fromInclusionId;
        }

        /// <summary>
        /// Adding a key attribute makes the framework check the whole model, while other attributes
        /// are checked only by the base's per-item check.
        /// </summary>
        public override bool ShouldCheckWholeModel => _isKey;

        /// <summary>
        /// Key, auto-increment, description and expression go through the constructor; unique,
        /// mapping and inclusion ID are set afterwards as properties.
        /// </summary>
        protected override VAttribute MakeItem() => new VAttribute(_itemName, _baseTypeName, _isKey, _autoIncrement, _description, _expression)
            { IsUnique = _isUnique, IsMappingAttribute = _isMappingAttribute, FromInclusionId = _fromInclusionId };

        protected override void RemoveItem(Capsule capsule) => capsule.RemoveAttribute(_itemName);
    }

    public class NewAggregateVarOp : NewCapsuleItemOp<AggregateVariable>
    {
        public NewAggregateVarOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string aggName) : base(modelDoc, capsuleTag, aggName) { }

        protected override AggregateVariable MakeItem() => new AggregateVariable(_itemName);

        /// <summary>
        /// The aggregate is removed through the capsule's general RemoveVariable by its name.
        /// </summary>
        protected override void RemoveItem(Capsule capsule) => capsule.RemoveVariable(_itemName);
    }

    public class NewDiagramOp : NewCapsuleItemOp<Diagram>
    {
        public NewDiagramOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string diagName) : base(modelDoc, capsuleTag, diagName) { }

        protected override Diagram MakeItem() => new Diagram(_itemName);

        protected override void RemoveItem(Capsule capsule) => capsule.RemoveDiagram(_itemName);
    }

    /// <summary>
    /// A new action of the given type in the capsule.
    /// </summary>
    public class NewActionOp : NewCapsuleItemOp<VAction>
    {
        private readonly ActionTypes _actionType;

        public NewActionOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string actionName, ActionTypes actionType = ActionTypes.Command)
            : base(modelDoc, capsuleTag, actionName)
        {
            _actionType = actionType;
        }

        /// <summary>
        /// The action is built with the owning capsule's tag as well as its name; the type defaults
        /// to Command.
        /// </summary>
        protected override VAction MakeItem() => new VAction(_itemName, _capsuleTag) { ActionType = _actionType };

        protected override void RemoveItem(Capsule capsule) => capsule.RemoveAction(_itemName);
    }

    /// <summary>
    /// A new trigger with its condition, time, schedule and the action it invokes.
    /// </summary>
    public class NewTriggerOp : NewCapsuleItemOp<Trigger>
    {
        private readonly int _sequenceNumber;
        private readonly string _conditionExpression;
        private readonly DateTime _timeToTrigger;
        private readonly ActionScheduleTypes _scheduleType;
        private readonly string _actionRefToInvoke;
        private readonly string _description;

        public NewTriggerOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string triggerName, int sequenceNumber, string conditionExpression,
            DateTime timeToTrigger, ActionScheduleTypes scheduleType, string actionRefToInvoke, string description)
            : base(modelDoc, capsuleTag, triggerName)
        {
            _sequenceNumber = sequenceNumber;
            _conditionExpression = conditionExpression;
            _timeToTrigger = timeToTrigger;
            _scheduleType = scheduleType;
            _actionRefToInvoke = actionRefToInvoke;
            _description = description;
        }

        /// <summary>
        /// The trigger keeps every value passed to the constructor, so a redo builds the same
        /// trigger again.
        /// </summary>
        protected override Trigger MakeItem() => new Trigger(_itemName)
        {
            SequenceNumber = _sequenceNumber, ConditionExpression = _conditionExpression, TimeToTrigger = _timeToTrigger,
            ScheduleType = _scheduleType, ActionRefToInvoke = _actionRefToInvoke, Description = _description,
        };

        protected override void RemoveItem(Capsule capsule) => capsule.RemoveTrigger(_itemName);
    }

    /// <summary>
    /// A new entity type, with its Main diagram; singular when asked.
    /// </summary>
    public class NewEntityTypeOp : UndoableOperation
    {
        private readonly string _name;
        private readonly bool _isSingular;

        public NewEntityTypeOp(ModelDocument modelDoc, string name, bool isSingular = false) : base(modelDoc)
        {
            _name = name;
            _isSingular = isSingular;
        }

        public override string Description => $"Create {_name}";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // The Main diagram is added to the new entity type before the type joins the model, so
            // it arrives with the diagram already in place.
            var entType = new EntityType(_name) { IsSingular = _isSingular };
            entType.AddItem(new Diagram(Diagram.BI_MAIN_NAME));
            ModelDoc.ModelObj.AddEntityType(entType);
            return new[] { ModelChangeDescriptor.NewForModelItemCreated(ModelUtils.ToLocator(entType)) };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Undo finds the entity type by name, so it deletes whatever entity type has that name
            // at undo time, not the exact object that Do created.
            var entType = ModelDoc.ModelObj.EntityTypeByName(_name);
            var entTypeLoc = ModelUtils.ToLocator(entType);
            ModelDoc.ModelObj.DeleteEntityType(entType);
            return new[] { ModelChangeDescriptor.NewForUndoModelItemCreated(entTypeLoc) };
        }
    }

    /// <summary>
    /// A new component, with its Main diagram.
    /// </summary>
    public class NewComponentOp : UndoableOperation
    {
        private readonly string _name;

        public NewComponentOp(ModelDocument modelDoc, string name) : base(modelDoc)
        {
            _name = name;
        }

        public override string Description => $"Create {_name}";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            var comp = new VComponent(_name);
            // As with entity types, each new component gets a diagram named Diagram.BI_MAIN_NAME
            // before it goes into the model.
            comp.AddItem(new Diagram(Diagram.BI_MAIN_NAME));
            ModelDoc.ModelObj.AddComponent(comp);
            return new[] { ModelChangeDescriptor.NewForModelItemCreated(ModelUtils.ToLocator(comp)) };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Looked up by name for the same reason as in the entity type op.
            var comp = ModelDoc.ModelObj.ComponentByName(_name);
            var compLoc = ModelUtils.ToLocator(comp);
            ModelDoc.ModelObj.DeleteComponent(comp);
            return new[] { ModelChangeDescriptor.NewForUndoModelItemCreated(compLoc) };
        }
    }

    /// <summary>
    /// Adds imported entity types; one of the same name already in the model is replaced, and
    /// comes back on undo.
    /// </summary>
    public class AddImportedEntityTypesOp : UndoableOperation
    {
        private readonly List<EntityType> _newEntityTypes;
        /// <summary>
        /// Entity types that Do replaced, kept so Undo can add them back; rebuilt on every Do.
        /// </summary>
        private List<EntityType> _oldEntityTypes;

        public AddImportedEntityTypesOp(ModelDocument modelDoc, IEnumerable<EntityType> entityTypes) : base(modelDoc)
        {
            // Copied into the op's own list, so later changes to the caller's sequence leave the
            // op unchanged.
            _newEntityTypes = new List<EntityType>(entityTypes);
        }

        public override string Description => _newEntityTypes.Count == 1
            ? "Import " + _newEntityTypes[0].Name
            : $"Import {_newEntityTypes.Count} Entity Types";

        public override bool ShouldCheckWholeModel => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            _oldEntityTypes = new List<EntityType>();
            foreach (var entType in _newEntityTypes)
            {
                // Lookup is by name: an imported type replaces any entity type of the same name.
                var existing = ModelDoc.ModelObj.EntityTypeByName(entType.Name);
                if (existing != null)
                {
                    // Only types already in the model before the import are saved. With a model
                    // holding A0 and an import of A1 and A2, all named A: A1 replaces A0 and A0 is
                    // saved; A2 replaces A1, which is not saved because it is imported. Undo then
                    // removes both and restores A0.
                    if (!_newEntityTypes.Contains(existing))
                        _oldEntityTypes.Add(existing);
                    ModelDoc.ModelObj.DeleteEntityType(existing);
                }
                ModelDoc.ModelObj.AddEntityType(entType);
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // All imported types are deleted before the replaced ones are added back, so the names
            // they share are free again when the old types return.
            foreach (var entType in _newEntityTypes)
                ModelDoc.ModelObj.DeleteEntityType(entType);
            foreach (var entType in _oldEntityTypes)
                ModelDoc.ModelObj.AddEntityType(entType);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
