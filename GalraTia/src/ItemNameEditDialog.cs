using System;
using System.Windows.Forms;

namespace GalraTia
{
    /// <summary>
    /// Asks for the name of a new or renamed item; OK is offered only while the typed name is a
    /// valid model item name and checkName accepts it.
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
            bool Valid() => SynoLio.Naming.NamingService.IsValidModelItemName(_nameBox.Text) && checkName(_nameBox.Text);
            _nameBox.TextChanged += (s, e) => ok.Enabled = Valid();
            _nameBox.Text = initialName;
            ok.Enabled = Valid();
            Controls.AddRange(new Control[] { cancel, ok, _nameBox });
            AcceptButton = ok;
            CancelButton = cancel;
            // the name is typed at once: the field has the focus, its text selected
            ActiveControl = _nameBox;
            Shown += (s, e) => _nameBox.SelectAll();
        }

        public string ItemName => _nameBox.Text;
    }
}
