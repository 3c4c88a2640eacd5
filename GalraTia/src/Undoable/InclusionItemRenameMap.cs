using System;
using System.Collections.Generic;
using SynoLio;
using SynoLio.Naming;


namespace GalraTia.Undoable
{
    /// <summary>
    /// This class contains a mapping of of old inclusion item names to their renamed counterparts
    /// </summary>
    public class InclusionItemRenameMap
    {
        // A mapping of old name to new name for Model Element Nodes (including input vars) in component/inclusion diagrams
        private readonly Dictionary<string, string> _attrVarNameDict;

        // A mapping of old name to new name for diagrams
        private readonly Dictionary<string, string> _diagramNameDict;

        public InclusionItemRenameMap()
        {
            _attrVarNameDict = new Dictionary<string, string>();
            _diagramNameDict = new Dictionary<string, string>();
        }

        /// <summary>
        /// Copies both dictionaries so later edits to either map do not affect the other.
        /// </summary>
        public InclusionItemRenameMap(InclusionItemRenameMap srcObj)
        {
            _attrVarNameDict = new Dictionary<string, string>(srcObj._attrVarNameDict);
            _diagramNameDict = new Dictionary<string, string>(srcObj._diagramNameDict);
        }

        /// <summary>
        /// Returns null for types the map does not handle; Add and NewNameFor throw on that,
        /// HasMappingFor returns false.
        /// </summary>
        private Dictionary<string, string> DictForType(ModelTreeNodeType itemType)
        {
            if (itemType == ModelTreeNodeType.TYPE_ATTRIBUTE || itemType == ModelTreeNodeType.Attribute || itemType.IsAVariableType())
            {
                return _attrVarNameDict;
            }
            if (itemType == ModelTreeNodeType.TYPE_MODAL_VARIABLE || itemType == ModelTreeNodeType.Diagram)
            {
                return _diagramNameDict; // Both true diagrams and modal variables become diagrams in the destination capsule
            }

            return null;

        }

        public void Add(string oldName, string newName, ModelTreeNodeType itemType)
        {
            var dict = DictForType(itemType);
            if (dict == null)
            {
                throw new ArgumentException($"Unhandled item type {itemType}", nameof(itemType));
            }
            // Keys are normalized so lookups match the same name in any user-input form.
            var oldNameNormal = VarNameNormalizer.FromUserInputForm(oldName, false);
            // Note: the key is the normalized old name, while the new name is stored as given
            dict[oldNameNormal] = newName;
        }

        public string NewNameFor(string oldName, ModelTreeNodeType itemType)
        {
            var dict = DictForType(itemType);
            if (dict == null)
            {
                throw new ArgumentException($"Unhandled item type {itemType}", nameof(itemType));
            }
            var oldNameNormal = VarNameNormalizer.FromUserInputForm(oldName, false);
            // Throws when no mapping exists; call HasMappingFor first where a mapping is optional.
            return dict[oldNameNormal];
        }

        public bool HasMappingFor(string oldName, ModelTreeNodeType itemType)
        {
            var dict = DictForType(itemType);
            if (dict == null)
            {
                return false;
            }
            var oldNameNormal = VarNameNormalizer.FromUserInputForm(oldName, false);
            return dict.ContainsKey(oldNameNormal);
        }
    }
}
