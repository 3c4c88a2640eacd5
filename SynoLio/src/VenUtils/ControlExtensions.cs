using System;
using System.Windows.Forms;

namespace VenUtils.ExtensionMethods
{
    public static class ControlExtensions
    {
        /// <summary>Runs the action on the control's thread: at once when already on it.</summary>
        public static void InvokeIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired)
                control.Invoke(action);
            else
                action();
        }

        /// <summary>Posts the action to the control's thread, or runs it at once when already on it.</summary>
        public static void BeginInvokeIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }

        /// <summary>Whether the span holds a part of a day (hours, minutes, ...), not whole days only.</summary>
        public static bool HasDayFractions(this TimeSpan span) => span.Ticks % TimeSpan.TicksPerDay != 0;
    }
}
