/*
 * Exposes a model's identifying metadata as a visitable tree node: owner, GUID string, version,
 * timestamp, namespace suffix, earlier namespaces and injector executables, and a macro-variable
 * save flag.
 */
using System;
using System.Collections.Generic;
using SynoLio;

namespace GarveRo.Adapter
{
	public interface IModelMetadata  : IAcceptsModelVisitor,  IReadOnlyModelTreeNode, IHasName
	{
		string Owner { get; }
		string ModelGuid { get; }
		Version Version { get; }
		DateTime CreatedOrModified { get; }
		string ModelNamespaceSuffix { get; }
		List<string> PreviousModelNamespaces { get; }
		Dictionary<string, object> PreviousInjectorExecutables { get; }
		bool SaveMacroVariables { get; }

	}
}
