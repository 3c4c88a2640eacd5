/*
 * Models a user macro as a capsule that cannot hold references, collections, actions or triggers.
 * SetInputVariables resolves the named inputs to variables of this capsule. ProcessUserFunction
 * decides whether the macro counts as a macro function.
 */
using System.Collections.Generic;
using System.Linq;
using SynoLio;

namespace GarveRo
{

	public class VUserMacro : Capsule
	{

		public string ValueVarName {get;set;}

		public bool IsMacroFunction {get; set;}
		public string MacroFunctionTemplate {get; set;}

		public readonly List<string> InputVarNames = new List<string>();
		public List<Variable> InputVariables = new List<Variable>();

		public VUserMacro(string name)
		: base(name)
		{
		}


		/// <summary>
		/// Replaces the list rather than clearing it. Inputs keep the order of InputVarNames, and
		/// names that GetVariable cannot resolve are silently dropped.
		/// </summary>
		public void SetInputVariables()
		{
			InputVariables = new List<Variable>();

			foreach (string name in InputVarNames)
			{
				Variable var = GetVariable(name);
				if (var != null) InputVariables.Add(var);
			}
		}


		public void ProcessUserFunction()
		{
			// The flag starts true and is cleared if the capsule has any attribute, or if any
			// variable targets a Level node.
			IsMacroFunction = true;

			if (AllAttributes.Any())
			{
				IsMacroFunction = false;
				return;
			}

			foreach (Variable var in AllVariables)
			{
				if (var.TargetTreeNodeType == ModelTreeNodeType.Level)
				{
					IsMacroFunction = false;
					return;
				}
			}
		}




		/// <summary>
		/// This one's a bit different, since the capsule itself is not the thing that lives in expressions.
		/// </summary>
		public override CapsuleTag MyTag => CapsuleTag.NewForMacro(Name);

		public override ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.UserMacro;


		public override bool CanHaveReferences => false;
		public override bool CanHaveCollections => false;
		public override bool CanHaveActions => false;
		public override bool CanHaveTriggers => false;

		public override string ToString()
		{
			// Example: a VUserMacro named Foo gives VUserMacro : "Foo"; a subclass would show its
			// own runtime type name instead.
			return GetType().Name + " : \"" + Name + "\"";
		}
	}
}
