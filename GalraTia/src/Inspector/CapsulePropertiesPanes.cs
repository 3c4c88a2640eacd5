/*
 * Edits a model item's properties in an inspector tab and turns each commit into undoable
 * operations. CapsulePropertiesPane handles name and description itself: CommitChanges checks a
 * rename and, if it passes, gathers any description change and the rename into one compound
 * operation, issuing nothing when both are unchanged; the entity-type and collection panes only
 * narrow the constructor's target type. ActionPropertiesPane and MacroPropertiesPane describe
 * their fields to ModelItemEditPane as Choice, Text and Button entries of a label, a getter and a
 * setter, and hand back extra operations through FollowingOps. The action pane shows only the
 * fields its chosen type reads and gives the action its missing built-in references while
 * expressions are parsed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalraTia.ItemEditor;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.Parsing;
using SynoLio;
using SynoLio.Utils;
using VenUtils;

namespace GalraTia.Inspector
{
    /// <summary>
    /// The properties tab of a capsule inspector: the capsule's name and description. OK, Enter or
    /// leaving the pane checks the new name; a fault shows beside it and nothing changes, else the
    /// changes reach the model as one undoable operation.
    /// </summary>
    public class CapsulePropertiesPane : UserControl, IModelItemEditor
    {
        private readonly ModelDocument _modelDoc;
        private readonly Capsule _target;
        private readonly IAppCommandTarget _app;
        private readonly TextBox _nameField = new TextBox { Dock = DockStyle.Fill };
        private readonly RichTextBox _descriptionField = new RichTextBox { Dock = DockStyle.Fill };
        private readonly ErrorProvider _errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };

        public CapsulePropertiesPane(ModelDocument modelDoc, Capsule target, IAppCommandTarget app)
        {
            _modelDoc = modelDoc;
            _target = target;
            _app = app;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
            table.ColumnStyles.Add(new ColumnStyle());
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            table.RowStyles.Add(new RowStyle());
            table.Controls.Add(new Label { Text = "Name:", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleRight }, 0, 0);
            table.Controls.Add(_nameField, 1, 0);
            table.Controls.Add(new Label { Text = "Description:", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.TopRight }, 0, 1);
            table.Controls.Add(_descriptionField, 1, 1);
            var okButton = new Button { Text = "OK", Anchor = AnchorStyles.Right };
            okButton.Click += (s, e) => CommitChanges();
            table.Controls.Add(okButton, 1, 2);
            Controls.Add(table);
            // Lets the error icon beside the name field be drawn within this pane.
            _errorProvider.ContainerControl = this;
            Size = new Size(214, 523);

            new ItemEditorKeyHandler(this);
            // The fields start from the target's current values.
            Repopulate();
        }

        public void UpdateForModelChanges(IEnumerable<ModelChangeDescriptors.IModelChangeDescriptor> changes)
        {
            // Any model change rereads every field from the target, replacing text typed but not
            // yet committed.
            Repopulate();
        }

        public void Repopulate()
        {
            _nameField.Text = _target.Name;
            _descriptionField.Text = _target.Description ?? "";
            // Clears any name error left from an earlier commit.
            _errorProvider.SetError(_nameField, string.Empty);
        }

        public bool IsEditorFor(IModelTreeNode item)
        {
            return item == _target;
        }

        public bool TargetExistsInModel()
        {
            // The target counts as present only if the model's lookup by its tag gives back this
            // very object, so a capsule removed or replaced under the same tag counts as gone.
            return _modelDoc.ModelObj.CapsuleByTag(_target.MyTag) == _target;
        }

        /// <summary>
        /// The description changes before the rename: it finds the capsule by its locator, which
        /// holds the old name.
        /// </summary>
        public void CommitChanges()
        {
            var newName = _nameField.Text.Trim();
            // An unchanged name is not checked, so keeping the current one never shows an error; "
            // Foo " with a current name "Foo" trims to "Foo", skips the check and adds no rename.
            var nameError = newName == _target.Name ? "" : ItemEditorUtils.ErrorTextForRenameCandidate(_target, newName);
            _errorProvider.SetError(_nameField, nameError);
            // A name fault stops the whole commit, the description included.
            if (nameError != "") return;

            var ops = new List<UndoableOperation>();
            var newDescription = _descriptionField.Text.Trim();
            if (!newDescription.EqualOrBothNOE(_target.Description))
                ops.Add(new ChangeModelItemPropertyOp<Capsule, string>(_modelDoc, _target.ToLocator(), _target.Description, newDescription, (cap, text) => cap.Description = text));
            if (newName != _target.Name) ops.Add(new RenameModelItemOp(_modelDoc, _target, newName));
            // One compound operation, labelled with the name before the rename, so a single undo
            // reverts both changes.
            if (ops.Any()) _app.DoUndoableOperation(new CompoundUndoableOp("Edit " + _target.Name, ops));
        }
    }

    public class EntityTypePropertiesPane : CapsulePropertiesPane
    {
        public EntityTypePropertiesPane(ModelDocument modelDoc, EntityType enttype, IAppCommandTarget app) : base(modelDoc, enttype, app) { }
    }

    public class CollectionPropertiesPane : CapsulePropertiesPane
    {
        public CollectionPropertiesPane(ModelDocument modelDoc, VCollection collection, IAppCommandTarget app) : base(modelDoc, collection, app) { }
    }

    /// <summary>
    /// The properties tab of an action's inspector: its name, its type (of those marked implemented) with the
    /// settings that type reads, and its description; an Allocate or Market action opens its configuration.
    /// An OK also gives the action the built-in references its type implies (Parent, new&lt;Type&gt; for
    /// Create, ref&lt;Type&gt; for ProcessList) that it lacks, each with the surrogates of what it reaches.
    /// </summary>
    public class ActionPropertiesPane : ModelItemEditPane<VAction>
    {
        /// <summary>
        /// These labels must match the field labels below exactly, since IsShown compares by
        /// string.
        /// </summary>
        private static readonly string[] CreateSettings = { "Entity type to create", "Number to create" };
        private static readonly string[] ProcessListSettings = { "Collection to process", "Collection filter", "While condition", "Sort order", "Sort by", "Maximum to select" };
        private readonly ModelDocument _doc;
        private readonly VAction _action;

        public ActionPropertiesPane(ModelDocument modelDoc, VAction action, IAppCommandTarget app)
            : base(app, modelDoc, (Capsule)action.Parent, action, "Action", ImageKeeper.MI16_ACTION,
                Choice("Type", a => a.ActionType.ToString(), (a, t) => a.ActionType = EnumUtils.Parse<ActionTypes>(t), ImplementedTypes),
                Choice("Entity type to create", a => a.EntityTypeToCreate, (a, t) => a.EntityTypeToCreate = t, () => modelDoc.ModelObj.EntityTypes.Where(e => !e.IsSingular).Select(e => e.Name)),
                Text("Number to create", a => a.NumberToCreate, (a, t) => a.NumberToCreate = t, ParseEngine.ParseForNumericExpression),
                Text("Collection to process", a => a.CollectionRefToProcess, (a, t) =>
                {
                    a.CollectionRefToProcess = t;
                    // The action also records the base entity type of the referenced collection,
                    // or null when the reference resolves to none.
                    a.EntityTypeForProcessList = modelDoc.ModelObj.BaseTypeOfReferencedCollection(a, t)?.Name;
                }),
                Text("Collection filter", a => a.CollectionFilter, (a, t) => a.CollectionFilter = t, ParseEngine.ParseForLogicalExpression),
                Text("While condition", a => a.ProcessWhileCondition, (a, t) => a.ProcessWhileCondition = t, ParseEngine.ParseForLogicalExpression),
                Choice("Sort order", a => a.SortOrder.ToString(), (a, t) => a.SortOrder = EnumUtils.Parse<ActionSortTypes>(t), () => Enum.GetNames(typeof(ActionSortTypes))),
                Text("Sort by", a => a.SortBy, (a, t) => a.SortBy = t, ParseEngine.ParseForNumericExpression),
                Text("Maximum to select", a => a.MaximumToSelect, (a, t) => a.MaximumToSelect = t, ParseEngine.ParseForNumericExpression),
                Button("Allocation...", a => app.DoEditActionAllocateConfig(a.MyTag, 0)),
                Button("Market...", a => app.DoEditActionMarketConfig(a.MyTag)),
                Text("Description", a => a.Description, (a, t) => a.Description = t))
        {
            _doc = modelDoc;
            _action = action;
        }

        /// <summary>
        /// Offers only members whose Implemented attribute is set; Distinct drops repeated values,
        /// so two members sharing a value give one entry.
        /// </summary>
        private static IEnumerable<string> ImplementedTypes() =>
            Enum.GetValues(typeof(ActionTypes)).Cast<ActionTypes>().Distinct()
                .Where(t => typeof(ActionTypes).GetField(t.ToString()).GetCustomAttribute<ImplementedAttribute>().Implemented).Select(t => t.ToString());

        protected override bool IsShown(string label)
        {
            // Reads the Type the field shows, not the saved one, so which fields are visible
            // follows the choice before OK.
            var type = ValueOf("Type");
            // With Type "Create": "Number to create" is shown, "Sort by" and "Allocation..." are
            // hidden, and "Description" falls through to the last test and is shown; "Market..."
            // is shown only for Market.
            return CreateSettings.Contains(label) ? type == nameof(ActionTypes.Create)
                : ProcessListSettings.Contains(label) ? type == nameof(ActionTypes.ProcessList)
                : label == "Allocation..." ? type == nameof(ActionTypes.Allocate)
                : label != "Market..." || type == nameof(ActionTypes.Market);
        }

        /// <summary>The built-in references that what the fields show gives the action and that it lacks.</summary>
        private List<(string Name, Capsule Target)> NewReferences()
        {
            var model = _doc.ModelObj;
            var type = ValueOf("Type");
            // Parent is always a candidate; the filter at the end drops it when the action already
            // has it.
            var references = new List<(string Name, Capsule Target)> { (VReference.BI_PARENT_NAME, (Capsule)_action.Parent) };
            if (type == nameof(ActionTypes.Create))
                references.Add((VReference.BI_NEW_PREFIX + ValueOf("Entity type to create"), model.EntityTypeByName(ValueOf("Entity type to create"))));
            var processed = type == nameof(ActionTypes.ProcessList) ? model.BaseTypeOfReferencedCollection(_action, ValueOf("Collection to process")) : null;
            // Added for every type, but only ProcessList can give it a target; otherwise it is
            // null and dropped. A ProcessList over a collection based on type Firm gives the ref
            // prefix followed by "Firm".
            references.Add((VReference.BI_REF_PREFIX + processed?.Name, processed));
            return references.Where(r => r.Target != null && _action.GetReference(r.Name) == null).ToList();
        }

        protected override IEnumerable<UndoableOperation> FollowingOps() =>
            NewReferences().SelectMany(r => UndoableFactory.MakeOpsToCreateBuiltinReference(_doc, _action.MyTag, r.Name, r.Target)).ToList();

        /// <summary>The filter, while condition and sort name the reference the OK makes: it is there while they are parsed.</summary>
        protected override void WithItemsMade(Action parse)
        {
            // The missing references are added before parsing and always removed in finally, even
            // if parsing throws, so the action keeps only the references it had.
            var made = NewReferences().Select(r => new VReference(r.Name, r.Target)).ToList();
            made.ForEach(_action.AddItem);
            try { parse(); }
            finally { made.ForEach(r => _action.RemoveReference(r.Name)); }
        }
    }

    /// <summary>
    /// The properties tab of a macro's inspector: its name, its input variables (a list separated by commas, set
    /// through ChangeMacroInputList), the variable that gives its value, and its description. The macro is
    /// registered anew as a function when its value changes.
    /// </summary>
    public class MacroPropertiesPane : ModelItemEditPane<VUserMacro>
    {
        private readonly ModelDocument _doc;
        private readonly VUserMacro _macro;

        public MacroPropertiesPane(ModelDocument modelDoc, VUserMacro macro, IAppCommandTarget app)
            : base(app, modelDoc, macro, macro, "Macro", ImageKeeper.MI16_MACRO,
                Text("Inputs", m => string.Join(", ", m.InputVarNames), null),
                Text("Value", m => m.ValueVarName, (m, t) => { m.ValueVarName = t; UndoableUtils.RegisterUserMacro(m); }),
                Text("Description", m => m.Description, (m, t) => m.Description = t))
        {
            _doc = modelDoc;
            _macro = macro;
        }

        protected override IEnumerable<UndoableOperation> FollowingOps()
        {
            // "a, b,,c " gives [a, b, c]: names are trimmed and empty ones dropped.
            var inputs = ValueOf("Inputs").Split(',').Select(n => n.Trim()).Where(n => n != "").ToList();
            // The comparison is by order as well as content, so reordering the same names issues a
            // ChangeMacroInputList.
            return inputs.SequenceEqual(_macro.InputVarNames) ? Enumerable.Empty<UndoableOperation>() : new[] { new ChangeMacroInputList(_doc, _macro.MyTag, inputs) };
        }
    }
}
