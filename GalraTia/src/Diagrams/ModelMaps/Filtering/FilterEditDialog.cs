/*
 * Dialog that shows a model map's current node filter and builds a new one from the user's choice.
 * The constructor fills the capsule list and the entity-type combo from the map's parent model,
 * then selects the radio button and checks the items that match the existing filter. GetFilter
 * reads the controls back into a fresh filter object. Apply only raises ApplyClicked, so a handler
 * can call GetFilter while the dialog stays open; OK and Cancel close it through their
 * DialogResult.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarveRo;
using GarveRo.ModelMaps;

namespace GalraTia.Diagrams.ModelMaps.Filtering
{
    /// <summary>
    /// Edits a model map's node filter: none, hide unlinked nodes, only one entity type's links,
    /// or show only / hide the checked capsules. Apply raises ApplyClicked and keeps the dialog
    /// open; OK and Cancel close it.
    /// </summary>
    public class FilterEditDialog : Form
    {
        private readonly RadioButton _noneRadio = new RadioButton { Text = "Show all nodes", AutoSize = true };
        private readonly RadioButton _soloRadio = new RadioButton { Text = "Hide nodes without links", AutoSize = true };
        private readonly RadioButton _entityRadio = new RadioButton { Text = "Only the links of the entity type:", AutoSize = true };
        private readonly RadioButton _includeRadio = new RadioButton { Text = "Show only the checked nodes", AutoSize = true };
        private readonly RadioButton _excludeRadio = new RadioButton { Text = "Hide the checked nodes", AutoSize = true };
        private readonly ComboBox _entityCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly CheckedListBox _capsuleList = new CheckedListBox { CheckOnClick = true, Width = 300, Height = 200 };
        /// <summary>
        /// Kept in the same order as the items of _capsuleList, so list index i always stands for
        /// _capsules[i]; both CheckTags and GetFilter rely on this.
        /// </summary>
        private readonly Capsule[] _capsules;

        public event EventHandler ApplyClicked;

        public FilterEditDialog(ModelMap modelMap)
        {
            var model = (Model)modelMap.Parent;
            // The same capsules the map can show.
            _capsules = model.AllCapsules.Where(c => c is VAction || c is EntityType || c is VCollection).ToArray();
            _capsuleList.Items.AddRange(_capsules.Select(c => string.Join(".", c.MyTag.PathParts)).ToArray());
            _entityCombo.Items.AddRange(model.EntityTypes.Select(e => e.Name).ToArray());

            // A null filter, or any filter type not listed here, falls to the default and selects
            // "Show all nodes".
            switch (modelMap.NodeFilter)
            {
                case ExcludeSoloNodesFilter _: _soloRadio.Checked = true; break;
                case SingleEntityTypeConnectionsFilter f: _entityRadio.Checked = true; _entityCombo.SelectedItem = f.SourceEntityTypeName; break;
                case IncludeSpecificNodesFilter f: _includeRadio.Checked = true; CheckTags(f.IncludedCapsules); break;
                case ExcludeSpecificNodesFilter f: _excludeRadio.Checked = true; CheckTags(f.ExcludedCapsules); break;
                default: _noneRadio.Checked = true; break;
            }

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var applyButton = new Button { Text = "Apply" };
            // Apply sets no DialogResult, so clicking it leaves the dialog open; listeners are
            // expected to read GetFilter themselves.
            applyButton.Click += (s, e) => ApplyClicked?.Invoke(this, EventArgs.Empty);
            var buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.AddRange(new Control[] { okButton, cancelButton, applyButton });
            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            layout.Controls.AddRange(new Control[] { _noneRadio, _soloRadio, _entityRadio, _entityCombo, _includeRadio, _excludeRadio, _capsuleList, buttons });
            Controls.Add(layout);

            Text = "Filter Nodes of " + modelMap.Name;
            // Enter triggers OK and Escape triggers Cancel.
            AcceptButton = okButton;
            CancelButton = cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 470);
        }

        /// <summary>
        /// Sets every item, not just the matching ones: an item is checked exactly when its
        /// capsule's tag is in tags, and all others are cleared.
        /// </summary>
        private void CheckTags(System.Collections.Generic.IEnumerable<CapsuleTag> tags)
        {
            for (int i = 0; i < _capsules.Length; i++)
                _capsuleList.SetItemChecked(i, tags.Contains(_capsules[i].MyTag));
        }

        /// <summary>
        /// The filter the dialog now shows; null for no filter.
        /// </summary>
        public ModelMapNodeFilter GetFilter()
        {
            // This is a deferred query, so it reads the checked indices only when it is
            // enumerated, not at this line.
            var checkedTags = _capsuleList.CheckedIndices.Cast<int>().Select(i => _capsules[i].MyTag);
            // The radios share one container and so are mutually exclusive; the first checked one
            // in this order decides the result.
            if (_soloRadio.Checked) return new ExcludeSoloNodesFilter();
            // If no entity type is selected, SelectedItem is null and the filter gets a null name.
            if (_entityRadio.Checked) return new SingleEntityTypeConnectionsFilter((string)_entityCombo.SelectedItem);
            if (_includeRadio.Checked) return new IncludeSpecificNodesFilter(checkedTags);
            if (_excludeRadio.Checked) return new ExcludeSpecificNodesFilter(checkedTags);
            // Reached only when "Show all nodes" is checked or no radio is checked.
            return null;
        }
    }
}
