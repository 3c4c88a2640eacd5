using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalraTia.ItemEditor;
using GalraTia.Undoable;
using GarveRo;
using SynoLio;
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
            _errorProvider.ContainerControl = this;
            Size = new Size(214, 523);

            new ItemEditorKeyHandler(this);
            Repopulate();
        }

        public void UpdateForModelChanges(IEnumerable<ModelChangeDescriptors.IModelChangeDescriptor> changes)
        {
            Repopulate();
        }

        public void Repopulate()
        {
            _nameField.Text = _target.Name;
            _descriptionField.Text = _target.Description ?? "";
            _errorProvider.SetError(_nameField, string.Empty);
        }

        public bool IsEditorFor(IModelTreeNode item)
        {
            return item == _target;
        }

        public bool TargetExistsInModel()
        {
            return _modelDoc.ModelObj.CapsuleByTag(_target.MyTag) == _target;
        }

        /// <summary>
        /// The description changes before the rename: it finds the capsule by its locator, which
        /// holds the old name.
        /// </summary>
        public void CommitChanges()
        {
            var newName = _nameField.Text.Trim();
            var nameError = newName == _target.Name ? "" : ItemEditorUtils.ErrorTextForRenameCandidate(_target, newName);
            _errorProvider.SetError(_nameField, nameError);
            if (nameError != "") return;

            var ops = new List<UndoableOperation>();
            var newDescription = _descriptionField.Text.Trim();
            if (!newDescription.EqualOrBothNOE(_target.Description))
                ops.Add(new ChangeModelItemPropertyOp<Capsule, string>(_modelDoc, _target.ToLocator(), _target.Description, newDescription, (cap, text) => cap.Description = text));
            if (newName != _target.Name) ops.Add(new RenameModelItemOp(_modelDoc, _target, newName));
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
}
