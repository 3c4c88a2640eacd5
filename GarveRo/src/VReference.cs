using System.Collections.Generic;
using System.Linq;
using SynoLio;
using SynoLio.Naming;

namespace GarveRo
{
    /// <summary>
    /// Definition of a reference
    /// </summary>
    public class VReference : IModelTreeNode
    {
        /// <summary>
        /// Names used to detect references that actions supply themselves; prefixes are joined
        /// directly to an entity type name.
        /// </summary>
        public const string BI_INVOKER_NAME = "Invoker"; // BuiltInReference
        public const string BI_PARENT_NAME = "Parent"; // BuiltInReference
        public const string BI_NEW_PREFIX = "new"; // BuiltIn Reference for building Create actions
        public const string BI_REF_PREFIX = "ref"; // BuiltIn Reference for accessing referenced objects in a single object action
        public const string BI_DEM_PREFIX = "dem"; // BuiltIn Reference for accessing referenced objects in a markat action demand array
        public const string BI_SUP_PREFIX = "sup"; // BuiltIn Reference for accessing referenced objects in a markat action supply array
        private string m_name;
        private CapsuleTag _baseTypeTag;

        /// <summary>
        /// Initializes a new instance of the <see cref="VReference" /> class. No parent.
        /// </summary>
        /// <param name="name">Name of the Variable</param>
        /// <param name="baseTypeTag">Tag of the base capsule</param>
        public VReference(string name, CapsuleTag baseTypeTag)
        {
            Name = name;
            BaseTypeTag = baseTypeTag;
            // Keys stay ordered by name, so conditions show and compare in a fixed order.
            Conditions = new SortedList<string, VExpressionText>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VReference" /> class. No parent, key based.
        /// </summary>
        /// <param name="name">Name of the Variable</param>
        /// <param name="basetypecapsule">Base type of the reference</param>
        public VReference(string name, Capsule basetypecapsule)
        {
            Name = name;
            BaseTypeTag = basetypecapsule.MyTag;
            Conditions = new SortedList<string, VExpressionText>();

            // set up default conditions
            if (BaseTypeTag.TargetType == ModelTreeNodeType.NotSet)
            {
                return;
            }

            foreach (VAttribute attrib in basetypecapsule.AllAttributes)
            {
                // Every key attribute of the base type, inherited ones included, becomes an empty
                // condition; a duplicate name is added only once.
                if (attrib.IsKey && !Conditions.ContainsKey(attrib.Name))
                {
                    Conditions.Add(attrib.Name, new VExpressionText());
                }
            }
        }

        /// <summary>
        /// Gets or sets the Reference's Tag, pointing to the base type(entity or action definition)
        /// </summary>
        public CapsuleTag BaseTypeTag
        {
            get => _baseTypeTag;
            // Setting the tag also recomputes the runtime type name, so the two never drift apart.
            set { _baseTypeTag = value; BaseTypeRuntimeName = NamingService.FullTypeNameFor(BaseTypeTag.TargetName); }
        }

        /// <summary>
        /// Gets the runtime type name of the reference's target.
        /// </summary>
        public string TargetType
        {
            get
            {
                string targetName = BaseTypeTag.TargetName;
                // A bracketed target name is treated as a collection type; anything else as an
                // entity, action or attribute.
                if (targetName.Contains("["))
                {
                    return NamingService.GetCollectionTypeNameFromRuntimeTypeName(targetName, true);
                }
                else
                {
                    return NamingService.RuntimeTypePathlessNameForEntity_Action_OrAttribute(targetName);
                }
            }
        }

        /// <summary>
        /// Gets whether the target is a singleton.
        /// </summary>
        public bool TargetTypeIsSingleton
        {
            get
            {
                // With no key conditions the reference picks out a single object, so it counts as
                // a singleton.
                if (Conditions.Any())
                {
                    return false; // has conditions, so not a singleton
                }
                else
                {
                    return true; // has no conditions, so is a singleton
                }
            }
        }

        /// <summary>
        /// Gets the base type runtime name.
        /// Refresh when the Base Type is set.
        /// </summary>
        public string BaseTypeRuntimeName { get; set; }

        /// <summary>
        /// Sets a condition's value.
        /// </summary>
        /// <param name="conditionname">Name of the condition</param>
        /// <param name="conditionvalue">New value of the condition</param>
        public void SetConditionValue(string conditionname, string conditionvalue)
        {
            // Adds the condition when it is missing and replaces it otherwise; the compilable form
            // is reset to empty.
            Conditions[conditionname] = new VExpressionText(conditionvalue);
        }

        /// <summary>
        /// Gets or sets a SortedList of condition key/values to capture the key definition for picking out the correct target object(s) from it's base type (Capsule).
        /// Key name/value pairs.
        /// </summary>
        public SortedList<string, VExpressionText> Conditions
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns a formatted string of the references conditions to help user understand the reference.
        /// Returns 'attribute value' if an attribute.
        /// </summary>
        public string ConditionString()
        {
            if (IsAttribute)
            {
                return "attribute value"; // one value
            }

            int count = 0;
            string condstring = "";
            // Built-in references show no conditions, so the result is an empty string.
            if (!IsBuiltIn)
            {
                foreach (string key in Conditions.Keys)
                {
                    string value = Conditions[key].UserText;

                    if (value.Length < 1)
                    {
                        // An empty condition is shown as "???" so the user sees it still needs a
                        // value.
                        value = "???";
                    }

                    // Example: keys A and B with values 1 and empty give "[A]= 1  AND [B]= ???".
                    if (count > 0)
                    {
                        condstring = condstring + "  AND [" + key + "]= " + value;
                    }
                    else
                    {
                        condstring = condstring + "[" + key + "]= " + value;
                    }

                    count++;
                }
            }

            return condstring;
        }

        /// <summary>
        /// Gets or sets a textual description of this reference.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets the base attribute object type identifier type for the code formatter.
        /// </summary>
        public ObjectIdentifierType ReferedIdentifierType
        {
            get
            {
                if (IsAttribute)
                {
                    return ObjectIdentifierType.AttributeName;
                }
                else if (IsVariable)
                {
                    return ObjectIdentifierType.VariableName;
                }

                return ObjectIdentifierType.None;
            }
        }

        /// <summary>
        /// Gets the name of the singleton reference to the target type, for code to access the runtime entity database.
        /// </summary>
        public string SingletonReferenceName => TargetType + "_SREF";

        /// <summary>
        /// Returns true if the reference is to an 'attribute'.
        /// </summary>
        public bool IsAttribute
        {
            get
            {
                // Found by runtime name among the parent capsule's attributes; a non-capsule
                // parent gives false.
                if ((Parent as Capsule)?.GetAttribute(RuntimeName) != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true if the reference is to an 'variable'.
        /// </summary>
        public bool IsVariable
        {
            get
            {
                if ((Parent as Capsule)?.GetVariable(RuntimeName) != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <returns>A textual description of this instance</returns>
        public override string ToString()
        {
            return $"{GetType().Name} : \"{Name} <{BaseTypeTag.TargetName}>\"";
        }

        #region Interface Implementations

        /// <inheritdoc/>
        public VErrorStatus ErrorStatus { get; set; }

        /// <inheritdoc/>
        public IModelTreeNode Parent { get; set; }

        /// <inheritdoc/>
        public IModelTreeNode Root => Parent.Root;

        ///<inheritdoc/>
        public string Name
        {
            get => m_name;
            // Runtime name is derived from every new name, so the two always match.
            set { m_name = value; RuntimeName = VarNameNormalizer.FromUserInputForm(m_name, true); }
        }

        ///<inheritdoc/>
        public string RuntimeName { get; private set; }

        ///<inheritdoc/>
        public bool NoKeyDisplay { get; set; }

        ///<inheritdoc/>
        public IEnumerable<IModelTreeNode> Children
        {
            get
            {
                yield break;
            }
        }

        ///<inheritdoc/>
        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
            // TargetCapsule is looked up again on each call and must not be null, or Name throws.
            if (!TargetCapsule().Name.Equals(name))
            {
                return null;
            }
            return TargetCapsule();
        }

        ///<inheritdoc/>
        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage)
        {
            if (!TargetCapsule().Name.Equals(name))
            {
                return Enumerable.Empty<IModelTreeNode>();
            }
            return new IModelTreeNode[] { TargetCapsule() };
        }

        private Capsule TargetCapsule()
        {
            // The model root must be a Model, or the cast throws.
            return ((Model)this.ParentModel()).CapsuleByTag(BaseTypeTag);
        }

        ///<inheritdoc/>
        public ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.Reference;

        ///<inheritdoc/>
        public IModelTreeNode SecondaryTreeNode => TargetCapsule();

        ///<inheritdoc/>
        public string Lineage => this.MyLineage();

        ///<inheritdoc/>
        public bool IsBuiltIn
        {
            get
            {
                // Only references owned by an action can be built-in by name; the attribute check
                // below applies to all owners.
                if (Parent is VAction owner)
                {
                    if (Name == BI_INVOKER_NAME)
                    {
                        return true;
                    }
                    if (Name == BI_PARENT_NAME)
                    {
                        return true;
                    }

                    if (owner.ActionType == ActionTypes.Create)
                    {
                        // Example: a Create action for type "Truck" has the built-in reference
                        // "newTruck".
                        if( (!string.IsNullOrEmpty(owner.EntityTypeToCreate) ) && (Name == (BI_NEW_PREFIX + owner.EntityTypeToCreate)))
                        {
                            return true;
                        }
                    }else if( owner.ActionType == ActionTypes.ProcessList)
                    {
                        var model = this.ParentModel() as Model;
                        if (model != null)
                        {
                            EntityType entity = model.BaseTypeOfReferencedCollection(owner, owner.CollectionRefToProcess);
                            if ((entity != null) && (Name == BI_REF_PREFIX + entity.Name))
                            {
                                return true;
                            }
                        }
                    }
                    else if (owner.ActionType == ActionTypes.Allocate)
                    {
                        var model = this.ParentModel() as Model;
                        if (model != null)
                        {
                            // Allocate uses the first allocation config; the Market action below
                            // uses config 0 for demand and config 1 for supply.
                            EntityType entity = model.BaseTypeOfReferencedCollection(owner, owner.GetAllocationConfig(0).CollectionExpression.UserText);
                            if ((entity != null) && (Name == (BI_REF_PREFIX + entity.Name)))
                            {
                                return true;
                            }
                        }
                    }
                    else if(owner.ActionType == ActionTypes.Market)
                    {
                        var model = this.ParentModel() as Model;
                        if (model != null)
                        {
                            EntityType entity = model.BaseTypeOfReferencedCollection(owner, owner.GetAllocationConfig(0).CollectionExpression.UserText);
                            if ((entity != null) && (Name == (BI_DEM_PREFIX + entity.Name)))
                            {
                                return true;
                            }
                            
                            entity = model.BaseTypeOfReferencedCollection(owner, owner.GetAllocationConfig(1).CollectionExpression.UserText);
                            if ((entity != null) && (Name == (BI_SUP_PREFIX + entity.Name)))
                            {
                                return true;
                            }
                        }
                    }
                }

                if( Parent != null)
                {
                    // A non-capsule parent makes the cast give null, so no attribute is
                    // found.
                    var att = (Parent as Capsule)?.GetAttribute(Name);
                    if(att != null)
                    {
                        if( att.IsBuiltIn)
                        {
                            return true;
                        }
                    }
                }


                return false;
            }
        }
        #endregion Interface Implementations
    }
}
