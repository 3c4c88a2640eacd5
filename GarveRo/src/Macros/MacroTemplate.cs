/*
 * Expands a named macro template into concrete stock, flow and auxiliary variables inside the
 * capsule that owns a host variable. MacroTemplate holds an ordered list of variable
 * specifications built through its Add methods. MacroCallExpansion looks up a template by name and
 * builds an instance prefix. AddVariables then puts that prefix in place of every "M$" in names,
 * equations and flow endpoints, and records each variable it touches in AllVariables.
 * RemoveVariables later deletes those names from the same capsule, so it only has an effect after
 * AddVariables has run.
 */
namespace GarveRo.Macros
{
    public class MacroCallExpansion
    {
        public int InstanceNumber { get; set; }
        public string InstanceName { get; set; }
        public MacroTemplate MacroTemplate { get; set; } 
        public Variable HostVariable { get; set; }
        public Variable ValueVariable { get; set; }

        public string[] ArgumentStrings { get; set; }
        public List<Variable> AllVariables { get; set; }

        public MacroCallExpansion(int macronumber, string macroname, Variable hostVariable, string[] argumentStrings)
        {
            MacroTemplate = MacroTemplateKeeper.GetMacroTemplate(macroname);
            HostVariable = hostVariable;
            InstanceNumber = macronumber;
            // The prefix ends in a space. For example, host "Sales", macro "SMOOTH" and number 2
            // give "Sales SMOOTH2 ", so a spec named "M$out" becomes "Sales SMOOTH2 out".
            InstanceName = HostVariable.Name + " " + macroname + InstanceNumber.ToString() + " ";
            ArgumentStrings = argumentStrings;
            AllVariables = new();
        }

        public void AddVariables()
        {
            // Without a Capsule parent nothing is created and AllVariables stays empty.
            if (HostVariable.Parent is not Capsule capsule)
                return;

            foreach (MacroVariableSpecification mvs in MacroTemplate.MacroVariables)
            {
                string name = mvs.Name.Replace("M$", InstanceName);

                // An exception while handling one specification skips only that specification; the
                // loop goes on with the rest.
                try
                {
                    string equation;
                    // InputNumber is 1-based. With three arguments, InputNumber 2 takes
                    // ArgumentStrings[1] as written, with no "M$" substitution. Zero or an
                    // out-of-range number falls back to the template expression.
                    if (mvs.InputNumber > 0 && mvs.InputNumber <= ArgumentStrings.Length)
                        equation = ArgumentStrings[mvs.InputNumber - 1];
                    else
                        equation = mvs.Expression.Replace("M$", InstanceName);

                    switch (mvs.VariableType)
                    {
                        case SynoLio.ModelTreeNodeType.Auxiliary:
                            // A variable of the same name and kind is reused and has its equation
                            // overwritten. If the name is missing or belongs to another kind, a
                            // new variable is made and passed to AddItem.
                            if (capsule.GetVariable(name) is not AuxiliaryVariable av)
                            {
                                av = new AuxiliaryVariable(name);
                                av.IsMacroVariable = true;
                                capsule?.AddItem(av);
                            }
                            av.EquationText = equation;
                            // Set again here so that reused variables are marked as well as new
                            // ones.
                            av.IsMacroVariable = true;
                            av.IsConstant = mvs.IsConstant;
                            AllVariables.Add(av);
                            break;
                        case SynoLio.ModelTreeNodeType.Flow:
                            if (capsule.GetVariable(name) is not FlowVariable fv)
                            {
                                fv = new FlowVariable(name);
                                fv.IsMacroVariable = true;
                                capsule.AddItem(fv);
                            }
                            fv.EquationText = equation;
                            fv.IsMacroVariable = true;
                            string fromstockname = mvs.FromStock;
                            string tostockname = mvs.ToStock;
                            // An empty endpoint leaves the flow's current FromStock or ToStock
                            // unchanged.
                            if (fromstockname.Length > 0)
                                fv.FromStock = fromstockname.Replace("M$", InstanceName);
                            if (tostockname.Length > 0)
                                fv.ToStock = tostockname.Replace("M$", InstanceName);
                            fv.IsConstant = mvs.IsConstant;
                            AllVariables.Add(fv);
                            break;
                        case SynoLio.ModelTreeNodeType.Stock:
                            if (capsule.GetVariable(name) is not StockVariable sv)
                            {
                                sv = new StockVariable(name);
                                sv.IsMacroVariable = true;
                                capsule.AddItem(sv);
                            }
                            sv.EquationText = equation;
                            sv.IsMacroVariable = true;
                            AllVariables.Add(sv);
                            break;
                    }
                }
                catch (Exception)
                {

                }
            }

        }
        /// <summary>
        /// Deletes by name from the host's current parent. If that parent is not a Capsule, the
        /// null-conditional call makes this a no-op.
        /// </summary>
        public void RemoveVariables()
        {
            if (AllVariables != null)
            {
                Capsule capsule = HostVariable.Parent as Capsule;
                foreach (Variable v in AllVariables)
                {
                    capsule?.RemoveVariable(v.Name);
                }
            }
        }
    }

    public class MacroTemplate
    {
        private string _resultVarName;

        public string Name { get; }
        public bool IsUserMacro { get; }
        /// <summary>
        /// Order here is the order in which AddVariables creates the variables.
        /// </summary>
        public List<MacroVariableSpecification> MacroVariables = new List<MacroVariableSpecification>();

        public MacroTemplate(string name, bool isUserMacro = false)
        {
            Name = name;
            IsUserMacro = isUserMacro;
        }

        public string ResultVarName
        {
            get
            {
                // Falls back to the template Name when no result name is set or it is empty.
                if (!String.IsNullOrEmpty(_resultVarName))
                    return _resultVarName;
                else
                    return Name;
            }
            set
            {
                _resultVarName = value;
            }
        }


        public void AddVariable(MacroVariableSpecification mvs)
        {
            MacroVariables.Add(mvs);
        }

        public void AddStock(string stockname, int inputnumber, string units, string initialequation)
        {
            // The initial equation fills the expression slot. Stocks get no endpoints and are
            // never marked constant.
            AddVariable(new MacroVariableSpecification(stockname, SynoLio.ModelTreeNodeType.Stock, inputnumber, units, initialequation, "", "",false));
        }

        public void AddFlow(string flowname, int inputnumber, string units, string equation, string fromstock, string tostock)
        {
            AddVariable(new MacroVariableSpecification(flowname, SynoLio.ModelTreeNodeType.Flow, inputnumber, units, equation, fromstock, tostock,false));
        }

        public void AddAuxiliary(string variablename, int inputnumber, string units="", string equation="")
        {
            AddVariable(new MacroVariableSpecification(variablename, SynoLio.ModelTreeNodeType.Auxiliary, inputnumber, units, equation, "", "",false));
        }


    }
}
