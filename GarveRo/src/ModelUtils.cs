/*
 * Helpers that connect parsed equation text to model items and diagram links.
 * GetUnlinkedIdentifiers runs GetLinkableIdentifiers to pick which recognised identifiers count,
 * then checks each with LinkExists. LinkExists turns both items into locators with ToLocator and
 * asks the target item's home diagram for a link. GetOriginalItemFromSurrogate maps a '●'-named
 * item under an action back to the item it stands for, and ReferencedNamesAreEqual compares dotted
 * reference paths one segment at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using SynoLio.Naming;
using GarveRo.Parsing;

namespace GarveRo
{
    public static class ModelUtils
    {

        /// <summary>
        /// Returns null unless the name holds '●', the parent is a VAction and the owning model is
        /// a Model. Otherwise it rebuilds the dotted path and resolves it against the action.
        /// </summary>
        public static IModelTreeNode GetOriginalItemFromSurrogate(IModelTreeNode surrogate)
        {
            if (!((IHasName)surrogate).Name.Contains('●'))
                return null;

            VAction parentAction = surrogate.Parent as VAction;
            if (parentAction == null)
                return null;

            Model model = surrogate.ParentModel() as Model;
            if (model == null)
                return null;

            // Each '●' becomes '.', so "Pop●Births" is looked up as "Pop.Births".
            string originalName = ((IHasName)surrogate).Name.Replace('●', '.');

            return model.GetReferencedVarOrAttribute(parentAction, originalName);
        }

        public static IEnumerable<IIncludableFromComponent> GetItemsFromComponentInclusion(this Capsule capsule, string inclusionId)
        {
            // Filters lazily, so the children are only read when the result is enumerated. Only
            // direct children of the capsule are searched.
            return capsule.Children.OfType<IIncludableFromComponent>().Where(it => it.FromInclusionId == inclusionId);
        }

        /// <summary>
        /// A null item on either end, or a target with no home diagram in a parent Capsule, counts
        /// as no link.
        /// </summary>
        static bool LinkExists(IModelTreeNode fromItem, string fromRefStr, IModelTreeNode toItem)
        {
            if (fromItem == null || toItem == null)
                return false;

            Diagram toDgm = (toItem.Parent as Capsule)?.GetHomeDiagram(toItem);
            if (toDgm == null)
                return false;

            ModelItemLocator fromLoc = fromItem.ToLocator();
            ModelItemLocator toLoc = toItem.ToLocator();
            // An Information link or an Initial link from the source to the target both count.
            return toDgm.LinkExists(fromLoc, fromRefStr, toLoc, LinkTypes.Information) || toDgm.LinkExists(fromLoc, fromRefStr, toLoc, LinkTypes.Initial);
        }

        /// <summary>
        /// Collects the linkable identifiers that have no link into editItem. An identifier whose
        /// GetModelItem gives null is always reported, because LinkExists returns false for it.
        /// </summary>
        public static IEnumerable<IdentifierInfo> GetUnlinkedIdentifiers(this IParseResults result, IModelTreeNode editItem)
        {
            var unlinkedIdentifiers = new List<IdentifierInfo>();
            // GetLinkableIdentifiers returns null when nothing was recognised, which is treated
            // as empty here.
            foreach (IdentifierInfo identifiers in result.GetLinkableIdentifiers() ?? Enumerable.Empty<IdentifierInfo>())
            {
                IModelTreeNode fromItem = identifiers.GetModelItem();

                string fromRef = "";
                // The reference part is everything before the last dot: "Pop.Births" gives "Pop",
                // and "Births" gives "". A leading dot (index 0) also gives "".
                int index = identifiers.Text.LastIndexOf('.');
                if (index > 0)
                    fromRef = identifiers.Text.Substring(0, index);

                if (!LinkExists(fromItem, fromRef, editItem))
                    unlinkedIdentifiers.Add(identifiers);
            }
            return unlinkedIdentifiers;
        }

        /// <summary>
        /// Decides which recognised identifiers may need a diagram link, keyed on IdentifierType.
        /// Returns null, not an empty list, when nothing was recognised.
        /// </summary>
        static IEnumerable<IdentifierInfo> GetLinkableIdentifiers(this IParseResults result)
        {
            if (result.RecognizedIdentifiers == null)
                return null;

            var linkableIdentifiers = new List<IdentifierInfo>();

            foreach (IdentifierInfo identifiers in result.RecognizedIdentifiers)
            {
                switch (identifiers.IdentifierType)
                {
                    // Member names are kept only when IsReferencedItem is set, while action
                    // references are always kept.
                    case ObjectIdentifierType.MemberName:
                        if (identifiers.IsReferencedItem)   // only add references to constant collection
                            linkableIdentifiers.Add(identifiers);
                        break;

                    case ObjectIdentifierType.ActionRef:        // wants for function pass
                        linkableIdentifiers.Add(identifiers);
                        break;

                    case ObjectIdentifierType.VentityVariable:
                    case ObjectIdentifierType.Aggregate:
                    case ObjectIdentifierType.Attribute:
                    case ObjectIdentifierType.Data:
                    case ObjectIdentifierType.EntityType:
                    case ObjectIdentifierType.Flow:
                    case ObjectIdentifierType.Method:
                    case ObjectIdentifierType.Plot:
                    case ObjectIdentifierType.Reference:
                    case ObjectIdentifierType.Span:
                    case ObjectIdentifierType.TableFunction:
                    // The listed types and any type not named elsewhere share this branch. Each is
                    // kept unless it is a pure collection.
                    default:
                        if (!identifiers.IsPureCollection)      // not wanted yet
                            linkableIdentifiers.Add(identifiers);
                        break;

                    // These four types never produce a link candidate.
                    case ObjectIdentifierType.Unknown:          // if this can't be an object we don't care
                    case ObjectIdentifierType.Boolean:          // if this can't be an object we don't care
                    case ObjectIdentifierType.ReferenceKeyword: // if this can't be an object we don't care
                    case ObjectIdentifierType.ProgrammerVar:    // if this can't be an object we don't care
                        break;
                }

            }
            return linkableIdentifiers;
        }

        public static ModelItemLocator ToLocator(this IModelTreeNode modelItem)
        {
            // The parent tag is null when the item's parent is not a Capsule.
            return new ModelItemLocator((modelItem.Parent as Capsule)?.MyTag, modelItem.TargetTreeNodeType, modelItem.Name);
        }

        /// <summary>
        /// Two null or empty paths count as equal, and an empty path never equals a non-empty one.
        /// </summary>
        public static bool ReferencedNamesAreEqual(string refPath1, string refPath2)
        {
            if (string.IsNullOrEmpty(refPath1))
                return string.IsNullOrEmpty(refPath2);

            if (string.IsNullOrEmpty(refPath2))
                return false;

            string[] arr1 = refPath1.Split('.');
            string[] arr2 = refPath2.Split('.');

            // Paths with different segment counts differ, so "a.b" never equals "a.b.c".
            if (arr1.Length != arr2.Length)
                return false;

            for (int index = 0; index < arr1.Length; index++)
            {
                // Each segment is normalised with FromUserInputForm before comparing, so two
                // spellings of a segment match only if they normalise to the same form.
                if (VarNameNormalizer.FromUserInputForm(arr1[index]) != VarNameNormalizer.FromUserInputForm(arr2[index]))
                    return false;
            }

            return true;
        }

    }
}
