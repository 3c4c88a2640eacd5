/*
 * Describes a reference to a target type in the model tree, with its VReference and a collection
 * base type name.
 */
using SynoLio;

namespace GarveRo.Adapter
{
	public interface IReference : IAcceptsModelVisitor,  IReadOnlyModelTreeNode, IHasName
	{
		string TargetType { get; }
		VReference MyVReference { get; }
		string BaseTypeForCollection { get; }
	}
}
