/*
 * Exposes a model's structure for visiting: the root-level entity definitions, the tree root and
 * the underlying Model. It also gives string-keyed tables that map entity types, attributes,
 * variables and table functions to int indexes.
 */
using System.Collections;
using System.Collections.Generic;
using SynoLio;

namespace GarveRo.Adapter
{
	public interface IModelStructure  : IAcceptsModelVisitor,  IReadOnlyModelTreeNode, IHasName
	{
		IEnumerable<IEntityDefinition> RootLevelEntityDefinitions { get; }
		IModelTreeNode ModelRoot { get; }
		Model ModelDefinition { get; }
		Dictionary<string, int> SingularEntityTypeIndexes { get; }
		Dictionary<string, int> EntityTypeIndexes { get; }
		Dictionary<string, int> DataEntityTypeIndexes { get; }
		/// <summary>
		/// These are nested lookups: the outer string key picks an entity type and yields an inner
		/// table of names mapped to int indexes.
		/// </summary>
		Dictionary<string, Dictionary<string, int>> AttributeIndexesByEntityType { get; }
		/// <summary>
		/// Unlike the index tables, this maps each entity type key to a list of key attribute
		/// names.
		/// </summary>
		Dictionary<string, List<string>> KeyAttributeNamesByEntityType { get; }
		Dictionary<string, Dictionary<string, int>> VariableIndexesByEntityType { get; }
		Dictionary<string, Dictionary<string, int>> TableFunctionIndexesByEntityType { get; }
	}
}
