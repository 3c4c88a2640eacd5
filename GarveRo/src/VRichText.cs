/*
 * Holds a named block of RTF text as a leaf node in a model tree. Setting Name also recomputes
 * RuntimeName through a normalizer, so the two never drift apart. Root is found by walking up
 * through Parent, so Parent must be set before Root is read. Child lookups always return nothing.
 */
using System.Collections.Generic;
using System.Linq;
using SynoLio;

namespace GarveRo
{
    public class VRichText : IModelTreeNode
    {
        public IModelTreeNode Parent { get; set; }
        public IModelTreeNode Root => Parent.Root;
        public string RtfText { get; set; }
        public string RuntimeName { get; private set; }
        public VErrorStatus ErrorStatus { get; set; }

        private string _name;

        public VRichText(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Takes only the RTF text from sourceDef; Parent and ErrorStatus start unset on the copy.
        /// </summary>
        public VRichText(string name, VRichText sourceDef) // for copying
        {
            Name = name;
            RtfText= sourceDef.RtfText;
            


        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // RuntimeName has a private setter and is written only here, so it always follows
                // the latest Name, including the one set by either constructor.
                _name = value;
                RuntimeName = SynoLio.Naming.VarNameNormalizer.FromUserInputForm(_name, false); // RuleNotationUserForm is not allowed
            }
        }


        public IEnumerable<IModelTreeNode> Children => Enumerable.Empty<IModelTreeNode>();

        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
            return null;
        }

        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage)
        {
            return Enumerable.Empty<IModelTreeNode>();
        }

        public ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.RichText;

        public IModelTreeNode SecondaryTreeNode => null;

        public string Lineage => this.MyLineage();
        public bool IsBuiltIn => false;

       
    }
}
