/*
 * Defines plain holders for causal information: a sequencing record keyed by a string, and two
 * collections of Cause objects, each built from a causal type, a reference name and an element.
 * Both collections store causes in a HashSet, so causes that Cause's equality treats as equal are
 * kept once. Null elements are ignored. The constructors accept an owner but keep nothing from it,
 * and AddCause does not use the owner tag.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using E = SynoLio.ModelTreeNodeType;
using SynoLio;

namespace GarveRo
{
    public class CausalSequencingObject
    {
        public string Key;
        public string ReferenceName;
        public string VariableName;
        public CausalType MyCausalType;
        public Variable CausalVariable;
        public bool IsResolved;

        /// <summary>
        /// Key starts empty rather than null. The other fields keep their defaults: null, or false
        /// for IsResolved.
        /// </summary>
        public CausalSequencingObject()
        {
            Key = string.Empty;
        }
    }

    public class CausesHash
    {
        public HashSet<Cause> MembersHashset = new HashSet<Cause>();

        public CausesHash(VCausalElement owner)
        {}

        public void AddCause(CausalType causalType, string referencename, VCausalElement vCausalElement, CapsuleTag causalElementOwnerTag)
        {
            if(vCausalElement == null) return;
            var cause = new Cause(causalType, referencename, vCausalElement);
            MembersHashset.Add(cause);
        }
    }

    public class CausesList
    {
        public HashSet<Cause> MembersHashset = new HashSet<Cause>();

        public CausesList(VCausalElement owner)
        {}

        public void AddCause(CausalType causalType, string referencename, VCausalElement vCausalElement, CapsuleTag causalElementOwnerTag)
        {
            if (vCausalElement == null) return;
            var cause = new Cause(causalType, referencename, vCausalElement);
            MembersHashset.Add(cause);
        }
    }
}
