/*
 * Describes a table function as an auxiliary that also carries X and Y arrays of doubles.
 */
using SynoLio;

namespace GarveRo.Adapter
{
	public interface ITableFunction : IAuxiliary
	{
		double[] XValues { get; }
		double[] YValues { get; }
	}
}
