/*
 * Describes an item dragged from a model tree: its dotted path, its node type, the tag of its
 * owner, and, for an item reached through a reference, the tag of that reference's owner. The
 * constructor ties path and reference owner together, so the path-splitting properties can rely on
 * the dot being present exactly when the item is referenced.
 */
using System;
using SynoLio;

namespace GalraTia
{
    internal class ModelItemDragData
    {
        public GarveRo.CapsuleTag RefOwnerTag { get; private set; }
        public GarveRo.CapsuleTag ItemOwnerTag { get; private set; }
        public string ItemPath { get; private set; }
        public ModelTreeNodeType ItemType { get; private set; }
        public string ItemName
        {
            get
            {
                // The name is the last dot-separated segment, so "refA.item1" gives "item1", and a
                // path with no dot returns whole.
                string[] items = ItemPath.Split('.');
                return items[items.Length - 1];
            }
        }
        public bool IsReferenced
        {
            get { return RefOwnerTag != null; }
        }
        public string RefsPath
        {
            get
            {
                if (!IsReferenced)
                {
                    return string.Empty;
                }
                // Everything before the last dot, so "refA.item1" gives "refA". The constructor
                // ensures a referenced path has a dot, so LastIndexOf never returns -1 here.
                return ItemPath.Substring(0, ItemPath.LastIndexOf('.'));
            }
        }
        public ModelItemDragData(string itemPath, ModelTreeNodeType itemType, GarveRo.CapsuleTag refOwnerTag, GarveRo.CapsuleTag itemOwnerTag)
        {
            //if refOwnerTag is not null, it means this is an item in ownerTag's reference. Thus, the itemPath must contain '.' to concatenate the refName and itemName
            if (itemPath.Contains('.') == (refOwnerTag == null))
            {
                throw new ArgumentException("If itemPath contains reference names, refOwnerTag must not be null, otherwise refOwnerTag must be null");
            }
            RefOwnerTag = refOwnerTag;
            ItemOwnerTag = itemOwnerTag;
            ItemPath = itemPath;
            ItemType = itemType;
        }
    }
}
