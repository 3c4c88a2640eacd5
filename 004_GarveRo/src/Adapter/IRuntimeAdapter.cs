using System.Collections.Generic;
using SynoLio;

namespace GarveRo.Adapter
{
	/// <summary>
	/// Single view combining metadata, structure and run settings for building runtime code.
	/// </summary>
	public interface IRuntimeAdapter : IModelMetadata,  IAcceptsModelVisitor,  IReadOnlyModelTreeNode, IHasName, IModelStructure, IModelRunConfigs
	{
		/// <summary>
		/// Library and namespace lists emitted alongside generated code.
		/// </summary>
		List<string> LibraryDependencies { get; }
		List<string> NamespaceIncludes { get; }
	}
}
