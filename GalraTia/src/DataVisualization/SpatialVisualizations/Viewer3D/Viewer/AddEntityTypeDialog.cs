/*
 * Lists, sorted by name, the model's entity types that none of the viewer's mappings uses yet. OK
 * is enabled only once a type is selected, and a double-click confirms; Result gives the chosen
 * type, or null.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarveRo;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer
{
	/// <summary>
	/// Chooses an entity type of the model that the viewer does not show yet.
	/// </summary>
	internal class AddEntityTypeDialog : Form
	{
		private readonly ListBox _types = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };

		public AddEntityTypeDialog(ModelDocument modelDoc, VisualizationViewerDefinition viewer)
		{
			Text = "Add Entity Type";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(300, 300);
			// Each type is compared against every mapping's EntityType. When every type is already
			// mapped, the list is empty and OK stays disabled.
			_types.Items.AddRange(modelDoc.ModelObj.EntityTypes
				.Where(t => viewer.Mappings.All(m => m.EntityType != t))
				.OrderBy(t => t.Name).ToArray<object>());
			var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
			var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			_types.SelectedIndexChanged += (s, e) => okButton.Enabled = _types.SelectedItem != null;
			_types.DoubleClick += (s, e) => { if (_types.SelectedItem != null) DialogResult = DialogResult.OK; };
			var buttonRow = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			// The right-to-left flow puts Cancel at the far right with OK to its left.
			buttonRow.Controls.AddRange(new Control[] { cancelButton, okButton });
			Controls.Add(_types);
			Controls.Add(buttonRow);
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		/// <summary>
		/// Null when the dialog closes without a selection.
		/// </summary>
		public EntityType Result => _types.SelectedItem as EntityType;
	}
}
