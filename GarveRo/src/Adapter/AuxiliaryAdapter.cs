/*
 * Wraps an AuxiliaryVariable as an IAuxiliary model-tree node that an IModelVisitor can visit.
 * Members forward to the wrapped variable. The exceptions are ErrorStatus, held on the adapter,
 * and the Parent setter, which always throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using SynoLio;


namespace GarveRo.Adapter
{
    public class AuxiliaryAdapter : IAuxiliary, IAcceptsModelVisitor
    {
        private readonly AuxiliaryVariable m_auxiliary;

        public AuxiliaryAdapter(AuxiliaryVariable auxiliary)
        {
            m_auxiliary = auxiliary;
        }

        public string Name => m_auxiliary.Name;

        public string RuntimeName => m_auxiliary.RuntimeName;

        public string ActionBody => m_auxiliary.CompilableEquationText;

        public bool IsLiteralConstant => m_auxiliary.IsLiteralConstant;

        public bool IsConstant => m_auxiliary.IsConstant;

        #region IAcceptsModelVisitor Members

        public bool Accept(IModelVisitor visitor)
        {
            // Enter and leave fire back to back for this one element, nothing nested is visited,
            // and the result is always true.
            visitor.EnterVisit(this);
            visitor.LeaveVisit(this);
            return true;
        }

        #endregion

        #region IReadOnlyModelTreeNode Members

        public IModelTreeNode Parent
        {
            get => m_auxiliary.Parent;
            set => throw new NotImplementedException($"Cannot set the parent of a {GetType()}.");
        }

        public AuxiliaryVariable MyAuxiliaryVariable => m_auxiliary;

        /// <summary>
        /// Root is found through Parent, so reading it throws NullReferenceException when the
        /// wrapped variable has no parent.
        /// </summary>
        public IModelTreeNode Root => Parent.Root;

        public IEnumerable<IModelTreeNode> Children => m_auxiliary.Children;

        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
            return m_auxiliary.GetChildNodeByName(name, usedIn);
        }

        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage)
        {
            return m_auxiliary.GetChildNodesByName(name, nodeUsage);
        }

        /// <summary>
        /// Kept on the adapter itself, not passed through to the wrapped variable.
        /// </summary>
        public VErrorStatus ErrorStatus { get; set; }

        public ModelTreeNodeType TargetTreeNodeType => m_auxiliary.TargetTreeNodeType;

        public IModelTreeNode SecondaryTreeNode => m_auxiliary.SecondaryTreeNode;

        /// <summary>
        /// Precedents are re-read from LocalPrecedents() on every access, since the property is
        /// expression-bodied.
        /// </summary>
        public IEnumerable<string> Precedents => m_auxiliary.LocalPrecedents();

        public string Lineage => m_auxiliary.MyLineage();

        public bool IsBuiltIn => m_auxiliary.IsBuiltIn;

        #endregion
    }
}
