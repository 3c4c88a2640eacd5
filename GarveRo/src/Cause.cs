using System;
using SynoLio;

namespace GarveRo
{
    /// <summary>
    /// Identifies a trigger, variable or attribute that causes a reaction, either by names and
    /// owner tag or by a direct element reference. Equality and hashing use only the name-based
    /// fields.
    /// </summary>
    public class Cause
    {
        #region properties

        /// <summary>
        /// Gets or sets the causal type of this Cause object. This property represents the type of the Trigger, Attribute, or Variable.
        /// </summary>
        public CausalType Causal_type { get; set; }

        /// <summary>
        /// Gets or sets the reference name of the referenced object holding the causal trigger, attribute or variable. This is normaly the name of an instatiated entity or capsule in VABuilders.
        /// </summary>
        public string ReferenceName { get; set; }

        /// <summary>
        /// Gets or sets the name representing the causal element which trigger a dynamic reaction.
        /// </summary>
        public string VariableName { get; set; }

        /// <summary>
        /// Gets or sets the tag of the parent capsule that owns the causal elements
        /// </summary>
        public CapsuleTag CauseOwnerTag { get; set; }

        /// <summary>
        /// Gets or sets the reference of Trigger in the cause object.
        /// </summary>
        public Trigger MyTrigger
        {
            // MyTrigger, MyVariable and MyAttribute all share MyCausalElement. Setting one
            // replaces the others, and each getter returns null when the element is of another
            // kind.
            get { return MyCausalElement as Trigger; }
            set { MyCausalElement = value; }
        }

        /// <summary>
        /// This is left null by the name-only constructor.
        /// </summary>
        public ICausalTreeNode MyCausalElement { get; set; }

        /// <summary>
        /// Gets or sets the reference of Variable in the cause object.
        /// </summary>
        public Variable MyVariable
        {
            get { return MyCausalElement as Variable; }
            set { MyCausalElement = value; }
        }

        /// <summary>
        /// Gets or sets the reference of Attribute in the cause object.
        /// </summary>
        public VAttribute MyAttribute
        {
            get { return MyCausalElement as VAttribute; }
            set { MyCausalElement = value; }
        }

        /// <summary>
        /// Gets or sets the reference of a model tree node which is the parent element for the causal object. This can be a capsule or entity.
        /// </summary>
        public ICausalTreeNode MyCausalTreeNode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the cause is initial satisfied. Initial satisfied causes are linked during model initialization.
        /// </summary>
        public bool IsSatisfiedInitial { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the cause is initial satisfied on demand. Initial satisfied causes on demand are linked only after the demand function has executed (=used at least once in the model).
        /// </summary>
        public bool IsSatisfiedInitialOnDemand { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the cause is dynamic statisfied. Dynamic satisfied causes are linked after model initialization has occurred (= during simulation).
        /// </summary>
        public bool IsSatisfiedDynamic { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the cause is statisfied. Statisfied causes are linked during model operation.
        /// </summary>
        public bool IsLinked { get; set; }

        #endregion properties

        #region constructors

        /// <summary>
        ///  Create a new causal object using only tag identifier information. The tag identifier to search the layout tree in accompanying label on computer.
        /// </summary>
        /// <param name="causaltype">The causal type (variable, trigger, attribute) of the object.</param>
        /// <param name="referencename">Object name containing the causal object.</param>
        /// <param name="variablename">Name of causal object</param>
        /// <param name="capsuletag">Tag of the owner capsule that defines the causal objects</param>
        public Cause(CausalType causaltype, string referencename, string variablename, CapsuleTag capsuletag)
        {
            Causal_type = causaltype;
            VariableName = variablename;
            CauseOwnerTag = capsuletag;
            // Null and empty reference names are both stored as "", so they compare and hash
            // alike.
            if (string.IsNullOrEmpty(referencename)) ReferenceName = "";
            else ReferenceName = referencename;
        }

        /// <summary>
        /// Create a new causal object using actual object references.
        /// </summary>
        /// <param name="causalType">The causal type (variable, trigger, attribute) of the object.</param>
        /// <param name="referencename">Name of parent entity or capsule</param>
        /// <param name="vCausalElement">Reference to the actual Trigger, Variable, or Atribute object.</param>
        public Cause(CausalType causalType,string referencename, ICausalTreeNode vCausalElement)
        {
            Causal_type = causalType;
            ReferenceName = string.IsNullOrEmpty(referencename) ? "" : referencename;
            // The owner is the element's parent Capsule, or else the element itself if it is a
            // Capsule. Otherwise CauseOwnerTag stays null. A null element throws here.
            Capsule c = vCausalElement.Parent as Capsule ?? vCausalElement as Capsule;
            CauseOwnerTag = c?.MyTag;
            MyCausalElement = vCausalElement;
            // VariableName comes from the element, so this Cause equals a name-only Cause with the
            // same type, reference name and owner tag.
            VariableName = this.MyCausalElement.Name;
        } 

        #endregion
        /// <summary>
        /// For example, this gives "Cell.WIP" when ReferenceName is "Cell", or just "WIP" when
        /// ReferenceName is empty.
        /// </summary>
        public string FullVariablePath()
        {
            // Either you have a causal trigger or variable
            if (!string.IsNullOrEmpty(this.ReferenceName)) return (this.ReferenceName + "." + this.VariableName);
            return (this.VariableName);
        }
        public static bool operator ==(Cause obj1, Cause obj2)
        {
            if (ReferenceEquals(obj1, null))
                return ReferenceEquals(obj2, null);
            // Delegates to Equals, so the element reference and the satisfaction flags do not
            // affect equality.
            return obj1.Equals(obj2);
        }
        /// <summary>
        /// Test for inequality by referencing equal operator
        /// </summary>
        public static bool operator !=(Cause obj1, Cause obj2) => !(obj1 == obj2);
        /// <summary>
        /// Checks for value based equality; assumesobject in model tree so do an object equality test
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)                 return false;
            if (ReferenceEquals(this, other))  return true;
            if (!(other is Cause))             return false;
            Cause that = other as Cause;
            // CauseOwnerTag is compared with CapsuleTag's value equality. All compared properties
            // are settable, so changing one after a Cause is stored in a hash set or dictionary
            // changes its hash code.
            return that.Causal_type.Equals(this.Causal_type) && that.ReferenceName == (this.ReferenceName) && that.VariableName == (this.VariableName) && that.CauseOwnerTag == this.CauseOwnerTag;
        }

        /// <summary>
        ///  Computes a hash value for the cause
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + Causal_type.GetHashCode();
                hash = hash * 31 + (ReferenceName == null ? 0 : ReferenceName.GetHashCode()); // reference might be empty
                hash = hash * 31 + (VariableName == null ? 0 : VariableName.GetHashCode()); // variable name might be empty
                hash = hash * 31 + (CauseOwnerTag == null ? 0 : CauseOwnerTag.GetHashCode());
                return hash;
            }
        }

        public override string ToString()
        {
            // When MyCausalElement is null, VariableName is shown in place of its Name.
            return Causal_type.ToString() + "," + ReferenceName + MyCausalElement?.Parent?.Name + "." + (MyCausalElement?.Name ?? VariableName);
        }
    }
}
