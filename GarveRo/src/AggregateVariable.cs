using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SynoLio.Naming;

namespace GarveRo;

public class AggregateVariable : Variable
{
    #region Properties that will be serialized

      public string AggregateFunction { get; set; }   //options are defined in the constant AggregatePrefixes
      private string _TargetVariableName = "";
      public string TargetVariableName
      {
            get { return _TargetVariableName; }
            set
            {
                  // Only a real change re-adds the cause, so assigning the same name twice adds no
                  // duplicate cause for that name. The old target's cause and use go first.
                  if (_TargetVariableName != value)
                  {
                        if (TargetVariable is Variable oldTarget)
                        {
                              PrimaryEquationCauses.Remove(new Cause(CausalType.Information, "", oldTarget));
                              foreach (var key in oldTarget.Uses.Where(u => u.Value.MyCausalElement == this).Select(u => u.Key).ToList())
                                    oldTarget.RemoveUse(key);
                        }
                        _TargetVariableName = value;
                        AddCauseFromBase();
                  }
            }
      }
      public VExpressionText NumberRequired { get; set; }    //for PoissonBinomialPMFRange
      public VExpressionText StartOfRange { get; set; }      //for PoissonBinomialPMFRange
      public VExpressionText EndOfRange { get; set; }        //for PoissonBinomialPMFRange

      public VExpressionText IfEmptyExpression { get; set; }

      /// <summary>
      /// An empty compilable text means no fallback value is used when the collection is empty.
      /// </summary>
      public bool HasEmptyExpression { get { return (IfEmptyExpression.CompilableText.Length > 0); } }
      public string CompiledIfEmptyExpression {get {return ApplyNullPropToREF( IfEmptyExpression.CompilableText); }}
      public string CompiledNumberRequired {get {return ApplyNullPropToREF(NumberRequired.CompilableText);}}
      public string CompiledStartOfRange {get {return ApplyNullPropToREF(StartOfRange.CompilableText); }}
      public string CompiledEndOfRange {get {return ApplyNullPropToREF(EndOfRange.CompilableText);}}

    #endregion
    #region Variable Implementation

      // defines initialization value of the aggregate variable, when totalling another variable as the target
      public override string InitializationEquationOrZero
      {
            get
            {
                  // initial value of the aggregate is the total of the target variable
                  if (!string.IsNullOrEmpty(TargetVariableName))
                        return AggregateMethodName + "_SAFE()";

                  // return the formula text if we are not 'totalling' another variable
                  if (string.IsNullOrEmpty(CompilableEquationText))
                        return "0";

                  return CompilableEquationText;
            }
      }

    #endregion

      #region Abstract interface implementation
      /// <summary>
      /// The aggregate sits two levels below the capsule that holds the target variable; any other
      /// nesting gives null.
      /// </summary>
      public Capsule BaseCapsule { get { return Parent?.Parent as Capsule; } }
            public Variable TargetVariable { get { return BaseCapsule?.GetVariable(TargetVariableName); } }
      /// <summary>
      /// Units follow the target variable, and are empty until a target can be found.
      /// </summary>
      public override string Units { get { var v = TargetVariable; return v is null ? String.Empty : v.Units; } }
    
          #endregion

    //*** Internal Support Methods ***

    public string AggregateMethodName { get { return "Get_" + AggregateFunction + "_" + VarNameNormalizer.GeneratedCodeMethodName(TargetVariableName); } }
    public string RunTimeTargetVariableName { get { return VarNameNormalizer.FromUserInputForm(TargetVariableName, false); } }
    
	public void AddCauseFromBase()
	{
		Capsule ParentCapsule = Parent as Capsule;
        // Nothing is linked until the aggregate is placed in a capsule and the target exists in
        // the base capsule.
        if (BaseCapsule is null || ParentCapsule is null || TargetVariable is null) return;

		// Aggregate needs a cause from its target variable
        TargetVariable.AddUse(CausalType.InformationSource, ParentCapsule.Name, Name,ParentCapsule.MyTag);
        PrimaryEquationCauses.Add(new Cause(CausalType.Information, "", TargetVariable));
    }
    public override void SetupInitialCauses() { InitialCauses = PrimaryEquationCauses.ToList(); }
    public bool IsUsed { get { if (AllUses.Any()) return true; return false; } }
    public override List<Cause> InitialCauses { get { return PrimaryEquationCauses.ToList(); } }

	/// <summary>
	/// "None" is the default set by the constructor.
	/// </summary>
	public static readonly string[] AggregatePrefixes = { "Sum", "Average", "Max", "Min", "Median", "Prod", "StdDev", "SumSq", "SumAbs", "PoissonBinomialCDF", "PoissonBinomialPMFRange", "None" };

    public AggregateVariable(string name) : base(name, SynoLio.ModelTreeNodeType.Aggregate) { AggregateFunction = "None"; }
}
