/*
 * Wraps model tree objects (entity types, collections, actions, flows and references) in adapters
 * that a model visitor can walk to fill the Virtual Model. An EntityTypeAdapter's constructor
 * decides whether it acts as a plain entity, a collection or an action. Its Accept calls the
 * matching EnterVisit, visits member adapters in a fixed order, then calls the matching
 * LeaveVisit. Member sequences are lazy LINQ projections, so each enumeration builds fresh adapter
 * objects. The flow and reference adapters reshape names and compilable text for the runtime and
 * forward tree-node queries to the wrapped node, while refusing to have their Parent set.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using SynoLio;
using SynoLio.Naming;
using VentityGlobals;


// Adapter classes that define a type, and its members, to the visitor (so it can put it into the Virtual Model)

namespace GarveRo.Adapter
{
    // EntityType
    public class EntityTypeAdapter : IEntityDefinition, IAction, ICollection
    {
        private const string m_newVarTypeMsg = "There appears to be a new or removed variable type. The Runtime Adapter must be modified to account for it.";

        /// <summary>
        /// Leaves both typed fields null, so IsCollection and IsAction are false and Accept treats
        /// the capsule as a regular entity unless it is a data entity; KeyName stays null.
        /// </summary>
        public EntityTypeAdapter(EntityType et)
        {
            MyCapsule = m_capsule = et;            
        }

        /// <summary>
        /// Only this constructor sets KeyName, derived from the collection's name and then
        /// normalized by the KeyName setter.
        /// </summary>
        public EntityTypeAdapter(VCollection collection)
        {
            MyCapsule = m_capsule = collection;
            m_capsuleAsCollection = collection;
            KeyName = NamingService.GetKeyNameFromCollectionName(collection.Name);
        }

        /// <summary>
        /// Only this constructor makes IsAction true, which drives the action-specific properties
        /// and the IAction visit overloads.
        /// </summary>
        public EntityTypeAdapter(VAction action)
        {
            MyCapsule = m_capsule = action;
            m_capsuleAsAction = action;
        }

        private EntityTypeAdapter() { }

        /// <summary>
        /// m_capsule always holds the wrapped node; the two typed fields are non-null only for
        /// their own kind and serve as the kind flags.
        /// </summary>
        readonly Capsule m_capsule;
        readonly VCollection m_capsuleAsCollection;
        readonly VAction m_capsuleAsAction;
        public Capsule MyCapsule { get; private set; }
        public string RuntimeTypeName => m_capsule.RuntimeTypeName;
        public string Name => m_capsule.Name;
        public string RuntimeName => m_capsule.RuntimeName;
        public string Description => m_capsule.Description;
        public bool IsCollection => m_capsuleAsCollection != null;

        public string CollectionMembersRuntimeTypeName
        {
            get
            {
                // A collection's members take the runtime type of the capsule that owns the
                // collection, so a collection whose Parent is capsule X reports X's
                // RuntimeTypeName; the cast throws if that parent is not a Capsule.
                if (IsCollection)
                    return ((Capsule)m_capsuleAsCollection.Parent).RuntimeTypeName;

                throw new ApplicationException($"Erroneous code is treating capsule {m_capsule.Name} as a collection, which it is not.");
            }
        }

        private string m_keyName;
        public string KeyName
        {
            get => m_keyName;
            // Normalizes on every assignment, without the var keyword, so KeyName never holds the
            // raw collection-derived name.
            private set => m_keyName = VarNameNormalizer.FromUserInputForm(value, prependVarKeyword: false); // Use VarName because it also normalizes
        }
        public bool IsAction => m_capsuleAsAction != null;

        // VAction
        public string EntityTypeToCreateOrDelete
        {
            get
            {
                // Non-actions get an empty string rather than null.
                if (!IsAction)
                    return "";

                return m_capsuleAsAction.EntityTypeToCreate;
            }
        }

        public string ActionParentType
        {
            get
            {
                if (m_capsuleAsAction == null)
                    return string.Empty;

                // An explicit "Parent" reference wins over the tree position: its target node's
                // name is returned; only without that reference does the action's own tree parent
                // supply the name. Both casts throw if the node lacks IHasName.
                var parentReference = m_capsuleAsAction.GetReference("Parent");
                if (parentReference != null)
                    return ((IHasName) parentReference.SecondaryTreeNode).Name;

                return ((IHasName) m_capsuleAsAction.Parent).Name;
            }
        }

        // All VActions from this entity and all of its ancestors
        public IEnumerable<IEntityDefinition> Actions => m_capsule.AllActions.Select(action => new EntityTypeAdapter(action));

        /// <summary>
        /// All VAttributes from this entity and all of its ancestors
        /// </summary>
        public IEnumerable<IAttribute> Attributes => m_capsule.AllAttributes.Select(attribute => new AttributeAdapter(attribute));

        /// <summary>
        /// Each collection goes through the collection constructor, so every enumeration recomputes
        /// its KeyName.
        /// </summary>
        public IEnumerable<IEntityDefinition> Collections => m_capsule.AllCollections.Select(collection => new EntityTypeAdapter(collection));
        public IEnumerable<IReference> References => m_capsule.AllReferences.Select(reference => new ReferenceAdapter(reference));

        /// <summary>
        /// Filters by reported node type and then casts; a variable that reports Auxiliary but is
        /// not an AuxiliaryVariable throws InvalidCastException during enumeration. Flows and
        /// TableFunctions follow the same rule.
        /// </summary>
        public IEnumerable<IAuxiliary> Auxiliaries
            => m_capsule.AllVariables.Where(n => n.TargetTreeNodeType.Equals(ModelTreeNodeType.Auxiliary)).Select(variable => new AuxiliaryAdapter((AuxiliaryVariable)variable));

        public IEnumerable<IFlow> Flows
            => m_capsule.AllVariables.Where(n => n.TargetTreeNodeType.Equals(ModelTreeNodeType.Flow)).Select(variable => new FlowAdapter((FlowVariable)variable));

        /// <summary>
        /// Every stock kind reports the Stock node type, and all of them must be StockVariable for
        /// the cast to succeed.
        /// </summary>
        public IEnumerable<IStock> Stocks
            => m_capsule.AllVariables.Where(n => n.TargetTreeNodeType.Equals(ModelTreeNodeType.Stock)).Select(variable => new StockAdapter((StockVariable)variable));

        /// <summary>
        /// Accept does not visit Triggers, Actions or Collections; callers that need them must
        /// enumerate these properties themselves.
        /// </summary>
        public IEnumerable<ITrigger> Triggers => m_capsule.AllTriggers.Select(trigger => new TriggerAdapter(trigger));

        public IEnumerable<ITableFunction> TableFunctions
            => m_capsule.AllVariables.Where(n => n.TargetTreeNodeType.Equals(ModelTreeNodeType.TableFunction)).Select(variable => new TableFunctionAdapter((TableFunction)variable));

        /// <summary>
        /// Returns RuntimeName, not RuntimeTypeName.
        /// </summary>
        public string TypeName => m_capsule.RuntimeName;

        public bool Accept(IModelVisitor visitor) // IAcceptsModelVisitor
        {
            // Collection and action are tested before IsDataEntity, so a collection or action
            // capsule is visited even if flagged as data. A data entity returns false with no
            // member visits and no LeaveVisit. The casts pick the interface overload of
            // EnterVisit.
            if (IsCollection)
                visitor.EnterVisit(this as ICollection); // Special method for collections
            else if (IsAction)
                visitor.EnterVisit(this as IAction); // Special method for actions
            else if (IsDataEntity)
               return false; // Ignore data objects
            else
                visitor.EnterVisit(this as IEntityDefinition); // regular entity type

            // Members are visited in this fixed order: attributes, stocks, auxiliaries, table
            // functions, references, flows. Reordering changes the order in which the visitor
            // receives them.
            foreach (var attribute in Attributes)
                attribute.Accept(visitor);
            foreach (var stock in Stocks)
                stock.Accept(visitor);
            foreach (var auxiliary in Auxiliaries)
                auxiliary.Accept(visitor);
            foreach (var tableFunction in TableFunctions)
                tableFunction.Accept(visitor);
            foreach (var reference in References)
                reference.Accept(visitor);
            foreach (var flow in Flows)
                flow.Accept(visitor);

            // No data-entity branch is needed here because that case already returned.
            if (IsCollection)
                visitor.LeaveVisit(this as ICollection); // Special method for collections
            else if (IsAction)
                visitor.LeaveVisit(this as IAction); // Special method for actions
            else
                visitor.LeaveVisit(this as IEntityDefinition); // regular entity type

            return true;
        }

        #region IReadOnlyModelTreeNode for reference adapters

        public IModelTreeNode Parent
        {
            get => m_capsule.Parent;
            // Adapters are read-only views; reparenting must be done on the wrapped capsule.
            set => throw new NotImplementedException($"Cannot set the parent of a {GetType()}.");
        }
        /// <summary>
        /// Resolved through Parent, so a capsule with no parent throws NullReferenceException here.
        /// </summary>
        public IModelTreeNode Root => Parent.Root;
        public IEnumerable<IModelTreeNode> Children => m_capsule.Children;
        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn) => m_capsule.GetChildNodeByName(name, usedIn);
        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage) => m_capsule.GetChildNodesByName(name, nodeUsage);

        public ModelTreeNodeType TargetTreeNodeType => m_capsule.TargetTreeNodeType;
        public IModelTreeNode SecondaryTreeNode => m_capsule.SecondaryTreeNode;
        public bool IsBuiltIn => m_capsule.IsBuiltIn;
        public bool IsDataEntity => m_capsule.IsDataEntity;
        /// <summary>
        /// Stored on the adapter, not the capsule, so each freshly projected adapter starts with
        /// the default status.
        /// </summary>
        public VErrorStatus ErrorStatus { get; set; }

        #endregion
    }


    // All flows
    public class FlowAdapter : IFlow
    {
        public FlowAdapter(FlowVariable flow)
        {
            m_flow = flow;
        }

        readonly FlowVariable m_flow;
        public FlowVariable MyFlowVariable => m_flow;

        public string Name => m_flow.Name;
        public string RuntimeName => m_flow.RuntimeName;

        public string FromDiscreteInventoryName
        {
            get
            {
                // A nullable stock reference is compiled as a coalesce to NaN; this strips that
                // wrapper to leave the stock name. For example "(FromStock ?? Double.NaN)" loses "
                // ?? Double.NaN)" and then its first character, giving "FromStock". Text without
                // "Double.NaN" is returned unchanged.
                string fromStock = m_flow.CompilableFromStock;

                if (fromStock.Contains("Double.NaN"))
                {
                    // Were expecting a string like:  " (FromStock ?? Double.NaN)"
                    fromStock = fromStock.Replace(" ?? Double.NaN)", "").Substring(1);
                }

                return fromStock;
            }
        }

        public string ToDiscreteInventoryName
        {
            get
            {
                // Same unwrapping as FromDiscreteInventoryName, applied to the destination stock
                // text.
                string toStock = m_flow.CompilableToStock;

                if (toStock.Contains("Double.NaN"))
                {
                    // Were expecting a string like:  " (ToStock ?? Double.NaN)"
                    toStock = toStock.Replace(" ?? Double.NaN)", "").Substring(1);
                }

                return toStock;
            }
        }

        public string HowMuch
        {
            get
            {
                return m_flow.CompilableEquationText ?? $"0 /* Compilable expression missing from {m_flow.Name} */";
            }
        }

        public bool IsLiteralConstant => m_flow.IsLiteralConstant;
        public bool IsConstant => m_flow.IsConstant;

        public bool Accept(IModelVisitor visitor) // IAcceptsModelVisitor
        {
            // A flow has no member adapters, so the visit is just enter then leave.
            visitor.EnterVisit(this);
            visitor.LeaveVisit(this);
            return true;
        }

        #region IReadOnlyModelTreeNode for reference adapters

        public IModelTreeNode Parent
        {
            get => m_flow.Parent;
            set => throw new NotImplementedException($"Cannot set the parent of a {GetType()}.");
        }
        public IModelTreeNode Root => Parent.Root;

        public IEnumerable<IModelTreeNode> Children => m_flow.Children;
        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn) => m_flow.GetChildNodeByName(name, usedIn);
        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage) => m_flow.GetChildNodesByName(name, nodeUsage);

        public ModelTreeNodeType TargetTreeNodeType => m_flow.TargetTreeNodeType;
        public IModelTreeNode SecondaryTreeNode => m_flow.SecondaryTreeNode;

        /// <summary>
        /// Only the flow's local precedents are returned, as computed by the wrapped variable.
        /// </summary>
        public IEnumerable<string> Precedents => m_flow.LocalPrecedents();

        public string Lineage => ((IModelTreeNode)m_flow).MyLineage();

        public VErrorStatus ErrorStatus { get; set; }
        public bool IsBuiltIn => m_flow.IsBuiltIn;

        #endregion
    }

    /// <summary>
    /// Immutable record of names for a method, with the function's runtime variable name derived
    /// once from the design-time name.
    /// </summary>
    public class MethodDeclaration : IMethodDeclaration
    {
        public MethodDeclaration(string fieldName, string functionName, string parentTypeName)
        {
            FieldName = fieldName;
            // FunctionName keeps the design-time form while FunctionVarName holds the
            // runtime-converted form; both come from the same argument.
            FunctionVarName = NamingService.RuntimeVarNameFromDesignTimeName(functionName);
            FunctionName = functionName;
            ParentTypeName = parentTypeName;
        }

        public string FieldName { get; private set; }
        public string FunctionVarName { get; private set; }
        public string FunctionName { get; private set; }
        public string ParentTypeName { get; private set; }
    }

    public class ReferenceAdapter : IReference
    {
        protected readonly VReference m_reference;

        public ReferenceAdapter(VReference reference)
        {
            m_reference = reference;

            // The normalized name is kept; if it still contains "[" it names a collection and is
            // replaced by the collection type name with the global keyword. The public setter lets
            // callers overwrite the result.
            m_name = VarNameNormalizer.FromUserInputForm(m_reference.Name, prependVarKeyword: false); // Use VarName because it also normalizes
            if (m_name.Contains("["))
                m_name = NamingService.GetCollectionTypeNameFromRuntimeTypeName(m_name, includeGlobalKeywordForType: true);
        }

        private string m_name;
        public string Name
        {
            get => m_name;
            set => m_name = value;
        }

        public string RuntimeName => m_reference.RuntimeName;

        public string BaseTypeForCollection
        {
            get
            {
                string referencesCollectionBaseType = m_reference.BaseTypeTag.TargetName; // E.g., [EntitySpace.Resource] or [EntitySpace.Resource[]] OR at design time [Resource[EntitySpace]] or [Resource[EntitySpace][]]
                // Returns the text before the first "[": "Resource[EntitySpace]" gives "Resource",
                // and "EntitySpace.Resource[]" gives "EntitySpace.Resource". A name without
                // brackets yields an empty string.
                if(referencesCollectionBaseType.Contains("["))
                    return referencesCollectionBaseType.Split('[')[0];

                return "";
            }
        }

        public VReference MyVReference => m_reference;

        public VErrorStatus ErrorStatus { get; set; }
        public string TargetType
        {
            get
            {
                string referencesCollectionBaseType = m_reference.BaseTypeTag.TargetName; // E.g., [EntitySpace.Resource] or [EntitySpace.Resource[]] OR at design time [Resource[EntitySpace]] or [Resource[EntitySpace][]]
                // Bracketed targets become collection type names; plain targets become pathless
                // runtime names for an entity, action or attribute.
                if (referencesCollectionBaseType.Contains("["))
                    return NamingService.GetCollectionTypeNameFromRuntimeTypeName(referencesCollectionBaseType, includeGlobalKeywordForType: true);
                return NamingService.RuntimeTypePathlessNameForEntity_Action_OrAttribute(referencesCollectionBaseType);
            }
        }

        public bool Accept(IModelVisitor visitor) // IAcceptsModelVisitor
        {
            // References have no children to visit, so only enter and leave are called.
            visitor.EnterVisit(this);
            visitor.LeaveVisit(this);
            return true;
        }

        #region IReadOnlyModelTreeNode for reference adapters

        public IModelTreeNode Parent
        {
            get => m_reference.Parent;
            // Read-only view: the parent can only be read from the wrapped reference.
            set => throw new NotImplementedException($"Cannot set the parent of a {GetType()}.");
        }
        /// <summary>
        /// Depends on Parent, so a reference with no parent throws NullReferenceException.
        /// </summary>
        public IModelTreeNode Root => Parent.Root;
        public IEnumerable<IModelTreeNode> Children => m_reference.Children;
        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn) => m_reference.GetChildNodeByName(name, usedIn);
        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage) => m_reference.GetChildNodesByName(name, nodeUsage);

        public ModelTreeNodeType TargetTreeNodeType => m_reference.TargetTreeNodeType;
        public IModelTreeNode SecondaryTreeNode => m_reference.SecondaryTreeNode;
        public bool IsBuiltIn => m_reference.IsBuiltIn;

        #endregion
    }
}
