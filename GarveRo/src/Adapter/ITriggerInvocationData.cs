using System;

namespace GarveRo.Adapter
{
	/// <summary>
	/// GarveRo-internal Interface for organizing the entity-specific Trigger
	/// Invocation Data, for emitting trigger invocation setup code for an entity method.
	/// </summary>
	public interface ITriggerInvocationData : IComparable<ITriggerInvocationData>
	{
		/// <summary>
		/// Sortable so setup code can be emitted in a fixed order.
		/// </summary>
		string EntityTypeName { get; }
		int SequenceNumber { get; }
		string TriggerInvokerMethodName { get; }
		string TriggerInvokingEntityUID { get; }
		bool EntityIsSingleton { get; }
		string EntityModelName { get; }
		bool EntityIsCollection { get; }
		string ParentEntityRuntimeName { get; }
	}
}
