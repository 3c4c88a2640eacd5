/*
 * Holds an entity type's name with its key and variable name lists, all settable.
 */
using System.Collections.Generic;

namespace GarveRo.DataEntityTypes
{
	public interface IEntityTypeFromFile
	{
		string Name { get; set; }
		List<string> Keys { get; set; }
		List<string> Variables { get; set; }
	}
}
