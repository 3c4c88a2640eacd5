/*
 * Adapts a StockVariable to the IStock interface so a visitor and the sequencing code can use it.
 * Its name, equation text, tree links and precedents are all read live from the wrapped stock, and
 * its parent cannot be reassigned.
 */
using System;
using System.Collections.Generic;
using SynoLio;

namespace GarveRo.Adapter
{
    public class StockAdapter : IStock
    {
        private readonly StockVariable m_stock;

        public StockAdapter(StockVariable stock)
        {
            m_stock = stock;
        }


        public StockVariable MyStockVariable => m_stock;
        public string Name => m_stock.Name;
        public string RuntimeName => m_stock.RuntimeName;
        public string ActionBody => m_stock.CompilableEquationText;
        public bool IsLiteralConstant => m_stock.IsLiteralConstant;

        /// <summary>
        /// A stock has no child visits here: the visitor gets enter and leave with nothing in
        /// between.
        /// </summary>
        public bool Accept(IModelVisitor visitor)
        {
            visitor.EnterVisit(this);
            visitor.LeaveVisit(this);
            return true;
        }

        public VErrorStatus ErrorStatus { get; set; }

        #region IReadOnlyModelTreeNode members
        public IModelTreeNode Parent
        {
            get => m_stock.Parent;
            // Any attempt to set the parent throws; the parent always comes from the wrapped
            // stock.
            set => throw new NotImplementedException(String.Format("Cannot set the parent of a {0}.", this.GetType()));
        }

        /// <summary>
        /// Resolved through the parent, so the stock must have a parent for this to work.
        /// </summary>
        public IModelTreeNode Root => Parent.Root;
        public IEnumerable<IModelTreeNode> Children => m_stock.Children;

        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
            return m_stock.GetChildNodeByName(name, usedIn);
        }

        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage)
        {
            return m_stock.GetChildNodesByName(name, nodeUsage);
        }

        public ModelTreeNodeType TargetTreeNodeType => m_stock.TargetTreeNodeType;
        public IModelTreeNode SecondaryTreeNode => m_stock.SecondaryTreeNode;
        #endregion

        #region ICanBeSequenced Implementation
        /// <summary>
        /// Sequencing uses the stock's local precedents, not all of its causes.
        /// </summary>
        public IEnumerable<string> Precedents => m_stock.LocalPrecedents();
        #endregion

        public string Lineage => m_stock.MyLineage();
        public bool IsBuiltIn =>m_stock.IsBuiltIn;
    }
}
