namespace GarveRo
{
    using System;
    using System.Linq;
    using SynoLio;
    using SynoLio.Naming;

    /// <summary>
    /// A capsule for a collection definition whose name can carry bracketed index names; the parent
    /// tag, not the name alone, places it under its owner in the model tree.
    /// </summary>
    public class VCollection : Capsule
    {
        /// <summary>
        /// Name is assigned again after the base call so the value the base stores is replaced by
        /// the same name given here.
        /// </summary>
        public VCollection(string name, CapsuleTag parentTag) : base(name) 
        {
            Name = name;
            ParentTag = parentTag;
        }

        /// <summary>
        /// Gets the tag used for all variables in this collection.
        /// </summary>
        public override CapsuleTag MyTag => CapsuleTag.NewForCollection(ParentTag, Name);

        /// <summary>
        /// Gets the captag of the row owner.
        /// </summary>
        public CapsuleTag ParentTag { get; internal set; }

        /// <summary>
        /// Gets whether this is a mapped collection
        /// </summary>
        public bool IsMappedSubCollection
        {
            get
            {
                // Any single mapping attribute makes the collection mapped; an empty attribute set
                // gives false.
                foreach (var item in AllAttributes)
                {
                    if (item.IsMappingAttribute)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public override bool IsCollection => true;

        /// <summary>
        /// Gets whether this is a main (2D) collection, as opposed to a sub-collection of a main collection attribute in the parent capsule
        /// </summary>
        public override bool IsMainCollection
        {
            get
            {
                // A name with no index names between its brackets, such as "col[]", counts as a
                // main collection.
                return !IndexNames.Any();
            }
        }

        public override void SetRuntimeName(string name)
        {
            RuntimeName = NamingService.GetCollectionRuntimeNameFromCollectionName(name);
        }

        /// <summary>
        /// Gets whether the count of this collection should be output.
        /// </summary>
        public bool SaveTheCount
        {
            get
            {
                // The count is saved only when a variable literally named "Count" exists and is
                // marked stored; a missing variable gives false.
                var countvar = GetVariable("Count");
                return countvar != null && countvar.IsStored;
            }
        }

        public string BaseType { get; set; }

        /// <summary>
        /// True if this is a hierarchical lookup collection
        /// </summary>
        public bool IsCategoryLookupCollection
        {
            get
            {
                // A collection nested under another collection is never a category lookup,
                // whatever its parent holds.
                if (ParentTag.TargetType == ModelTreeNodeType.Collection)
                {
                    return false;
                }
                var parentcap = Parent as Capsule;
                // The parent must have both a "Category Name" attribute and a "Category Level"
                // variable; a parent that is not a capsule fails here.
                if (parentcap?.GetAttribute("Category Name") == null)
                {
                    return false;
                }

                if (parentcap?.GetVariable("Category Level") == null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the type of the entity this lookup is defined for.
        /// </summary>
        public string CompanionEntityType { get; set; }

        /// <summary>
        /// Gets the Runtime name of the entity on this lookup is defined for.
        /// Only works for category lookups.
        /// </summary>
        public string CompanionEntityRuntimeTypeName
        {
            get
            {
                // Null or empty companion type yields an empty string instead of calling the
                // naming service.
                if (string.IsNullOrEmpty(CompanionEntityType))
                {
                    return "";
                }
                return NamingService.RuntimeTypePathlessNameForEntity_Action_OrAttribute(CompanionEntityType);
            }
        }

        /// <summary>
        /// Gets the secondary tree node.
        /// </summary>
        public override IModelTreeNode SecondaryTreeNode => Parent;

        /// <summary>
        /// Gets the collection capability, where related collections are allowed.
        /// Collections cannot have references to other collections.
        /// </summary>
        public override bool CanHaveCollections => false;

        #region Helpers

        /// <summary>
        /// Gets the tree node type.
        /// </summary>
        public override ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.Collection;

        /// <summary>
        /// Returns the index names between the brackets, or an empty sequence
        /// if there are none.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> IndexNames
        {
            get
            {
                // e.g.  colName[index1,index2,...]
                // They have a '[' and ']'
                int ixOpenBracket = Name.IndexOf('[');
                // Only the first '[' and first ']' are used, so "c[a,b]" yields "a" and "b", split
                // on commas with no trimming of spaces.
                int ixCloseBracket = Name.IndexOf(']');
                // With no brackets both indexes are -1 and an empty sequence is returned; a
                // ']' before the '[' throws.
                if (ixOpenBracket < 0 && ixCloseBracket < 0)
                {
                    return Enumerable.Empty<string>();
                }
                string allIxNames = Name.Substring(ixOpenBracket + 1, ixCloseBracket - ixOpenBracket - 1);
                if (string.IsNullOrWhiteSpace(allIxNames))
                {
                    return Enumerable.Empty<string>();
                }
                else
                {
                    return allIxNames.Split(',');
                }
            }
        }

        #endregion Helpers

        public override string ToString()
        {
            return $"{GetType().Name} : \"{Name}\"";
        }
    }
}
