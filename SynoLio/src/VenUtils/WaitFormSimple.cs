using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace VenUtils
{
    /// <summary>
    /// A small window saying what is being waited for. It runs on a thread of its own from the
    /// moment it is made until Close or Dispose (from any thread), so it shows while its maker works.
    /// </summary>
    public sealed class WaitFormSimple : IDisposable
    {
        private readonly Form _form;
        private bool _closed;

        /// <param name="over"> Screen area the window is centred on; the screen when not given. </param>
        public WaitFormSimple(string text, string caption, Size size, Rectangle? over = null)
        {
            _form = new Form
            {
                Text = caption, ClientSize = size, FormBorderStyle = FormBorderStyle.FixedToolWindow, ControlBox = false,
                ShowInTaskbar = false, TopMost = true, StartPosition = over == null ? FormStartPosition.CenterScreen : FormStartPosition.Manual,
            };
            if (over is Rectangle area)
                _form.Location = new Point(area.X + (area.Width - _form.Width) / 2, area.Y + (area.Height - _form.Height) / 2);
            _form.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            using (var shown = new ManualResetEventSlim())
            {
                _form.Shown += (s, e) => shown.Set();
                var thread = new Thread(() => Application.Run(_form)) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                shown.Wait();
            }
        }

        public void Close()
        {
            if (_closed)
                return;
            _closed = true;
            _form.BeginInvoke(new Action(_form.Close));
        }

        public void Dispose() => Close();
    }
}
