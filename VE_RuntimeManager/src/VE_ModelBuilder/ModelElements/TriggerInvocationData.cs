/*
 * Carries one trigger invocation: the entity type, invoker method and invoking entity UID, with
 * flags for singleton or collection entities.
 */
using System;
using System.Collections.Generic;
using GarveRo.Adapter;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    class TriggerInvocationData : ITriggerInvocationData, IComparable<ITriggerInvocationData>
    {
        public string EntityTypeName { get; set;}
        public string TriggerInvokerMethodName { get; set;}
        public string TriggerInvokingEntityUID { get; set;}
        public int SequenceNumber { get; set;}
        public bool EntityIsSingleton { get;set; }
        public bool EntityIsCollection { get; set; }
        public string EntityModelName { get; set;}
        public string ParentEntityRuntimeName {get;set; }
        /// <summary>
        /// Orders only by SequenceNumber, ascending; equal numbers compare as 0, and since
        /// List.Sort is unstable their order after sorting is not fixed.
        /// </summary>
        public int CompareTo(ITriggerInvocationData other)
        {
            return Comparer<int>.Default.Compare(SequenceNumber, other.SequenceNumber);
        }
    }   
}
