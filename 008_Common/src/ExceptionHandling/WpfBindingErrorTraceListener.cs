/*
 * Sends WPF data-binding trace output to the application log as errors, but only if a debugger is
 * attached when the listener is constructed. Without a debugger, the constructor removes every
 * listener from the binding trace source, so binding errors are dropped. Write calls collect
 * message fragments, and WriteLine logs the assembled line as one entry. Disposing detaches the
 * listener.
 */
using System.Diagnostics;
using System.Text;
using Telvonex.Core;
using Telvonex.Core.Logging;

namespace Common.ExceptionHandling
{
    public class WpfBindingErrorTraceListener : DefaultTraceListener
    {
        private readonly StringBuilder messageBuilder = new StringBuilder();

        public WpfBindingErrorTraceListener()
        {
            if (Debugger.IsAttached)
            {
                Log.Info("Debugger attached - Adding binding error listener");

                // Disable default logging
                TraceOutputOptions = TraceOptions.None;

                // At the Error level, only Error and Critical binding events reach listeners, so
                // warnings and info traces are filtered out.
                PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Error;
                PresentationTraceSources.DataBindingSource.Listeners.Add(this);
            }
            else
            {
                Log.Info("Clearing listeners");

                // Clear binding listeners
                PresentationTraceSources.DataBindingSource.Listeners.Clear();
            }
        }

        public override void Write(string message)
        {
            messageBuilder.Append(message);
        }

        /// <summary>
        /// Adds the final fragment to any earlier Write output and clears the buffer so the next
        /// message starts empty.
        /// </summary>
        public override void WriteLine(string message)
        {
            messageBuilder.Append(message);
            string logMessage = messageBuilder.ToString();
            messageBuilder.Clear();
            Log.Error("WPF binding error: " + logMessage);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                Flush();
                Close();
                // In the no-debugger case the listener was never added, so this removal finds
                // nothing.
                PresentationTraceSources.DataBindingSource.Listeners.Remove(this);
            }
        }
    }
}
