/*
 * Describes one variable for initialization: its key and reference names, a category chosen at
 * construction, the set of cause paths it depends on, and a SafeCalculation stage that starts at
 * NoInputs.
 */
using System;
using System.Collections.Generic;

namespace GarveRo
{
	public class InitializationVariable
	{
        public InitializationVariable(string keyname, string referencename, Variable variable)
        {
            this.KeyName = keyname;
            this.ReferenceName = referencename;
            this.MyVariable = variable;
            this.SafeCalculationState = SafeCalculation.NoInputs;
            // The category is chosen in order. Any non-empty reference name gives ReferencedCause;
            // otherwise stocks and constants, runtime or not, are StockOrConstant; everything else
            // is LocalCause.
            if (!String.IsNullOrEmpty(referencename))
            {
                this.InitializationVarType = InitializationVariableType.ReferencedCause;
            }
            else if (variable.TargetTreeNodeType == SynoLio.ModelTreeNodeType.StockVariable ||
                    variable.IsRuntimeConstant ||
                    variable.IsConstant)
            {
                this.InitializationVarType = InitializationVariableType.StockOrConstant;
            }
            else
            {
                this.InitializationVarType = InitializationVariableType.LocalCause;
            }

            this.HashedCauses = new HashSet<string>();

            // Only causes with a causal element are kept, each stored by its full variable path.
            // Inflow and outflow links, and causes that are table functions or auxiliaries, are
            // left out, and the HashSet drops repeated paths.
            if (this.MyVariable != null && this.MyVariable.InitialCauses != null)
            {
                foreach (var cause in this.MyVariable.InitialCauses)
                {
                    if (cause.MyCausalElement != null)
                    {
                        var causeStr = cause.FullVariablePath();
                        if (cause.Causal_type != CausalType.InFlow
                            && cause.Causal_type != CausalType.OutFlow
                            && cause.MyCausalElement.TargetTreeNodeType != SynoLio.ModelTreeNodeType.TableFunction
                            && cause.MyCausalElement.TargetTreeNodeType != SynoLio.ModelTreeNodeType.AuxiliaryVariable)
                        {
                            this.HashedCauses.Add(causeStr);
                        }
                    }
                }
            }
        }

        public InitializationVariableType InitializationVarType { get; set; }

        public string KeyName { get; set; }
        public string ReferenceName { get; set; }
        public Variable MyVariable { get; set; }
        public HashSet<string> HashedCauses { get; set; }
        public enum SafeCalculation { NoInputs, AuxOutputs, AssignTableOutputs, TableOutputs, Done }
        public SafeCalculation SafeCalculationState { get; set; }

        /// <summary>
        /// Gives the variable's runtime type name and quoted name, e.g. StockVariable :
        /// "Population".
        /// </summary>
        public override string ToString()
        {
            var s = this.MyVariable.GetType().Name + " : \"" + this.MyVariable.Name + "\"";
            return s;
        }
	}
}
