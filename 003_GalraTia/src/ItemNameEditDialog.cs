using System;
using System.Windows.Forms;

namespace GalraTia
{
    /// <summary>
    /// Asks for the name of a new or renamed item; OK is offered only while checkName accepts the
    /// typed name.
    /// </summary>
    public class ItemNameEditDialog : Form
    {
        private readonly TextBox _nameBox = new TextBox { Dock = DockStyle.Top };

        public ItemNameEditDialog(string caption, string initialName, bool isEditing, bool avoidabbrev, Func<string, bool> checkName)
        {
            Text = caption;
            ClientSize = new System.Drawing.Size(320, 60);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            _nameBox.TextChanged += (s, e) => ok.Enabled = checkName(_nameBox.Text);
            _nameBox.Text = initialName;
            ok.Enabled = checkName(_nameBox.Text);
            Controls.AddRange(new Control[] { cancel, ok, _nameBox });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string ItemName => _nameBox.Text;
    }
}
