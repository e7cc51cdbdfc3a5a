/*
 * Adapts the Microsoft.Extensions.Logging ILogger interface onto the application's static Log
 * facade and tags each message with the category name given at construction. Log formats the state
 * with the supplied formatter and sends it to the facade call for that level. IsEnabled reports
 * every level as enabled, and scopes map to the facade's disposable contexts.
 */
using System;
using Telvonex.Core.Logging;
using Microsoft.Extensions.Logging;

namespace CameraCompanion.ApplicationStartup
{
    internal class MicrosoftExtensionsLoggerWrapper : ILogger
    {
        private readonly string className;

        public MicrosoftExtensionsLoggerWrapper(string className)
        {
            this.className = className;
        }

        /// <summary>
        /// Warning, Error and Critical append the exception's string form on a new line after the
        /// formatted text, while Trace, Debug and Information pass only the formatted text. None
        /// writes nothing, and a value outside the enum throws ArgumentOutOfRangeException.
        /// </summary>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            switch (logLevel)
            {
                case LogLevel.Trace:
                    Telvonex.Core.Logging.Log.Trace(formatter.Invoke(state, exception), className: className);
                    break;
                case LogLevel.Debug:
                    Telvonex.Core.Logging.Log.Debug(formatter.Invoke(state, exception), className: className);
                    break;
                case LogLevel.Information:
                    Telvonex.Core.Logging.Log.Info(formatter.Invoke(state, exception), className: className);
                    break;
                case LogLevel.Warning:
                    Telvonex.Core.Logging.Log.Warn(formatter.Invoke(state, exception) + (exception != null ? Environment.NewLine + exception : string.Empty), className: className);
                    break;
                case LogLevel.Error:
                    Telvonex.Core.Logging.Log.Error(formatter.Invoke(state, exception) + (exception != null ? Environment.NewLine + exception : string.Empty), className: className);
                    break;
                // Critical is written at Error level.
                case LogLevel.Critical:
                    Telvonex.Core.Logging.Log.Error(formatter.Invoke(state, exception) + (exception != null ? Environment.NewLine + exception : string.Empty), className: className);
                    break;
                case LogLevel.None:
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null);
            }
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // Returning true means callers never skip building a message on this logger's account.
            return true;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            // The scope state is ignored; each scope is just a context from the facade that the
            // caller disposes.
            return Telvonex.Core.Logging.Log.CreateDisposableContext();
        }
    }
}
