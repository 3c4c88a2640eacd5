/*
 * Holds one rename as read-only values: the item kind, its old and new names, an optional parent
 * tag, and optional old and new capsule tags. ToString gives a one-line summary, while
 * ToFullString lists every field on its own line.
 */
using System;
using System.Text;
using SynoLio;

namespace GarveRo.Rename
{
	public struct RenameDescriptor
	{
		public CapsuleTag? ParentTag { get; }
		public ModelTreeNodeType ItemType { get; }
		public string OldName { get; }
		public string NewName { get; }

		// for capsules and subcapsules, 'full' tags lets us rename things without having to guess later what 
		// the old path was
		public CapsuleTag? OldTag { get; }
		public CapsuleTag NewTag { get; }

		/// <summary>
		/// oldTag and newTag default to null so callers can leave them out, and all six values are
		/// stored as given without checks.
		/// </summary>
		public RenameDescriptor(CapsuleTag? parentTag, ModelTreeNodeType itemType, string oldName, string newName, CapsuleTag? oldTag = null, CapsuleTag? newTag = null)
		{
			ParentTag = parentTag;
			ItemType = itemType;
			OldName = oldName;
			NewName = newName;
			this.OldTag = oldTag;
			this.NewTag = newTag;
		}

		public override string ToString() => $"Rename {this.ItemType} \"{this.OldName}\" to \"{this.NewName}\"";

		public string ToFullString()
		{
			// A null tag prints as <null>, so ToStorableString is only called on a non-null tag.
			Func<CapsuleTag?, string> tag2str = (tag) => tag != null ? tag.ToStorableString() : "<null>";
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("RenameDescriptor {");
			sb.AppendLine("  ParentTag = " + tag2str(this.ParentTag));
			sb.AppendLine("   ItemType = " + this.ItemType.ToString());
			sb.AppendLine("    OldName = " + this.OldName);
			sb.AppendLine("    NewName = " + this.NewName);
			sb.AppendLine("     OldTag = " + tag2str(this.OldTag));
			sb.AppendLine("     NewTag = " + tag2str(this.NewTag));
			sb.AppendLine("}");

			return sb.ToString();
		}
	}
}
