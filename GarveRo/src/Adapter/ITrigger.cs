/*
 * Describes a trigger with its condition and target, each as given and in compilable form. It also
 * carries a trigger time, a schedule type and a sequence number.
 */
using System;
using SynoLio;

namespace GarveRo.Adapter
{
	public interface ITrigger : IAcceptsModelVisitor,  IReadOnlyModelTreeNode, IHasName
	{
		string TriggerCondition { get; }
		string CompilableTriggerCondition { get; }
		DateTime TriggerTime { get; }
		ActionScheduleTypes ActionScheduleType { get; }
		string Target { get; }
		string CompilableTarget { get; }
		int SequenceNumber { get; }
	}
}
