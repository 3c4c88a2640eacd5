/*
 * Adapts a TableFunction to ITableFunction so it can be visited and sequenced like an auxiliary.
 * It exposes the function's equation text and lookup points, reads its tree links from the wrapped
 * function, and reports fixed values for the auxiliary-only members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;

namespace GarveRo.Adapter
{
    public class TableFunctionAdapter : ITableFunction
    {
        private readonly TableFunction m_tableFunction;

        public TableFunctionAdapter(TableFunction tableFunction)
        {
            m_tableFunction = tableFunction;
        }

        /// <summary>
        /// No AuxiliaryVariable backs a table function, so this is always null.
        /// </summary>
        public AuxiliaryVariable MyAuxiliaryVariable => null;
        public string Name => m_tableFunction.Name;
        public string RuntimeName => m_tableFunction.RuntimeName;

        public string ActionBody => m_tableFunction.CompilableEquationText;
        /// <summary>
        /// Both constant flags are always false, whatever the function's points are.
        /// </summary>
        public bool IsLiteralConstant => false;
        public bool IsConstant => false;

        /// <summary>
        /// A table function has no children to visit, so only enter and leave are called.
        /// </summary>
        public bool Accept(IModelVisitor visitor)
        {
            visitor.EnterVisit(this);
            visitor.LeaveVisit(this);
            return true;
        }
        public IModelTreeNode Parent
        {
            get => m_tableFunction.Parent;
            // Setting the parent always throws.
            set => throw new NotImplementedException(String.Format("Cannot set the parent of a {0}.", this.GetType()));
        }

        public VErrorStatus ErrorStatus {
            get; set; }

        #region IReadOnlyModelTreeNode members
        /// <summary>
        /// Found through Parent, so a parent must be set.
        /// </summary>
        public IModelTreeNode Root => Parent.Root;
        public IEnumerable<IModelTreeNode> Children => m_tableFunction.Children;

        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
            return m_tableFunction.GetChildNodeByName(name, usedIn);
        }

        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage)
        {
            return m_tableFunction.GetChildNodesByName(name, nodeUsage);
        }

        public ModelTreeNodeType TargetTreeNodeType => m_tableFunction.TargetTreeNodeType ;
        public IModelTreeNode SecondaryTreeNode =>m_tableFunction.SecondaryTreeNode;
        #endregion

        // Table functions must implement ICanBeSequenced
        public double[] XValues => ((TableFunction) m_tableFunction).XValues;
        /// <summary>
        /// Returns the wrapped function's point arrays directly, so callers share those arrays.
        /// </summary>
        public double[] YValues => ((TableFunction) m_tableFunction).YValues;
        /// <summary>
        /// Each precedent is the VariableName of one of the function's causes; a variable named by
        /// more than one cause appears more than once.
        /// </summary>
        public IEnumerable<string> Precedents => m_tableFunction.AllCauses.Select(n=>n.VariableName);
        public string Lineage => m_tableFunction.MyLineage();
        public bool IsBuiltIn => m_tableFunction.IsBuiltIn;
    }
}
