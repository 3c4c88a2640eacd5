using System;
using System.Runtime.InteropServices;

namespace VenUtils
{
    /// <summary>
    /// Draws the user's attention to another program's window (the spreadsheet program showing a
    /// report) by flashing its caption and task bar button through the Windows API. Where that
    /// API is missing (Mono on Linux) nothing flashes.
    /// </summary>
    public static class WindowFlasher
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        private const uint FLASHW_ALL = 3;

        [DllImport("user32.dll")]
        private static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        /// <summary>
        /// Flashes the window count times, one flash every milliseconds; false when the window
        /// could not be flashed.
        /// </summary>
        public static bool FlashOtherWindow(IntPtr windowHandle, int count, int milliseconds)
        {
            if (windowHandle == IntPtr.Zero)
                return false;
            var info = new FLASHWINFO
            {
                cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO)),
                hwnd = windowHandle,
                dwFlags = FLASHW_ALL,
                uCount = (uint)count,
                dwTimeout = (uint)milliseconds,
            };
            try
            {
                return FlashWindowEx(ref info);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return false;
            }
        }
    }
}
