using System;
using System.Windows.Forms;

namespace VenUtils
{
    /// <summary>
    /// Shows the wait cursor over a control (and its children) until disposed, then puts back what
    /// was shown before, so managers can nest.
    /// </summary>
    public sealed class WaitCursorManager : IDisposable
    {
        private readonly Control _control;
        private readonly bool _wasWaiting;

        public WaitCursorManager(Control control)
        {
            _control = control;
            _wasWaiting = control.UseWaitCursor;
            control.UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            _control.UseWaitCursor = _wasWaiting;
            if (!_wasWaiting)
                Cursor.Current = Cursors.Default;
        }
    }
}
