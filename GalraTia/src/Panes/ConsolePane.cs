using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VentityGlobals;

namespace GalraTia
{
    /// <summary>
    /// Shows the lines of the console writer, the ones written before the pane opened and, as they
    /// come, the later ones (they may be written on any thread, so the pane looks for them on a timer).
    /// </summary>
    public class ConsolePane : UserControl
    {
        private readonly ConsolePaneWriter _writer;
        private readonly TextBox _text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Font = new Font(FontFamily.GenericMonospace, 9) };
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 250 };
        private int _linesShown;

        public ConsolePane(ConsolePaneWriter writer)
        {
            _writer = writer;
            Controls.Add(_text);
            Size = new Size(600, 200);
            _timer.Tick += (s, e) => ShowNewLines();
            _timer.Start();
            ShowNewLines();
        }

        private void ShowNewLines()
        {
            var entries = _writer.Entries;
            if (entries.Count == _linesShown)
                return;
            _text.AppendText(string.Concat(entries.Skip(_linesShown).Select(e => e.Value + Environment.NewLine)));
            _linesShown = entries.Count;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
