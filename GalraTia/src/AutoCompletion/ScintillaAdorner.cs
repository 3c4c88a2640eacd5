using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GalraTia.AutoCompletion
{
    /// <summary>
    /// An equation field with autocompletion, over a rich text box. Ctrl+Space, or a second letter
    /// typed in a word, lists the entries that start with the word before the caret; Up and Down
    /// move in the list, Enter, Tab or a double click put the chosen entry in place of the word
    /// (a function up to its opening parenthesis), Escape closes the list.
    /// </summary>
    public class ScintillaAdorner : RichTextBox
    {
        private readonly ListBox _list = new ListBox { Visible = false, IntegralHeight = false, Height = 120, Width = 220 };

        public ScintillaAdorner()
        {
            _list.DoubleClick += (s, e) => AcceptAutoC();
        }

        /// <summary>
        /// The entries offered: function prototypes and model names.
        /// </summary>
        public Func<IEnumerable<string>> AutoCSource { get; set; }

        public bool AutoCActive { get; private set; }

        public IEnumerable<string> AutoCItems => _list.Items.Cast<string>();

        public void ShowAutoC()
        {
            string word = WordBeforeCaret();
            _list.Items.Clear();
            _list.Items.AddRange(AutoCSource().Where(s => s.StartsWith(word, StringComparison.OrdinalIgnoreCase))
                .Distinct().OrderBy(s => s, StringComparer.OrdinalIgnoreCase).ToArray());
            AutoCActive = _list.Items.Count > 0;
            if (!AutoCActive)
            {
                CloseAutoC();
                return;
            }
            _list.SelectedIndex = 0;
            if (Parent == null) return;
            Parent.Controls.Add(_list);
            var caret = GetPositionFromCharIndex(SelectionStart);
            _list.Location = Parent.PointToClient(PointToScreen(new Point(caret.X, caret.Y + Font.Height)));
            _list.Visible = true;
            _list.BringToFront();
        }

        public void CloseAutoC()
        {
            AutoCActive = false;
            _list.Visible = false;
        }

        private void AcceptAutoC()
        {
            string entry = (string)_list.SelectedItem;
            if (entry.Contains("(")) entry = entry.Substring(0, entry.IndexOf('(') + 1);
            int start = SelectionStart - WordBeforeCaret().Length;
            CloseAutoC();
            Select(start, SelectionStart - start);
            SelectedText = entry;
        }

        private string WordBeforeCaret()
        {
            int start = SelectionStart;
            while (start > 0 && (char.IsLetterOrDigit(Text[start - 1]) || Text[start - 1] == '_')) start--;
            return Text.Substring(start, SelectionStart - start);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == (Keys.Control | Keys.Space))
                ShowAutoC();
            else if (!AutoCActive)
            {
                base.OnKeyDown(e);
                return;
            }
            else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                _list.SelectedIndex = Math.Max(0, Math.Min(_list.Items.Count - 1, _list.SelectedIndex + (e.KeyCode == Keys.Up ? -1 : 1)));
            else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
                AcceptAutoC();
            else if (e.KeyCode == Keys.Escape)
                CloseAutoC();
            else
            {
                base.OnKeyDown(e);
                return;
            }
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (Focused && (AutoCActive || WordBeforeCaret().Length >= 2)) ShowAutoC();
        }

        protected override void OnLeave(EventArgs e)
        {
            if (!_list.Focused) CloseAutoC();
            base.OnLeave(e);
        }
    }
}
