/*
 * Editors for variables, attributes, references and triggers. Each one passes the shared
 * ModelItemEditPane base its title, icon and a list of fields. Each field is built by Text, Check
 * or Choice from a label, a getter, a setter and, for expressions, a ParseEngine parse function.
 * Field order in the call is the order given to the base. ReferenceEditPane also overrides
 * FollowingOps to write its conditions as one operation.
 */
using System.Collections.Generic;
using System.Linq;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.Parsing;

namespace GalraTia.ItemEditor
{
    // The item editors the main window opens, one per kind of item, each with its fields.

    public class AuxiliaryEditPane : ModelItemEditPane<AuxiliaryVariable>
    {
        /// <summary>
        /// The equation is parsed as a numeric expression; units and description are passed without
        /// a parser.
        /// </summary>
        public AuxiliaryEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, AuxiliaryVariable target)
            : base(app, modelDoc, parent, target, "Auxiliary", ImageKeeper.MI16_AUXILIARY,
                Text("Equation", v => v.EquationText, (v, t) => v.EquationText = t, ParseEngine.ParseForNumericExpression),
                Check("Constant", v => v.IsConstant, (v, c) => v.IsConstant = c),
                Text("Units", v => v.Units, (v, t) => v.Units = t),
                Text("Description", v => v.Description, (v, t) => v.Description = t)) { }
    }

    public class AggregateEditPane : ModelItemEditPane<AggregateVariable>
    {
        public AggregateEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, AggregateVariable target)
            : base(app, modelDoc, parent, target, "Aggregate", ImageKeeper.MI16_AGGREGATE,
                Choice("Function", v => v.AggregateFunction, (v, t) => v.AggregateFunction = t, () => AggregateVariable.AggregatePrefixes),
                Choice("Target", v => v.TargetVariableName, (v, t) => v.TargetVariableName = t,
                    () => target.BaseCapsule?.AllVariables.Select(v => v.Name) ?? Enumerable.Empty<string>()),
                Text("Equation", v => v.EquationText, (v, t) => v.EquationText = t, ParseEngine.ParseForNumericExpression),
                Text("Units", v => v.Units, (v, t) => v.Units = t),
                Text("Description", v => v.Description, (v, t) => v.Description = t)) { }
    }

    public class StockEditPane : ModelItemEditPane<StockVariable>
    {
        /// <summary>
        /// Like an auxiliary but without the Constant check.
        /// </summary>
        public StockEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, StockVariable target)
            : base(app, modelDoc, parent, target, "Stock", ImageKeeper.MI16_STOCK,
                Text("Equation", v => v.EquationText, (v, t) => v.EquationText = t, ParseEngine.ParseForNumericExpression),
                Text("Units", v => v.Units, (v, t) => v.Units = t),
                Text("Description", v => v.Description, (v, t) => v.Description = t)) { }
    }

    public class FlowEditPane : ModelItemEditPane<FlowVariable>
    {
        public FlowEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, FlowVariable target)
            : base(app, modelDoc, parent, target, "Flow", ImageKeeper.MI16_FLOW,
                Text("Equation", v => v.EquationText, (v, t) => v.EquationText = t, ParseEngine.ParseForNumericExpression),
                Text("From stock", v => v.FromStock, (v, t) => v.FromStock = t),
                Text("To stock", v => v.ToStock, (v, t) => v.ToStock = t),
                Text("Units", v => v.Units, (v, t) => v.Units = t),
                Text("Description", v => v.Description, (v, t) => v.Description = t)) { }
    }

    public class TableFunctionVarEditPane : ModelItemEditPane<TableFunction>
    {
        public TableFunctionVarEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, TableFunction target)
            : base(app, modelDoc, parent, target, "Table Function", ImageKeeper.MI16_TABLE_FUNC,
                Text("Points", v => TableFunction.PointsToString(v.DataPoints), (v, t) => v.DataPoints = TableFunction.StringToPoints(t)),
                Text("Units", v => v.Units, (v, t) => v.Units = t),
                Text("Units out", v => v.UnitsOut, (v, t) => v.UnitsOut = t),
                Text("Description", v => v.Description, (v, t) => v.Description = t)) { }
    }

    public class AttributeEditPane : ModelItemEditPane<VAttribute>
    {
        public AttributeEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, VAttribute target)
            : base(app, modelDoc, parent, target, "Attribute", ImageKeeper.MI16_ATTRIBUTE,
                Text("Equation", a => a.EquationText, (a, t) => a.EquationText = t, ParseEngine.ParseForTextExpression),
                Text("Description", a => a.Description, (a, t) => a.Description = t)) { }
    }

    /// <summary>
    /// A reference's condition on each key attribute of its target (an expression), set together through
    /// SetReferenceConditionsOp, and its description.
    /// </summary>
    public class ReferenceEditPane : ModelItemEditPane<VReference>
    {
        private readonly ModelDocument _modelDoc;
        private readonly Capsule _parent;
        private readonly VReference _target;

        public ReferenceEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, VReference target)
            : base(app, modelDoc, parent, target, "Reference", ImageKeeper.MI16_REFERENCE,
                target.Conditions.Keys.Select(key => Text(key, r => r.Conditions.TryGetValue(key, out var condition) ? condition.UserText : "", null, ParseEngine.ParseForTextExpression))
                    .Append(Text("Description", r => r.Description, (r, t) => r.Description = t)).ToArray())
        {
            _modelDoc = modelDoc;
            _parent = parent;
            _target = target;
        }

        protected override IEnumerable<UndoableOperation> FollowingOps()
        {
            // Reads each key's field through ValueOf and trims it, keeping the target's key order.
            var conditions = _target.Conditions.Keys.Select(key => new KeyValuePair<string, VExpressionText>(key, new VExpressionText(ValueOf(key).Trim()))).ToList();
            // Nothing is issued unless at least one condition's text differs from the stored one.
            if (conditions.All(c => c.Value.UserText == _target.Conditions[c.Key].UserText))
                return Enumerable.Empty<UndoableOperation>();
            // A single operation sets every condition, changed or not, so one undo restores them
            // all together.
            return new[] { new SetReferenceConditionsOp(_modelDoc, _parent.MyTag, _target.Name, conditions) };
        }
    }

    public class TriggerEditPane : ModelItemEditPane<Trigger>
    {
        public TriggerEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, Trigger target)
            : base(app, modelDoc, parent, target, "Trigger", ImageKeeper.MI16_TRIGGER,
                Text("Condition", tr => tr.ConditionExpression, (tr, t) => tr.ConditionExpression = t, ParseEngine.ParseForLogicalExpression),
                Text("Action", tr => tr.ActionRefToInvoke, (tr, t) => tr.ActionRefToInvoke = t),
                Text("Description", tr => tr.Description, (tr, t) => tr.Description = t)) { }
    }
}
