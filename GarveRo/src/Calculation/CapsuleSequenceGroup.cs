/*
 * Collects the variables a Capsule computes at one sequence step, together with that step's
 * aggregate variables. CalculationGroupName joins the prefix and the sequence number, so prefix
 * "G" with number 3 gives "G3".
 */
using System.Collections.Generic;
using System.Linq;

namespace GarveRo.Calculation
{
    public class CapsuleSequenceGroup
    {
        public Capsule Owner { get; set; }
        public int SequenceNumber { get; set; }
        public List<Variable> SequencedVariables { get; set; }
        public List<AggregateVariable> AggregateVariables { get; set; }
        public bool HasAggregates { get { return AggregateVariables.Any(); } }
        /// <summary>
        /// True when any aggregate is dynamically used or uses the Min or Max function, otherwise
        /// false, including when there are no aggregates.
        /// </summary>
        public bool UsesAggregateTempValues
        {
            get
            {
                if (AggregateVariables.Any(av => av.IsDynamicallyUsed)) return true;
                return AggregateVariables.Any(av => av.AggregateFunction == "Min" || av.AggregateFunction == "Max");
            }
        }
        string Prefix { get; set; }
        public bool IsFinal { get; set; }

        public CapsuleSequenceGroup(string prefix, int sequenceNumber, Capsule owner)
        {
            SequenceNumber = sequenceNumber;
            Owner = owner;
            Prefix = prefix;
            SequencedVariables = new List<Variable>();
            AggregateVariables = new List<AggregateVariable>();
        }

        public int Count
        {
            get { return SequencedVariables.Count; }
        }

        public string CalculationGroupName
        {
            get { return Prefix + SequenceNumber.ToString(); }
        }
    }
}
