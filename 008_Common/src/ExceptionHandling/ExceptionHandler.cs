/*
 * Installs process-wide handlers for dispatcher, app-domain, faulted-task and unobserved-task
 * exceptions and sends them all down one path. That path logs the whole exception chain, reports
 * it through Track, and then either breaks into an attached debugger or shows a single error
 * dialog on the UI thread. Task failures and explicit FailFast calls also end the process with
 * Environment.FailFast, unless "--offline" is on the command line. Two static flags keep the work
 * to once per process: hasFailed limits logging and reporting, and hasDisplayedErrorMessageBox
 * limits dialogs.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Common.Properties;
using Common.Telemetry;
using System.Threading.Tasks;

namespace Common.ExceptionHandling
{
    public static class ExceptionHandler
    {
        /// <summary>
        /// Only an exact, case-sensitive match keeps LogErrorAndFailFast from ending the process.
        /// </summary>
        private const string OfflineModeCommandLineArgument = "--offline";
        private static bool hasDisplayedErrorMessageBox;
        /// <summary>
        /// Set by the first HandleException call. Every later call returns at once, so only the
        /// first failure is logged, tracked and shown.
        /// </summary>
        private static bool hasFailed;

        /// <summary>
        /// Application.Current must already exist, because its event is used without a null check.
        /// </summary>
        public static void RegisterExceptionHandlers()
        {
            Application.Current.DispatcherUnhandledException += DispatcherException;
            AppDomain.CurrentDomain.UnhandledException += DomainException;
            FailOnFaultedTaskExtensions.FailOnFaultedTask += TaskFailOnFaulted;
            TaskScheduler.UnobservedTaskException += HandleUnobservedTaskException;
        }

        public static void UnregisterExceptionHandlers()
        {
            Application.Current.DispatcherUnhandledException -= DispatcherException;
            AppDomain.CurrentDomain.UnhandledException -= DomainException;
            FailOnFaultedTaskExtensions.FailOnFaultedTask -= TaskFailOnFaulted;
            TaskScheduler.UnobservedTaskException -= HandleUnobservedTaskException;
        }

        /// <summary>
        /// Reached through FailFastService. It reports the failure the same way as the task
        /// handlers do and then ends the process unless running offline.
        /// </summary>
        public static void FailFast(string errorMessage, Exception fatalException)
        {
            LogErrorAndFailFast(errorMessage, fatalException);
        }

        /// <summary>
        /// Unobserved task exceptions end the process, while dispatcher and app-domain exceptions
        /// are only reported.
        /// </summary>
        private static void HandleUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            LogErrorAndFailFast("Unhandled task exception", e.Exception);
        }

        private static void TaskFailOnFaulted(object sender, FailOnFaultedTaskEventArgs e)
        {
            LogErrorAndFailFast("TaskFailOnFaulted", e.FaultedTask.Exception);
        }

        private static void DomainException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; in that case the cast gives null, which is
            // passed on and logs no chain.
            HandleException("Unhandled app domain exception", e.ExceptionObject as Exception);
        }

        private static void DispatcherException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            HandleException("DispatcherException", e.Exception);
        }

        /// <summary>
        /// HandleException runs first so the report is written before termination. If hasFailed is
        /// already set, nothing is logged again, but Environment.FailFast still runs.
        /// </summary>
        private static void LogErrorAndFailFast(string errorMessage, Exception exception)
        {
            HandleException(errorMessage, exception);
            // With "--offline" present, the process keeps running after the report.
            if (!Environment.GetCommandLineArgs().Any(arg => arg == OfflineModeCommandLineArgument))
            {
                Environment.FailFast(errorMessage, exception);
            }
        }

        private static void HandleException(string errorMessage, Exception exception)
        {
            if (hasFailed)
            {
                return;
            }
            hasFailed = true;

            LogCompleteException(errorMessage, exception);

            Track.FatalException(exception);

            // With a debugger attached, execution breaks there and no dialog is shown.
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
            else
            {
                // If we are on a non UI thread ShowErrorMessageBox throws an exception since we can't use the dispatcher
                // it leads to a TaskSchedulerException "exception not successfully observed" that in turn sends this handler back to the dispatcher 
                // and than infinite loop
                Dispatcher appDispatcher = GetApplicationDispatcher();
                // Off the UI thread, Invoke runs the dialog on the dispatcher's thread
                // synchronously. The calling thread, including one about to fail fast, waits until
                // the dialog is closed.
                if (appDispatcher.CheckAccess())
                {
                    ShowErrorMessageBox();
                }
                else
                {
                    appDispatcher.Invoke(ShowErrorMessageBox);
                }
            }
        }

        /// <summary>
        /// The header line holds the message, the product version and the full exception. The loop
        /// then logs each level of the InnerException chain, starting with the outermost. Example:
        /// A wrapping B logs the header, then "Inner exception was: A", then "... B".
        /// </summary>
        private static void LogCompleteException(string errorMessage, Exception exception)
        {
            Log.Fatal($"{errorMessage} {GetProductVersion()}, {exception}");

            while (exception != null)
            {
                Log.Fatal($"Inner exception was: {exception}");

                // A type-load failure keeps its real causes in LoaderExceptions rather than in
                // InnerException, so each one is logged separately.
                if (exception is ReflectionTypeLoadException typeLoadException)
                {
                    foreach (Exception loaderException in typeLoadException.LoaderExceptions)
                    {
                        Log.Fatal("Loader exception:" + loaderException);
                    }
                }

                exception = exception.InnerException;
            }
        }

        /// <summary>
        /// Shows at most one dialog per process. When a main window exists, it is used as the owner
        /// so the dialog is tied to it.
        /// </summary>
        private static void ShowErrorMessageBox()
        {
            if (!hasDisplayedErrorMessageBox)
            {
                hasDisplayedErrorMessageBox = true;
                string messageBoxText = Resources.UnhandledExceptionMessage.FormatUI(AppDomain.CurrentDomain.FriendlyName);
                Window owner = Application.Current?.MainWindow;
                if (owner != null)
                {
                    MessageBox.Show(owner, messageBoxText, Resources.UnhandledExceptionTitle,
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    MessageBox.Show(messageBoxText, Resources.UnhandledExceptionTitle,
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }

        /// <summary>
        /// Without an Application, it uses the current thread's dispatcher, which is created if
        /// missing; CheckAccess is then true on this thread.
        /// </summary>
        private static Dispatcher GetApplicationDispatcher()
        {
            return Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
        }

        private static string GetProductVersion()
        {
            // Falls back to this assembly when the process has no managed entry assembly.
            Assembly entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return FileVersionInfo.GetVersionInfo(entryAssembly.Location).ProductVersion;
        }
    }
}
