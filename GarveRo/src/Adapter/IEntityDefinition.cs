/*
 * Describes an entity definition as a visitable, read-only model tree node. It exposes its type
 * names and its actions, attributes, collections, references, auxiliaries, flows, stocks, triggers
 * and table functions as separate sequences.
 */
using System.Collections;
using System.Collections.Generic;
using SynoLio;

namespace GarveRo.Adapter
{
	public interface IEntityDefinition : IAction, IAcceptsModelVisitor, IReadOnlyModelTreeNode, IHasName, ICollection
	{
		/// <summary>
		/// IsAction, IsCollection and IsDataEntity are independent booleans, so nothing here forces
		/// exactly one of them to be true.
		/// </summary>
		bool IsAction { get; }
		bool IsCollection { get; }
		bool IsDataEntity { get; }
		string TypeName { get; }
		string RuntimeTypeName { get; }
		IEnumerable<IEntityDefinition> Actions { get; }
		IEnumerable<IAttribute> Attributes { get; }
		IEnumerable<IEntityDefinition> Collections { get; }
		IEnumerable<IReference> References { get; }
		IEnumerable<IAuxiliary> Auxiliaries { get; }
		IEnumerable<IFlow> Flows { get; }
		IEnumerable<IStock> Stocks { get; }
		IEnumerable<ITrigger> Triggers { get; }
		IEnumerable<ITableFunction> TableFunctions { get; }
		string CollectionMembersRuntimeTypeName { get; }
	}
}
