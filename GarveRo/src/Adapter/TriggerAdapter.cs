/*
 * Adapts a Trigger to ITrigger, exposing its condition, schedule and target both as entered and in
 * compilable form. Whenever a compilable form is null it substitutes a fallback, so generated code
 * always gets some text for both the condition and the target.
 */
using System;
using System.Collections.Generic;
using SynoLio;
using SynoLio.Naming;

namespace GarveRo.Adapter
{
    public class TriggerAdapter : ITrigger
    {
        private readonly Trigger  m_trigger;

        public Trigger MyTrigger => m_trigger;

        public TriggerAdapter(Trigger trigger)
        {
            m_trigger = trigger;
        }

        public string TriggerCondition => m_trigger.ConditionExpression;
        /// <summary>
        /// A missing compilable condition becomes the literal "true", so the condition always
        /// holds.
        /// </summary>
        public string CompilableTriggerCondition => m_trigger.SafeCompilableConditionExpression ?? "true";
        public DateTime TriggerTime => m_trigger.TimeToTrigger;
        public ActionScheduleTypes ActionScheduleType => m_trigger.ScheduleType;
        public int SequenceNumber => m_trigger.SequenceNumber;
        public string Name => m_trigger.Name;
        public string RuntimeName => m_trigger.RuntimeName;
        public string Target => m_trigger.ActionRefToInvoke;
        /// <summary>
        /// With no compilable target, the name embeds the runtime name; for example, runtime name
        /// T1 gives WARNING_CompilableTarget_for_trigger_T1_was_null.
        /// </summary>
        public string CompilableTarget => m_trigger.CompilableActionRefToInvoke ?? $"WARNING_CompilableTarget_for_trigger_{this.RuntimeName}_was_null";
        /// <summary>
        /// Dots become underscores so the target reads as one identifier; for example, Shop.Restock
        /// becomes Shop_Restock.
        /// </summary>
        public string TriggerInvoker => this.CompilableTarget.Replace(".","_");

        /// <summary>
        /// Triggers have no children, so the visitor only gets enter and leave.
        /// </summary>
        public bool Accept(IModelVisitor visitor)
        {
            visitor.EnterVisit(this);
            visitor.LeaveVisit(this);
            return true;
        }
        public VErrorStatus ErrorStatus {
            get; set; }


        #region IReadOnlyModelTreeNode members
        public IModelTreeNode Parent
        {
            get => m_trigger.Parent;
            // Setting the parent always throws.
            set => throw new NotImplementedException(String.Format("Cannot set the parent of a {0}.", this.GetType()));
        }

        /// <summary>
        /// Taken directly from the wrapped trigger, not through Parent as in the stock and table
        /// function adapters.
        /// </summary>
        public IModelTreeNode Root => m_trigger.Root;
        public IEnumerable<IModelTreeNode> Children => m_trigger.Children;

        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
            return m_trigger.GetChildNodeByName(name, usedIn);
        }

        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage)
        {
            return m_trigger.GetChildNodesByName(name, nodeUsage);
        }

        public ModelTreeNodeType TargetTreeNodeType => m_trigger.TargetTreeNodeType ;
        public IModelTreeNode SecondaryTreeNode => m_trigger.SecondaryTreeNode;
        public bool IsBuiltIn => m_trigger.IsBuiltIn;
        #endregion
    }
}
