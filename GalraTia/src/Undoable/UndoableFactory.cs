/*
 * Builds the multi-step model edits as operation objects and defines the delete and uninclude
 * operations they use. Single edits come back as one operation; new entity types and component
 * inclusions are wrapped in a CompoundUndoableOp; surrogate and built-in reference builders are
 * iterators, so nothing is built until the caller enumerates them. Including a component tags
 * every copied item with a fresh inclusion id. RemoveComponentInclusionOp later finds the items by
 * that id and either deletes them or detaches them.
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
    /// Makes the operations of the edits that take more than one model change.
    /// </summary>
    public static class UndoableFactory
    {
        /// <summary>
        /// The attribute ops address the entity type through CapsuleTag.NewForEntityType(name),
        /// because the capsule does not exist yet when they are made. With null attributeNames the
        /// compound holds only the entity type op.
        /// </summary>
        public static UndoableOperation MakeOpForNewEntityType(ModelDocument modelDoc, string name, IEnumerable<string> attributeNames = null)
        {
            var ops = new List<UndoableOperation> { new NewEntityTypeOp(modelDoc, name) };
            // The attributes follow the entity type op so it exists when they run; "Order" with
            // ["Id","Date"] gives three ops in that order.
            ops.AddRange((attributeNames ?? Enumerable.Empty<string>()).Select(attr => new NewAttributeOp(modelDoc, CapsuleTag.NewForEntityType(name), attr)));
            return new CompoundUndoableOp(ops);
        }

        public static UndoableOperation MakeOpForNewSingletonEntityType(ModelDocument modelDoc, string name) =>
            new NewEntityTypeOp(modelDoc, name, isSingular: true);

        /// <summary>
        /// Null key or mapping lists become empty sequences, so NewCollectionOp always gets a
        /// sequence.
        /// </summary>
        public static UndoableOperation MakeOpForNewCollection(ModelDocument modelDoc, CapsuleTag parentTag, string collName,
            IEnumerable<string> keyAttributeNames = null, IEnumerable<string> mappingAttributeNames = null) =>
            new NewCollectionOp(modelDoc, parentTag, collName, keyAttributeNames ?? Enumerable.Empty<string>(), mappingAttributeNames ?? Enumerable.Empty<string>());

        /// <summary>
        /// A surrogate of a new attribute or stock in each action with a reference to its capsule,
        /// named reference●item as VAction.GetSurrogatesFor finds it: what the action sets on the
        /// entity the reference reaches.
        /// </summary>
        public static IEnumerable<UndoableOperation> MakeOpsToCreateAllSurrogatesForItem(ModelDocument modelDoc, CapsuleTag parentTag, string itemName, ModelTreeNodeType itemType)
        {
            // This is an iterator, so the actions are read only when enumeration starts. ToList
            // copies them at that point.
            foreach (var action in modelDoc.ModelObj.AllCapsules.OfType<VAction>().ToList())
            {
                // Only references whose base type is the item's capsule count, so an action with
                // two such references gets two surrogates.
                foreach (var reference in action.AllReferences.Where(r => r.BaseTypeTag == parentTag))
                {
                    // Reference "cust" and item "Age" give "cust", the separator char, then "Age".
                    var name = reference.Name + SynoLio.Naming.VarNameNormalizer.RelationshipItemSeparatorChar + itemName;
                    // Item types other than attribute and stock yield nothing.
                    if (itemType == ModelTreeNodeType.Attribute)
                        yield return new NewAttributeOp(modelDoc, action.MyTag, name);
                    else if (itemType == ModelTreeNodeType.StockVariable)
                        yield return new NewStockVarOp(modelDoc, action.MyTag, name);
                }
            }
        }

        /// <summary>
        /// An action's built-in reference to a capsule, with a surrogate in the action for each
        /// attribute and stock of the capsule (as the new-attribute and new-stock commands make them
        /// for later items), keeping the attribute's base type and the stock's units.
        /// </summary>
        public static IEnumerable<UndoableOperation> MakeOpsToCreateBuiltinReference(ModelDocument modelDoc, CapsuleTag actionTag, string referenceName, Capsule target)
        {
            // The reference op comes first, so the surrogates are made after their reference
            // exists.
            yield return new NewReferenceOp(modelDoc, actionTag, referenceName, target.MyTag);
            var prefix = referenceName + SynoLio.Naming.VarNameNormalizer.RelationshipItemSeparatorChar;
            foreach (var attribute in target.AllAttributes)
                yield return new NewAttributeOp(modelDoc, actionTag, prefix + attribute.Name, attribute.BaseTypeName);
            // Only stock variables get surrogates; the capsule's other variables are skipped.
            foreach (var stock in target.AllVariables.OfType<StockVariable>())
                yield return new NewStockVarOp(modelDoc, actionTag, prefix + stock.Name, stock.Units);
        }

        /// <summary>
        /// These are one-element arrays, so they have the same sequence shape as the other
        /// Make...Ops methods.
        /// </summary>
        public static IEnumerable<UndoableOperation> MakeOpsToDeleteAttribute(ModelDocument modelDoc, CapsuleTag parentTag, string attrName) =>
            new[] { new DeleteAttributeOp(modelDoc, parentTag, attrName) };

        public static IEnumerable<UndoableOperation> MakeOpsToDeleteVariable(ModelDocument modelDoc, CapsuleTag parentTag, string varName) =>
            new[] { new DeleteVariableOp(modelDoc, parentTag, varName) };

        /// <summary>
        /// Includes a component in a capsule: the inclusion, then a copy of each of the
        /// component's attributes, auxiliaries, stocks and flows and diagrams, named with the
        /// prefix (when there is one) and marked as coming from the inclusion. A diagram whose
        /// name the capsule already has gets a number after it.
        /// </summary>
        public static UndoableOperation MakeOpToIncludeComponent(ModelDocument modelDoc, CapsuleTag capsuleTag, string compName, string prefix)
        {
            var comp = modelDoc.ModelObj.ComponentByName(compName);
            // The fresh id marks every copied item and the inclusion itself, which is how
            // RemoveComponentInclusionOp finds them again.
            var inclId = Guid.NewGuid().ToString();
            // A blank or whitespace prefix keeps names as they are; prefix "North" turns "Level"
            // into "North Level".
            string NewName(string name) => string.IsNullOrWhiteSpace(prefix) ? name : prefix + " " + name;
            var renamingMap = new InclusionItemRenameMap();
            // The copies' equations name the other copies by their new names.
            var descriptors = comp.AllVariables.Cast<IModelTreeNode>().Concat(comp.AllAttributes)
                .Select(i => new GarveRo.Rename.RenameDescriptor(comp.MyTag, i.TargetTreeNodeType, i.Name, NewName(i.Name))).ToList();
            // If UpdateExpression returns false, the equation text is copied unchanged.
            string Equation(string text) => GarveRo.Rename.RenamingEngine.UpdateExpression(text, descriptors, modelDoc.ModelObj, comp,
                GarveRo.Parsing.ParseEngine.ParseForNumericExpression, out var renamed) ? renamed : text;
            // The inclusion op goes first, so the inclusion is in the capsule before any item that
            // points to it.
            var ops = new List<UndoableOperation> { new NewComponentInclusionOp(modelDoc, capsuleTag, inclId, compName, prefix) };
            foreach (var attr in comp.AllAttributes)
            {
                // The map records each old-to-new name pair, and the diagram clones use it to
                // relabel their nodes.
                renamingMap.Add(attr.Name, NewName(attr.Name), ModelTreeNodeType.TYPE_ATTRIBUTE);
                // The base type, key, auto-increment, unique and mapping flags and the description
                // are copied from the component attribute.
                ops.Add(new NewAttributeOp(modelDoc, capsuleTag, NewName(attr.Name), attr.BaseTypeName, attr.IsKey, attr.AutoIncrement, attr.IsUnique,
                    attr.IsMappingAttribute, attr.Description, null, inclId));
            }
            foreach (var variable in comp.AllVariables)
            {
                renamingMap.Add(variable.Name, NewName(variable.Name), variable.TargetTreeNodeType);
                switch (variable)
                {
                    case StockVariable stock:
                        ops.Add(new NewStockVarOp(modelDoc, capsuleTag, NewName(stock.Name), stock.Units, Equation(stock.EquationText), stock.Description, inclId));
                        break;
                    case FlowVariable flow:
                        // A flow's from and to stocks get the same prefix as the stocks copied
                        // above. A missing end stays null.
                        ops.Add(new NewFlowVarOp(modelDoc, capsuleTag, NewName(flow.Name), flow.Units, flow.FromStock == null ? null : NewName(flow.FromStock),
                            flow.ToStock == null ? null : NewName(flow.ToStock), Equation(flow.EquationText), flow.Description, inclId));
                        break;
                    // Variables of other kinds fall through the switch and are not copied, though
                    // their names are already in the map.
                    case AuxiliaryVariable aux:
                        ops.Add(new NewAuxiliaryVarOp(modelDoc, capsuleTag, NewName(aux.Name), aux.Units, Equation(aux.EquationText), aux.IsConstant, aux.Description, inclId));
                        break;
                }
            }
            foreach (var diag in comp.AllDiagrams)
            {
                // Uniqueness is checked against the capsule's diagrams as they are now. The unique
                // name goes into the map, so the clone op uses it.
                var capsule = modelDoc.ModelObj.CapsuleByTag(capsuleTag);
                renamingMap.Add(diag.Name, VenUtils.StringUtils.CreateUniqueName(NewName(diag.Name), n => capsule.GetDiagram(n) == null, true, 2, " "),
                    ModelTreeNodeType.Diagram);
                ops.Add(new CloneComponentDiagramToCapsuleOp(modelDoc, comp.MyTag, diag.Name, inclId, capsuleTag, renamingMap));
            }
            // The compound's description reads "Include " plus the component name.
            return new CompoundUndoableOp("Include " + compName, ops, true);
        }

        /// <summary>
        /// The true flag deletes the inclusion's items; the retain variant below passes false and
        /// keeps them as the capsule's own.
        /// </summary>
        public static UndoableOperation MakeOpToUnincludeComponentWithDelete(ModelDocument modelDoc, CapsuleTag capsuleTag, string inclId) =>
            new RemoveComponentInclusionOp(modelDoc, capsuleTag, inclId, true);

        public static UndoableOperation MakeOpToUnincludeComponentWithRetain(ModelDocument modelDoc, CapsuleTag capsuleTag, string inclId) =>
            new RemoveComponentInclusionOp(modelDoc, capsuleTag, inclId, false);
    }

    /// <summary>
    /// Deletes an attribute and its Attribute diagram nodes.
    /// </summary>
    public class DeleteAttributeOp : DeleteItemAndNodesOpBase
    {
        public DeleteAttributeOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string attrName)
            : base(modelDoc, capsuleTag, attrName, NodeTypes.Attribute) { }

        /// <summary>
        /// These three hooks plug attribute lookup, removal and re-adding into
        /// DeleteItemAndNodesOpBase.
        /// </summary>
        protected override IModelTreeNode RetrieveItemFromParent(Capsule parent, string itemName) => parent.GetAttribute(itemName);
        protected override void RemoveItemFromParent(Capsule parent, string itemName) => parent.RemoveAttribute(itemName);
        protected override void RestoreItemToParent(Capsule parent, IModelTreeNode item) => parent.AddItem(item as VAttribute);
    }

    /// <summary>
    /// Deletes a variable and the diagram nodes of the variable kinds that show it.
    /// </summary>
    public class DeleteVariableOp : DeleteItemAndNodesOpBase
    {
        /// <summary>
        /// A variable can appear as any of these node kinds, so all of them are passed for the
        /// diagram node removal.
        /// </summary>
        public DeleteVariableOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string varName)
            : base(modelDoc, capsuleTag, varName, NodeTypes.Stock, NodeTypes.Flow, NodeTypes.Auxiliary, NodeTypes.Aggregate,
                NodeTypes.TableFunction, NodeTypes.Data) { }

        protected override IModelTreeNode RetrieveItemFromParent(Capsule parent, string itemName) => parent.GetVariable(itemName);
        protected override void RemoveItemFromParent(Capsule parent, string itemName) => parent.RemoveVariable(itemName);
        protected override void RestoreItemToParent(Capsule parent, IModelTreeNode item) => parent.AddItem(item as Variable);
    }

    /// <summary>
    /// Takes a component inclusion out of a capsule. With deleteItems the items that came from
    /// it go too; otherwise they stay as the capsule's own. Undo puts the inclusion and its
    /// items back as they were.
    /// </summary>
    public class RemoveComponentInclusionOp : UndoableOperation
    {
        private readonly CapsuleTag _capsuleTag;
        private readonly string _inclId;
        private readonly bool _deleteItems;
        /// <summary>
        /// Filled by DoOp for UndoOp. Until the first Do the description falls back to "Remove
        /// Inclusion".
        /// </summary>
        private ComponentInclusion _inclusion;
        /// <summary>
        /// Filled by DoOp with the items found by inclusion id before the inclusion is removed, so
        /// UndoOp can restore them.
        /// </summary>
        private List<IIncludableFromComponent> _items;

        public RemoveComponentInclusionOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string inclId, bool deleteItems) : base(modelDoc)
        {
            _capsuleTag = capsuleTag;
            _inclId = inclId;
            _deleteItems = deleteItems;
        }

        public override string Description => "Remove " + (_inclusion?.ComponentName ?? "Inclusion");

        public override bool ShouldCheckWholeModel => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            var capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            _inclusion = capsule.GetComponentInclusion(_inclId);
            // The items are collected before the inclusion is removed. ToList fixes the set, so
            // removing items in the loop below does not disturb it.
            _items = capsule.GetItemsFromComponentInclusion(_inclId).ToList();
            capsule.RemoveComponentInclusion(_inclId);
            foreach (var item in _items)
            {
                // In retain mode the items stay and lose their inclusion id. In delete mode each
                // is removed by name according to its kind, and other kinds are left alone.
                if (!_deleteItems)
                    item.FromInclusionId = null;
                else if (item is Variable)
                    capsule.RemoveVariable(item.Name);
                else if (item is VAttribute)
                    capsule.RemoveAttribute(item.Name);
                else if (item is Diagram)
                    capsule.RemoveDiagram(item.Name);
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            var capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            // The inclusion is re-added before the items, so restored ids and items refer to an
            // inclusion that exists.
            capsule.AddComponentInclusion(_inclusion);
            foreach (var item in _items)
            {
                // Retained items get the inclusion id back; deleted items are re-added as the same
                // objects, with their ids unchanged.
                if (!_deleteItems)
                    item.FromInclusionId = _inclId;
                else if (item is Variable variable)
                    capsule.AddItem(variable);
                else if (item is VAttribute attr)
                    capsule.AddItem(attr);
                else if (item is Diagram diag)
                    capsule.AddItem(diag);
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
