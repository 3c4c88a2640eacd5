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
		/// <summary>
		/// Cleared when the run over this adapter is aborted.
		/// </summary>
		bool IsEnabled { get; set; }
		/// <summary>
		/// The last result the run gave, kept in memory for the clipboard and the results workbook.
		/// </summary>
		SynoLio.Results.ScenarioResult LastMemTabularResults { get; set; }
	}
}
