using SynoLio.Naming;
using SynoLio;
using System;
using System.Linq;
using GarveRo.Adapter;

using System.Text;
// ReSharper disable InconsistentNaming

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    //------------------------------------------------------------------------
    /// <summary>
    /// A Reference is a link from an Entity of a type to another entity of the same type
    /// via an ordinary Attribute
    /// E.g. MM.month.Predecessor - month Entity's normal Attribute 
    /// </summary>
    public class ReferenceData : BaseData
    {
        #region Fields (1) 

        public GarveRo.VAction OwnerAction;

        #endregion Fields 

        public GarveRo.Capsule MyCapsule;

        /// <summary>
        /// The type name of the target of the reference (this is a get-only property)
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public string TargetType { get; private set; }

        public string CollectionMemmberType { get; set; }

        public bool TargetIsSingleton { get; set; }

        public bool TargetIsSubCollection { get; set; }


        public GarveRo.VReference MyVReference;

        /// <summary>
        /// Used for references owned by a capsule. OwnerAction stays null, so the condition text
        /// built below is returned without action-specific optimization.
        /// </summary>
        public ReferenceData(IReference reference, bool whocares, GarveRo.Capsule myCapsule)
        {
            MyCapsule = myCapsule;
            MyVReference = reference.MyVReference;
            ReferenceDataInit(reference);
        }

        /// <summary>
        /// Used for references owned by an action. OwnerAction lets
        /// CompositeDiscriminatorCompilableCondition2 optimize its text against the action's
        /// specific reference names.
        /// </summary>
        public ReferenceData(IReference reference, GarveRo.VAction ownerAction)
        {
            ReferenceDataInit(reference);
            MyVReference = reference.MyVReference;
            OwnerAction = ownerAction;
        }

        /// <summary>
        /// Sets Name, TargetType and the target flags from the reference. A reference with no
        /// conditions has a singleton target. With one or more conditions it targets a collection,
        /// and that collection counts as a sub-collection only when the base type tag targets
        /// SubEntity.
        /// </summary>
        private void ReferenceDataInit(IReference reference)
        {

            Name = ((IHasName)reference).Name;

            TargetType = NamingService.GetTargetTypeForReference(reference.TargetType);

            if (reference.MyVReference.Conditions.Count > 0)
            {
                TargetIsSingleton = false;
                //true if the target is a sub-collection of Ventities.
                //in this case, the references will end in an EachOf expression!
                if (reference.MyVReference.BaseTypeTag.TargetType == SynoLio.ModelTreeNodeType.SubEntity)
                    TargetIsSubCollection = true;
            }
            else
            {
                TargetIsSingleton = true;
            }
            CollectionMemmberType = reference.BaseTypeForCollection;
        }
        /// <summary>
        /// Builds a comma-separated list with one int cast per condition, in the order of
        /// Conditions.Values. It is empty when there are no conditions. For example, conditions
        /// "a.CurrentValue" and "b" give "(int)a.ValueIndex, (int)b".
        /// </summary>
        public string CompositeDiscriminatorCompilableCondition2
        {
            get
            {
                if (MyVReference.Conditions.Count < 1)
                {
                    return string.Empty;
                }

                bool first = true;

                StringBuilder one = new StringBuilder();
                foreach (var i in MyVReference.Conditions.Values)
                {
                    string localCompilableText = i.CompilableText;

                    // Only text with '●' after its first character is rewritten. Text that starts
                    // with '●', or has none, is kept as it is.
                    if (localCompilableText.IndexOf('●') > 0)  //the whole clunky 'parent' expression, ugh
                    {
                        string mungeName;
                        if (localCompilableText.StartsWith("parent"))
                        {
                            // "parent" is 6 characters long, so Substring(6) keeps the rest of the
                            // path. For example, "parent●x" becomes "_myParent●x" and then
                            // "_myParent.x".
                            mungeName = "_myParent" + localCompilableText.Substring(6);
                        }
                        else if (localCompilableText.StartsWith("invoker"))
                        {
                            mungeName = "_" + localCompilableText;
                        }
                        else
                        {
                            mungeName = localCompilableText;
                        }
                        localCompilableText = mungeName.Replace('●', '.');
                    }
                    if (first)
                    {
                        one = new StringBuilder("(int)" + localCompilableText);
                        first = false;
                    }
                    else
                    {
                        one.Append(", (int)" + localCompilableText);
                    }

                }
                // The order matters. "UniqueID.CurrentValue" must be replaced first, or the
                // general "CurrentValue" replacement would turn it into "UniqueID.ValueIndex".
                var oneString = one.ToString()
                    .Replace("UniqueID.CurrentValue", "EntityUID")
                    .Replace("CurrentValue", "ValueIndex")
                    .Replace("AttributeValue", "ValueIndex" );
                string ret = oneString;
                if(OwnerAction!=null)
                {
                    ret = ActionExpressions.OptimizeGeneratedInstruction(oneString, OwnerAction.SpecificReferenceNames());
                }
                return ret;
            }
        }
        #region Methods (3)

        // Public Methods (2) 

        /// <summary>
        /// Sets the name to be used at runtime when the CRunnable is created.
        /// In effect, the VarName gives the name that is used for the field in the CRunnable class.
        /// Since the name is automaticall generated by the ReferenceData object during compile,
        /// ReferneceDatas do not have alternate names defined.
        /// </summary>
        protected override void SetVarName()
        {
            m_varName = NamingService.RuntimeVarNameFromDesignTimeName(m_name);
        }

        /// <summary>
        /// Returns a string that textually displays the member's RuntimeName, VarName,
        /// and target type.
        /// </summary>
        /// <returns>A string that textually describes the ReferenceData.</returns>
        public override string ToString()
        {
            string retval = "ReferenceData : ["
                            + Name + "/" + VarName + "] to "
                            + TargetType;
            var sb = new StringBuilder(retval);
            if (MyVReference.Conditions.Count > 0)
            {
                sb.Append(" where");
                foreach (string l in MyVReference.Conditions.Keys)
                {
                    sb.Append(" (" + l + " = " + MyVReference.Conditions[l].CompilableText + ") and ");
                }
                retval = sb.ToString();
                // Cuts off the " and " appended after the last condition.
                retval = retval.Substring(0, retval.LastIndexOf(" and", StringComparison.Ordinal));
            }
            return retval;
        }
        #endregion Methods 
    }
}
