/*
 * Wraps a VAttribute so it can be handled as an IAttribute node of the model tree and visited by
 * an IModelVisitor. Almost every member forwards straight to the wrapped attribute. The exceptions
 * are ErrorStatus, which the adapter keeps itself, and the Parent setter, which always throws.
 */
using System;
using System.Collections.Generic;
using SynoLio;
using SynoLio.Naming;

namespace GarveRo.Adapter
{
    public class AttributeAdapter : IAttribute, IAcceptsModelVisitor
    {
        private readonly VAttribute m_attribute;

        public AttributeAdapter(VAttribute attribute)
        {
            m_attribute = attribute;
        }

        public VAttribute MyVAttribute => m_attribute;

        public string Name => m_attribute.Name;

        
        public string RuntimeName => m_attribute.RuntimeName;

        /// <summary>
        /// Reads CompilableEquationText, while IsValueNull tests EquationText, so the two members
        /// look at different text fields of the attribute.
        /// </summary>
        public string InitialValue => m_attribute.CompilableEquationText;

        public bool IsValueNull
        {
            get
            {
                // Both null and an empty string count as having no value.
                if (string.IsNullOrEmpty(m_attribute.EquationText))
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Stored on the adapter only, not on the wrapped attribute, so a new adapter over the same
        /// VAttribute starts with the default status.
        /// </summary>
        public VErrorStatus ErrorStatus { get; set; }

        public bool IsUniqueID => m_attribute.IsUnique;

        public bool IsKey => m_attribute.IsKey;

        public string ConstrainedType
        {
            get
            {
                // A null base type name gives an empty string instead of passing null to the
                // normalizer.
                if (m_attribute.BaseTypeName == null)
                    return string.Empty;

                return VarNameNormalizer.FromUserInputForm(m_attribute.BaseTypeName, false);
            }
        }

        #region IAcceptsModelVisitor Members

        public bool Accept(IModelVisitor visitor)
        {
            // No child nodes are visited between enter and leave, and the method returns true
            // unconditionally.
            visitor.EnterVisit(this);
            visitor.LeaveVisit(this);
            return true;
        }

        #endregion


        #region IReadOnlyModelTreeNode Members

        public IModelTreeNode Parent
        {
            get => (m_attribute.Parent);
            set => throw new NotImplementedException($"Cannot set the parent of a {GetType()}.");
        }

        /// <summary>
        /// Root is reached through Parent, so reading it throws NullReferenceException when the
        /// wrapped attribute has no parent.
        /// </summary>
        public IModelTreeNode Root => Parent.Root;

        public IEnumerable<IModelTreeNode> Children => m_attribute.Children;

        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
            return m_attribute.GetChildNodeByName(name, usedIn);
        }

        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage)
        {
            return m_attribute.GetChildNodesByName(name, nodeUsage);
        }

        public ModelTreeNodeType TargetTreeNodeType => m_attribute.TargetTreeNodeType;

        public IModelTreeNode SecondaryTreeNode => m_attribute.SecondaryTreeNode;

        public string Lineage => m_attribute.MyLineage();

        public bool IsBuiltIn => m_attribute.IsBuiltIn;

        #endregion
    }
}
