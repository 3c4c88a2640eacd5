/*
 * A model flow variable that records the names of its source and target stocks, a compilable form
 * of each that only this assembly can set, and the StockVariable objects.
 */
using GarveRo;
using SynoLio;
using SynoLio.Naming;
using SynoLio.Utils;

namespace GarveRo
{
    public class FlowVariable : Variable
    {
        #region Construction
        public FlowVariable(string name)
            : base(name, ModelTreeNodeType.FlowVariable)
        {
        }
        #endregion Construction

        /// <summary>
        /// The names and the stock objects are separate auto-properties, so setting one does not
        /// update the other.
        /// </summary>
        public string FromStock { get; set; }
        public string CompilableFromStock { get; internal set; }
        public StockVariable FromStockVariable { get; set; }
        public string ToStock { get; set; }
        public string CompilableToStock { get; internal set; }
        public StockVariable ToStockVariable { get; set; }
    }
}
