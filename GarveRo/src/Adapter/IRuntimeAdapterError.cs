/*
 * Pairs an error description with the read-only model tree node it concerns.
 */
using SynoLio;


namespace GarveRo.Adapter
{
	public interface IRuntimeAdapterError
	{
		string ErrorDescription { get; }
		IReadOnlyModelTreeNode Node { get; }
	}
}
