/*
 * The constructor works out the unit names once. It splits the expression, trims each piece, drops
 * empty pieces and pieces that parse as numbers, drops names the model already has, and removes
 * repeats. For example, pieces "kg", "2", "m" and "kg" in a model that already has m leave just
 * kg. Do and Undo then add and remove that fixed list.
 */
using System.Collections.Generic;
using System.Linq;
using GarveRo;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Adds to the model the units that a units expression names and the model lacks (numbers
    /// are no units); undo takes them out again.
    /// </summary>
    public class CreateUnitsFromUnitsExprOp : UndoableOperation
    {
        private readonly List<string> _newUnitNames;

        public CreateUnitsFromUnitsExprOp(ModelDocument modelDoc, string unitsExpr) : base(modelDoc)
        {
            // A null expression is treated as empty and yields no names.
            _newUnitNames = (unitsExpr ?? "").Split(Model.UnitCombiningChars).Select(name => name.Trim())
                .Where(name => name.Length > 0 && !double.TryParse(name, out _))
                .Where(name => modelDoc.ModelObj.AllUnits.All(unit => unit.Name != name)).Distinct().ToList();
        }

        /// <summary>
        /// False when every name was a number, a blank or an existing unit, so a caller can tell
        /// that Do would add nothing.
        /// </summary>
        public bool HasWorkToDo() => _newUnitNames.Any();

        public override string Description => "Create Units " + string.Join(", ", _newUnitNames);

        public override bool ShouldCheckUnits => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            foreach (var name in _newUnitNames)
                ModelDoc.ModelObj.AddUnit(new VUnit(name));
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            foreach (var name in _newUnitNames)
                ModelDoc.ModelObj.RemoveUnit(name);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
