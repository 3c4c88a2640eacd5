/*
 * Gives a model's run configurations and save lists through get-only IList properties.
 */
using System.Collections.Generic;
using SynoLio;

namespace GarveRo.Adapter
{
	public interface IModelRunConfigs
	{
		IList<IModelRunConfig> RunConfigs { get; }
		IList<IModelSaveList> SaveLists { get; }
	}
}
