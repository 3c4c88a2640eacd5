/*
 * A popup that shows a diagram button's action and target diagram in drop-down lists, and sends
 * each edit to the program as a command keyed by the parent capsule's tag and the button name. A
 * colour is sent as soon as its dialog closes with OK, while the action and diagram are only sent
 * when OK on the pane is pressed. The diagram list is only enabled while navigation is chosen, and
 * CommitAction sends no target otherwise.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarveRo;

namespace GalraTia.ItemEditor
{
    /// <summary>
    /// Edits a diagram button in a popup: what it does (navigate to a diagram, run the model, edit
    /// the run control), the diagram it goes to and its colours. Each change goes to the program,
    /// which makes it an undoable operation.
    /// </summary>
    public class ButtonEditPane : UserControl
    {
        private readonly IAppCommandTarget _app;
        private readonly Capsule _parent;
        private readonly VButton _button;
        private readonly ComboBox _actionCombo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox _diagramCombo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public ButtonEditPane(IAppCommandTarget app, ModelDocument modelDoc, Capsule parent, VButton button, string label)
        {
            _app = app;
            _parent = parent;
            _button = button;

            _actionCombo.Items.AddRange(new object[] { VButton.ACT_NAVIGATE, VButton.ACT_RUN_MODEL, VButton.ACT_EDIT_RUN_CONTROL });
            _actionCombo.SelectedItem = button.Action;
            // This handler is attached after the first selection is set, so it does not fire for
            // that; the diagram list's starting state is set separately below.
            _actionCombo.SelectedIndexChanged += (s, e) => _diagramCombo.Enabled = (string)_actionCombo.SelectedItem == VButton.ACT_NAVIGATE;
            // Each diagram is listed as "capsule / diagram" and carries its capsule's tag.
            _diagramCombo.Items.AddRange(modelDoc.ModelObj.AllCapsules.SelectMany(c => c.AllDiagrams.Select(d => new DiagramChoice(c.MyTag, c.Name, d.Name))).ToArray());
            // Tags are compared with Equals rather than by reference. When no diagram matches, the
            // list is left without a selection.
            _diagramCombo.SelectedItem = _diagramCombo.Items.Cast<DiagramChoice>().FirstOrDefault(d => Equals(d.Tag, button.NaviCapsuleTag) && d.DiagramName == button.NaviDiagName);
            _diagramCombo.Enabled = button.Action == VButton.ACT_NAVIGATE;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            table.Controls.Add(new Label { Text = label, AutoSize = true, Font = new Font(Font, FontStyle.Bold) }, 0, 0);
            // The bold heading spans both columns.
            table.SetColumnSpan(table.GetControlFromPosition(0, 0), 2);
            table.Controls.Add(new Label { Text = "Action:", AutoSize = true, Anchor = AnchorStyles.Right }, 0, 1);
            table.Controls.Add(_actionCombo, 1, 1);
            table.Controls.Add(new Label { Text = "Go to:", AutoSize = true, Anchor = AnchorStyles.Right }, 0, 2);
            table.Controls.Add(_diagramCombo, 1, 2);
            // Back colour passes true for the last flag and fore colour false, since the button's
            // flag is negated.
            table.Controls.Add(ColorButton("Back Color...", button.BackClr, false), 0, 3);
            table.Controls.Add(ColorButton("Fore Color...", button.ForeClr, true), 1, 3);
            var okButton = new Button { Text = "OK", Anchor = AnchorStyles.Right };
            okButton.Click += (s, e) => CommitAction();
            table.Controls.Add(okButton, 1, 4);
            Controls.Add(table);
            Size = new Size(320, 150);
        }

        private Button ColorButton(string text, Color color, bool foreColor)
        {
            var colorButton = new Button { Text = text, AutoSize = true };
            colorButton.Click += (s, e) =>
            {
                // The dialog always starts from the colour the button had when the pane was built,
                // not from the latest pick.
                using (var dialog = new ColorDialog { Color = color })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        _app.DoEditButtonCmd(_parent.MyTag, _button.Name, dialog.Color, !foreColor);
            };
            return colorButton;
        }

        private void CommitAction()
        {
            // When navigation is not chosen, a null tag and null diagram name are sent, whatever
            // the diagram list shows.
            var target = _diagramCombo.Enabled ? _diagramCombo.SelectedItem as DiagramChoice : null;
            _app.DoEditButtonCmd(_parent.MyTag, _button.Name, (string)_actionCombo.SelectedItem, target?.Tag, target?.DiagramName);
        }

        /// <summary>
        /// A list entry: ToString gives the shown "capsule / diagram" text, while the tag and
        /// diagram name are what gets sent.
        /// </summary>
        private class DiagramChoice
        {
            public readonly CapsuleTag Tag;
            public readonly string DiagramName;
            private readonly string _text;
            public DiagramChoice(CapsuleTag tag, string capsuleName, string diagramName) { Tag = tag; DiagramName = diagramName; _text = capsuleName + " / " + diagramName; }
            public override string ToString() => _text;
        }
    }
}
