using System;
using System.Collections.Generic;
using System.Globalization;

namespace VentityGlobals
{
    /// <summary>
    /// Writes message lines for the console pane to the standard output and keeps them, with
    /// their channel, so the pane can show them later.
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
        private readonly List<KeyValuePair<Channel, string>> _entries = new List<KeyValuePair<Channel, string>>();

        /// <summary>
        /// The lines written so far, oldest first, each with its channel.
        /// </summary>
        public IList<KeyValuePair<Channel, string>> Entries
        {
            get
            {
                lock (_lock)
                {
                    return _entries.ToArray();
                }
            }
        }

        /// <summary>
        /// Appends "[yyyy-MM-dd HH:mm:ss] message" as one line and writes it to the console.
        /// </summary>
        public void AppendWithTimestamp(Channel channel, string message)
        {
            Append(channel, "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "] " + message);
        }

        public void AppendWithTimestamp(string message) => AppendWithTimestamp(Channel.Always, message);

        /// <summary>
        /// Appends the message as one line, without a timestamp.
        /// </summary>
        public void AppendLine(string message)
        {
            Append(Channel.Always, message);
        }

        private void Append(Channel channel, string line)
        {
            lock (_lock)
            {
                _entries.Add(new KeyValuePair<Channel, string>(channel, line));
                Console.WriteLine(line);
            }
        }
    }
}
