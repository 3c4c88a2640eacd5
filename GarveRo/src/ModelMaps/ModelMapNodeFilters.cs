using GarveRo.Rename;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using GarveRo;

namespace GarveRo.ModelMaps
{
    /// <summary>
    /// Excludes all nodes in the 'displayCapsules' list that have no connections.
    /// Thus if this filter is used alone (without some other filter), the resulting
    /// map will be equal to the connections map.
    /// </summary>
    public class ExcludeSoloNodesFilter : ModelMapNodeFilter
    {
        public const ModelMapNodeFilterType FILTER_TYPE = ModelMapNodeFilterType.ExcludeSoloNodes;

        /// <summary>
        /// Connections whose endpoints are not in displayCapsules have no effect. With no
        /// connections at all, every display capsule is removed.
        /// </summary>
        public override void Filter(IList<Capsule> displayCapsules, IEnumerable<Tuple<Capsule, Capsule>> connections, Model model)
        {
            // Copy first, because each connection then strikes its endpoints from this list; what
            // remains has no connection. A capsule in several connections is removed on the first
            // and later calls do nothing.
            List<Capsule> soloCapsules = displayCapsules.ToList();
            // Check each connection, removing its nodes from our list of 'solo' nodes.
            // After this, any nodes left are solo nodes.
            foreach (var (item1, item2) in connections)
            {
                Capsule sourceCapsule = item1;
                Capsule targetCapsule = item2;
                soloCapsules.Remove(sourceCapsule);
                soloCapsules.Remove(targetCapsule);
            }

            // Removing from displayCapsules is safe here since the loop walks the separate copy,
            // not the list being changed.
            foreach (Capsule nodeToExclude in soloCapsules)
            {
                displayCapsules.Remove(nodeToExclude);
            }
        }

        public override void UpdateRenamedCapsules(IEnumerable<RenameDescriptor> renames)
        {
            // No implicated capsule tags.
        }

        public override ModelMapNodeFilter Duplicate()
        {
            return new ExcludeSoloNodesFilter();
        }

        public override ModelMapNodeFilterType FilterType => ModelMapNodeFilterType.ExcludeSoloNodes;

        protected override IEnumerable<XElement> MakeConfigElements()
        {
            return Enumerable.Empty<XElement>();
        }
    }

    /// <summary>
    /// Excludes any node having a CapsuleTag in a list of "excluded CapsuleTags".
    /// </summary>
    public class ExcludeSpecificNodesFilter : ModelMapNodeFilter
    {
        private readonly List<CapsuleTag> _excludedCapsules;

        private const string Exclude_El = "Exclude";
        public const ModelMapNodeFilterType FILTER_TYPE = ModelMapNodeFilterType.ExcludeSpecificItems;

        public ReadOnlyCollection<CapsuleTag> ExcludedCapsules => _excludedCapsules.AsReadOnly();

        public ExcludeSpecificNodesFilter(IEnumerable<CapsuleTag> excludedCapsules)
        {
            // Always copy, so that the object 'owns' its collection.
            _excludedCapsules = excludedCapsules.ToList();
        }

        public override void Filter(IList<Capsule> displayCapsules, IEnumerable<Tuple<Capsule, Capsule>> connections, Model model)
        {
            // ToList materialises the matches before any removal; enumerating the Where directly
            // while removing from displayCapsules would change the collection under the live
            // query.
            foreach (Capsule nodeToExclude in displayCapsules.Where(item => _excludedCapsules.Contains(item.MyTag)).ToList())
            {
                displayCapsules.Remove(nodeToExclude);
            }
        }

        public override void UpdateRenamedCapsules(IEnumerable<RenameDescriptor> renames)
        {
            if (!renames.Any())
                return;

            for (int i = 0; i < _excludedCapsules.Count; ++i)
            {
                // Tags are replaced in place so stored exclusions follow renamed capsules and
                // still match after a rename.
                _excludedCapsules[i] = RenamingEngine.UpdateCapsuleTag(_excludedCapsules[i], renames);
            }
        }

        public override ModelMapNodeFilter Duplicate()
        {
            return new ExcludeSpecificNodesFilter(ExcludedCapsules);
        }

        public override ModelMapNodeFilterType FilterType => ModelMapNodeFilterType.ExcludeSpecificItems;

        protected override IEnumerable<XElement> MakeConfigElements()
        {
            // Tags are joined with '|' and split on '|' when read back, so a storable string
            // containing '|' would not survive a save and load.
            string joinedExcluded = String.Join("|", _excludedCapsules.Select((tag) => tag.ToStorableString()));
            return new XElement[]
            {
                new XElement(Exclude_El, joinedExcluded)
            };
        }

        public static ExcludeSpecificNodesFilter? FromConfigElements(XElement parentElem)
        {
            // A missing element yields null so the caller can tell an absent config from an empty
            // list.
            string? joinedExcluded = (string?)parentElem.Element(Exclude_El);
            if (joinedExcluded == null)
                return null;

            // An empty element still splits into one empty string, so a filter saved with no tags
            // reads back with one tag built from "".
            return new ExcludeSpecificNodesFilter(joinedExcluded.Split('|').Select((ts) => CapsuleTag.NewFromStorableString(ts)));
        }
    }

    /// <summary>
    /// Includes any node having a CapsuleTag in a list of "included CapsuleTags", and no other nodes.
    /// </summary>
    public class IncludeSpecificNodesFilter : ModelMapNodeFilter
    {
        private readonly List<CapsuleTag> _includedCapsules;

        private const string Include_El = "Include";
        public const ModelMapNodeFilterType FILTER_TYPE = ModelMapNodeFilterType.IncludeSpecificItems;

        public ReadOnlyCollection<CapsuleTag> IncludedCapsules => _includedCapsules.AsReadOnly();

        public IncludeSpecificNodesFilter(IEnumerable<CapsuleTag> includedCapsules)
        {
            // Always copy, so that the object 'owns' its collection.
            _includedCapsules = includedCapsules.ToList();
        }

        public override void Filter(IList<Capsule> displayCapsules, IEnumerable<Tuple<Capsule, Capsule>> connections, Model model)
        {
            // Exclude all items that are NOT in _includedCapsules
            foreach (Capsule nodeToExclude in displayCapsules.Where(item => !_includedCapsules.Contains(item.MyTag)).ToList())
            {
                displayCapsules.Remove(nodeToExclude);
            }
        }

        public override void UpdateRenamedCapsules(IEnumerable<RenameDescriptor> renames)
        {
            if (!renames.Any())
                return;

            for (int i = 0; i < _includedCapsules.Count; ++i)
            {
                _includedCapsules[i] = RenamingEngine.UpdateCapsuleTag(_includedCapsules[i], renames);
            }
        }

        public override ModelMapNodeFilter Duplicate()
        {
            return new IncludeSpecificNodesFilter(IncludedCapsules);
        }

        public override ModelMapNodeFilterType FilterType => ModelMapNodeFilterType.IncludeSpecificItems;

        protected override IEnumerable<XElement> MakeConfigElements()
        {
            var joinedIncluded = String.Join("|", _includedCapsules.Select((tag) => tag.ToStorableString()));
            return new XElement[]
            {
                new XElement(Include_El, joinedIncluded)
            };
        }

        public static IncludeSpecificNodesFilter? FromConfigElements(XElement parentElem)
        {
            string? joinedIncluded = (string?)parentElem.Element(Include_El);
            if (joinedIncluded == null)
                return null;

            // Same '|' separator and empty-string caveat as
            // ExcludeSpecificNodesFilter.FromConfigElements.
            return new IncludeSpecificNodesFilter(joinedIncluded.Split('|').Select((ts) => CapsuleTag.NewFromStorableString(ts)));
        }
    }

    /// <summary>
    /// Only shows connections from a single EntityType specified by name.
    /// An EntityType can be set to Solo mode, in which case it represents a single fixed entity
    /// rather than a set of possible entities. It is called "Solo" because it only appears in exactly
    /// one place throughout the model (unlike a normal EntityType which is quintessentially a
    /// reusable event template). Typically for technical reasons (like array parsing) a user will
    /// turn on "Solo" mode for a single singular Entity in their model which they then want to study
    /// in context with what it affects in various capsules. That is what this filter is for. To see
    /// all possible capsules that could be affected by a non-Solo ("template") EntityType, the user
    /// should instead use "ExcludeSpecificNodesFilter".
    /// </summary>
    public class SingleEntityTypeConnectionsFilter : ModelMapNodeFilter
    {
        public const ModelMapNodeFilterType FILTER_TYPE = ModelMapNodeFilterType.SingleEntityTypeLinks;
        private const string EntityTypeName_El = "EntityType";

        public string SourceEntityTypeName { get; private set; }

        public SingleEntityTypeConnectionsFilter(string sourceEntityTypeName)
        {
            SourceEntityTypeName = sourceEntityTypeName;
        }

        public override void Filter(IList<Capsule> displayCapsules, IEnumerable<Tuple<Capsule, Capsule>> connections, Model model)
        {
            // Start by marking every capsule for exclusion, then spare the source type and each
            // direct neighbour. A HashSet keeps each removal cheap however many connections name a
            // capsule.
            HashSet<Capsule> nodesToExclude = displayCapsules.ToHashSet();
            Capsule sourceEntityType = model.EntityTypeByName(SourceEntityTypeName);
            nodesToExclude.Remove(sourceEntityType);

            // Only direct links count: a capsule two steps from the source type stays excluded.
            foreach (var (item1, item2) in connections)
            {
                Capsule sourceCapsule = item1;
                Capsule targetCapsule = item2;
                // If left side connects to our single source entitytype, keep the target side (the right side) in the model map and not vice versa.
                if (sourceCapsule == sourceEntityType)
                {
                    nodesToExclude.Remove(targetCapsule);
                }
                else if (targetCapsule == sourceEntityType)
                {
                    // else keep the left side, which represents something our source type effects.
                    nodesToExclude.Remove(sourceCapsule);
                }
            }


            // After this, any nodes left in 'nodesToExclude' have no direct connection to the singular "source EntityType".
            foreach (Capsule nodeToExclude in nodesToExclude)
            {
                displayCapsules.Remove(nodeToExclude);
            }
        
        }
        public override void UpdateRenamedCapsules(IEnumerable<RenameDescriptor> renames)
        {
            foreach (var renameDescriptor in renames)
            {
                // Only entity-type renames that match the current name are applied; each match
                // updates the name, so chained renames in one list are followed in order.
                if (renameDescriptor.ItemType == SynoLio.ModelTreeNodeType.EntityType &&
                    renameDescriptor.OldTag.TargetName == SourceEntityTypeName)
                {
                    SourceEntityTypeName = renameDescriptor.NewTag.TargetName;
                }
            }
        }

        public override ModelMapNodeFilter Duplicate()
        {
            return new SingleEntityTypeConnectionsFilter(SourceEntityTypeName);
        }

        public override ModelMapNodeFilterType FilterType => ModelMapNodeFilterType.SingleEntityTypeLinks;

        protected override IEnumerable<XElement> MakeConfigElements()
        {
            return new XElement[]
            {
                new XElement(EntityTypeName_El, SourceEntityTypeName)
            };
        }

        public static SingleEntityTypeConnectionsFilter FromConfigElements(XElement parentElem)
        {
            // The cast gives null if the element is missing, which is then stored as the source
            // name.
            return new SingleEntityTypeConnectionsFilter((string)parentElem.Element(EntityTypeName_El));
        }

    }
}
