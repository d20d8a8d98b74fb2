/*
 * Formats log lines with a local timestamp and a level, then hands each one to a replaceable
 * output delegate; until SetOutputAction is called, lines are discarded.
 */
using System;
using Installer.Services.Interfaces;

namespace Installer.Services
{
    public class Logger : ILogger
    {
        private Action<string> _writeAction = _ => { };

        public Logger() { }

        public void SetOutputAction(Action<string> writeAction)
        {
            _writeAction = writeAction ?? throw new ArgumentNullException(nameof(writeAction));
        }

        public void LogInfo(string message) => Write("INFO", message);

        /// <summary>
        /// An exception contributes only its Message, appended after a colon; the stack trace is
        /// not written.
        /// </summary>
        public void LogError(string message, Exception exception = null)
        {
            var msg = exception == null ? message : message + ": " + exception.Message;
            Write("ERROR", msg);
        }

        private void Write(string level, string text)
        {
            var line = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] [{level}] {text}{Environment.NewLine}";
            _writeAction(line);
        }
    }
}
