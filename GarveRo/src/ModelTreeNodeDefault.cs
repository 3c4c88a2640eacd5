using System.Collections.Generic;
using System.Linq;
using SynoLio;
using SynoLio.Naming;

namespace GarveRo
{
    /// <summary>
    /// Leaf node with no children, used where a plain named entry is needed in the model tree.
    /// </summary>
    public class ModelTreeNodeDefault : IModelTreeNode, IReadOnlyModelTreeNode, IHasName
    {
        private string _name;
        private readonly ModelTreeNodeType _modelTreeNodeType;

        public ModelTreeNodeDefault(string name, ModelTreeNodeType taregtTreeNodeType)
        {
            _name = name;
            // Assigning through the property also derives RuntimeName; setting only the field
            // would leave it null.
            Name = name;
            _modelTreeNodeType = taregtTreeNodeType;
        }

        /// <summary>
        /// This always returns an empty enumerable.
        /// </summary>
        public virtual IEnumerable<IModelTreeNode> Children => Enumerable.Empty<IModelTreeNode>();

        /// <summary>
        /// Errors like missing names and duplicates names.
        /// </summary>
        public virtual VErrorStatus ErrorStatus { get; set; }

        /// <summary>
        /// This always returns false.
        /// </summary>
        public virtual bool IsBuiltIn => false;

        /// <summary>
        /// Gets the node's lineage.
        /// </summary>
        public virtual string Lineage => this.MyLineage();

        /// <summary>
        /// Gets the name this node.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                // Periods are not allowed here, so RuntimeName stays a single segment without
                // dots.
                RuntimeName = VarNameNormalizer.FromUserInputForm(_name, allowPeriods: false);
            }
        }

        /// <summary>
        /// The full name; (i.e. <i>ParentNode.Name + Name</i>).
        /// </summary>
        public string FullName => ((IHasName)Parent)?.Name + "." + Name;

        /// <summary>
        /// The parent node.
        /// </summary>
        public virtual IModelTreeNode Parent { get; set; }

        /// <summary>
        /// Gets the root of ModelTree.
        /// </summary>
        public virtual IModelTreeNode Root => Parent.Root;

        /// <summary>
        /// Gets the SumeRuntimeName version of the user specified Name.
        /// </summary>
        public string RuntimeName { get; set; }

        /// <summary>
        /// Gets a secondary node that has precidence over this in certain cases.
        /// </summary>
        public virtual IModelTreeNode SecondaryTreeNode => null;

        /// <summary>
        /// Gets the target node type literal.
        /// </summary>
        public virtual ModelTreeNodeType TargetTreeNodeType => _modelTreeNodeType;

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        /// <remarks>This means that Parent can be changed but ParentNode cannot.</remarks>
        IModelTreeNode IReadOnlyModelTreeNode.Parent => Parent;

        /// <summary>
        /// Derived exposees of this can always return null.
        /// Holding this menthod allows WalkTheTree<IModelTreeNode>(...) to call
        /// WalkTheTree<IModelTreeNode>(GetChildNodeByName('name',true)...) without writing
        /// special case code for all the simple cases.
        /// </summary>
        public virtual IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn = NodeUsageType.Writing)
        {
            return null;
        }

        /// <summary>
        /// This always returns an empty enumerable.
        /// </summary>
        public virtual IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage = NodeUsageType.Writing)
        {
            return Enumerable.Empty<IModelTreeNode>();
        }
    }
}
