/*
 * Undoable operations on chart managers and on the charts they list. Each constructor records only
 * names, paths and values, and the live objects are looked up in ModelDoc.ModelObj whenever a step
 * runs, so each Do or Undo relies on the model being in the state the previous step left it. The
 * delete and add-variables ops also keep what they removed or added in fields filled by DoOp,
 * which UndoOp then reads, so DoOp must run first. Every step reports an UNKNOWN change.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraCharts;
using GarveRo;
using GarveRo.Charting;
using GarveRo.Charting.Management;
using GarveRo.FolderHierarchy;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable
{
    public class NewChartManagerOp : UndoableOperation
    {
        private readonly string _name;

        public NewChartManagerOp(ModelDocument modelDoc, string name) : base(modelDoc)
        {
            _name = name;
        }

        public override string Description => "Create " + _name;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // The new manager starts empty; undo finds it again by name in order to remove it.
            ModelDoc.ModelObj.AddChartManager(new ChartManagerDefinition(_name));
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            ModelDoc.ModelObj.RemoveChartManager(ModelDoc.ModelObj.GetChartManager(_name));
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    /// <summary>
    /// Takes a chart manager out of the model; undo puts it back where it was.
    /// </summary>
    public class DeleteChartManagerOp : UndoableOperation
    {
        private readonly string _name;
        /// <summary>
        /// Filled by DoOp: the removed object itself and the position reported by
        /// RemoveChartManager, which AddChartManager uses to put the same object back in place.
        /// </summary>
        private ChartManagerDefinition _deleted;
        private int _index;

        public DeleteChartManagerOp(ModelDocument modelDoc, string name) : base(modelDoc)
        {
            _name = name;
        }

        public override string Description => "Delete " + _name;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            _deleted = ModelDoc.ModelObj.GetChartManager(_name);
            _index = ModelDoc.ModelObj.RemoveChartManager(_deleted);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            ModelDoc.ModelObj.AddChartManager(_deleted, _index);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    public class RenameChartManagerOp : UndoableOperation
    {
        private readonly string _oldName;
        private readonly string _newName;

        public RenameChartManagerOp(ModelDocument modelDoc, string oldName, string newName) : base(modelDoc)
        {
            _oldName = oldName;
            _newName = newName;
        }

        public override string Description => $"Rename \"{_oldName}\" to \"{_newName}\"";

        protected override IEnumerable<IModelChangeDescriptor> DoOp() => Rename(_oldName, _newName);

        protected override IEnumerable<IModelChangeDescriptor> UndoOp() => Rename(_newName, _oldName);

        private IEnumerable<IModelChangeDescriptor> Rename(string fromName, string toName)
        {
            // The object is renamed in place, so undo finds it under the new name.
            ModelDoc.ModelObj.GetChartManager(fromName).Name = toName;
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    /// <summary>
    /// A new managed chart definition with its title and kind, listed as a leaf in the folder
    /// of the chart manager at parentPath (at index, or last).
    /// </summary>
    public class NewManagedChartOp : UndoableOperation
    {
        private readonly string _chartDefName;
        private readonly string _title;
        private readonly string _chartMgrName;
        private readonly string _leafName;
        private readonly List<string> _parentPath;
        private readonly int? _index;
        private readonly ViewType _chartType;

        public NewManagedChartOp(ModelDocument modelDoc, string chartDefName, string title, string chartMgrName, string leafName,
            IEnumerable<string> parentPath, int? index, ViewType chartType) : base(modelDoc)
        {
            _chartDefName = chartDefName;
            _title = title;
            _chartMgrName = chartMgrName;
            _leafName = leafName;
            _parentPath = parentPath.ToList();
            _index = index;
            _chartType = chartType;
        }

        public override string Description => "Create " + _title;

        /// <summary>
        /// Resolved on every call by walking _parentPath down from the manager's root folder. The
        /// cast requires that the path ends at a folder.
        /// </summary>
        private FolderItem<ChartSpecifier> ParentFolder =>
            (FolderItem<ChartSpecifier>)ModelDoc.ModelObj.GetChartManager(_chartMgrName).RootFolder.GetDescendant(_parentPath);

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // The chart definition is added before the leaf that names it. Undo reverses this
            // order, removing the leaf before the definition.
            ModelDoc.ModelObj.AddManagedChartDef(new VChartDefinition(_chartDefName, _chartType) { MainTitleText = _title });
            ParentFolder.AddChild(new LeafItem<ChartSpecifier>(_leafName, new ChartSpecifier(_chartDefName)), _index);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            ParentFolder.RemoveChild(_leafName);
            ModelDoc.ModelObj.RemoveManagedChartDef(_chartDefName);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    /// <summary>
    /// Adds variables to a chart: a chart of the capsule found by ownerTag, or the managed chart
    /// when ownerTag is null. Undo takes out those it added.
    /// </summary>
    public class DoAddVariablesToChartOp : UndoableOperation
    {
        private readonly CapsuleTag _ownerTag;
        private readonly string _chartDefName;
        private readonly List<Variable> _variables;
        /// <summary>
        /// Only the variables that were not already charted. Undo removes just these, so items
        /// charted beforehand survive. For example, if the chart holds A and the op adds A and B,
        /// then _added is [B] and undo removes only B.
        /// </summary>
        private List<Variable> _added;

        public DoAddVariablesToChartOp(ModelDocument modelDoc, CapsuleTag ownerTag, string chartDefName, IEnumerable<Variable> variables) : base(modelDoc)
        {
            _ownerTag = ownerTag;
            _chartDefName = chartDefName;
            _variables = variables.ToList();
        }

        public override string Description => "Add Variables to " + _chartDefName;

        private VChartDefinition Chart => _ownerTag == null
            ? ModelDoc.ModelObj.GetManagedChartDef(_chartDefName)
            : ModelDoc.ModelObj.CapsuleByTag(_ownerTag).GetChart(_chartDefName);

        /// <summary>
        /// The cast throws if the variable's parent is not a Capsule.
        /// </summary>
        private static CapsuleTag OwnerTagOf(Variable variable) => ((Capsule)variable.Parent).MyTag;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            var chart = Chart;
            // Matching uses the owner tag together with the name, so equal variable names in
            // different capsules count as different items.
            _added = _variables.Where(v => !chart.ChartedItems.Any(item => item.OwnerTag == OwnerTagOf(v) && item.VariableName == v.Name)).ToList();
            foreach (var variable in _added)
                chart.AddChartedItem(variable);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            var chart = Chart;
            foreach (var variable in _added)
                chart.RemoveChartedItem(OwnerTagOf(variable), variable.Name);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
