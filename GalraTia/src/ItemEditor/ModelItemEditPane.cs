using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalraTia.AutoCompletion;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.FunctionImports;
using GarveRo.Parsing;
using SynoLio;
using VenUtils;

namespace GalraTia.ItemEditor
{
    /// <summary>
    /// Edits one item of a capsule: its name and the text fields its kind has (equation, units,
    /// description, ...). OK, Enter or leaving the pane checks the new name and parses each changed
    /// expression as the model check does; a fault shows beside its field and nothing changes,
    /// else the changed fields reach the model as one undoable operation. Expression fields
    /// complete function prototypes and the model's names.
    /// </summary>
    public class ModelItemEditPane<TItem> : UserControl, IModelItemEditor, IUpdatableFromModel where TItem : class, IModelTreeNode
    {
        /// <summary>
        /// One field of the item, its value as text; Parse is set for an expression, IsCheck for a flag,
        /// Choices for a choice among texts, Click for a button that opens more of the item. A field without
        /// Set reaches the model through FollowingOps.
        /// </summary>
        protected class Field
        {
            public string Label;
            public Func<TItem, string> Get;
            public Action<TItem, string> Set;
            public Func<string, IModelTreeNode, IModelTreeNode, IParseResults> Parse;
            public bool IsCheck;
            public Func<IEnumerable<string>> Choices;
            public Action<TItem> Click;
            internal Control Box, Caption;
            /// <summary>The text shown, for a flag "True" or "False" as it is checked, for a button none.</summary>
            internal string Value
            {
                get => Box is CheckBox check ? check.Checked.ToString() : Box is Button ? "" : Box.Text;
                set
                {
                    if (Box is CheckBox check) check.Checked = bool.Parse(value);
                    else if (Box is ComboBox choice) choice.SelectedIndex = choice.Items.IndexOf(value);
                    else if (!(Box is Button)) Box.Text = value;
                }
            }
        }

        private readonly IAppCommandTarget _app;
        private readonly ModelDocument _modelDoc;
        private readonly Capsule _parent;
        private readonly TItem _target;
        private readonly string _kind;
        private readonly ImageKeeper.ImageID _image;
        private readonly Field[] _fields;
        private readonly TextBox _nameField = new TextBox { Dock = DockStyle.Fill };
        private readonly ErrorProvider _errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
        private IWinStyleProxy _winProxy;

        protected ModelItemEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, TItem target,
            string kind, ImageKeeper.ImageID image, params Field[] fields)
        {
            _app = app;
            _modelDoc = modelDoc;
            _parent = parent;
            _target = target;
            _kind = kind;
            _image = image;
            _fields = fields;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            table.ColumnStyles.Add(new ColumnStyle());
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            AddRow(table, "Name:", _nameField, false);
            foreach (var field in _fields)
            {
                field.Box = field.IsCheck ? new CheckBox() : field.Click != null ? NewButton(field) : field.Choices != null ? NewChoiceBox()
                    : field.Parse != null ? new ScintillaAdorner { Dock = DockStyle.Fill, Height = 60, AutoCSource = CompletionEntries }
                    : field.Label == "Description" ? new RichTextBox { Dock = DockStyle.Fill } : (Control)new TextBox { Dock = DockStyle.Fill };
                field.Caption = AddRow(table, field.Click != null ? "" : field.Label + ":", field.Box, field.Label == "Description");
            }
            var okButton = new Button { Text = "OK", Anchor = AnchorStyles.Right };
            okButton.Click += (s, e) => CommitChanges();
            table.Controls.Add(okButton, 1, table.RowCount);
            table.RowCount++;
            table.RowStyles.Add(new RowStyle());
            Controls.Add(table);
            _errorProvider.ContainerControl = this;
            Size = new Size(360, 260);

            new ItemEditorKeyHandler(this);
            Repopulate();
        }

        protected static Field Text(string label, Func<TItem, string> get, Action<TItem, string> set,
            Func<string, IModelTreeNode, IModelTreeNode, IParseResults> parse = null) =>
            new Field { Label = label, Get = get, Set = set, Parse = parse };

        protected static Field Check(string label, Func<TItem, bool> get, Action<TItem, bool> set) =>
            new Field { Label = label, Get = i => get(i).ToString(), Set = (i, t) => set(i, bool.Parse(t)), IsCheck = true };

        protected static Field Choice(string label, Func<TItem, string> get, Action<TItem, string> set, Func<IEnumerable<string>> choices) =>
            new Field { Label = label, Get = get, Set = set, Choices = choices };

        protected static Field Button(string label, Action<TItem> click) =>
            new Field { Label = label, Get = i => "", Set = (i, t) => { }, Click = click };

        private Control NewChoiceBox()
        {
            var choice = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            choice.SelectedIndexChanged += (s, e) => UpdateShown();
            return choice;
        }

        private Control NewButton(Field field)
        {
            var button = new Button { Text = field.Label, AutoSize = true };
            // what the fields show is kept first, so the window opened works on it
            button.Click += (s, e) => { CommitChanges(); field.Click(_target); };
            return button;
        }

        private static Label AddRow(TableLayoutPanel table, string label, Control field, bool fills)
        {
            var caption = new Label { Text = label, AutoSize = true, Dock = DockStyle.Fill, TextAlign = fills ? ContentAlignment.TopRight : ContentAlignment.MiddleRight };
            table.Controls.Add(caption, 0, table.RowCount);
            table.Controls.Add(field, 1, table.RowCount);
            table.RowCount++;
            table.RowStyles.Add(fills ? new RowStyle(SizeType.Percent, 100F) : new RowStyle());
            return caption;
        }

        /// <summary>Whether a field shows: a kind of item hides what its choices so far leave unused.</summary>
        protected virtual bool IsShown(string label) => true;

        /// <summary>What a field shows now.</summary>
        protected string ValueOf(string label) => _fields.Single(f => f.Label == label).Value;

        private void UpdateShown()
        {
            foreach (var field in _fields)
                field.Box.Visible = field.Caption.Visible = IsShown(field.Label);
        }

        /// <summary>The operations an OK makes beside the fields' changes, from what the fields show.</summary>
        protected virtual IEnumerable<UndoableOperation> FollowingOps() => Enumerable.Empty<UndoableOperation>();

        /// <summary>Parses the changed expressions; a pane whose following operations make items they may name has
        /// those items there meanwhile.</summary>
        protected virtual void WithItemsMade(Action parse) => parse();

        /// <summary>
        /// What an expression field offers: the function prototypes and the names of the model's
        /// capsules and of the items of this capsule.
        /// </summary>
        private IEnumerable<string> CompletionEntries() =>
            FunctionImportManager.Instance.FunctionAutoComplete.Select(p => p.Split('?')[0])
                .Concat(_modelDoc.ModelObj.AllCapsules.Select(c => c.Name))
                .Concat(_parent.Children.Select(c => c.Name));

        public IWinStyleProxy WinProxy
        {
            private get { return _winProxy; }
            set
            {
                // The proxy can be set only once. Setting it applies the caption, tab text and
                // image.
                if (_winProxy != null) throw new InvalidOperationException("Already set!");
                _winProxy = value;
                UpdateWindowDressing();
            }
        }

        private void UpdateWindowDressing()
        {
            if (WinProxy != null)
            {
                WinProxy.SetCaption($"{_kind} - {_parent.Name}.{_target.Name}");
                WinProxy.SetTabText(_target.Name);
                WinProxy.SetTabImage(ImageKeeper.GetImage(_image));
            }
        }

        public void UpdateForModelChanges(IEnumerable<ModelChangeDescriptors.IModelChangeDescriptor> changes)
        {
            Repopulate();
        }

        public void Repopulate()
        {
            _nameField.Text = _target.Name;
            foreach (var field in _fields.Where(f => f.Choices != null))
            {
                var choice = (ComboBox)field.Box;
                choice.Items.Clear();
                choice.Items.AddRange(field.Choices().Cast<object>().ToArray());
            }
            foreach (var field in _fields)
                field.Value = field.Get(_target) ?? "";
            UpdateShown();
            ClearErrors();
            UpdateWindowDressing();
        }

        private void ClearErrors()
        {
            _errorProvider.SetError(_nameField, string.Empty);
            foreach (var field in _fields)
                _errorProvider.SetError(field.Box, string.Empty);
        }

        internal string ErrorOf(string label) =>
            _errorProvider.GetError(label == "Name" ? _nameField : _fields.Single(f => f.Label == label).Box);

        #region IModelItemEditor

        public bool IsEditorFor(IModelTreeNode item)
        {
            return item == _target;
        }

        public bool TargetExistsInModel()
        {
            return _modelDoc.ModelObj.GetModelItem(_parent.MyTag, _target.TargetTreeNodeType, _target.Name) == _target;
        }

        /// <summary>
        /// Property changes come before the rename: each finds the item by its locator, which
        /// holds the old name.
        /// </summary>
        public void CommitChanges()
        {
            ClearErrors();
            var newName = _nameField.Text.Trim();
            var nameError = newName == _target.Name ? "" : ItemEditorUtils.ErrorTextForRenameCandidate(_target, newName);
            _errorProvider.SetError(_nameField, nameError);
            var changed = _fields.Where(f => !f.Value.Trim().EqualOrBothNOE(f.Get(_target))).ToList();
            WithItemsMade(() =>
            {
                foreach (var field in changed.Where(f => f.Parse != null && !string.IsNullOrWhiteSpace(f.Value)))
                {
                    _modelDoc.ModelObj.MyModelChecker.Parse(_target, field.Label, field.Value.Trim(), field.Parse, out var errors);
                    _errorProvider.SetError(field.Box, string.Join(Environment.NewLine, errors));
                }
            });
            if (_fields.Any(f => _errorProvider.GetError(f.Box) != "") || nameError != "") return;

            var ops = new List<UndoableOperation>();
            foreach (var field in changed.Where(f => f.Set != null))
            {
                ops.Add(new ChangeModelItemPropertyOp<TItem, string>(_modelDoc, _target.ToLocator(), field.Get(_target), field.Value.Trim(), field.Set));
                if (field.Label != "Units") continue;
                var newUnits = new CreateUnitsFromUnitsExprOp(_modelDoc, field.Value.Trim());
                if (newUnits.HasWorkToDo()) ops.Add(newUnits);
            }
            ops.AddRange(FollowingOps());
            if (newName != _target.Name) ops.Add(new RenameModelItemOp(_modelDoc, _target, newName));
            if (ops.Any()) _app.DoUndoableOperation(new CompoundUndoableOp("Edit " + _target.Name, ops));
        }

        #endregion
    }
}
