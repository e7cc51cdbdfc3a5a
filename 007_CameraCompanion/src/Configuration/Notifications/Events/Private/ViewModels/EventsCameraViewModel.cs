/*
 * Presents one camera's on/off state for a single notification event type and lets the user toggle
 * it. Loading subscribes to name changes for this camera and to topic-change notifications
 * matching its serial number, video source index and event type. It then queries the current topic
 * status and pushes the site schedule for the event to the camera before showing the state.
 * Unloading cancels pending queries and drops both subscriptions. Toggling adds or removes topics
 * on the device, and for IO events on a multiport device it announces the result for each camera
 * of that device.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Contracts.Private;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using CameraCompanion.NorraRia.Devices.Events;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Schedules;
using Common;
using Common.Telemetry;
using CameraCompanion.Properties;

namespace CameraCompanion.Configuration.Notifications.Events.Private.ViewModels;

internal sealed class EventsCameraViewModel :
    ViewModelBase,
    IEventsCameraViewModel, ISortableCamera
{
    /// <summary>
    /// Serializes OnLoadedAsync and OnUnloadedAsync, so an unload waits for a running load to
    /// finish before it cancels and disposes what that load set up.
    /// </summary>
    private readonly AsyncLock loadUnloadAsyncLock = new();
    private readonly INameService nameService;
    private readonly IDeviceEventConfigurationService deviceEventConfigurationService;
    private readonly IScheduleService scheduleService;
    private readonly ICameraService cameraService;
    private readonly Camera camera;

    /// <summary>
    /// Guards cts. GetCancellationToken creates cts lazily; OnUnloadedAsync cancels, disposes and
    /// clears it.
    /// </summary>
    private readonly object ctsLock = new();
    private CancellationTokenSource cts;
    private IDisposable nameChangeSubscription;
    private IDisposable deviceEventTopicChangedSubscription;

    public EventsCameraViewModel(EventsCameraViewModelParameters parameters,
        INameService nameService,
        IDeviceEventConfigurationService deviceEventConfigurationService,
        Func<Camera, ISnapshotViewModel> snapshotViewModelProvider,
        IScheduleService scheduleService,
        ICameraService cameraService)
    {
        parameters.RequiresNotNull();
        this.nameService = nameService;
        this.deviceEventConfigurationService = deviceEventConfigurationService;
        this.scheduleService = scheduleService;
        this.cameraService = cameraService;
        camera = parameters.Camera;
        SnapshotViewModel = snapshotViewModelProvider(parameters.Camera);
        NotificationEventType = parameters.NotificationEventType;
        ToggleEventsCommand = new AsyncCommand(HandleToggleEventsAsync);
    }

    public AsyncCommand ToggleEventsCommand { get; }

    public CameraId CameraId => camera.Id;

    public SerialNumber SerialNumber => camera.SerialNumber;

    public ISnapshotViewModel SnapshotViewModel { get; }

    public NotificationEventType NotificationEventType { get; }

    public string Name { get => Get<string>(); private set => Set(value); }

    public bool IsEventsEnabled { get => Get<bool>(); private set => Set(value); }

    public bool HasError { get => Get<bool>(); private set => Set(value); }

    public string ErrorText { get => Get<string>(); private set => Set(value); }

    public bool IsInitialized { get => Get<bool>(); private set => Set(value); }

    public bool IsLoading { get => Get<bool>(); private set => Set(value); }

    public override async Task OnLoadedAsync()
    {
        using var __ = await loadUnloadAsyncLock.LockAsync(CancellationToken.None);
        IsInitialized = false;
        HasError = false;
        ErrorText = string.Empty;
        // Name is only set from this stream in this class, filtered to this camera's id.
        nameChangeSubscription = nameService.CameraNameObservable
            .Where(n => n.CameraId == camera.Id)
            .Subscribe(n => Name = n.Name);

        // Uses the shared token, so an unload cancels this query.
        var eventTopicsStatus = await deviceEventConfigurationService.HasEventTopicsAsync(camera.SerialNumber,
            NotificationEventType, camera.VideoSourceIndex, GetCancellationToken());

        // This subscription is made before the status check, so it stays in place even when the
        // load ends early below.
        deviceEventTopicChangedSubscription = deviceEventConfigurationService.DeviceEventTopicChanged
            .Where(DeviceEventTopicChangedForThisEventsCamera)
            .Subscribe(HandleDeviceEventTopicChanged);

        // Unknown means the status could not be read, so the switch is shown off with an error.
        // IsInitialized stays false and base.OnLoadedAsync is not called on this path.
        if (eventTopicsStatus == EventTopicsStatus.Unknown)
        {
            IsLoading = false;
            IsEventsEnabled = false;
            HasError = true;
            ErrorText = Resources.NotificationsEventsViewModel_The_notification_settings_could_not_be_retrieved;
            return;
        }

        // A missing or empty site schedule counts as success here.
        var success = await AddOrUpdateScheduleOnCameraAsync(GetCancellationToken());

        if (!success)
        {
            IsLoading = false;
            IsEventsEnabled = false;
            HasError = true;
            ErrorText = Resources.NotificationsEventsViewModel_something_went_wrong_try_again;
            Track.FollowUpEvent("Unable to refresh the camera schedule.");
            return;
        }

        // Only HasTopics turns the switch on; any other known status leaves it off.
        IsEventsEnabled = eventTopicsStatus == EventTopicsStatus.HasTopics;

        IsInitialized = true;

        await base.OnLoadedAsync();
    }

    public override async Task OnUnloadedAsync()
    {
        using var __ = await loadUnloadAsyncLock.LockAsync(CancellationToken.None);

        // Cancelling before disposing lets awaits on the shared token end. Clearing the field
        // makes the next GetCancellationToken call create a fresh source.
        lock (ctsLock)
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        deviceEventTopicChangedSubscription?.Dispose();
        deviceEventTopicChangedSubscription = null;

        nameChangeSubscription?.Dispose();
        nameChangeSubscription = null;

        await base.OnUnloadedAsync();
    }

    /// <summary>
    /// Flips the switch before the device call returns, then corrects it on failure. The device
    /// calls use CancellationToken.None, so an unload does not cancel a toggle in progress.
    /// </summary>
    private async Task HandleToggleEventsAsync()
    {
        HasError = false;
        IsLoading = true;

        try
        {
            bool success;
            // Turning off: the switch shows off at once, then RemoveEventTopicsAsync runs.
            if (IsEventsEnabled)
            {
                IsEventsEnabled = false;
                success = await deviceEventConfigurationService.RemoveEventTopicsAsync(camera.SerialNumber,
                    NotificationEventType, camera.VideoSourceIndex, CancellationToken.None);
            }
            else
            {
                IsEventsEnabled = true;
                success = await deviceEventConfigurationService.AddEventTopicsAsync(camera.SerialNumber,
                    NotificationEventType, camera.VideoSourceIndex, CancellationToken.None);
            }

            // On failure the actual device state is queried again rather than trusting the
            // optimistic flip.
            if (!success)
            {
                var status = await deviceEventConfigurationService.HasEventTopicsAsync(camera.SerialNumber,
                    NotificationEventType,
                    camera.VideoSourceIndex, GetCancellationToken());
                if (status == EventTopicsStatus.Unknown)
                {
                    // The status is still unreadable, so the optimistic flip is undone; for
                    // example, a failed enable goes from true back to false.
                    IsEventsEnabled = !IsEventsEnabled;
                }
                else
                {
                    // A readable status wins over both the old value and the flip.
                    IsEventsEnabled = status == EventTopicsStatus.HasTopics;
                }

                HasError = true;
            }
        }
        finally
        {
            // Runs even if a call above throws, so IsLoading is always cleared. For IO events on a
            // multiport device, the final IsEventsEnabled is announced for every camera the
            // service lists for this device. Any view model whose filter matches one of those
            // cameras then updates.
            if (cameraService.IsMultiportDevice(SerialNumber) &&
                NotificationEventType == NotificationEventType.IOEvent)
            {
                foreach (var multiPortCamera in cameraService.GetCamerasForDevice(CameraId))
                {
                    deviceEventConfigurationService.NotifyDeviceEventTopicChanged(multiPortCamera.SerialNumber,
                        multiPortCamera.VideoSourceIndex, NotificationEventType, IsEventsEnabled);
                }
            }

            IsLoading = false;
        }
    }

    private void HandleDeviceEventTopicChanged(DeviceEventTopicChangedNotification n)
    {
        // Notifications overwrite the switch directly, with no device query.
        IsEventsEnabled = n.TopicIsEnabled;
    }

    private CancellationToken GetCancellationToken()
    {
        lock (ctsLock)
        {
            // The source is created on first use after construction or unload, and later calls
            // share its token until the next unload.
            return (cts ??= new CancellationTokenSource()).Token;
        }
    }

    private bool DeviceEventTopicChangedForThisEventsCamera(DeviceEventTopicChangedNotification n)
    {
        // All three must match, since one serial number can carry several video sources and
        // several event types.
        return n.NotificationEventType == NotificationEventType &&
               n.SerialNumber == camera.SerialNumber &&
               n.VideoSourceIndex == camera.VideoSourceIndex;
    }

    private async Task<bool> AddOrUpdateScheduleOnCameraAsync(CancellationToken ct)
    {
        // The fetch uses the view model's shared token while the write below uses ct. The one
        // caller passes that same shared token.
        var schedule = await scheduleService.TryGetSiteScheduleForEventAsync(NotificationEventType, GetCancellationToken());

        // With nothing to write, the method returns true so the load can continue.
        if (schedule is null || schedule.TimeSlots.Count == 0)
        {
            return true;
        }

        return await scheduleService.SetDeviceScheduleForEventAsync(camera.Device, camera.VideoSourceIndex, schedule, ct);
    }
}
