/*
 * Passes validation requests for a camera to subscribers through one shared Rx subject, but only
 * when the configuration status service reports that the device's configuration is complete.
 * Otherwise the request is logged at debug level and dropped. The same instance serves as both
 * notifier and publisher, so what Publish sends reaches whoever subscribed to ValidationRequested.
 * Start has an empty body.
 */
using System;
using System.Reactive.Subjects;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using Common;

namespace CameraCompanion.Configuration.Validators.Private.Notification;

[SingleInstance]
internal class ValidationRequestedMediator : IValidationRequestedNotifier, IValidationRequestedPublisher, IAutoStartedPlugin
{
    private readonly IConfigurationStatusService configurationStatusService;
    /// <summary>
    /// A plain Subject keeps no history, so subscribers get only notifications published after they
    /// subscribe.
    /// </summary>
    private readonly Subject<ValidationRequiredNotification> subject = new();

    public ValidationRequestedMediator(IConfigurationStatusService configurationStatusService)
    {
        this.configurationStatusService = configurationStatusService;
    }

    public IObservable<ValidationRequiredNotification> ValidationRequested => subject;

    public void Publish(CameraId? cameraId, SerialNumber serialNumber, bool validateDevice)
    {
        Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

        var notification = new ValidationRequiredNotification(cameraId, serialNumber, validateDevice);

        // A request made while the device is still being configured is not queued or retried here,
        // so the caller must publish again once configuration finishes.
        if (configurationStatusService.IsConfigurationComplete(serialNumber))
        {
            Log.Info($"Publishing {notification}.");
            subject.OnNext(notification);
            return;
        }

        Log.Debug($"Not publishing: {notification}. Device is currently being configured.");
    }

    public void Dispose()
    {
        // After disposal, Rx Subject throws ObjectDisposedException on OnNext, so Publish must not
        // be called past this point.
        subject.Dispose();
    }

    public void Start()
    {
    }
}
