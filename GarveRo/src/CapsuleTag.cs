using System;
using System.Linq;
using JetBrains.Annotations;
using VenUtils;

using SynoLio;

namespace GarveRo {

    /// <summary>
    /// Represents a way to identify a <see cref="ModelTreeNode"/> within its
    /// owning <see cref="Capsule"/> by combining its
    /// <see cref="ModelTreeNodeType"/> with a string that can encode the
    /// sequence of names that leads from the tree's root node to the target
    /// node. (This class does not handle eliding of the root node in imported
    /// trees.)
    /// </summary>
    [Serializable]
    public sealed class CapsuleTag : IEquatable<CapsuleTag> {

        /// <summary>
        /// The character "." symbolizes the navigation from a parent node to
        /// its child node
        /// </summary>
        private const char PathDelimiter = '.';

        /// <summary>
        /// In this case, the outer node will have a path string with no
        /// PathDelimiter "." and the nested capsule will have a path string
        /// with a single PathDelimiter "." that separates the parent and child path segments of the path 
        /// </summary>
        private readonly string _targetPath;

        /// <summary>
        /// This indicates what kind of node this tag is targeting. What
        /// "kind" means relates to the set of conceptual types from which
        /// every node in the Garvero tree is an instance. 
        /// </summary>
        public ModelTreeNodeType TargetType { get; }

        /// <summary>
        /// Gets a string array containing the path components of this tag. For
        /// example, if this is a Variable tag with the following path, this
        /// property will return the string array shown below:
        /// <code>
        /// Multi : Variable "ManufacturingCell.ProductsAssembler.WorkInProcess"
        ///
        /// [0] = "ManufacturingCell"
        /// [1] = "ProductsAssembler"
        /// [2] = "WorkInProcess"
        /// </code>
        /// </summary>
        public string[] PathParts => _targetPath.Split(PathDelimiter);

        /// <summary>
        /// Gets the name of the model tree node this tag is targeting (i.e.,
        /// the last component ot its path string).
        /// </summary>
        [NotNull]
        public string TargetName => _targetPath.Split(PathDelimiter).Last();

        /// <summary>
        /// Returns a tag representing the target node’s parent node.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// If a tag cannot be created because the source tag's
        /// <see cref="TargetType"/> is such that a parent tag could not exists.
        /// That is, the node type is
        /// <see cref="ModelTreeNodeType.Capsule"/>,
        /// <see cref="ModelTreeNodeType.Component"/>, or
        /// <see cref="ModelTreeNodeType.Macro"/>.
        /// </exception>
        [NotNull]
        public CapsuleTag ParentTag {
            get {
                // Capsule, Component and Macro tags are single-segment roots, because the
                // constructor rejects a '.' in their paths. Every other type has at least one '.'
                // and so a parent.
                if (TargetType == ModelTreeNodeType.Capsule ||
                    TargetType == ModelTreeNodeType.Component ||
                    TargetType == ModelTreeNodeType.Macro) {
                    throw new InvalidOperationException(
                        $"A(n) {TargetType} has no parent Capsule");
                }

                // PathParts splits the path again on each access and returns a fresh array.
                string[] parts = PathParts;
                // A two-segment path such as "Cell.Assembler" has a Capsule parent named by the
                // first segment, here "Cell".
                if (parts.Length == 2) {
                    return new CapsuleTag(ModelTreeNodeType.Capsule, parts[0]);
                }

                // Deeper paths drop only the last segment, so "A.B.C" becomes "A.B".
                string parentPath =
                    _targetPath.Remove(_targetPath.LastIndexOf(PathDelimiter));

                // A parent path ending in "]" is tagged as a Collection, and any other is tagged
                // as an Action. For example, "A.B[2].C" gives a Collection parent "A.B[2]".
                ModelTreeNodeType type = parentPath.EndsWith("]")
                    ? ModelTreeNodeType.Collection
                    : ModelTreeNodeType.Action;
                
                return new CapsuleTag(type , parentPath);
            }
        }

        /// <summary>
        /// Checks if this tag has a parent node
        /// </summary>
        public bool HasParentTag {
            // This is false for Capsule, Component and Macro tags, since their paths can never
            // contain the delimiter. It is true for every other tag.
            get { return _targetPath.Contains(PathDelimiter); }
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="CapsuleTag"/>
        /// class.
        /// </summary>
        /// <param name="targetType">
        /// The type of the model tree node this tag will target.
        /// </param>
        /// <param name="targetPath">
        /// The delimited sequence of names indicating where the targeted node
        /// is in the model tree. The path used here is a direct recording of
        /// name, without capsule spine eliding. This tag uses
        /// <see cref="CapsuleTag.PathDelimiter"/> to delimit the names.
        /// </param>
        /// <exception cref="System.ArgumentException"><c>targetType</c> is not one of the "<see cref="ModelTreeNodeTypeExtensions.IsACapsuleType"/>" values (i.e., it is Action, Collection, Capsule, or Component)</exception>
        /// <exception cref="ArgumentException">If <c>targetPath</c> isn’t <c>null</c>
        /// and the target type is <see cref="ModelTreeNodeType.Capsule"/>,
        /// <see cref="ModelTreeNodeType.Component"/>, or
        /// <see cref="ModelTreeNodeType.Macro"/> and the path string contains
        /// a "<c>.</c>" character.</exception>
        [CLSCompliant(false)]  // private: See NewForX functions
        private CapsuleTag(ModelTreeNodeType targetType, [JetBrains.Annotations.NotNull] string targetPath) {
            // Check validity of target type (do not allow Macro type).
            if (!targetType.IsACapsuleType()) {
                // The type is validated before the path, so an invalid type is reported even when
                // the path is also null.
                throw new ArgumentException(
                    $"{targetType} is not a capsule type");
            }

            if (targetPath == null) throw new ArgumentException("The target path must not be null");
            // This rule lets ParentTag and HasParentTag rely on the mere presence of '.' to detect
            // a nested node.
            if ((targetType == ModelTreeNodeType.Capsule || targetType == ModelTreeNodeType.Component || targetType == ModelTreeNodeType.Macro) && targetPath.Contains('.')) {
                throw new ArgumentException($"The path for a(n) {targetType} can't" + $" contain a '{'.'}' character");
            }

            // The tag is immutable after construction, which is what makes its value-based hash
            // code stable.
            TargetType = targetType;
            _targetPath = targetPath;
        }

        /// <summary>
        /// Create an EntityType tag (which must be at the top level of the
        /// current capsule's children).
        /// </summary>
        /// <param name="entityTypeName">
        /// The name of the node this tag targets.
        /// </param>
        /// <returns>
        /// A new EntityType tag instance with a path constructed from the
        /// indicated EntityType name.
        /// </returns>
        [NotNull]
        [CLSCompliant(false)]
        public static CapsuleTag NewForEntityType([JetBrains.Annotations.NotNull] string entityTypeName) {
            // Entity types are tagged as Capsule, so a name containing '.' throws
            // ArgumentException.
            return new CapsuleTag(ModelTreeNodeType.Capsule, entityTypeName);
        }

        /// <summary>
        /// Creates a Component tag, which, like a Capsule, must be a single segment without '.'.
        /// </summary>
        [NotNull]
        [CLSCompliant(false)]
        public static CapsuleTag NewForComponent(
            [JetBrains.Annotations.NotNull] string componentName) {
            return new CapsuleTag(ModelTreeNodeType.Component, componentName);
        }

        /// <summary>
        /// Create a Collection tag.
        /// </summary>
        /// <param name="parentTag">
        /// A <see cref="CapsuleTag"/> object that targets the node which is the
        /// <see cref="CapsuleTag.ParentTag"/> of the node being targeted by the
        /// returned tag.
        /// </param>
        /// <param name="collectionName">
        /// The name of the collection this tag targets.
        /// </param>
        /// <returns>
        /// A new Collection tag instance with a path constructed from the
        /// indicated parent and collection names.
        /// </returns>
        [NotNull]
        [CLSCompliant(false)]
        public static CapsuleTag NewForCollection(
            [JetBrains.Annotations.NotNull] CapsuleTag parentTag,
            [JetBrains.Annotations.NotNull] string collectionName) {
            // The child path is the parent path plus "." plus the name. The name itself is not
            // checked for '.', so a dotted name adds further segments.
            return new CapsuleTag(ModelTreeNodeType.Collection,
                                  parentTag._targetPath + PathDelimiter +
                                  collectionName);
        }

        /// <summary>
        /// Create an Action tag.
        /// </summary>
        /// <param name="parentTag">
        /// A <see cref="CapsuleTag"/> object that targets the node which is the
        /// <see cref="CapsuleTag.ParentTag"/> of the node being targeted by the
        /// returned tag.
        /// </param>
        /// <param name="actionName">
        /// The name of the action this tag targets.
        /// </param>
        /// <returns>
        /// A new Action tag instance with a path constructed from the indicated
        /// parent and action names.
        /// </returns>
        [NotNull]
        [CLSCompliant(false)]
        public static CapsuleTag NewForAction([JetBrains.Annotations.NotNull] CapsuleTag parentTag,
                                              [JetBrains.Annotations.NotNull] string actionName) {
            // The path is built the same way as for a Collection: the parent path, then ".", then
            // the action name.
            return new CapsuleTag(ModelTreeNodeType.Action,
                                  parentTag._targetPath + PathDelimiter + actionName);
        }

        /// <summary>
        /// Create a Macro tag (which is always a child of the
        /// <see cref="ModelTreeNodeType.Model"/> node).
        /// </summary>
        /// <param name="macroName">
        /// The name of the macro this tag targets.
        /// </param>
        /// <returns>
        /// A new Macro tag instance with a path constructed from the
        /// indicated macro name.
        /// </returns>
        [NotNull]
        [CLSCompliant(false)]
        public static CapsuleTag NewForMacro([JetBrains.Annotations.NotNull] string macroName) {
            // A Macro name must not contain '.', or the constructor throws.
            return new CapsuleTag(ModelTreeNodeType.Macro, macroName);
        }

        /// <summary>
        /// Create a new <see cref="CapsuleTag"/> instance from an encoded
        /// delimited string.
        /// </summary>
        /// <param name="encodedStr">
        /// A string assumed to have two segments, the first being a textual
        /// name of the <see cref="ModelTreeNodeType"/> targeted by this object
        /// and followed by and ":" and then a path string that is delimited by
        /// the <see cref="CapsuleTag.PathDelimiter"/> value.
        /// </param>
        /// <returns>
        /// A new CapsuleTag instance.
        /// </returns>
        [NotNull]
        [CLSCompliant(false)]
        public static CapsuleTag NewFromStorableString([JetBrains.Annotations.NotNull] string encodedStr) {
            // Limiting the split to two pieces means only the first ':' separates type from path.
            // For example, "Action:A.B:x" gives type "Action" and path "A.B:x". Input without ':'
            // yields one piece, so pieces[1] throws.
            string[] pieces = encodedStr.Split(new[] {':'}, 2);
            // Let it throw on any error
            return new CapsuleTag(EnumUtils.Parse<ModelTreeNodeType>(pieces[0], true),
                                  pieces[1]);
        }

        /// <summary>
        /// Return <c>true</c> if this tag object represents a node that is the
        /// equal to or a descendent of the target of the other tag.
        /// </summary>
        /// <param name="ancestorTag">
        /// Another tag object to use in the comparison.
        /// </param>
        /// <returns>
        /// <c>true</c> if this tag object represents a node that is the equal
        /// to or a descendent of the target of the other tag; otherwise,
        /// returns <c>false</c>.
        /// </returns>
        [Pure]
        [CLSCompliant(false)]
        public bool DescendsFrom([JetBrains.Annotations.NotNull] CapsuleTag ancestorTag) {
            // Appending the delimiter before StartsWith stops "Cell" from matching "Cells.X". Only
            // paths are compared, not TargetType.
            return _targetPath == ancestorTag._targetPath ||
                   _targetPath.StartsWith(ancestorTag._targetPath + PathDelimiter);
        }

        /// <summary>
        /// If this tag is not a descendent (or equal to) of <c>oldTag</c>, then
        /// returns this tag unchanged. Otherwise, if this node equals
        /// <c>oldTag</c>, then <c>newTag</c> is returned. Alternatively,
        /// if this tag is a descendant of <c>oldTag</c>, then a new
        /// <see cref="CapsuleTag"/> object will be returned that replaces the
        /// ancestor prefix (i.e. that equals <c>oldTag</c>) in this tag with
        /// <c>newTag</c>. That is, b/c creating a new capsule tag requires both
        /// a <see cref="ModelTreeNodeType"/> value and a path string, the
        /// returned value has its <see cref="ModelTreeNodeType"/> value equal
        /// to this tag, but has a path value of <c>newTag</c> followed by the
        /// portion of this tag's path is beyond <c>oldTag</c>.
        /// </summary>
        /// <param name="oldTag">
        /// The ancestor tag whose path value is to be replaced in this tag.
        /// </param>
        /// <param name="newTag">
        /// The tag that will replace the old tag's path prefix.
        /// </param>
        /// <returns>
        /// A tag with same <see cref="ModelTreeNodeType"/> as this node, but
        /// with this node's path value updated with the new path replacement
        /// values.
        /// </returns>
        [NotNull]
        [Pure]
        public CapsuleTag ReplaceAncestor([NotNull] CapsuleTag oldTag, [NotNull] CapsuleTag newTag) {
            string path = _targetPath;
            string oldPath = oldTag._targetPath;
            string newPath = newTag._targetPath;

            // An exact match returns newTag itself, including newTag's TargetType rather than this
            // tag's.
            if (string.Equals(path, oldPath)) return newTag;

            // The suffix keeps its leading '.'. For example, "A.B.C" with old "A" and new "X.Y"
            // gives "X.Y.B.C". A Capsule, Component or Macro tag has no '.', so it can only match
            // by equality.
            return path.StartsWith(oldPath + PathDelimiter) 
                // Prepend new tag's path to the suffix of this path that
                // follows the ancestor prefix.
                ? new CapsuleTag(TargetType, newPath + path.Substring(oldPath.Length))
                // Return this tag unmodified.
                : this;
        }

        /// <summary>
        /// Update the target name with <c>newName</c> if the current target's
        /// name is different than <c>newName</c> and then return a tag with the
        /// updated target name. This is a convenience function.
        /// </summary>
        /// <param name="newName">The name to which this tag's target should
        /// be changed.</param>
        /// <returns>A tag referring to a node whose name is <c>newName</c>.</returns>
        [NotNull, Pure]
        public CapsuleTag ReplaceTargetName([NotNull] string newName) {
            // When the name is unchanged, the same instance is returned and no new tag is
            // allocated.
            return string.Equals(TargetName, newName) 
                ? this
                : new CapsuleTag(TargetType, ReplaceFinalPathSegment(_targetPath, newName)); 
        }

        private static string ReplaceFinalPathSegment(string path, string segment) {
            // Everything up to and including the last '.' is kept, so "A.B.C" with "D" gives
            // "A.B.D". A path with no delimiter is replaced entirely.
            int lastIndex = path.LastIndexOf(PathDelimiter);
            if (lastIndex <= -1) return segment;

            return path.Substring(0, lastIndex + 1) + segment;
        }

        /// <summary>
        /// Encodes the path targeted by this tag into
        /// a string sequence from which a new CapsuleTag instance can be
        /// created by calling <see cref="NewFromStorableString(string)"/>.
        /// </summary>
        /// <returns>
        /// The encoded path that represents the same TAGP value as that
        /// obtained from <see cref="CapsuleTag.NewFromStorableString(string)"/>.
        /// </returns>
        [NotNull]
        [CLSCompliant(false)]
        [Pure]
        public string ToStorableString() {
            // The "Type:path" form round-trips through NewFromStorableString, because that method
            // splits on the first ':' only and enum names contain no ':'.
            return $"{TargetType}{':'}{_targetPath}";
        }

        /// <summary>
        /// Build a DEBUG friendly string (no formatting constraints)
        /// </summary>
        public override string ToString() {
            return $"{GetType().Name} : {TargetType} \"{_targetPath}\"";
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other">
        /// The object to compare with the current object.
        /// </param>
        /// <returns>
        /// <c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.
        /// </returns>
        [Pure]
        public override bool Equals(object other) {
            if (other == null)                return false;
            if (ReferenceEquals(this, other)) return true;
            // Requires the exact runtime type; the class is sealed, so this only rejects other
            // types.
            if (GetType() != other.GetType()) return false;

            return Equals((CapsuleTag) other);
        }

        [CLSCompliant(false)]
        [ContractAnnotation("other:null => false; other:notnull => canbenull")]
        public bool Equals([CanBeNull] CapsuleTag other) {
            // Type and path are compared with ordinal, case-sensitive string equality.
            if (ReferenceEquals(this, other)) return true;
            return other != null 
                && TargetType.Equals(other.TargetType) 
                && _targetPath.Equals(other._targetPath);
        }

        [Pure]
        public static bool operator ==(CapsuleTag c1, CapsuleTag c2) {
            // Handles null on either side: two nulls are equal, and a single null is unequal.
            return ReferenceEquals(c1, null) ? ReferenceEquals(c2, null) : c1.Equals(c2);
        }

        [Pure]
        public static bool operator !=(CapsuleTag c1, CapsuleTag c2) {
            return !(c1 == c2);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        [Pure]
        public override int GetHashCode() {
            // Overflow wraps silently. The hash uses the same two fields as Equals, so equal tags
            // hash equally. String hash codes vary between .NET processes, so this value must not
            // be persisted.
            unchecked {
                int hash = 17;
                hash = hash * 31 + TargetType.GetHashCode();
                hash = hash * 31 + _targetPath.GetHashCode();
                return hash;
            }
        }
    }
}
