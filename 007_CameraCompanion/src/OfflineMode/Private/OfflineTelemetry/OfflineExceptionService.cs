/*
 * In offline mode, attaches one handler to each of the four global sources of unhandled
 * exceptions: the WPF dispatcher, the app domain, FailOnFaultedTask and unobserved tasks. Each
 * handler funnels into HandleException, which writes the exception as an offline telemetry record
 * through the telemetry service and then ends the process with FailFast. Start attaches the
 * handlers only in offline mode. Dispose detaches all four whether or not Start attached them.
 */
namespace CameraCompanion.OfflineMode.Private.OfflineTelemetry
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;
    using ApplicationStartup.Services;
    using Telvonex.Core.DependencyInjection;
    using global::Common.Telemetry;
    using CameraCompanion.OfflineMode;
    using CameraCompanion.OfflineMode.OfflineTelemetry;

    [SingleInstance]
    internal class OfflineExceptionService : IAutoStartedPlugin, IDisposable
    {
        private readonly IOfflineTelemetryService offlineTelemetryService;
        private readonly IOfflineState offlineState;
        private readonly IProductVersionProvider productVersionProvider;

        public OfflineExceptionService(IOfflineState offlineState, IOfflineTelemetryService offlineTelemetryService, IProductVersionProvider productVersionProvider)
        {
            this.offlineState = offlineState;
            this.offlineTelemetryService = offlineTelemetryService;
            this.productVersionProvider = productVersionProvider;
        }

        public void Start()
        {
            // Outside offline mode no handler is attached, so unhandled exceptions keep their
            // default handling.
            if (!this.offlineState.IsOfflineMode)
            {
                return;
            }

            Application.Current.DispatcherUnhandledException += this.DispatcherException;
            AppDomain.CurrentDomain.UnhandledException += this.DomainException;
            FailOnFaultedTaskExtensions.FailOnFaultedTask += this.TaskFailOnFaulted;
            TaskScheduler.UnobservedTaskException += this.HandleUnobservedTaskException;
        }

        public void Dispose()
        {
            // Detaching runs even when Start returned early; for a standard .NET event, removing a
            // handler that was never added does nothing.
            Application.Current.DispatcherUnhandledException -= this.DispatcherException;
            AppDomain.CurrentDomain.UnhandledException -= this.DomainException;
            FailOnFaultedTaskExtensions.FailOnFaultedTask -= this.TaskFailOnFaulted;
            TaskScheduler.UnobservedTaskException -= this.HandleUnobservedTaskException;
        }

        private void HandleUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // This path also ends the process, although by default the runtime does not terminate
            // for unobserved task exceptions.
            this.HandleException("Unhandled task exception", e.Exception);
        }

        private void TaskFailOnFaulted(object sender, FailOnFaultedTaskEventArgs e)
        {
            // FaultedTask.Exception is the AggregateException that wraps the task's errors.
            this.HandleException(nameof(this.TaskFailOnFaulted), e.FaultedTask.Exception);
        }

        private void DomainException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object; if it is not an Exception, the cast yields null
            // and HandleException returns without saving or ending the process.
            this.HandleException("Unhandled app domain exception", e.ExceptionObject as Exception);
        }

        private void DispatcherException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            this.HandleException(nameof(this.DispatcherException), e.Exception);
        }

        private void HandleException(string typeOfException, Exception exception)
        {
            // With a null exception nothing is saved and the process keeps running.
            if (exception == null)
            {
                return;
            }

            // The save is waited for off the calling thread, and FailFast runs once it has
            // finished, so the record is written before the process ends.
            try
            {
                Task.Run(() => this.offlineTelemetryService.SaveExceptionAsync(typeOfException, this.productVersionProvider.GetProductVersion(), exception)).Wait();
            }
            finally
            {
                // Because FailFast sits in finally, the process still ends when the save or the
                // version lookup throws.
                Environment.FailFast(typeOfException, exception);
            }
        }
    }
}
