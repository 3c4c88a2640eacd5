/*
 * Describes a model flow between two named inventories, with its amount text, FlowVariable and
 * constancy flags, for visiting and sequencing.
 */
using SynoLio;

namespace GarveRo.Adapter
{
	public interface IFlow : IAcceptsModelVisitor,  IReadOnlyModelTreeNode, IHasName, ICanBeSequenced, IModelTreeNode
	{
		string FromDiscreteInventoryName { get; }
		string ToDiscreteInventoryName { get; }
		string HowMuch { get; }
		FlowVariable MyFlowVariable { get; }
		bool IsLiteralConstant { get; }
		bool IsConstant { get; }
	}
}
