using System;
using System.Globalization;

namespace Torritix.DordeTor.Client.Logger
{
    /// <summary>
    /// Logger that writes each message as one line (local time, level, type name, message) to
    /// standard error. Line breaks inside a message are replaced by spaces so a call never spans
    /// more than one line. One lock shared by all instances keeps lines from interleaving.
    /// </summary>
    internal sealed class StandardErrorLogger : ILogger
    {
        private static readonly object SyncRoot = new object();

        private readonly string _typeName;

        public StandardErrorLogger(string typeName)
        {
            _typeName = typeName;
        }

        public void Info(string message) => Write("INFO", message);

        public void Error(string message) => Write("ERROR", message);

        public void Debug(string message) => Write("DEBUG", message);

        public void Warning(string message) => Write("WARN", message);

        private void Write(string level, string message)
        {
            string text = (message ?? string.Empty).Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            string line = $"{time} {level} {_typeName}: {text}";

            lock (SyncRoot)
            {
                Console.Error.WriteLine(line);
            }
        }
    }
}
