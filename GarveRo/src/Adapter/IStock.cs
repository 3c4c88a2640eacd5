/*
 * Describes a stock in the model tree, with its action body text, StockVariable and a
 * literal-constant flag, for visiting and sequencing.
 */
using SynoLio;

namespace GarveRo.Adapter
{
	public interface IStock : IAcceptsModelVisitor,  IReadOnlyModelTreeNode, IHasName, ICanBeSequenced, IModelTreeNode
	{
		string ActionBody { get; }
		StockVariable MyStockVariable { get; }
		bool IsLiteralConstant { get; }
	}
}
