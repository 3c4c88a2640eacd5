using System;
using SynoLio;

namespace GarveRo
{
    /// <summary>
    /// Names one model item by where it lives: the tag of the capsule that owns it (null for an
    /// item whose parent is not a capsule, e.g. a diagram of the model itself), its tree-node type
    /// and its name. Diagram nodes are matched against it (<see cref="Node.IsForModelItem"/>).
    /// Immutable, with value equality, so two locators built for the same item are equal and can
    /// serve as keys or be compared in navigation histories.
    /// </summary>
    public sealed class ModelItemLocator : IEquatable<ModelItemLocator>
    {
        public ModelItemLocator(CapsuleTag parentTag, ModelTreeNodeType itemType, string itemName)
        {
            ParentTag = parentTag;
            ItemType = itemType;
            ItemName = itemName;
        }

        public CapsuleTag ParentTag { get; }
        public ModelTreeNodeType ItemType { get; }
        public string ItemName { get; }

        /// <summary>
        /// Same parent tag, same type and the same name (ordinal, as diagram nodes compare it).
        /// </summary>
        public bool Equals(ModelItemLocator other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            return ParentTag == other.ParentTag
                && ItemType == other.ItemType
                && string.Equals(ItemName, other.ItemName, StringComparison.Ordinal);
        }

        public override bool Equals(object obj) => Equals(obj as ModelItemLocator);

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + (ReferenceEquals(ParentTag, null) ? 0 : ParentTag.GetHashCode());
                hash = hash * 31 + ItemType.GetHashCode();
                hash = hash * 31 + (ItemName == null ? 0 : StringComparer.Ordinal.GetHashCode(ItemName));
                return hash;
            }
        }

        public static bool operator ==(ModelItemLocator a, ModelItemLocator b)
            => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);

        public static bool operator !=(ModelItemLocator a, ModelItemLocator b) => !(a == b);

        public override string ToString()
            => $"{ItemType} \"{ItemName}\" in {(ReferenceEquals(ParentTag, null) ? "<none>" : ParentTag.ToStorableString())}";
    }
}
