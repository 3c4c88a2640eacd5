/*
 * Defines a model variable: a causal element with many analysis flags set elsewhere, the equation
 * text at several stages, and macro call expansions keyed by call number. Most of the code turns
 * the compilable equation text into generated code snippets for different contexts: on-demand,
 * safe, initialisation and action. It does this by textual suffix replacement, such as _CURRENT
 * becoming _ICV() or _ODCV(), and by adding null propagation on _REF. members when the text
 * contains "??". Setting CompilableEquationText recomputes IsLiteralConstant from EquationText and
 * IsActiveInitial, so those should be set first. The constructor is protected, so only subclasses
 * create instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraCharts;
using SynoLio;
using SynoLio.Naming;
using GarveRo.Adapter;
using GarveRo.Macros;
using GarveRo.Parsing;
namespace GarveRo
{
	public class Variable : VCausalElement, IIncludableFromComponent
	{
        #region Properties
        public bool IsDataVariable { get; set; }
		public bool IsRawDataVariable { get; set; }
		public bool ContainsDynamicFunction { get; set; }
		public bool ContainsRandomFunction { get; set; }

        private bool _isMacroVariable = false;
        /// <summary>
        /// Setting the flag to true clears IsStored unless IsDelayedVariable is already true, so
        /// set IsDelayedVariable first. Setting it back to false does not restore IsStored.
        /// </summary>
        public bool IsMacroVariable
        {
            get { return _isMacroVariable; }
            set
            {
                _isMacroVariable = value;
                // macro calls collect their own temporayy data and hence
                // are no stored in the database
                if (_isMacroVariable)
                {
                    if (!IsDelayedVariable)
                        IsStored = false;
                }
            }
        }

        private bool _isConstant = false;
		private bool _isRuntimeConstant = false;

		/// <summary>
		/// Every reference in this set becomes a null test in UnsafeReferencesConditional.
		/// </summary>
		public HashSet<VReference> UnsafeReferences { get; set; }
		public bool IsTriggerVariable { get; set; }
		public bool IsCountVariable { get; set; }
		public bool IsActionOutputVariable { get; set; }
		public bool IsStartOfPeriodStochastic { get; set; }
		public bool ContainsMacroVariable { get; set; }
		public bool IsActiveInitial { get; set; }
		public bool IsUsedInInitialEquations { get; set; }
		public bool IsLocallyInitialized { get; set; }
		public bool UsesRemoteReferences { get; set; }
        public bool IsStored { get; set; }
        public bool IsStoredDynamic { get; set; }
		public bool IsNecessary { get; set; }
		public bool IsSingletonVariable { get; set; }
		public bool IsDelayedVariable { get; set; }
		public CausalReferencesStatus CausalReferenceState { get; set; }
		public CodeOptimizationStatus CodeOptimizationState { get; set; }
		public CodeOptimizationStatus StartOfPeriodStatus { get; set; }
		public SafeCalculation SafeCalculationState { get; set; }

		/// <summary>
		/// Keyed by macro call number; AddOrUpdateMacroExpansion fills it and RemoveMacroExpansions
		/// empties it.
		/// </summary>
		public Dictionary<int, MacroCallExpansion> MacroExpansions { get; set; }
		public string EquationTextBeforeMacroSubstition { get; set; }
		public string EquationTextWithMacroSubstitution { get; set; }
		public string EquationTextPrimaryEquation { get; set; }
		public string EquationTextActiveInitial { get; set; }
		public int VariableIndex { get; set; }
		public VariableStyle VariableStyle { get; set; }

		public virtual string Units { get; set; }
		/// <summary>
		/// For a parent named "Person" and a variable "Age", this gives "Person.Age". A null Parent
		/// gives ".Age", and a parent that is not IHasName makes the cast throw.
		/// </summary>
		public string FullTypedName { get { return ((IHasName)Parent)?.Name + "." + this.Name; } }

		public bool IsInitialized { get; set; }
		public bool IsInitializedOnDemand { get; set; }
		public bool IsOnDemandCalculation { get; set; }
		public string FromInclusionId { get; set; }
		public HashSet<string> InitializationCausesHashSet = new HashSet<string>();
        /// <summary>
        /// Used by CompilableActionEquationText to decide which _CURRENT symbols become _ICV()
        /// calls.
        /// </summary>
        public List<Variable> ReferencedVariables = new List<Variable>();
        #endregion
        #region Constructors

        /// <summary>
        /// Assigning CompilableEquationText runs its setter. With the base EquationText still null,
        /// TryParse fails, so IsLiteralConstant starts as false.
        /// </summary>
        protected Variable(string name, ModelTreeNodeType vtype) : base(name, vtype)
		{
			this.VariableStyle = new VariableStyle();
			this.CodeOptimizationState = CodeOptimizationStatus.None;
			this.CausalReferenceState = CausalReferencesStatus.None;
			this.MacroExpansions = new Dictionary<int, MacroCallExpansion>();
			this.UnsafeReferences = new HashSet<VReference>();
			CompilableEquationText = string.Empty;
			EquationTextActiveInitial = string.Empty;
			EquationTextBeforeMacroSubstition = string.Empty;
			EquationTextPrimaryEquation = string.Empty;
			EquationTextWithMacroSubstitution = string.Empty;
		}

        #endregion Constructors


        #region Instance Properties

        public bool IsLiteralConstant { get; set; }

        /// <summary>
        /// Always reads false under a VAction, whatever was stored. The setter does nothing when
        /// the value is unchanged, so the parent capsule is notified only on a real change.
        /// </summary>
        public bool IsConstant
		{
			get 
			{
				if (Parent is VAction)
					return false;
				
				return _isConstant;
			}
			set
			{
				if (_isConstant == value) return;
				_isConstant = value;
				// the capsule's built-in data tables add or drop its column
				(Parent as Capsule)?.OnItemChanged(this);
			}
		}

		/// <summary>
		/// Reads the stored constant flag directly, so a variable under a VAction can be
		/// runtime-constant even though IsConstant reads false. Action output variables never are.
		/// </summary>
		public bool IsRuntimeConstant
		{
			get
			{
                if (this.IsActionOutputVariable)
                    return false;
                return ((_isConstant || _isRuntimeConstant) && !this.IsActionOutputVariable);
			}
			set { _isRuntimeConstant = value; }
		}


		#endregion // Instance Properties

		
		#region Public Methods

		public virtual List<Cause> InitialCauses { get; set; }
		/// <summary>
		/// Priority is active initial, then macro, then primary equation. Each branch stores a new
		/// list copy of the chosen set.
		/// </summary>
		public virtual void SetupInitialCauses()
		{
			if (IsActiveInitial)
			{
				InitialCauses = InitialEquationCauses.ToList();
				return;
			}

			if (ContainsMacroVariable)
			{
				InitialCauses = AfterMacroCauses.ToList();
				return;
			}

			InitialCauses = PrimaryEquationCauses.ToList();
		}

		public bool IsDynamicallyUsed
		{
			// if this variables is used in the equation for another variable
			get
			{
				foreach (Cause cause in Uses.Values)
				{
					if (cause.MyVariable != null)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// An existing expansion for this call number is reused as is: argList is ignored, and its
		/// variables are not appended to macroVariableList again. Only a new expansion gets
		/// AddVariables and has its variables appended. The method returns the expansion's instance
		/// name and outputs the template's result variable name.
		/// </summary>
		public string AddOrUpdateMacroExpansion(int macronumber, string macroName, string[] argList, List<Variable> macroVariableList,out string macroResultVarName)
		{
			MacroCallExpansion macroCallExpension;
			if (!MacroExpansions.TryGetValue(macronumber, out macroCallExpension))
			{
				macroCallExpension = new MacroCallExpansion(macronumber, macroName, this, argList);
				macroCallExpension.AddVariables();
				try
				{
					this.MacroExpansions.Add(macronumber, macroCallExpension);
				}
				catch (Exception)
				{
					// already there
				}
				
				foreach (Variable var in macroCallExpension.AllVariables)
				{
					macroVariableList.Add(var);
				}
			}			
			macroResultVarName = macroCallExpension.MacroTemplate.ResultVarName;
			return macroCallExpension.InstanceName;
		}

		/// <summary>
		/// Calls RemoveVariables on each expansion before replacing the dictionary with an empty
		/// one.
		/// </summary>
		public void RemoveMacroExpansions()
		{
			foreach (MacroCallExpansion expansion in MacroExpansions.Values)
			{
				expansion.RemoveVariables();
			}
			this.MacroExpansions = new Dictionary<int, MacroCallExpansion>();
		}

		#endregion



		#region Cause And Sequence Member

		/// <summary>
		/// Unlike SetupInitialCauses, this ignores IsActiveInitial: macro causes are used when
		/// present, otherwise primary-equation causes.
		/// </summary>
		public List<Cause> SequenceCauses
		{
			get
			{
				if (ContainsMacroVariable)
					return AfterMacroCauses.ToList();
				else
					return PrimaryEquationCauses.ToList();
			}
		}
		#endregion
	

		#region Utilities

		public override string ToString()
		{
			return this.GetType().Name + " : \""+ this.Name+"\"";
		}
        #endregion

        //Compiled Code Generation
        public string CompiledActiveInitialText { get; set; }
		public virtual string ActionEvaluationText
        {
			get
            {
				// Produces an assignment of the form "Name_CURRENT = <action text>".
				return RuntimeName + "_CURRENT = " + ConvertFromSurrogateSeparator(CompilableActionEquationText);
            }
        }

		private string m_compilableEquationText;
		public string CompilableEquationText
        {
			get 
			{
				// A null backing text reads as an empty string here. The other generators read the
				// backing field directly.
				if (m_compilableEquationText == null)
					return string.Empty;

                if (m_compilableEquationText.Contains(".CurrentValue"))
                {
                    string onDemandCalc = m_compilableEquationText;
                    m_compilableEquationText = onDemandCalc;
                }
				return m_compilableEquationText;
			}
			set
			{
				m_compilableEquationText = value;
                // The literal test uses EquationText, not the value being set, and parses with the
                // current culture. For example, EquationText "3.5" on a variable that is not
                // active-initial sets IsLiteralConstant to true.
                if (double.TryParse(EquationText, out var test)
                    && !IsActiveInitial)
                {
                    this.IsLiteralConstant = true;
                }
                else
                {
                    this.IsLiteralConstant = false;
                }

            }
        }

        public string CompilableActionEquationText
        {
			// In actions, all precedent references are generated one "level"/generation higher.
			// When an action equation is translated for usage, we need to revert the level down and
			// refer to the appropriate _CURRENT symbol rather than the _ICV symbol.
			get
            {
                string text = this.m_compilableEquationText;
                // Only member-style occurrences are rewritten: with RuntimeName "Age",
                // ".Age_CURRENT" becomes ".Age_ICV()", while a bare "Age_CURRENT" is left
                // unchanged.
                foreach (Variable referencedVariable in ReferencedVariables)
                {
                    text = text.Replace("."+referencedVariable.RuntimeName + "_CURRENT", "." + referencedVariable.RuntimeName + "_ICV()");
                }
				text = ConvertFromSurrogateSeparator(text);
				return text;
            }
        }

        public string CompilableOnDemandEquation
        {
            get
            {
                // Aggregate variables skip text rewriting and return a call to "<method>_SAFE()".
                if (TargetTreeNodeType == ModelTreeNodeType.AggregateAttribute)
                {
                    var aggregate = this as AggregateVariable;
                    if (aggregate != null)
                        return aggregate.AggregateMethodName+"_SAFE()";
                }

                string onDemandEquation = m_compilableEquationText;
                // Only primary-equation causes that are themselves on-demand have their _CURRENT
                // suffix switched to _ODCV().
                foreach (Variable causeVariable in AllCausesVariables)
                {
                    if (causeVariable.IsOnDemandCalculation)
                    {
                        string updatedEquation = ReplaceVariableSuffix(onDemandEquation, causeVariable, "_CURRENT" ,"_ODCV()");
                        onDemandEquation = updatedEquation;
                    }
                }
                return ApplyNullPropToREF(onDemandEquation);
            }
        }

        /// <summary>
        /// Splits the text on RuntimeName+currentSuffix and rejoins the pieces. A match whose
        /// preceding character is a letter, digit or underscore is part of a longer identifier, so
        /// the original text is put back. For example, with "Age", _CURRENT and _ODCV(),
        /// "x.Age_CURRENT + MyAge_CURRENT" splits into "x.", " + My" and "", and rejoins as
        /// "x.Age_ODCV() + MyAge_CURRENT".
        /// </summary>
        public static string ReplaceVariableSuffix(string compilableText, Variable variable, string currentSuffix, string newSuffix)
        {
            string updatedEquation = compilableText;
            string filler = variable.RuntimeName + currentSuffix;
            string[] findmatches = new[] { variable.RuntimeName + currentSuffix };
            string[] contextChunks = updatedEquation.Split(findmatches, StringSplitOptions.None);
            int counter = 0;
            string newEquation = string.Empty;
            int count = contextChunks.Length;
            for (counter = 0; counter < count; counter++)
            {
                string nextChunk = contextChunks[counter];
                var trimmedChunk = nextChunk.TrimEnd(' ');
                if (trimmedChunk.Length < 1)
                {
                    // An empty first chunk means the text starts with a match, which has no
                    // preceding character and is always replaced.
                    if (counter == 0)
                    {
                        newEquation += variable.RuntimeName + newSuffix;
                    }
                    continue;
                }
                newEquation += contextChunks[counter];
                // Something is inserted only between chunks, never after the last one.
                if (counter < (count - 1))
                {
                    char lastCharacter = trimmedChunk[trimmedChunk.Length - 1];
                    if (lastCharacter == '_' || char.IsDigit(lastCharacter) || char.IsLetter(lastCharacter))
                    {
                        newEquation += filler;
                    }
                    else
                    {
                        newEquation += variable.RuntimeName + newSuffix;
                    }
                }
            }
            return newEquation;
        }

        public string SafeCompiledExpression
        {
            get
            {
                // Checks run in order: on-demand equation, aggregate safe call, the plain
                // "Name_CURRENT" symbol when there is no text, and otherwise the rewritten text.
                if (this.IsOnDemandCalculation)
                    return this.CompilableOnDemandEquation;
                string result = RuntimeName + "_CURRENT";

                if (TargetTreeNodeType == ModelTreeNodeType.AggregateAttribute)
                {
                    var aggregate = this as AggregateVariable;
                    if (aggregate != null)
                        return aggregate.AggregateMethodName+"_SAFE()";
                    else
                        return result;
                }

                if (string.IsNullOrEmpty(m_compilableEquationText))
                    return result;

				result = m_compilableEquationText;
                // Each CurrentDataValue access is redirected to the interpolated value at the
                // runtime model's current time slice.
                string checkResult = result.Replace("CurrentDataValue", "InterpolatedValues[MyRuntimeModel.RTModel_CurrentTimeSlice]");

                if (checkResult.Contains("??"))
                {
                    return ApplyNullPropToREF(checkResult);
                }
                return checkResult;
            }
        }

        /// <summary>
        /// Changes the text only when it contains "??". "a_REF.B ?? 0" becomes "a_REF?.B ?? 0".
        /// Because the _REFX rename runs second, "b_REFX.C" becomes "b_REF.C" without "?.".
        /// </summary>
        public static string ApplyNullPropToREF(string inputstring)
        {
            string result = string.Empty;
            if (inputstring.Contains("??"))
            {
                var revised = inputstring.Replace("_REF.", "_REF?.");
                result = revised.Replace("_REFX", "_REF");  // This is for tag aware references
                return result;
            }
            return inputstring;
        }

		public virtual string InitializationEquationOrZero
        {
            get
            {
				// The getter rewrites a copy of CompiledActiveInitialText, so every read gives the
				// same code.
				if (IsActiveInitial)
                {
                    if (CompiledActiveInitialText.Contains("??"))
                    {
                        var result2 = this.CompiledActiveInitialText.Replace(".referredtoentity", "_REF");
                        return ApplyNullPropToREF(result2);
                    }
                    return CompiledActiveInitialText;
                }
                // A variable with no compiled text initialises to the literal "0".
                if (string.IsNullOrEmpty(m_compilableEquationText))
                    return "0";
                else
                {
                    // Bare ".CurrentValue" is first folded into _CURRENT, so "x.CurrentValue" and
                    // "x_CURRENT" both end up as "x_ICV()".
                    string result = this.m_compilableEquationText.Replace(".CurrentValue", "_CURRENT");
                    result = result.Replace("_CURRENT", "_ICV()");
                    if (result.Contains("??"))
                    {
                        result = ApplyNullPropToREF(result);
                    }
                    return result;
                }
            }
        }

        public string UnsafeReferencesConditional
        {
            get
            {
                // An empty set gives an empty string. Otherwise the tests are joined with " || ",
                // for example "A_REF == null || B_REF == null". The order follows HashSet
                // enumeration.
                if (UnsafeReferences.Count < 1)
                    return string.Empty;

                int count = UnsafeReferences.Count;
                string result = string.Empty;
                var unsafes = UnsafeReferences.ToArray();
                for (int i = 0; i < count; i++)
                {
                    string nextCondition = unsafes[i].RuntimeName + "_REF == null";
                    if (i == 0)
                    {
                        result = nextCondition;
                        continue;
                    }
                    result = result + " || " + nextCondition;
                    continue;
                }
                return result;
            }
        }

		/// <summary>
		/// Returns the text unchanged unless Parent is a VAction. For actions, it passes the text
		/// to ActionExpressions together with that action's specific reference names.
		/// </summary>
		public string ConvertFromSurrogateSeparator(string compiledexpression)
        {
			VAction containingAction = Parent as VAction;
			if (containingAction == null)
				return compiledexpression;

			return ActionExpressions.OptimizeGeneratedInstruction(compiledexpression, containingAction.SpecificReferenceNames());
		}

	}

}
