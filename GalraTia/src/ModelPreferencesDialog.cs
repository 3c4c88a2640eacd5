/*
 * Shows a modal dialog that edits four on/off preferences held in the model's user state. The
 * constructor copies the current values into the checkboxes. Only the OK button's handler writes
 * them back, so a caller that shows the dialog and gets Cancel, or Escape, or a closed window,
 * finds the preferences unchanged.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GalraTia
{
    /// <summary>
    /// The model's own preferences (Model > Edit Model Preferences...): macro variables in the
    /// inspectors, the two model-check warnings and model checking. OK writes them to the model's
    /// user state; Cancel leaves it as it was.
    /// </summary>
    public class ModelPreferencesDialog : Form
    {
        /// <summary>
        /// The same user-state object the caller passed in, not a copy, so OK changes are already
        /// visible to the caller when the dialog closes.
        /// </summary>
        private readonly ModelUserState _prefs;
        private readonly CheckBox _macroVars = new CheckBox { Text = "Show macro variables in inspectors", AutoSize = true };
        private readonly CheckBox _linkWarnings = new CheckBox { Text = "Warn about initial link mismatches", AutoSize = true };
        private readonly CheckBox _circularityWarnings = new CheckBox { Text = "Warn about circular sequencing", AutoSize = true };
        private readonly CheckBox _modelChecking = new CheckBox { Text = "Check the model while editing", AutoSize = true };

        public ModelPreferencesDialog(string modelName, ModelUserState prefs)
        {
            _prefs = prefs;
            Text = "Model Preferences - " + modelName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 170);

            // Each box starts from the stored value, so OK with no clicks writes back exactly what
            // was there.
            _macroVars.Checked = prefs.MacroVarsInInspectors;
            _linkWarnings.Checked = prefs.InitialLinkMismatchWarnings;
            _circularityWarnings.Checked = prefs.CircularityWarnings;
            _modelChecking.Checked = prefs.ModelCheckingEnabled;

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            // All four values are written together on OK; Cancel has no handler, which is what
            // leaves the state untouched.
            okButton.Click += (s, e) =>
            {
                _prefs.MacroVarsInInspectors = _macroVars.Checked;
                _prefs.InitialLinkMismatchWarnings = _linkWarnings.Checked;
                _prefs.CircularityWarnings = _circularityWarnings.Checked;
                _prefs.ModelCheckingEnabled = _modelChecking.Checked;
            };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // Right-to-left flow puts the first control, Cancel, at the far right with OK to its
            // left.
            var buttonRow = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttonRow.Controls.AddRange(new Control[] { cancelButton, okButton });
            var checks = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            checks.Controls.AddRange(new Control[] { _macroVars, _linkWarnings, _circularityWarnings, _modelChecking });
            // The fill panel is added before the bottom row because docking is laid out from the
            // last-added control first: the button row takes the bottom, then the checks fill what
            // is left.
            Controls.Add(checks);
            Controls.Add(buttonRow);
            // Enter acts as OK and Escape as Cancel.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }
    }
}
