/*
 * Builds a dialog for creating or changing a collection of a capsule: a check box per parent
 * attribute picks key attributes, and a comma-separated text box names mapping attributes. Every
 * tick or keystroke calls UpdateState, which shows the resulting collection name and decides
 * whether OK is enabled. When an existing collection is given, its non-mapping keys start ticked
 * and its mapping attributes fill the text box. The caller reads the chosen names and the
 * collection name through the public properties after the dialog closes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarveRo;
using SynoLio.Naming;

namespace GalraTia
{
    /// <summary>
    /// Chooses a collection's keys: attributes of the parent, and mapping attributes the
    /// collection adds under new names. The name follows from them, as Person[City Name,Zone];
    /// OK is offered only while the mapping names are good and no other collection of the parent
    /// has that name.
    /// </summary>
    public class CreateOrModifyCollectionDialog : Form
    {
        private readonly Capsule _parent;
        private readonly VCollection _existing;
        private readonly List<CheckBox> _keyChecks;
        private readonly TextBox _mappingBox = new TextBox { Dock = DockStyle.Fill };
        private readonly Label _nameLabel = new Label { AutoSize = true };
        private readonly Button _okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };

        public CreateOrModifyCollectionDialog(Capsule parent, VCollection existing)
        {
            _parent = parent;
            _existing = existing;
            Text = existing == null ? "New Collection of " + parent.Name : "Modify " + existing.Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 320);

            // Mapping attributes are left out here because they go in the text box; a key name
            // with no matching parent attribute matches no check box.
            var existingKeys = existing?.AllAttributes.Where(a => a.IsKey && !a.IsMappingAttribute).Select(a => a.Name).ToList() ?? new List<string>();
            _keyChecks = parent.AllAttributes.Select(a => new CheckBox { Text = a.Name, AutoSize = true, Checked = existingKeys.Contains(a.Name) }).ToList();
            _mappingBox.Text = string.Join(", ", existing?.AllAttributes.Where(a => a.IsMappingAttribute).Select(a => a.Name) ?? Enumerable.Empty<string>());
            var keyPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true, WrapContents = false, BorderStyle = BorderStyle.FixedSingle };
            keyPanel.Controls.AddRange(_keyChecks.ToArray());
            _keyChecks.ForEach(check => check.CheckedChanged += (s, e) => UpdateState());
            _mappingBox.TextChanged += (s, e) => UpdateState();

            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttonRow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttonRow.Controls.AddRange(new Control[] { cancelButton, _okButton });
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 7 };
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            // Rows 2 to 6 size to their content, so only the check box row takes the spare height.
            for (int i = 0; i < 5; i++) table.RowStyles.Add(new RowStyle());
            table.Controls.Add(new Label { Text = "Key attributes of " + parent.Name + ":", AutoSize = true }, 0, 0);
            table.Controls.Add(keyPanel, 0, 1);
            table.Controls.Add(new Label { Text = "Mapping attributes (names, separated by commas):", AutoSize = true }, 0, 2);
            table.Controls.Add(_mappingBox, 0, 3);
            table.Controls.Add(new Label { Text = "Collection name:", AutoSize = true }, 0, 4);
            table.Controls.Add(_nameLabel, 0, 5);
            table.Controls.Add(buttonRow, 0, 6);
            Controls.Add(table);
            AcceptButton = _okButton;
            CancelButton = cancelButton;
            // Run once here so the name label and OK state match the starting values before any
            // edit.
            UpdateState();
        }

        /// <summary>
        /// Keys follow the parent's attribute order, not the order they were ticked.
        /// </summary>
        public IEnumerable<string> KeyAttributeNames => _keyChecks.Where(check => check.Checked).Select(check => check.Text).ToList();

        public IEnumerable<string> MappingAttributeNames =>
            _mappingBox.Text.Split(',').Select(name => name.Trim()).Where(name => name.Length > 0).ToList();

        /// <summary>
        /// Keys come before mapping names: with City Name and Zone ticked on Person and mapping
        /// "Age", the name is Person[City Name,Zone,Age]; with nothing chosen it is Person[].
        /// </summary>
        public string CollectionName => $"{_parent.Name}[{string.Join(",", KeyAttributeNames.Concat(MappingAttributeNames))}]";

        private void UpdateState()
        {
            _nameLabel.Text = CollectionName;
            var mappingNames = MappingAttributeNames.ToList();
            var otherCollection = _parent.GetCollection(CollectionName);
            // OK needs each mapping name to be a valid model item name that is not already an
            // attribute of the parent, no mapping name given twice (compared case-sensitively),
            // and the resulting name either unused or belonging to the collection being modified;
            // "a, a" therefore disables OK.
            _okButton.Enabled = mappingNames.All(name => NamingService.IsValidModelItemName(name) && _parent.GetAttribute(name) == null)
                && mappingNames.Distinct().Count() == mappingNames.Count
                && (otherCollection == null || otherCollection == _existing);
        }
    }
}
