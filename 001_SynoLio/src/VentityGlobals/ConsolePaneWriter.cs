using System;
using System.Globalization;

namespace VentityGlobals
{
    /// <summary>
    /// Writes timestamped message lines for the console pane to the standard output.
    /// </summary>
    public class ConsolePaneWriter
    {
        /// <summary>
        /// The kind of message; names of one meaning share a value.
        /// </summary>
        public enum Channel
        {
            Always,
            Status,
            Run,
            LogAndConsole,
            Warning,
            Warnings = Warning,
            WarningMessages = Warning,
            Error,
            Errors = Error,
            UserError,
            ErrorOrWarning,
        }

        private readonly object _lock = new object();

        /// <summary>
        /// Appends "[yyyy-MM-dd HH:mm:ss] message" as one line and writes it to the console.
        /// </summary>
        public void AppendWithTimestamp(Channel channel, string message)
        {
            string line = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "] " + message;
            lock (_lock)
            {
                Console.WriteLine(line);
            }
        }
    }
}
