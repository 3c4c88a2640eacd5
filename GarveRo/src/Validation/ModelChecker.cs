using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using GarveRo.Calculation;
using GarveRo.Checking;
using GarveRo.Macros;
using GarveRo.Parsing;
using SynoLio;
using SynoLio.Naming;

namespace GarveRo.Validation
{
    /// <summary>
    /// Checks a model's items: parses their expressions into compilable text and causes, reports
    /// what is wrong in the model's error list, and orders the model's variables for a run.
    /// </summary>
    public class ModelChecker
    {
        private readonly Model _model;

        public ModelChecker(Model model)
        {
            _model = model;
        }

        /// <summary>
        /// Whether sequencing reports possible circularities as information.
        /// </summary>
        public bool WarnForSequenceCircularity { get; set; }

        /// <summary>
        /// Whether names that an equation uses without a link to its item on the diagram are
        /// reported as warnings.
        /// </summary>
        public bool WarnForInitialLinkMismatches { get; set; }

        #region Checking items

        /// <summary>
        /// Checks every item of every capsule. Flows come first, so that stocks find the flows
        /// that fill and drain them.
        /// </summary>
        public void CheckWholeModel()
        {
            var capsules = _model.AllCapsules.ToList();
            // Macro variables are checked with the variable whose macro call they expand.
            var variables = capsules.SelectMany(c => c.AllVariables).Where(v => !v.IsMacroVariable).ToList();
            CheckItems(variables.OfType<FlowVariable>().Cast<IModelTreeNode>()
                .Concat(variables.Where(v => !(v is FlowVariable)))
                .Concat(capsules.SelectMany(c => c.AllAttributes.Cast<IModelTreeNode>().Concat(c.AllReferences).Concat(c.AllTriggers)))
                .Concat(capsules).ToList());
            ListActionPrerequisites();
        }

        /// <summary>
        /// Lists in the model's ActionPrerequisites what each action's expressions read, and what
        /// that reads in turn, down to stocks (known at the start of a time step); each item once
        /// an action.
        /// </summary>
        private void ListActionPrerequisites()
        {
            var table = _model.ActionPrerequisites;
            table.Clear();
            foreach (var action in _model.AllCapsules.OfType<VAction>())
            {
                table.AddContext(0, action.Name);
                AddPrerequisites(table, action, 1, new HashSet<ICausalTreeNode> { action });
            }
        }

        private static void AddPrerequisites(ActionPrerequisitesTable table, ICausalTreeNode item, int depth, HashSet<ICausalTreeNode> listed)
        {
            foreach (var cause in item.AllCauses.Select(c => c.MyCausalElement).ToList())
            {
                if (cause == null || !listed.Add(cause))
                    continue;
                table.AddVariable(depth, cause.FullName);
                if (!(cause is StockVariable))
                    AddPrerequisites(table, cause, depth + 1, listed);
            }
        }

        public void CheckItems(IEnumerable<IModelTreeNode> items)
        {
            foreach (var item in items)
                CheckItem(item);
        }

        /// <summary>
        /// Removes the item's old errors, then parses its expressions, stores their compilable
        /// text and causes, and reports what the parses found.
        /// </summary>
        public void CheckItem(IModelTreeNode item)
        {
            RemoveErrorsFor(item);
            switch (item)
            {
                case Variable variable:
                    CheckVariable(variable);
                    break;
                case VAttribute attribute when !string.IsNullOrWhiteSpace(attribute.EquationText):
                    var attributeResult = Parse(attribute, "Equation", attribute.EquationText, ParseEngine.ParseForTextExpression);
                    attribute.CompilableEquationText = attributeResult?.GeneratedCode;
                    attribute.CompilableEquationTextCauses = attributeResult?.Causes ?? new List<string>();
                    SetCauses(attribute, attribute.PrimaryEquationCauses, attributeResult);
                    break;
                case VReference reference:
                    foreach (var key in reference.Conditions.Keys.Where(k => !string.IsNullOrWhiteSpace(reference.Conditions[k].UserText)).ToList())
                        reference.Conditions[key] = Compiled(reference, "Condition " + key, reference.Conditions[key], ParseEngine.ParseForTextExpression);
                    break;
                case Trigger trigger:
                    var triggerResult = Parse(trigger, "Condition", trigger.ConditionExpression, ParseEngine.ParseForLogicalExpression);
                    trigger.CompilableConditionExpression = triggerResult?.GeneratedCode;
                    trigger.CompilableConditionExpressionCauses = triggerResult?.Causes ?? new List<string>();
                    SetCauses(trigger, trigger.PrimaryEquationCauses, triggerResult);
                    if (string.IsNullOrEmpty(trigger.ActionRefToInvoke))
                        break;
                    if (trigger.GetInvokedAction() == null)
                        Report(trigger, VErrorStatus.Error, "Invokes the unknown action \"" + trigger.ActionRefToInvoke + "\"");
                    trigger.CompilableActionRefToInvoke = string.Join(".", trigger.ActionRefToInvoke.Split('.').Select(p => p.FromUserInputForm()));
                    break;
                case VAction action:
                    CheckAction(action);
                    break;
            }
            UpdateModelErrorStatus();
        }

        private void CheckVariable(Variable variable)
        {
            SetCauses(variable, variable.PrimaryEquationCauses, null);
            SetCauses(variable, variable.InitialEquationCauses, null);
            variable.IsActiveInitial = false;
            if (variable is AggregateVariable aggregate)
            {
                aggregate.IfEmptyExpression = Compiled(aggregate, "If empty", aggregate.IfEmptyExpression, ParseEngine.ParseForNumericExpression);
                aggregate.NumberRequired = Compiled(aggregate, "Number required", aggregate.NumberRequired, ParseEngine.ParseForNumericExpression);
                aggregate.StartOfRange = Compiled(aggregate, "Start of range", aggregate.StartOfRange, ParseEngine.ParseForNumericExpression);
                aggregate.EndOfRange = Compiled(aggregate, "End of range", aggregate.EndOfRange, ParseEngine.ParseForNumericExpression);
                aggregate.AddCauseFromBase();
                if (string.IsNullOrWhiteSpace(aggregate.EquationText))
                    return;
            }
            // Built-in, data and table function values do not come from an equation.
            else if (variable.IsBuiltIn || variable.IsDataVariable || variable is TableFunction)
                return;
            // A surrogate that its action leaves empty sets nothing.
            if (variable.Parent is VAction && variable.Name.Contains(VarNameNormalizer.RelationshipItemSeparatorChar) && string.IsNullOrWhiteSpace(variable.EquationText))
            {
                variable.CompilableEquationText = null;
                return;
            }

            var result = Parse(variable, "Equation", ExpandMacros(variable, out IParseResults original), ParseEngine.ParseForNumericExpression);
            variable.PrimaryExpressionParseResults = result;
            variable.ContainsDynamicFunction = result?.ContainsDynamicFunction ?? false;
            variable.ContainsRandomFunction = result?.ContainsRandomFunction ?? false;

            // A whole equation "ActiveInitial(active, initial)" runs on its first argument and
            // starts from its second.
            var tree = (result as ParseResults)?.ParseTree;
            var activeInitial = tree == null ? null : ActiveInitialCall(tree);
            if (activeInitial != null && activeInitial.GetText() == tree.GetText().Replace("<EOF>", ""))
            {
                variable.IsActiveInitial = true;
                variable.EquationTextPrimaryEquation = TextOf(activeInitial.expr(0), variable.EquationText);
                variable.EquationTextActiveInitial = TextOf(activeInitial.expr(1), variable.EquationText);
                result = Parse(variable, "Active value", variable.EquationTextPrimaryEquation, ParseEngine.ParseForNumericExpression);
                var initial = Parse(variable, "Initial value", variable.EquationTextActiveInitial, ParseEngine.ParseForNumericExpression);
                variable.CompiledActiveInitialText = initial?.GeneratedCode;
                SetCauses(variable, variable.InitialEquationCauses, initial);
            }
            variable.CompilableEquationText = result?.GeneratedCode;
            SetCauses(variable, variable.PrimaryEquationCauses, variable.ContainsMacroVariable ? original : result);
            SetCauses(variable, variable.AfterMacroCauses, variable.ContainsMacroVariable ? result : null);
            variable.ReferencedVariables = variable.PrimaryEquationCauses.Where(c => c.MyVariable != null && c.ReferenceName != "").Select(c => c.MyVariable).ToList();

            if (variable is StockVariable stock)
            {
                foreach (var flow in _model.AllCapsules.SelectMany(c => c.AllFlowVariables))
                    AddFlowCause(flow, stock);
            }
            if (variable is FlowVariable flowVariable)
            {
                flowVariable.FromStockVariable = FlowEnd(flowVariable, "From stock", flowVariable.FromStock, out string fromStock);
                flowVariable.CompilableFromStock = fromStock;
                flowVariable.ToStockVariable = FlowEnd(flowVariable, "To stock", flowVariable.ToStock, out string toStock);
                flowVariable.CompilableToStock = toStock;
                AddFlowCause(flowVariable, flowVariable.FromStockVariable);
                AddFlowCause(flowVariable, flowVariable.ToStockVariable);
            }

            if (WarnForInitialLinkMismatches && result != null)
            {
                foreach (var name in result.GetUnlinkedIdentifiers(variable))
                    Report(variable, VErrorStatus.Warning, "\"" + name.Text + "\" is used in the equation but not linked on the diagram", VModelDefinitionError.Kind.DiagramLinkMismatch);
            }
        }

        /// <summary>
        /// Drops the macro expansions of an earlier check, expands each macro call of the
        /// equation into variables beside the variable, checks them, and gives the equation with
        /// each call replaced by the name of the call's result variable.
        /// </summary>
        private string ExpandMacros(Variable variable, out IParseResults original)
        {
            RemoveErrorsForMany(variable.MacroExpansions.Values.SelectMany(e => e.AllVariables).ToList());
            variable.RemoveMacroExpansions();
            variable.ContainsMacroVariable = false;
            string text = variable.EquationText ?? "";
            try
            {
                original = ParseEngine.ParseForNumericExpression(text, _model, variable.Parent);
            }
            catch (Exception)
            {
                original = null;
                return text;
            }
            var calls = new List<VentityParser.FunctionContext>();
            FindMacroCalls(((ParseResults)original).ParseTree, calls);
            var added = new List<Variable>();
            string expanded = text;
            for (int number = calls.Count; number > 0; number--)
            {
                var call = calls[number - 1];
                string instance = variable.AddOrUpdateMacroExpansion(number, call.funcName.GetText().Trim(),
                    call.expr().Select(a => TextOf(a, text)).ToArray(), added, out string resultName);
                expanded = expanded.Substring(0, call.Start.StartIndex) + instance + resultName + expanded.Substring(call.Stop.StopIndex + 1);
            }
            variable.ContainsMacroVariable = calls.Any();
            variable.EquationTextBeforeMacroSubstition = text;
            variable.EquationTextWithMacroSubstitution = expanded;
            CheckItems(added);
            return expanded;
        }

        /// <summary>
        /// The calls of built-in or user macros, outermost first in the order they are written; a
        /// call inside a macro's argument is expanded with the argument's variable.
        /// </summary>
        private void FindMacroCalls(IParseTree node, List<VentityParser.FunctionContext> calls)
        {
            if (node is VentityParser.FunctionContext call && call.funcName != null)
            {
                string name = call.funcName.GetText().Trim();
                var userMacro = _model.MacroByName(name);
                if (userMacro != null)
                    MacroTemplateKeeper.AddUserMacroTemplate(userMacro);
                if (MacroTemplateKeeper.GetMacroTemplate(name) != null)
                {
                    calls.Add(call);
                    return;
                }
            }
            for (int i = 0; i < node.ChildCount; i++)
                FindMacroCalls(node.GetChild(i), calls);
        }

        /// <summary>
        /// The stock a flow end names, with the compilable name of the stock (its compiled
        /// reading without the _CURRENT suffix); null and empty when the end is open.
        /// </summary>
        private StockVariable FlowEnd(FlowVariable flow, string what, string stockText, out string compilableStock)
        {
            compilableStock = "";
            if (string.IsNullOrWhiteSpace(stockText))
                return null;
            var result = Parse(flow, what, stockText, ParseEngine.ParseForNumericExpression);
            var stock = result?.TokenArray.LastOrDefault(t => t.ModelTreeNode != null)?.ModelTreeNode as StockVariable;
            if (stock == null)
            {
                Report(flow, VErrorStatus.Error, what + ": \"" + stockText + "\" is not a stock");
                return null;
            }
            compilableStock = result.GeneratedCode.Replace(CodeGenerator.STOCKVARIABLE_SUFFIX, "");
            return stock;
        }

        /// <summary>
        /// Records a flow as an in- or outflow cause of the stock it fills or drains.
        /// </summary>
        private static void AddFlowCause(FlowVariable flow, StockVariable stock)
        {
            if (stock == null)
                return;
            if (flow.ToStockVariable == stock)
                stock.PrimaryEquationCauses.Add(new Cause(CausalType.InFlow, "", flow));
            if (flow.FromStockVariable == stock)
                stock.PrimaryEquationCauses.Add(new Cause(CausalType.OutFlow, "", flow));
        }

        private void CheckAction(VAction action)
        {
            action.CompilableNumberToCreate = Compile(action, "Number to create", action.NumberToCreate, ParseEngine.ParseForNumericExpression);
            action.CompilableCollectionFilter = Compile(action, "Collection filter", action.CollectionFilter, ParseEngine.ParseForLogicalExpression);
            action.CompilableProcessWhileCondition = Compile(action, "While condition", action.ProcessWhileCondition, ParseEngine.ParseForLogicalExpression);
            action.CompilableSortBy = Compile(action, "Sort by", action.SortBy, ParseEngine.ParseForNumericExpression);
            action.CompilableMaximumToSelect = Compile(action, "Maximum to select", action.MaximumToSelect, ParseEngine.ParseForNumericExpression);
            foreach (var key in action.EntityKeyAttributeValues.Keys.Where(k => !string.IsNullOrWhiteSpace(action.EntityKeyAttributeValues[k].UserText)).ToList())
                action.EntityKeyAttributeValues[key] = Compiled(action, "Key " + key, action.EntityKeyAttributeValues[key], ParseEngine.ParseForTextExpression);
            // an Allocate action reads its first allocation config, a Market action both and its price
            if (action.ActionType == ActionTypes.Market)
                action.MarketPrice = Compiled(action, "Market price", action.MarketPrice, ParseEngine.ParseForNumericExpression);
            for (var i = 0; i < (action.ActionType == ActionTypes.Market ? 2 : action.ActionType == ActionTypes.Allocate ? 1 : 0); i++)
            {
                var cfg = action.GetAllocationConfig(i);
                cfg.Quantity = Compiled(action, "Quantity", cfg.Quantity, ParseEngine.ParseForNumericExpression);
                cfg.RequestedAmount = Compiled(action, "Requested amount", cfg.RequestedAmount, ParseEngine.ParseForNumericExpression);
                cfg.RequestPriority = Compiled(action, "Request priority", cfg.RequestPriority, ParseEngine.ParseForNumericExpression);
                cfg.StandardDeviation = Compiled(action, "Standard deviation", cfg.StandardDeviation, ParseEngine.ParseForNumericExpression);
                cfg.DemandCurve = Compiled(action, "Demand curve", cfg.DemandCurve, ParseEngine.ParseForNumericExpression);
                cfg.ResultVariable = Compiled(action, "Result variable", cfg.ResultVariable, ParseEngine.ParseForNumericExpression);
            }
            try
            {
                action.ClearCauses();
                action.AddCausesForAction();
            }
            catch (Exception e)
            {
                Report(action, VErrorStatus.Error, "Causes could not be found: " + e.Message);
            }
        }

        /// <summary>
        /// The compiled text of an expression that is set; null when it is empty.
        /// </summary>
        private string Compile(IModelTreeNode item, string what, string text, Func<string, IModelTreeNode, IModelTreeNode, IParseResults> parse)
        {
            return string.IsNullOrWhiteSpace(text) ? null : Parse(item, what, text, parse)?.GeneratedCode;
        }

        private VExpressionText Compiled(IModelTreeNode item, string what, VExpressionText expression, Func<string, IModelTreeNode, IModelTreeNode, IParseResults> parse)
        {
            return new VExpressionText(expression.UserText, Compile(item, what, expression.UserText, parse));
        }

        /// <summary>
        /// Parses text in the capsule that holds the item (an action's own expressions in the
        /// action) and reports its errors, unknown names and unknown functions; a parse that
        /// throws is reported and gives null.
        /// </summary>
        private IParseResults Parse(IModelTreeNode item, string what, string text, Func<string, IModelTreeNode, IModelTreeNode, IParseResults> parse)
        {
            var result = Parse(item, what, text, parse, out var errors);
            foreach (var error in errors)
                Report(item, VErrorStatus.Error, error);
            return result;
        }

        /// <summary>
        /// Parses one expression of an item as the check does, without reporting: errors gets a
        /// line for each fault the check would report. An editor asks this before it commits.
        /// </summary>
        public IParseResults Parse(IModelTreeNode item, string what, string text, Func<string, IModelTreeNode, IModelTreeNode, IParseResults> parse, out List<string> errors)
        {
            errors = new List<string>();
            IParseResults result;
            try
            {
                result = parse(text, _model, item as VAction ?? item.Parent);
            }
            catch (Exception e)
            {
                errors.Add(what + ": " + e.Message);
                return null;
            }
            errors.AddRange(result.Errors.Select(error => what + ": " + error.Message + " at position " + error.Position));
            errors.AddRange(result.UnrecognizedIdentifiers.Select(name => what + ": unknown name \"" + name.Text + "\""));
            errors.AddRange(result.UnrecognizedFunctionNames.Select(name => what + ": unknown function \"" + name.Text + "\""));
            return result;
        }

        /// <summary>
        /// Replaces a cause set with the variables, attributes and triggers a parse names, each
        /// bound through the reference written before it, and moves the element's uses along.
        /// </summary>
        private static void SetCauses(VCausalElement element, HashSet<Cause> causes, IParseResults result)
        {
            foreach (var used in causes.Select(c => c.MyCausalElement).OfType<VCausalElement>())
                foreach (var key in used.Uses.Where(u => u.Value.MyCausalElement == element).Select(u => u.Key).ToList())
                    used.RemoveUse(key);
            causes.Clear();
            string referenceName = "";
            foreach (var token in result?.TokenArray ?? new ITokenInfo[0])
            {
                if (token.ModelTreeNode is VReference reference)
                    referenceName = reference.Name;
                else if (token.ModelTreeNode is VCausalElement cause)
                {
                    causes.Add(new Cause(CausalType.Information, referenceName, cause));
                    cause.AddUse(CausalType.Information, cause.Parent == element.Parent ? "" : ((IHasName)element.Parent)?.Name, element);
                    referenceName = "";
                }
            }
        }

        private static VentityParser.FunctionContext ActiveInitialCall(IParseTree node)
        {
            if (node is VentityParser.FunctionContext call && call.funcName?.GetText().Trim().Equals("ActiveInitial", StringComparison.OrdinalIgnoreCase) == true && call.expr().Length == 2)
                return call;
            for (int i = 0; i < node.ChildCount; i++)
            {
                var found = ActiveInitialCall(node.GetChild(i));
                if (found != null)
                    return found;
            }
            return null;
        }

        private static string TextOf(ParserRuleContext context, string text)
        {
            return text.Substring(context.Start.StartIndex, context.Stop.StopIndex - context.Start.StartIndex + 1);
        }

        #endregion

        #region Units

        /// <summary>
        /// With units checking on, reports variables without units and constants without
        /// dimension, at the severities the model sets for them.
        /// </summary>
        public void CheckUnits()
        {
            _model.ErrorKeeper.ClearErrorsWhere(e => (e as VModelDefinitionError)?.ErrorType == VModelDefinitionError.Kind.Units);
            if (_model.UnitsCheckingEnabled)
            {
                foreach (var variable in _model.AllEntityTypesAndCollections.SelectMany(c => c.AllVariables).Where(v => !v.IsBuiltIn && !v.IsMacroVariable))
                {
                    if (string.IsNullOrWhiteSpace(variable.Units))
                        Report(variable, _model.ErrStatusForMissingUnits, "Has no units", VModelDefinitionError.Kind.Units);
                    else if (variable.IsConstant && variable.Units.Trim().Equals("dmnl", StringComparison.OrdinalIgnoreCase))
                        Report(variable, _model.ErrStatusForDmnlConsts, "Is a constant without dimension", VModelDefinitionError.Kind.Units);
                }
            }
            UpdateModelErrorStatus();
        }

        #endregion

        #region Errors

        public void RemoveErrorsFor(IModelTreeNode item)
        {
            _model.ErrorKeeper.ClearErrorsWhere(e => (e as VModelDefinitionError)?.SourceItem == item);
            item.ClearErrorStatus();
            UpdateModelErrorStatus();
        }

        public void RemoveErrorsForMany(IEnumerable<IModelTreeNode> items)
        {
            foreach (var item in items)
                RemoveErrorsFor(item);
        }

        /// <summary>
        /// One line per error: where it is, its severity and its description.
        /// </summary>
        public string GetErrorsAsString()
        {
            return string.Join(Environment.NewLine, _model.ErrorKeeper.AllErrors.Select(e => e.SourceDescription + " " + e));
        }

        private void Report(IModelTreeNode item, VErrorStatus severity, string message, VModelDefinitionError.Kind kind = VModelDefinitionError.Kind.Unspecified)
        {
            if (severity == VErrorStatus.None)
                return;
            _model.ErrorKeeper.Add(new VModelDefinitionError(severity, message, item, kind));
            item.UpdateErrorStatus(severity);
        }

        /// <summary>
        /// The model's status is the highest severity in its error list.
        /// </summary>
        private void UpdateModelErrorStatus()
        {
            _model.ErrorStatus = _model.ErrorKeeper.AllErrors.Select(e => e.Severity).DefaultIfEmpty(VErrorStatus.None).Max();
        }

        #endregion

        #region Sequencing

        /// <summary>
        /// Checks the whole model, then orders the variables of the entity types, collections and
        /// actions: calculation groups round by round over all capsules with one sequence counter
        /// (what no round can order is calculated on demand), initialization groups the same way,
        /// the stocks' flow updates and the actions' own sequences.
        /// </summary>
        public void PrepareModelForRun()
        {
            CheckWholeModel();
            var runtimeCapsules = _model.AllCapsules.Where(c => c is EntityType || c is VCollection || c is VAction).ToList();
            var dynamicCapsules = runtimeCapsules.Where(c => !(c is VAction)).ToList();
            foreach (var variable in runtimeCapsules.SelectMany(c => c.AllVariables))
            {
                variable.IsNecessary = true;
                variable.IsOnDemandCalculation = false;
            }

            // Twice, because each capsule's safety check reads which variables of the other
            // capsules are runtime constants.
            for (int pass = 1; pass <= 2; pass++)
            {
                foreach (var capsule in dynamicCapsules)
                {
                    if (!capsule.LoadInitializationSequence(_model) && pass == 2)
                        Report(capsule, VErrorStatus.Error, "The initial values of its stocks and constants depend on each other in a circle");
                }
            }

            int sequence = 0;
            for (bool progress = true; progress;)
            {
                progress = false;
                foreach (var capsule in dynamicCapsules.Where(c => c.AllDynamicVariables.Any(v => v.IsNecessary && v.CodeOptimizationState == CodeOptimizationStatus.None)))
                {
                    var group = new CapsuleSequenceGroup("CALC", sequence + 1, capsule);
                    capsule.PrepareCapsuleSequenceGroup(group);
                    if (group.Count > 0 || group.HasAggregates)
                    {
                        capsule.CalculationGroups.Add(group);
                        sequence++;
                        progress = true;
                    }
                }
            }
            foreach (var capsule in dynamicCapsules)
            {
                var final = new CapsuleSequenceGroup("FINAL", sequence + 1, capsule);
                capsule.PrepareCapsuleFinalSequenceGroup(final, _model);
                if (final.Count > 0)
                {
                    capsule.CalculationGroups.Add(final);
                    sequence++;
                }
                capsule.BuildUnsafeList();
            }

            foreach (var capsule in runtimeCapsules)
            {
                capsule.ResetInitializationFlags(_model);
                capsule.VariablesRequiringInitializaton = new HashSet<Variable>();
                capsule.LocalInitializationGroup = capsule.PrepareLocalInitializationGroup();
                capsule.InitialEquationsGroups = new List<CapsuleSequenceGroup>();
            }
            foreach (var capsule in runtimeCapsules)
                capsule.PrepareForInitialization(_model);
            foreach (var capsule in runtimeCapsules)
            {
                var constants = new CapsuleSequenceGroup("CONST", 1, capsule);
                capsule.PrepareConstantsInitializationGroup(constants);
                if (constants.Count > 0)
                    capsule.ConstantInitializationGroups.Add(constants);
            }
            for (bool progress = true; progress;)
            {
                progress = false;
                foreach (var capsule in runtimeCapsules.Where(c => c.VariablesRequiringInitializaton.Count > 0))
                {
                    var group = new CapsuleSequenceGroup("INIT", sequence + 1, capsule);
                    capsule.PrepareInitializatonSequenceGroup(group, null);
                    if (group.Count > 0)
                    {
                        capsule.InitialCalculationGroups.Add(group);
                        sequence++;
                        progress = true;
                    }
                }
            }
            // What is left waits on causes through references, which on-demand initial values
            // can give.
            foreach (var capsule in runtimeCapsules)
                capsule.MarkInternalReferences(null);
            for (bool progress = true; progress;)
            {
                progress = false;
                foreach (var capsule in runtimeCapsules)
                {
                    capsule.CheckOnDemand(out bool onDemandProgress);
                    progress |= onDemandProgress;
                }
            }
            foreach (var capsule in runtimeCapsules)
            {
                var final = new CapsuleSequenceGroup("INITFINAL", sequence + 1, capsule);
                capsule.PrepareInitializationFinalSequenceGroup(final, _model);
                if (final.Count > 0)
                {
                    capsule.InitialEquationsGroups.Add(final);
                    sequence++;
                }
                capsule.BuildFlowUpdateList();
            }

            foreach (var action in runtimeCapsules.OfType<VAction>())
                action.SetActionSequences(_model);
            UpdateModelErrorStatus();
        }

        #endregion
    }
}
