/*
 * Holds the templates that macro calls are expanded from: a fixed set of built-in stock-and-flow
 * structures and a replaceable set built from user macros. Each template is a list of variable
 * specifications named with an M$ prefix. In each specification, a positive InputNumber is the
 * 1-based position of a call argument, and 0 marks an internal variable whose equation refers to
 * others by their M$ names. The static constructor fills both case-insensitive tables before first
 * use. Callers add, remove or clear user templates, and GetMacroTemplate searches them before the
 * built-ins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;

namespace GarveRo.Macros
{
    public static class MacroTemplateKeeper
    {
        /// <summary>
        /// Keyed by macro name without regard to case; FunctionImportManager reads these templates
        /// to register each macro as a callable function.
        /// </summary>
        private static Dictionary<string, MacroTemplate> _builtinTemplates;
        private static Dictionary<string, MacroTemplate> _userMacroTemplates;

        /// <summary>
        /// Runs once before the first use of the class, so both tables and every built-in exist
        /// before any lookup.
        /// </summary>
        static MacroTemplateKeeper()
        {
            _builtinTemplates = new Dictionary<string, MacroTemplate>(StringComparer.InvariantCultureIgnoreCase);
            _userMacroTemplates = new Dictionary<string, MacroTemplate>(StringComparer.InvariantCultureIgnoreCase);
            CreateBuiltins();
        }

        private static void CreateBuiltins()
        {
            MacroTemplate mt;
            // These four specifications are shared. The same DelayFactor object goes to the
            // SMOOTH3, SMOOTH3I, DELAY3 and DELAY3I templates, and the three flow objects go to
            // both DELAY3 templates.
            MacroVariableSpecification flow1Spec = new MacroVariableSpecification("M$Flow1", ModelTreeNodeType.Flow, 0, "u", "(  M$Input  )", "", "M$Level1", false);
            // Flow1 feeds Level1 with the input from no stock, Flow2 moves Level1 into Level2 at
            // Level1 times the delay factor, and Flow3 likewise moves Level2 into Level3.
            MacroVariableSpecification flow2Spec = new MacroVariableSpecification("M$Flow2", ModelTreeNodeType.Flow, 0, "u", "( M$Level1 * M$DelayFactor )", "M$Level1", "M$Level2", false);
            MacroVariableSpecification flow3Spec = new MacroVariableSpecification("M$Flow3", ModelTreeNodeType.Flow, 0, "u", "( M$Level2 * M$DelayFactor )", "M$Level2", "M$Level3", false);
            // Splits the delay into three equal stages: with DelayTime 6 the factor is 0.5, so
            // each stage's time constant is 2.
            MacroVariableSpecification delayFactorSpec = new MacroVariableSpecification("M$DelayFactor", ModelTreeNodeType.Constant, 0, "u", "3.0 / M$DelayTime", isConstant: false);

            string macroName = "SMOOTHI";
            mt = new MacroTemplate(macroName, false);
            // The last argument is the stock's starting expression; SMOOTHI starts from its third
            // argument, while SMOOTH below starts from its input.
            mt.AddStock("M$SMOOTHI", 0, "", "M$InitialValue");
            // The inflow closes the gap to the input at 1/DelayTime per time unit: with Input 10,
            // a current value of 4 and DelayTime 2 it flows 3.
            mt.AddFlow("M$FlowIn", 0, "u", "( M$Input - M$SMOOTHI) / M$DelayTime", "", "M$SMOOTHI");
            mt.AddAuxiliary("M$Input", 1, "", "");
            mt.AddAuxiliary("M$DelayTime", 2, "", "");
            mt.AddAuxiliary("M$InitialValue", 3, "", "");
            _builtinTemplates.Add(macroName, mt);


            macroName = "SMOOTH";
            mt = new MacroTemplate(macroName, false);
            mt.AddStock("M$SMOOTH", 0, "", "M$Input");
            mt.AddFlow("M$FlowIn", 0, "u", "( M$Input - M$SMOOTH) / M$DelayTime", "", "M$SMOOTH");
            mt.AddAuxiliary("M$Input", 1, "", "");
            mt.AddAuxiliary("M$DelayTime", 2, "", "");
            _builtinTemplates.Add(macroName, mt);

            macroName = "SMOOTH3";
            mt = new MacroTemplate(macroName, false);
            mt.AddStock("M$SMOOTH3", 0, "", "M$Input");
            mt.AddStock("M$Level2", 0, "", "M$Input");
            mt.AddStock("M$Level1", 0, "", "M$Input");
            mt.AddAuxiliary("M$Input", 1, "", "");
            mt.AddAuxiliary("M$DelayTime", 2, "", "");
            mt.AddVariable(delayFactorSpec);
            // All three stages start at the input, so a constant input gives zero flow in every
            // stage at the outset.
            mt.AddFlow("M$Flow1", 0, "u", "( M$Input  - M$Level1  ) *  M$DelayFactor", "", "M$Level1");
            mt.AddFlow("M$Flow2", 0, "u", "( M$Level1 - M$Level2  ) *  M$DelayFactor", "", "M$Level2");
            mt.AddFlow("M$Flow3", 0, "u", "( M$Level2 - M$SMOOTH3 ) *  M$DelayFactor", "", "M$SMOOTH3");
            _builtinTemplates.Add(macroName, mt);

            macroName = "SMOOTH3I";
            mt = new MacroTemplate(macroName, false);
            mt.AddStock("M$SMOOTH3I", 0, "", "M$InitialValue");
            mt.AddStock("M$Level2", 0, "", "M$InitialValue");
            mt.AddStock("M$Level1", 0, "", "M$InitialValue");
            mt.AddAuxiliary("M$Input", 1, "", "");
            mt.AddAuxiliary("M$DelayTime", 2, "", "");
            mt.AddAuxiliary("M$InitialValue", 3, "", "");
            mt.AddVariable(delayFactorSpec);
            mt.AddFlow("M$Flow1", 0, "u", "(  M$Input   -  M$Level1  ) *  M$DelayFactor", "", "M$Level1");
            mt.AddFlow("M$Flow2", 0, "u", "(  M$Level1  -  M$Level2  ) *  M$DelayFactor", "", "M$Level2");
            mt.AddFlow("M$Flow3", 0, "u", "(  M$Level2  - M$SMOOTH3I ) *  M$DelayFactor", "", "M$SMOOTH3I");
            _builtinTemplates.Add(macroName, mt);

            macroName = "DELAY1";
            mt = new MacroTemplate(macroName, false);
            // The outflow drains M$LEVEL at LEVEL/DelayTime. Starting the level at Input times
            // DelayTime makes the outflow equal the input from the first step: Input 5 and
            // DelayTime 2 give a level of 10 and an outflow of 5.
            mt.AddFlow("M$DELAY1", 0, "", "M$LEVEL /  M$DelayTime", "M$LEVEL", "");
            mt.AddStock("M$LEVEL", 0, "", "M$Input * M$DelayTime");
            mt.AddAuxiliary("M$Input", 1, "", "");
            mt.AddAuxiliary("M$DelayTime", 2, "", "");
            mt.AddFlow("M$FlowIn", 0, "u", "M$Input", "", "M$LEVEL");
            _builtinTemplates.Add(macroName, mt);

            macroName = "DELAY1I";
            mt = new MacroTemplate(macroName, false);
            mt.AddFlow("M$DELAY1I", 0, "", "M$LEVEL /  M$DelayTime", "M$LEVEL", "");
            mt.AddStock("M$LEVEL", 0, "", "M$InitialValue * M$DelayTime");
            mt.AddAuxiliary("M$Input", 1, "", "");
            mt.AddAuxiliary("M$DelayTime", 2, "", "");
            mt.AddAuxiliary("M$InitialValue", 3, "", "");
            mt.AddFlow("M$FlowIn", 0, "u", "M$Input", "", "M$LEVEL");
            _builtinTemplates.Add(macroName, mt);

            macroName = "DELAY3";
            mt = new MacroTemplate(macroName, false);
            // Level3 starts at a third of Input times DelayTime and the other two levels copy it.
            // With Input 4 and DelayTime 6 each level holds 8, and 8 times the factor 0.5 is 4, so
            // every stage passes on exactly the input.
            mt.AddFlow("M$DELAY3", 0, "", "M$Level3  * M$DelayFactor", "M$Level3", "");
            mt.AddStock("M$Level3", 0, "", "(M$Input * M$DelayTime) / 3");
            mt.AddStock("M$Level2", 0, "", "M$Level3");
            mt.AddStock("M$Level1", 0, "", "M$Level3");
            mt.AddAuxiliary("M$Input", 1, "", "");
            mt.AddAuxiliary("M$DelayTime", 2, "", "");
            mt.AddVariable(delayFactorSpec);
            mt.AddVariable(flow1Spec);
            mt.AddVariable(flow2Spec);
            mt.AddVariable(flow3Spec);
            _builtinTemplates.Add(macroName, mt);

            macroName = "DELAY3I";
            mt = new MacroTemplate(macroName, false);
            mt.AddAuxiliary("M$Input", 1, "", "");
            mt.AddAuxiliary("M$DelayTime", 2, "", "");
            mt.AddAuxiliary("M$InitialValue", 3, "", "");
            mt.AddFlow("M$DELAY3I", 0, "", "M$Level3 * M$DelayFactor", "M$Level3", "");
            // Same arrangement as DELAY3, with InitialValue in place of Input for the starting
            // levels.
            mt.AddStock("M$Level3", 0, "", "(M$InitialValue * M$DelayTime) / 3");
            mt.AddStock("M$Level2", 0, "", "M$Level3");
            mt.AddStock("M$Level1", 0, "", "M$Level3");
            mt.AddVariable(delayFactorSpec);
            mt.AddVariable(flow1Spec);
            mt.AddVariable(flow2Spec);
            mt.AddVariable(flow3Spec);
            _builtinTemplates.Add(macroName, mt);

            macroName = "TRND";
            mt = new MacroTemplate(macroName, false);
            mt.AddAuxiliary("M$Input", 1, "", "");
            mt.AddAuxiliary("M$Time To Perceive Trend", 2, "", "");
            mt.AddAuxiliary("M$Time To Establish Reference Condition", 3, "", "");
            mt.AddAuxiliary("M$Initial Trend", 4, "", "");
            mt.AddAuxiliary("M$ Ratio Of Perception ToRecognition Time", 5, "", "");

            mt.AddStock("M$TRND", 0, "", "M$Initial Trend");
            mt.AddFlow("M$TRNDFLOW", 0, "", "( M$Reference Trend - M$TRND)/ M$Time To Perceive Trend", "", "M$TRND");

            // The time to perceive the present condition is the reference time multiplied by the
            // fifth argument.
            mt.AddAuxiliary("M$Time To Perceive Present Condition", 0, "", "M$Time To Establish Reference Condition * M$ Ratio Of Perception ToRecognition Time");
            mt.AddAuxiliary("M$Reference Trend", 0, "", "ZIDZ(ZIDZ( M$Perceived Present Condition - M$Reference Condition , M$Reference Condition ), M$Time To Establish Reference Condition )");

            // Starts the perceived condition so that the initial trend holds: with Input 110, a
            // perception time of 1 and an initial trend of 0.1 it starts at 100.
            mt.AddStock("M$Perceived Present Condition", 0, "", " M$Input / ( 1.0 + M$Time To Perceive Present Condition * M$Initial Trend )");
            mt.AddFlow("M$Perceived Present Condition Flow", 0, "", "(M$Input-M$Perceived Present Condition)/M$Time To Perceive Present Condition", "", "M$Perceived Present Condition");

            // The reference condition is projected back from the perceived value the same way,
            // using the reference time.
            mt.AddStock("M$Reference Condition", 0, "", "M$Perceived Present Condition / ( 1.0 +  M$Time To Establish Reference Condition * M$Initial Trend )");
            mt.AddFlow("M$Reference Condition Flow", 0, "", "( M$Perceived Present Condition - M$Reference Condition )/M$Time To Establish Reference Condition", "", "M$Reference Condition");

            _builtinTemplates.Add(macroName, mt);

            macroName = "FORECAST";
            mt = new MacroTemplate(macroName, false);
            mt.AddAuxiliary("M$Input", 1, "", "");
            mt.AddAuxiliary("M$Average Time", 2, "", "");
            mt.AddAuxiliary("M$Horizon", 3, "", "");
            mt.AddAuxiliary("M$TRND", 0, "", "ZIDZ(M$Input - M$Average Trend , ABS(M$Average Trend * M$Average Time) )");
            // Extrapolates the input over the horizon: with Input 10, a trend of 0.05 and a
            // horizon of 4 the result is 10 × 1.2 = 12.
            mt.AddAuxiliary("M$FORECAST", 0, "", "M$Input * ( 1.0 + ( M$TRND * M$Horizon ))");
            mt.AddStock("M$Average Trend", 0, "", "M$Input");
            mt.AddFlow("M$FlowIn", 0, "u", "( M$Input  - M$Average Trend )/ M$Average Time", "", "M$Average Trend");
            _builtinTemplates.Add(macroName, mt);

            macroName = "TREND";
            mt = new MacroTemplate(macroName, false);
            mt.AddAuxiliary("M$Input", 1, "", "");
            mt.AddAuxiliary("M$Average Time", 2, "", "");
            mt.AddAuxiliary("M$InitialValue", 3, "", "");
            mt.AddAuxiliary("M$TREND", 0, "", "ZIDZ( M$Input - M$Average Trend, M$Average Time  * ABS(  M$Average Trend  ))");
            // With Input 12, an initial trend of 0.1 and Average Time 2, the average starts at 12
            // / 1.2 = 10.
            mt.AddStock("M$Average Trend", 0, "", "M$Input/(1 + M$InitialValue * M$Average Time)");
            mt.AddFlow("M$FlowIn", 0, "u", "(M$Input - M$Average Trend  )/  M$Average Time", "", "M$Average Trend");
            _builtinTemplates.Add(macroName, mt);

            macroName = "NPVE";
            mt = new MacroTemplate(macroName, false);
            mt.AddAuxiliary("M$Stream", 1, "", "");
            mt.AddAuxiliary("M$Discount Rate", 2, "", "");
            mt.AddAuxiliary("M$InitialValue", 3, "", "");
            mt.AddAuxiliary("M$Factor", 4, "", "");
            // The discount factor is drained at its own value times this multiplier, so for a
            // positive rate it shrinks over the run.
            mt.AddAuxiliary("M$Discount Multiplier", 0, "u", " M$Discount Rate/ (1.0 + (M$Discount Rate * Model.Time Step))");
            // NPVE starts the factor one period discounted; a rate of 0.1 gives 1 - 0.1/1.1 ≈
            // 0.909, whereas NPV below starts it at 1.
            mt.AddStock("M$Discount Factor", 0, "", "1 - (M$Discount Rate/(1+M$Discount Rate))");
            mt.AddFlow("M$Discount Factor Flow", 0, "u", "M$Discount Factor *  M$Discount Multiplier", "M$Discount Factor", "");
            mt.AddStock("M$NPV Accumulator", 0, "", "M$InitialValue");
            mt.AddFlow("M$NPV Accumulator Flow", 0, "u", "M$Discount Factor *  M$Stream", "", "M$NPV Accumulator");
            // Adds the current step's discounted stream to the accumulated total, then scales the
            // sum by the fourth argument.
            mt.AddAuxiliary("M$NPVE", 0, "", "(M$NPV Accumulator + ( M$Stream * M$Discount Factor * Model.Time Step))*M$Factor");
            _builtinTemplates.Add(macroName, mt);

            macroName = "NPV";
            mt = new MacroTemplate(macroName, false);
            mt.AddAuxiliary("M$Stream", 1, "", "");
            mt.AddAuxiliary("M$Discount Rate", 2, "", "");
            mt.AddAuxiliary("M$InitialValue", 3, "", "");
            mt.AddAuxiliary("M$Factor", 4, "", "");
            mt.AddAuxiliary("M$Discount Multiplier", 0, "u", " M$Discount Rate/ (1.0 + (M$Discount Rate * Model.Time Step))");
            mt.AddStock("M$Discount Factor", 0, "", "1");
            mt.AddFlow("M$Discount Factor Flow", 0, "u", "M$Discount Factor *  M$Discount Multiplier", "M$Discount Factor", "");
            mt.AddStock("M$NPV Accumulator", 0, "", "M$InitialValue");
            mt.AddFlow("M$NPV Accumulator Flow", 0, "u", "M$Discount Factor *  M$Stream", "", "M$NPV Accumulator");
            mt.AddAuxiliary("M$NPV", 0, "", "(M$NPV Accumulator + ( M$Stream * M$Discount Factor * Model.Time Step))*M$Factor");
            _builtinTemplates.Add(macroName, mt);
        }


        /// <summary>
        /// Exposes the dictionary's live value collection, not a copy.
        /// </summary>
        public static IEnumerable<MacroTemplate> BuiltinTemplates => _builtinTemplates.Values;

        /// <summary>
        /// Returns null when neither table holds the name; a user template hides a built-in of the
        /// same name.
        /// </summary>
        public static MacroTemplate GetMacroTemplate(string macroname)
        {
            MacroTemplate returnval = null;
            if (!_userMacroTemplates.TryGetValue(macroname, out returnval))
            {
                _builtinTemplates.TryGetValue(macroname, out returnval);
            }
            return returnval;
        }

        public static void ClearUserMacroTemplates()
        {
            _userMacroTemplates.Clear();
        }

        public static bool RemoveUserMacroTemplate(string macroName)
        {
            return _userMacroTemplates.Remove(macroName);
        }




        /// <summary>
        /// Re-adding a name replaces the earlier template; each variable of the macro becomes one
        /// specification through MakeSpecForVar.
        /// </summary>
        public static void AddUserMacroTemplate(VUserMacro userMacro)
        {
            string macroName = userMacro.Name;
            MacroTemplate mt = new MacroTemplate(macroName, true);
            mt.ResultVarName = userMacro.ValueVarName;

            foreach (GarveRo.Variable v in userMacro.AllVariables)
            {
                mt.AddVariable(MakeSpecForVar(v));
            }
            _userMacroTemplates[macroName] = mt;
        }

        private static MacroVariableSpecification MakeSpecForVar(GarveRo.Variable variable)
        {
            VUserMacro um = variable.Parent as VUserMacro;
            // Inputs are numbered by their 1-based position in InputVarNames and every other
            // variable gets 0; with inputs a and b, variable b gets 2.
            int ix = um.InputVarNames.Contains(variable.Name) ? 1 + um.InputVarNames.IndexOf(variable.Name) : 0;
            string name = "M$" + variable.Name;

            
            // Rewrites the equation so that it refers to the M$-prefixed names used inside the
            // template.
            string expr = ExprWithVarPrefixes(variable.EquationText, variable.Parent as GarveRo.Capsule);
            // Variables that are not flows give empty stock names; non-empty names get the same M$
            // prefix as the variables so they match within the template.
            string fromStock = (variable as  GarveRo.FlowVariable)?.FromStock ?? "";
            if (fromStock != "")
            {
                fromStock = "M$" + fromStock;
            }
            string toStock = (variable as GarveRo.FlowVariable)?.ToStock ?? "";
            if (toStock != "")
            {
                toStock = "M$" + toStock;
            }
            bool isConstant = variable.IsConstant;
            return new MacroVariableSpecification(name, variable.TargetTreeNodeType, ix, variable.Units, expr, fromStock, toStock, isConstant);
        }

        private static string ExprWithVarPrefixes(string origExpr, GarveRo.Capsule context)
        {
            if (string.IsNullOrWhiteSpace(origExpr)) return origExpr;
            string result = origExpr;

            var parseResult = Parsing.ParseEngine.ParseForStatement(origExpr, context.ParentModel(), context);
            // Tokens are handled from the end of the text backward so that each insertion leaves
            // earlier start indices valid. For a + b, b at 4 gives a + M$b, then a at 0 gives M$a
            // + M$b; going forward, the first insertion would shift b to 6.
            foreach (var tokeninfo in parseResult.TokenArray.OrderByDescending(tok=>tok.StartIndex))
            {
                if (tokeninfo.ObjectIdentifierType == SynoLio.ObjectIdentifierType.Variable)
                {
                    // A variable token right after a . token is a member name, such as the part
                    // after Model., and gets no prefix; the index check covers the first token,
                    // which has no predecessor.
                    if (tokeninfo.VTokenIndex==0 || parseResult.TokenArray[tokeninfo.VTokenIndex - 1].Text!=".")
                    result = result.Insert(tokeninfo.StartIndex, "M$");
                }
            }

            return result;
        }




    }



    /// <summary>
    /// Plain data for one macro variable; the from- and to-stock names default to empty and
    /// IsConstant to false.
    /// </summary>
    public class MacroVariableSpecification
    {
        public string Name { get; set; }
        public SynoLio.ModelTreeNodeType VariableType { get; set; }
        /// <summary>
        /// A positive value is the 1-based argument position; 0 marks an internal variable.
        /// </summary>
        public int InputNumber { get; set; }
        public string Units { get; set; }
        public string Expression { get; set; }
        public string FromStock { get; set; }
        public string ToStock { get; set; }
        public bool IsConstant { get; set; }

        public MacroVariableSpecification(string variablename, SynoLio.ModelTreeNodeType nodetype, int inputnumber, string units, string expression,string fromStock="", string toStock="", bool isConstant=false)
        {
            this.Name = variablename;
            this.VariableType = nodetype;
            this.InputNumber = inputnumber;
            this.Units = units;
            this.Expression =  expression;
            this.FromStock = fromStock;
            this.ToStock = toStock;
            this.IsConstant = isConstant;
        }
    }
}
