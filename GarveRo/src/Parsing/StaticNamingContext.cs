/*
 * Builds a flat, parentless lookup scope from the collection nodes two levels below a model root,
 * so those collections can be found by name alone. Most interface members return fixed values, and
 * only Children and the two name lookups read the gathered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;

namespace GarveRo.Parsing
{
    /// <summary>
    /// Gathers together all collections which are immediate children of the
    /// model's top-level components in order to make them discoverable by their
    /// unqualified names in any scope. Implementation of members required by the
    /// IModelTreeNode is in many cases a no-op.
    /// </summary>
    public class StaticNamingContext : IModelTreeNode
    {
        /// <summary>
        /// Filled once in the constructor and left empty when no model is given.
        /// </summary>
        private List<IModelTreeNode> m_staticChildren;

        public StaticNamingContext(IModelTreeNode model)
        {
            m_staticChildren = new List<IModelTreeNode>();

            if (model != null)
            {
                // Only grandchildren are taken: for each top-level child of the model, its direct
                // VCollection children are kept, in order, and deeper collections are skipped.
                m_staticChildren.AddRange(model.Children
                    .SelectMany(n => n.Children.Where(n1 => n1 is VCollection)));
            }
        }

        public IModelTreeNode Parent
        {
            get { return null; }
            // The setter discards the value, so Parent stays null.
            set { }
        }

        public string Name
        {
            get { return "static naming context"; }
        }

        public string RuntimeName
        {
            get { return "static_naming_context"; }
        }

        public IModelTreeNode Root
        {
            get { return this; }
        }

        public IEnumerable<IModelTreeNode> Children
        {
            get
            {
                return m_staticChildren;
            }
        }

        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
            // Matching is exact and case-sensitive, and usedIn is ignored. With duplicate names,
            // the first in constructor order wins, and the result is null when nothing matches.
            return m_staticChildren
                .FirstOrDefault(n => n.Name.Equals(name));
        }

        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage)
        {
            // Yields every match lazily, and nodeUsage is ignored.
            return m_staticChildren.Where(n => n.Name.Equals(name));
        }

        public ModelTreeNodeType TargetTreeNodeType
        {
            get { return ModelTreeNodeType.Header; }
        }

        public IModelTreeNode SecondaryTreeNode
        {
            get { return null; }
        }

        public VErrorStatus ErrorStatus { get; set; }

        public string Lineage
        {
            get { return this.MyLineage(); }
        }

        public bool IsBuiltIn
        {
            get { return false; }
        }
    }
}
