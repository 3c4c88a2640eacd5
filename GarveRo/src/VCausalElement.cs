/*
 * Serves as the base for model elements that take part in the causal graph. Each element keeps two
 * SortedLists keyed by a cause's full variable path: Causes, filled by AddCause, and Uses, filled
 * by AddUse. It also keeps separate sets of causes gathered from diagrams, the primary equation,
 * the initial equation and the post-macro text. Every added Cause first passes through
 * UpdateCausalVariableInfo, which finds the owning capsule, normalises the reference name and
 * links the cause to a matching variable, trigger or attribute. Duplicates are then dropped. The
 * derived list properties mostly read PrimaryEquationCauses or Uses, not the Causes list.
 */
using System.Collections.Generic;
using System.Linq;

using SynoLio;
using GarveRo.Parsing;

namespace GarveRo
{
	public class VCausalElement : ModelTreeNodeDefault, ICausalTreeNode// equation and descriptive encapsulation
	{
        #region Properties
        /// <summary>
        /// Keyed by Cause.FullVariablePath(); AddUse and AddCause keep only the first cause stored
        /// under a given path.
        /// </summary>
        public SortedList<string, Cause> Uses = new SortedList<string, Cause>();
		public SortedList<string, Cause> Causes = new SortedList<string, Cause>();
		private string _equationtext;
		public virtual string EquationText { get { return _equationtext; } set { _equationtext = value; } }
		public string Description { get; set; }
		public Diagram HomeDiagram { get; set; }
		public int PrimaryNodePartID { get; set; }
		public HashSet<Cause> DiagramCauses { get; set; }
		public HashSet<Cause> PrimaryEquationCauses { get; set; }
		public HashSet<Cause> InitialEquationCauses { get; set; }
		public HashSet<Cause> AfterMacroCauses { get; set; }
		public HashSet<Cause> ActionVariableCauses { get; set; }
		public int ActionSequenceNumber { get; set; }
		public int ActionSortSequenceNumber { get; set; }
		public ActionSequenceStatus MyActionSequenceStatus { get; set; }
		public bool IsModelTimeStepVariable { get; set; }
		public Capsule CollectionBaseType => this.ParentEntityType() as Capsule;

		public IParseResults PrimaryExpressionParseResults { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// ActionVariableCauses is not created here, unlike the other cause sets.
        /// </summary>
        protected VCausalElement(string name, ModelTreeNodeType vtype)
			: base(name, vtype)
		{
			PrimaryExpressionParseResults = null;
			DiagramCauses = new HashSet<Cause>();
			PrimaryEquationCauses = new HashSet<Cause>();
			InitialEquationCauses = new HashSet<Cause>();
			AfterMacroCauses = new HashSet<Cause>();
		}
		#endregion
		#region Local methods
		/// <summary>
		/// Resolves a cause in place. When the cause's owner tag differs from this element's
		/// capsule tag, the owning capsule is looked up by tag in the parent model. If no capsule
		/// is found, the cause is left as it is.
		/// </summary>
		private void UpdateCausalVariableInfo(Cause cause)
		{
			// fix up tags and references, if not yet set
			var myCapsule = this.Parent as Capsule; 
			var causeOwnerCapsule = myCapsule;
			if (cause.CauseOwnerTag != myCapsule?.MyTag)
				causeOwnerCapsule = (myCapsule?.ParentModel() as Model)?.CapsuleByTag(cause.CauseOwnerTag);
			if (causeOwnerCapsule == null)
				return;
			// The reference is looked up in this element's own capsule, not the owner capsule, and
			// the reference's stored Name replaces the cause's reference name.
			var reference = myCapsule?.GetReference(cause.ReferenceName);
			if (reference != null)
				cause.ReferenceName = reference.Name;
			// A cause that is already linked keeps its element. Only the reference name above may
			// change.
			if (cause.MyCausalElement != null)
				return;

			// Search order is variable, then trigger, then attribute; the first match wins and its
			// Name overwrites the cause's VariableName.
			var myVariable = causeOwnerCapsule.GetVariable(cause.VariableName);
			if (myVariable != null)
			{
				cause.MyCausalElement = myVariable;
				cause.VariableName = myVariable.Name;
				return;
			}
			var myTrigger = causeOwnerCapsule.GetTrigger(cause.VariableName);
			if (myTrigger != null)
			{
				cause.MyCausalElement = myTrigger;
				cause.VariableName = myTrigger.Name;
				return;
			}
			var myAttribute = causeOwnerCapsule.GetAttribute(cause.VariableName);
			if (myAttribute != null)
			{
				cause.MyCausalElement = myAttribute;
				cause.VariableName = myAttribute.Name;
				return;
			}
		}

		/// <summary>
		/// Returns a new list copied from the primary-equation causes. Subclasses may override it,
		/// and AllCauseNodes follows that override.
		/// </summary>
		public virtual List<Cause> AllCauses { get { return PrimaryEquationCauses.ToList(); } }

		/// <summary>
		/// Skips causes that UpdateCausalVariableInfo could not link to an element.
		/// </summary>
		public virtual List<ICausalTreeNode> AllCauseNodes
		{
			get
			{
				var allvars = new List<ICausalTreeNode>();
				foreach (Cause cause in AllCauses)
				{
					if (cause.MyCausalElement != null)
						allvars.Add(cause.MyCausalElement);
				}
				return allvars;
			}
		}
		/// <summary>
		/// Reads PrimaryEquationCauses directly, so overrides of AllCauses do not affect it. Only
		/// causes with a resolved MyVariable are included.
		/// </summary>
		public List<Variable> AllCausesVariables
		{
			get
			{
				var allvars = new List<Variable>();
				foreach (Cause cause in PrimaryEquationCauses)
				{
					if (cause.MyVariable != null)
						allvars.Add(cause.MyVariable);
				}
				return allvars;
			}
		}
		/// <summary>
		/// Same filter as AllCauseNodes, but it always uses the primary-equation causes, even when
		/// AllCauses is overridden.
		/// </summary>
		public List<ICausalTreeNode> AllCausalElements
		{
			get
			{
				var allVariables = new List<ICausalTreeNode>();
				foreach (Cause cause in PrimaryEquationCauses)
				{
					if (cause.MyCausalElement != null)
						allVariables.Add(cause.MyCausalElement);
				}
				return allVariables;
			}
		}
        #endregion
        #region Uses

	    public void AddUse(CausalType Usetype, string referencename, string variablename,CapsuleTag UsevariableTag)
		{
			AddUse(new Cause(Usetype, referencename, variablename, UsevariableTag));
		}

		public void AddUse(CausalType useType, string referenceName, ICausalTreeNode iCausalTreeNode)
		{
			AddUse(new Cause(useType,referenceName,iCausalTreeNode));
        }

		/// <summary>
		/// Resolves the use first, so the duplicate test compares normalised names. A use matching
		/// an existing one on variable name, causal type, reference name and owner tag is ignored.
		/// A new path key is then added only if it is not already present.
		/// </summary>
		public void AddUse(Cause use)
		{
			UpdateCausalVariableInfo(use);
			foreach (var cause in Uses.Values)
			{
				if (cause.VariableName == use.VariableName &&
					cause.Causal_type == use.Causal_type && cause.ReferenceName == use.ReferenceName && cause.CauseOwnerTag == use.CauseOwnerTag)
					return;
			}
			var fullpath = use?.FullVariablePath();
			if (fullpath != null && !this.Uses.ContainsKey(fullpath))
				this.Uses.Add(fullpath, use);
		}

		/// <summary>
		/// SortedList.Remove returns false for a missing key, so removing an unknown path does
		/// nothing.
		/// </summary>
		public void RemoveUse(string fullpath)
		{

			this.Uses.Remove(fullpath);
		}

		public virtual IEnumerable<Cause> AllUses => Uses.Values;

        public List<ICausalTreeNode> AllUseNodes
        {
			get
			{
				var useingnodes = new List<ICausalTreeNode>();
				foreach(Cause cause in Uses.Values)
                {
					if (cause.MyCausalElement != null)
						useingnodes.Add(cause.MyCausalElement);
                }
				return useingnodes;
			}
        }
        

		/// <summary>
		/// Any exception while walking Uses is swallowed, and the variables collected up to that
		/// point are returned.
		/// </summary>
		public List<Variable> AllUsesVariables
		{
			get
			{
				var allvars = new List<Variable>();
				try
				{
					var test = Name;
					foreach (Cause cause in Uses.Values)
					{
						if (cause.MyVariable != null)
							allvars.Add(cause.MyVariable);
					}
				}
				catch (System.Exception)
				{
				}
				

				return allvars;
			}
		}

		/// <summary>
		/// Clears Uses and the primary-equation set only. The Causes list and the other cause sets
		/// are kept.
		/// </summary>
		public void ClearCausesAndUses()
		{
			
			this.Uses.Clear();
            PrimaryEquationCauses.Clear();
        }

		#endregion

		#region Causes
		public void AddCause(CausalType causetype, string referencename, string variablename, CapsuleTag causevariableTag)
		{
			// a causes b        "a" is "causevariable  e                       "b" is "me".
			AddCause(new Cause(causetype, referencename, variablename, causevariableTag));
		}
		public void AddCause(CausalType causalType, string referenceName, ICausalTreeNode iCausalTreeNode)
		{
			AddCause(new Cause(causalType, referenceName, iCausalTreeNode));
        }

		/// <summary>
		/// Uses the same resolve-then-deduplicate steps as AddUse, applied to the Causes list.
		/// </summary>
		public void AddCause(Cause cause)
		{
			UpdateCausalVariableInfo(cause);
			foreach (var c1 in Causes.Values)
			{
				if (c1.VariableName == cause.VariableName &&
					c1.Causal_type == cause.Causal_type && (c1.ReferenceName == cause.ReferenceName) && (c1.CauseOwnerTag == cause.CauseOwnerTag))
					return;
			}
			var fullpath = cause?.FullVariablePath();
			if (fullpath != null && !Causes.ContainsKey(fullpath))
				Causes.Add(fullpath, cause);
		}

		public void RemoveCause(string fullpath)
		{
			this.Causes.Remove(fullpath);
		}
		/// <summary>
		/// Rebuilds the key as "reference.variable" (for example "Owner" and "Age" give
		/// "Owner.Age"), or the bare variable name when there is no reference. It removes an entry
		/// only if the stored key has exactly that form.
		/// </summary>
		public void RemoveCause(string referencename, string variablename)
		{
            if (string.IsNullOrEmpty(referencename))
            {
				this.Causes.Remove(variablename);
				return;
			}
			var newpath = referencename + "." + variablename;
			Causes.Remove(newpath);
			
		}

		public void ClearCauses()
		{
			this.Causes.Clear();
		}

		#endregion // Collection Methods

		#region Utilities

		public override string ToString()
		{
			return this.GetType().Name + " : \"" + this.Name + "\"";
		}
        #endregion
        public override IEnumerable<IModelTreeNode> Children { get { yield break; } }
        /// <summary>
        /// Returns the names of primary-equation cause variables owned by this element's own
        /// capsule. When Parent is not a Capsule, the comparison is against null.
        /// </summary>
        public List<string> LocalPrecedents()
        {
            var myCapsule = Parent as Capsule;
            var result = new List<string>();
            foreach (Cause cause in PrimaryEquationCauses)
            {
                if (cause.MyVariable != null && cause.CauseOwnerTag == myCapsule?.MyTag)
                    result.Add(cause.MyVariable.Name);

            }
            return result;
        }
    }// class 

}
