// Stand-in for the platform's log output: Info and up, one line each, on the console.
using System;

using Common.Logging;
using Common.Logging.Simple;

namespace Brilavel.EsuControl.Example
{
    public class ConsoleLoggerFactoryAdapter : AbstractSimpleLoggerFactoryAdapter
    {
        /// <summary>
        /// Info is the lowest level the base logs. The three flags and the null date format go to
        /// every logger, but WriteInternal below writes its own fixed layout and does not read
        /// them.
        /// </summary>
        public ConsoleLoggerFactoryAdapter()
            : base(LogLevel.Info, false, true, true, null)
        {
        }

        /// <summary>
        /// A name without a dot is kept whole, since LastIndexOf gives -1 and the substring starts
        /// at 0; "Core.ViewModel.MainViewModel" becomes "MainViewModel".
        /// </summary>
        protected override ILog CreateLogger(string name, LogLevel level, bool showLevel, bool showDateTime, bool showLogName, string dateTimeFormat)
        {
            // The type name without its namespace keeps the lines short.
            return new ConsoleLogger(name.Substring(name.LastIndexOf('.') + 1), level, showLevel, showDateTime, showLogName, dateTimeFormat);
        }

        private class ConsoleLogger : AbstractSimpleLogger
        {
            public ConsoleLogger(string logName, LogLevel logLevel, bool showLevel, bool showDateTime, bool showLogName, string dateTimeFormat)
                : base(logName, logLevel, showLevel, showDateTime, showLogName, dateTimeFormat)
            {
            }

            protected override void WriteInternal(LogLevel level, object message, Exception exception)
            {
                // A warning from a logger named Foo reads "[WARN] Foo: text".
                var line = "[" + level.ToString().ToUpperInvariant() + "] " + Name + ": " + message;
                if (exception != null)
                {
                    // Only the exception's type name and message are added, with no stack trace or
                    // inner exception.
                    line += " (" + exception.GetType().Name + ": " + exception.Message + ")";
                }
                Console.WriteLine(line);
            }
        }
    }
}
