/*
 * Shows allocation configs and a market price for an action, reads the user's edits back, and
 * turns only the parts that differ into undoable operations. AllocationConfigFields shows one
 * config, reads a new one from its text boxes, and compares two configs by user text, so an
 * unchanged slot yields no put operation. ActionTypePaneBase lays out the pane and fills it at
 * construction and after every model change. On commit it gathers the subclass's ChangeOps into
 * one compound operation named after the action. Each subclass reads its configs with a reference
 * prefix; ReferenceOps then adds the built-in reference for a collection's base type when the
 * action has none by that name.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalraTia.ItemEditor;
using GalraTia.ModelChangeDescriptors;
using GalraTia.Undoable;
using GarveRo;
using SynoLio;

namespace GalraTia.Inspector
{
    /// <summary>
    /// The fields of one allocation config of an action. Read gives a new config from them; its
    /// collection's base type and built-in reference name (prefix and base type, as VReference
    /// knows built-in references) follow from the collection expression.
    /// </summary>
    internal class AllocationConfigFields : TableLayoutPanel
    {
        /// <summary>
        /// Each box holds an expression's user text; Read trims every one before wrapping it, so
        /// leading or trailing spaces never reach the model.
        /// </summary>
        private readonly TextBox _collection = Field(), _quantity = Field(), _requested = Field(), _priority = Field(),
            _deviation = Field(), _demandCurve = Field(), _result = Field();
        private readonly CheckBox _integer = new CheckBox { Text = "Allocate whole numbers", AutoSize = true };

        /// <summary>
        /// Column 0 sizes to its labels and column 1 takes all remaining width; each AddRow call
        /// fills the next row, so rows appear in call order.
        /// </summary>
        public AllocationConfigFields()
        {
            Dock = DockStyle.Fill;
            ColumnCount = 2;
            ColumnStyles.Add(new ColumnStyle());
            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            AddRow("Collection:", _collection);
            AddRow("Quantity:", _quantity);
            AddRow("Requested amount:", _requested);
            AddRow("Request priority:", _priority);
            AddRow("Standard deviation:", _deviation);
            AddRow("Demand curve:", _demandCurve);
            AddRow("Result variable:", _result);
            // The check box has no label of its own; it sits in column 1 of a new row, and
            // RowCount is advanced past it.
            Controls.Add(_integer, 1, RowCount++);
        }

        /// <summary>
        /// One factory, so every field fills its cell and widens with the pane.
        /// </summary>
        private static TextBox Field() => new TextBox { Dock = DockStyle.Fill };

        private void AddRow(string text, Control field)
        {
            // RowCount is read here and only advanced when the field is added, so the label and
            // its field share one row.
            Controls.Add(new Label { Text = text, AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleRight }, 0, RowCount);
            Controls.Add(field, 1, RowCount++);
        }

        /// <summary>
        /// Overwrites whatever the user typed, so a Repopulate discards edits that were not
        /// committed.
        /// </summary>
        public void Show(AllocationConfig cfg)
        {
            _collection.Text = cfg.CollectionExpression.UserText;
            _quantity.Text = cfg.Quantity.UserText;
            _requested.Text = cfg.RequestedAmount.UserText;
            _priority.Text = cfg.RequestPriority.UserText;
            _deviation.Text = cfg.StandardDeviation.UserText;
            _demandCurve.Text = cfg.DemandCurve.UserText;
            _result.Text = cfg.ResultVariable.UserText;
            _integer.Checked = cfg.IntegerAllocation;
        }

        /// <summary>
        /// The base type is looked up from the trimmed collection text. When none is found, both
        /// derived names are null. With a prefix p and a base type named Worker, the reference name
        /// is p followed by Worker. The prefix is the caller's, so one pane can derive different
        /// names for different slots.
        /// </summary>
        public AllocationConfig Read(Model model, VAction action, string refPrefix)
        {
            var baseType = model.BaseTypeOfReferencedCollection(action, _collection.Text.Trim());
            return new AllocationConfig
            {
                CollectionExpression = new VExpressionText(_collection.Text.Trim()),
                CollectionBaseType = baseType?.Name,
                CollectionReferenceName = baseType == null ? null : refPrefix + baseType.Name,
                Quantity = new VExpressionText(_quantity.Text.Trim()),
                RequestedAmount = new VExpressionText(_requested.Text.Trim()),
                RequestPriority = new VExpressionText(_priority.Text.Trim()),
                StandardDeviation = new VExpressionText(_deviation.Text.Trim()),
                DemandCurve = new VExpressionText(_demandCurve.Text.Trim()),
                ResultVariable = new VExpressionText(_result.Text.Trim()),
                IntegerAllocation = _integer.Checked,
            };
        }

        /// <summary>
        /// Compares what the fields show; the derived names are left out.
        /// </summary>
        public static bool SameAs(AllocationConfig a, AllocationConfig b) =>
            a.CollectionExpression.UserText == b.CollectionExpression.UserText && a.Quantity.UserText == b.Quantity.UserText
            && a.RequestedAmount.UserText == b.RequestedAmount.UserText && a.RequestPriority.UserText == b.RequestPriority.UserText
            && a.StandardDeviation.UserText == b.StandardDeviation.UserText && a.DemandCurve.UserText == b.DemandCurve.UserText
            && a.ResultVariable.UserText == b.ResultVariable.UserText && a.IntegerAllocation == b.IntegerAllocation;

        /// <summary>
        /// Puts a config into the action's slot undoably, when it differs from the one there.
        /// </summary>
        public static IEnumerable<UndoableOperation> OpsToPut(ModelDocument modelDoc, VAction action, int index, AllocationConfig cfg)
        {
            // The old config serves both for the comparison and as the value an undo puts back; an
            // equal config yields no operation at all.
            var oldCfg = action.GetAllocationConfig(index);
            if (!SameAs(oldCfg, cfg))
                yield return new ChangeModelItemPropertyOp<VAction, AllocationConfig>(modelDoc, action.ToLocator(), oldCfg, cfg, (act, c) => act.PutAllocationConfig(index, c));
        }
    }

    /// <summary>
    /// A palette for an action and the model document it edits. OK, Enter or leaving the pane
    /// commits the changes as one undoable operation; a model change shows the action anew.
    /// </summary>
    public abstract class ActionTypePaneBase : UserControl, IDockableControl, IModelItemEditor
    {
        /// <summary>
        /// The document the operations are built against; the action is edited in place through it.
        /// </summary>
        protected readonly ModelDocument _modelDoc;
        protected readonly VAction _action;
        private IWinStyleProxy _winProxy;

        /// <summary>
        /// Stores the targets only; each subclass must create its fields and then call Build.
        /// </summary>
        protected ActionTypePaneBase(IAppCommandTarget app, ModelDocument modelDoc, VAction action)
        {
            App = app;
            _modelDoc = modelDoc;
            _action = action;
        }

        /// <summary>
        /// Lays the pane out around its fields, with the OK button below.
        /// </summary>
        protected void Build(Control fields)
        {
            var okButton = new Button { Text = "OK", Dock = DockStyle.Right };
            // OK commits without closing anything; the fields keep showing the committed text
            // until the next model change refills them.
            okButton.Click += (s, e) => CommitChanges();
            var buttonRow = new Panel { Dock = DockStyle.Bottom, Height = okButton.Height + 6 };
            buttonRow.Controls.Add(okButton);
            Controls.Add(fields);
            // The button row is added after the fields, so it is docked first at the bottom and
            // the filling fields take only the space left.
            Controls.Add(buttonRow);
            Size = new Size(360, 300);
            // The handler is created for its effect on this pane; no reference to it is kept here.
            new ItemEditorKeyHandler(this);
            // Fills the fields at once, so any subclass state that Repopulate reads, such as a
            // config index, must be set before Build is called.
            Repopulate();
        }

        protected abstract string PaletteTitle { get; }

        internal VAction TargetAction => _action;

        public IAppCommandTarget App { get; set; }

        public IWinStyleProxy WinProxy
        {
            get => _winProxy;
            // Setting the proxy refreshes the caption and tab text at once, so a docked pane shows
            // the action's current name.
            set { _winProxy = value; UpdateWindowDressing(); }
        }

        public void UpdateWindowDressing()
        {
            // With no proxy yet, both calls are skipped.
            _winProxy?.SetCaption(PaletteTitle);
            _winProxy?.SetTabText(_action.Name);
        }

        public abstract bool Equals(IDockableControl panel);

        /// <summary>
        /// Every change, whatever it describes, refills all fields, dropping uncommitted edits.
        /// </summary>
        public void UpdateForModelChanges(IEnumerable<IModelChangeDescriptor> changes) => Repopulate();

        public abstract void Repopulate();

        /// <summary>
        /// Compares by reference, so only this very action object counts.
        /// </summary>
        public bool IsEditorFor(IModelTreeNode item) => item == _action;

        /// <summary>
        /// True only while the model's capsule with the action's tag is this same object; a removed
        /// or replaced action gives false.
        /// </summary>
        public bool TargetExistsInModel() => _modelDoc.ModelObj.CapsuleByTag(_action.MyTag) == _action;

        public void CommitChanges()
        {
            // ToList runs ChangeOps once; with no operations nothing is done, so pressing OK
            // without changes adds no undo step.
            var ops = ChangeOps().ToList();
            if (ops.Any()) App.DoUndoableOperation(new CompoundUndoableOp("Edit " + _action.Name, ops));
        }

        protected abstract IEnumerable<UndoableOperation> ChangeOps();

        /// <summary>
        /// The built-in reference that a config's collection gives the action, with its surrogates, when the action
        /// lacks it.
        /// </summary>
        protected IEnumerable<UndoableOperation> ReferenceOps(AllocationConfig cfg)
        {
            // A null base-type name is looked up as an empty string. No operations come back when
            // the collection named no known entity type or the action already holds a reference of
            // that name.
            var baseType = _modelDoc.ModelObj.EntityTypeByName(cfg.CollectionBaseType ?? "");
            return baseType == null || _action.GetReference(cfg.CollectionReferenceName) != null ? Enumerable.Empty<UndoableOperation>()
                : UndoableFactory.MakeOpsToCreateBuiltinReference(_modelDoc, _action.MyTag, cfg.CollectionReferenceName, baseType);
        }
    }

    /// <summary>
    /// Edits one allocation config of an Allocate action.
    /// </summary>
    public class ActionTypeAllocatePane : ActionTypePaneBase
    {
        /// <summary>
        /// Which of the action's allocation configs this pane shows and writes back; it is set
        /// before Build because Repopulate reads it.
        /// </summary>
        private readonly int _allocCfgIndex;
        private readonly AllocationConfigFields _fields = new AllocationConfigFields();

        public ActionTypeAllocatePane(IAppCommandTarget app, ModelDocument modelDoc, VAction action, int allocCfgIndex) : base(app, modelDoc, action)
        {
            _allocCfgIndex = allocCfgIndex;
            Build(_fields);
        }

        protected override string PaletteTitle => "Allocation";

        internal int AllocCfgIndex => _allocCfgIndex;

        public override bool Equals(IDockableControl panel) =>
            panel is ActionTypeAllocatePane other && other._action == _action && other._allocCfgIndex == _allocCfgIndex;

        public override void Repopulate() => _fields.Show(_action.GetAllocationConfig(_allocCfgIndex));

        protected override IEnumerable<UndoableOperation> ChangeOps()
        {
            var cfg = _fields.Read(_modelDoc.ModelObj, _action, VReference.BI_REF_PREFIX);
            // The config put comes before the reference creation in the compound operation; ToList
            // fixes that order.
            return AllocationConfigFields.OpsToPut(_modelDoc, _action, _allocCfgIndex, cfg).Concat(ReferenceOps(cfg)).ToList();
        }
    }

    /// <summary>
    /// Edits a Market action: its price, and the allocation configs of its demand (the first)
    /// and its supply (the second).
    /// </summary>
    public class ActionTypeMarketPane : ActionTypePaneBase
    {
        private readonly TextBox _price = new TextBox { Dock = DockStyle.Fill };
        private readonly AllocationConfigFields _demand = new AllocationConfigFields();
        private readonly AllocationConfigFields _supply = new AllocationConfigFields();

        public ActionTypeMarketPane(IAppCommandTarget app, ModelDocument modelDoc, VAction action) : base(app, modelDoc, action)
        {
            var tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add("Demand");
            tabs.TabPages.Add("Supply");
            tabs.TabPages[0].Controls.Add(_demand);
            tabs.TabPages[1].Controls.Add(_supply);
            // Row 0 sizes to the price field, row 1 takes the rest for the tabs, which span both
            // columns.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            table.ColumnStyles.Add(new ColumnStyle());
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            table.Controls.Add(new Label { Text = "Market price:", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleRight }, 0, 0);
            table.Controls.Add(_price, 1, 0);
            table.Controls.Add(tabs, 0, 1);
            table.SetColumnSpan(tabs, 2);
            Build(table);
        }

        protected override string PaletteTitle => "Market";

        /// <summary>
        /// Only the action is compared, since one Market pane covers both of its configs.
        /// </summary>
        public override bool Equals(IDockableControl panel) => panel is ActionTypeMarketPane other && other._action == _action;

        public override void Repopulate()
        {
            _price.Text = _action.MarketPrice.UserText;
            // Slot 0 is always demand and slot 1 supply, matching the tab order.
            _demand.Show(_action.GetAllocationConfig(0));
            _supply.Show(_action.GetAllocationConfig(1));
        }

        protected override IEnumerable<UndoableOperation> ChangeOps()
        {
            var ops = new List<UndoableOperation>();
            // The price is compared trimmed against the stored text, so whitespace-only edits make
            // no operation.
            var price = _price.Text.Trim();
            if (price != _action.MarketPrice.UserText)
                ops.Add(new ChangeModelItemPropertyOp<VAction, VExpressionText>(_modelDoc, _action.ToLocator(), _action.MarketPrice, new VExpressionText(price), (act, p) => act.MarketPrice = p));
            // Each side reads with its own prefix, so demand and supply collections of one base
            // type get different reference names.
            var demand = _demand.Read(_modelDoc.ModelObj, _action, VReference.BI_DEM_PREFIX);
            var supply = _supply.Read(_modelDoc.ModelObj, _action, VReference.BI_SUP_PREFIX);
            ops.AddRange(AllocationConfigFields.OpsToPut(_modelDoc, _action, 0, demand));
            ops.AddRange(AllocationConfigFields.OpsToPut(_modelDoc, _action, 1, supply));
            // Reference creations come after all property changes, with demand's before supply's.
            ops.AddRange(ReferenceOps(demand).Concat(ReferenceOps(supply)));
            return ops;
        }
    }
}
