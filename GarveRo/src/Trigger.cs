using System;
using System.Collections.Generic;
using SynoLio;

namespace GarveRo;

public class Trigger : VCausalElement
{
    /// <summary>
    /// Initial TimeToTrigger for a new trigger.
    /// </summary>
    public static readonly DateTime DEFAULT_TRIGGER_TIME = new DateTime(2000, 01, 01, 00, 00, 00);

    public Trigger(string name)
       : base(name, ModelTreeNodeType.Trigger)
    {
        Name = name;
        SequenceNumber = 1;
        TimeToTrigger = DEFAULT_TRIGGER_TIME;
        ScheduleType = ActionScheduleTypes.Occurs;
        // A new trigger's condition is always true until set otherwise.
        ConditionExpression = "true";
        CompilableConditionExpressionCauses = new List<string>();
    }

    public int SequenceNumber { get; set; }

    public string ConditionExpression { get; set; }

    public string CompilableConditionExpression { get; set; }

    /// <summary> SimUtils will set these because it has context. </summary>
    public List<string> CompilableConditionExpressionCauses { get; set; }

    public DateTime TimeToTrigger { get; set; }

    public ActionScheduleTypes ScheduleType { get; set; }

    /// <summary> A human-readable string of the form [entity name].[action name], where action name can be a full path. </summary>
    public string ActionRefToInvoke { get; set; }

    /// <summary> 
    /// The internal C# form of the reference: the more-easily-compilable string version of ActionRefToInvoke.
    /// Should have C# '_' characters, and not '●' characters; final name of the run-time invoker.
    /// </summary>
    public string CompilableActionRefToInvoke { get; set; }

    /// <summary> 
    /// It is legal for a trigger invoke an action that returns no value, 
    /// leaving the invocation results without a destination.
    /// In that case, Ventity creates a variable to hold the results of the method.
    /// This bool tells compilers whether to create the variable or not. 
    /// </summary>
    public bool HasTriggerVariable { get; set; }

    /// <summary>
    /// Dots become '_' and the trigger's runtime name is appended, so each trigger gets its own
    /// invoker name; throws if CompilableActionRefToInvoke is null.
    /// </summary>
    public string TriggerInvokerName
    {
        get { return CompilableActionRefToInvoke.Replace(".", "_") + "_FROM_" + RuntimeName; }
    }

    public VAction GetInvokedAction()
    {
        if (string.IsNullOrEmpty(ActionRefToInvoke))
            return null;

        // Assumes the trigger sits inside a Model; the cast throws otherwise.
        Model model = (Model)this.ParentModel();
        Capsule contextCapsule = Parent as Capsule;
        model.ResolveReferencedItemName(contextCapsule, ActionRefToInvoke, out Capsule refCapsule, out string idStr);

        return refCapsule?.GetAction(idStr);
    }

    #region ============================================= for compiling programs

    /// <summary>
    /// A null target still yields a name that identifies the trigger, instead of an empty string.
    /// </summary>
    public string CompilableTarget => CompilableActionRefToInvoke ?? $"WARNING_CompilableTarget_for_trigger_{RuntimeName}_was_null";

    public string CompilableTriggerCondition => SafeCompilableConditionExpression ?? "true";


    public string Target => CompilableActionRefToInvoke;

    #endregion

    /// <summary>
    /// Primary equation causes come first, followed by the other causes in dictionary order.
    /// </summary>
    public override List<Cause> AllCauses
    {
        get
        {
            var allCauses = new List<Cause>();

            foreach (var cause in PrimaryEquationCauses)
            {
                allCauses.Add(cause);
            }
            foreach (var cause in Causes.Values)
            {
                allCauses.Add(cause);
            }

            return allCauses;
        }
    }

    public override string ToString() => GetType().Name + " : \"" + Name + "\"";

    /// <summary>
    /// Rewrites CurrentDataValue so compiled conditions read the value at the current time slice;
    /// stays null when no compilable condition is set.
    /// </summary>
    public string SafeCompilableConditionExpression => CompilableConditionExpression?.Replace("CurrentDataValue", "InterpolatedValues[MyRuntimeModel.RTModel_CurrentTimeSlice]");
}
