/*
 * Keeps a dispatcher-backed list of per-camera view models for one notification event type and
 * folds their state into an "enabled on all" flag, an error flag with message, and a site-schedule
 * flag. Cameras enter and leave the list from two push sources: session device added/removing
 * notifications, where support is first checked through the event type service, and camera
 * application initialized/deleted events whose application name maps to this event type. Each
 * listed view model's PropertyChanged is hooked so any change recomputes the aggregates and
 * requeries commands. The site schedule subscription exists only between OnLoadedAsync and
 * OnUnloadedAsync, which share a lock so they cannot interleave.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSortOrder;
using CameraCompanion.Devices.Schedules;
using CameraCompanion.Metadata.ApplicationEvent;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Properties;

namespace CameraCompanion.Configuration.Notifications.Events.Private.ViewModels
{
    internal class NotificationsEventsViewModel : ViewModelBase, INotificationsEventsViewModel
    {
        private readonly ICommandManagerService commandManagerService;
        private readonly Func<EventsCameraViewModelParameters, IEventsCameraViewModel> eventsCameraViewModelProvider;
        private readonly IScheduleService scheduleService;
        private readonly INotificationEventTypeService notificationEventTypeService;
        private readonly ICameraService cameraService;
        /// <summary>
        /// Guards the check-then-add in AddCamera and the enumerate-and-remove loops, since
        /// callbacks arrive from thread-pool tasks and event subscriptions at once and could
        /// otherwise add the same camera twice.
        /// </summary>
        private readonly object cameraCollectionLock = new object();
        /// <summary>
        /// Lets at most one device add or remove batch run at a time.
        /// </summary>
        private readonly AsyncLock sessionDeviceChangedAsyncLock = new AsyncLock();
        private readonly AsyncLock loadUnloadAsyncLock = new AsyncLock();
        private IDisposable siteScheduleChangedSubscription;

        public NotificationsEventsViewModel(
            NotificationEventType notificationEventType,
            ISessionDeviceNotifier sessionDeviceNotifier,
            IDispatcherService dispatcherService,
            ICommandManagerService commandManagerService,
            Func<EventsCameraViewModelParameters, IEventsCameraViewModel> eventsCameraViewModelProvider,
            IScheduleService scheduleService,
            ISortedCameraCollectionViewProvider sortedCameraCollectionProvider,
            INotificationEventTypeService notificationEventTypeService,
            ICameraApplicationEventProcessor cameraApplicationEventProcessor,
            ICameraService cameraService)
        {
            NotificationEventType = notificationEventType;
            this.commandManagerService = commandManagerService;
            this.eventsCameraViewModelProvider = eventsCameraViewModelProvider;
            this.scheduleService = scheduleService;
            this.notificationEventTypeService = notificationEventTypeService;
            this.cameraService = cameraService;

            // The sorted view built at the end of the constructor wraps this same collection
            // instance.
            var cameras = new ConcurrentObservableCollection<IEventsCameraViewModel>(dispatcherService);
            Cameras = cameras;
            ToggleEventsOnAllCommand = new AsyncCommand(HandleToggleEnableEventsOnAllAsync, CanExecuteToggleEventsOnAll);

            // These two subscriptions are made once here and stay active across load and unload,
            // unlike the site schedule subscription.
            sessionDeviceNotifier.SessionDeviceChanged.WhereCameras().Subscribe(n => OnCameraCollectionChanged(n.SessionDeviceNotification, n.Cameras));
            cameraApplicationEventProcessor.EventReceived.Subscribe(HandleCameraApplicationEventReceived);

            SortedCameraCollectionView = sortedCameraCollectionProvider.CreateCollectionView(cameras);
        }

        public ICollectionView SortedCameraCollectionView { get; }
        public bool HasError { get => Get<bool>(); private set => Set(value); }
        public string ErrorMessage { get => Get<string>(); private set => Set(value); }
        public IConcurrentObservableCollection<IEventsCameraViewModel> Cameras { get; }
        public bool IsEventsEnabledOnAll { get => Get<bool>(); set => Set(value); }
        public bool HasSiteSchedule { get => Get<bool>(); private set => Set(value); }
        public AsyncCommand ToggleEventsOnAllCommand { get; }
        public NotificationEventType NotificationEventType { get; }

        public override async Task OnLoadedAsync()
        {
            using (await loadUnloadAsyncLock.LockAsync(CancellationToken.None))
            {
                // Recomputed on load because otherwise it changes only when a camera view model
                // raises PropertyChanged or the toggle completes.
                IsEventsEnabledOnAll = CheckIsEventsEnabledOnAllCameras();
                // Only schedule changes for this view model's own event type reach
                // OnSiteScheduleChanged.
                siteScheduleChangedSubscription = scheduleService
                    .SiteScheduleChanged
                    .Where(n => n.NotificationEventType == NotificationEventType)
                    .Subscribe(OnSiteScheduleChanged);
                var ct = CancellationToken.None;
                var schedule = await scheduleService.TryGetSiteScheduleForEventAsync(NotificationEventType, ct);
                // A schedule with no time slots counts the same as no schedule.
                HasSiteSchedule = schedule != null && schedule.TimeSlots.Any();
                await base.OnLoadedAsync();
            }
        }

        public override async Task OnUnloadedAsync()
        {
            using (await loadUnloadAsyncLock.LockAsync(CancellationToken.None))
            {
                // The null-conditional covers an unload that was never preceded by a load.
                siteScheduleChangedSubscription?.Dispose();
                await base.OnUnloadedAsync();
            }
        }

        private async Task HandleToggleEnableEventsOnAllAsync()
        {
            // Only initialized cameras whose state differs from the target are toggled; for
            // example with the target true, an enabled A, a disabled B and an uninitialized
            // disabled C, only B is toggled. The snapshot keeps the loop off the live collection.
            var notInSync = Cameras.Where(vm => vm.IsEventsEnabled != IsEventsEnabledOnAll && vm.IsInitialized).ToImmutableArray();
            var updateTasks = new List<Task>();
            foreach (var cameraVm in notInSync)
            {
                updateTasks.Add(cameraVm.ToggleEventsCommand.ExecuteAsync(null));
            }

            // Toggles run concurrently, and the flag is then recomputed from the cameras' actual
            // states rather than assumed.
            await Task.WhenAll(updateTasks);
            IsEventsEnabledOnAll = CheckIsEventsEnabledOnAllCameras();
        }

        private void OnCameraCollectionChanged(SessionDeviceNotification notification, IImmutableList<Camera> cameras)
        {
            var ct = default(CancellationToken);
            // The notification callback returns at once; the add or remove work runs on the thread
            // pool under the async lock.
            Task.Run(async () =>
            {
                using (await sessionDeviceChangedAsyncLock.LockAsync(ct))
                {
                    // Only added and removing notifications act; any other notification type is
                    // ignored.
                    switch (notification)
                    {
                        case SessionDeviceAddedNotification _:
                            await AddCamerasAsync(cameras, ct);
                            break;
                        case SessionDeviceRemovingNotification _:
                            RemoveCameras(cameras);
                            break;
                    }
                }
            }, ct).FailOnFaulted();
        }

        private void HandleCameraApplicationEventReceived(CameraApplicationEventNotification notification)
        {
            // Events from applications with no mapped name, or mapped to a different event type,
            // are ignored.
            if (!notificationEventTypeService.TryGetEventType(notification.AppName, out var eventType)
                || eventType != NotificationEventType)
            {
                return;
            }

            switch (notification.Operation)
            {
                case CameraApplicationOperation.Initialized:

                    // No support check is made on this path; every camera of the device is passed
                    // to AddCamera, which skips any already listed.
                    var cameras = cameraService.GetCamerasForDevice(notification.SerialNumber);
                    foreach (var camera in cameras)
                    {
                        Log.Debug($"Adding {NotificationEventType} for {camera}.");
                        AddCamera(camera);
                    }

                    break;

                case CameraApplicationOperation.Deleted:

                    lock (cameraCollectionLock)
                    {
                        // Matching is by device serial number, so every listed camera of that
                        // device is removed.
                        foreach (var camera in Cameras.Where(vm => vm.SerialNumber == notification.SerialNumber))
                        {
                            Log.Debug($"Removing {NotificationEventType} for {camera}.");
                            RemoveCamera(camera);
                        }
                    }

                    break;
            }
        }

        private Task AddCamerasAsync(IImmutableList<Camera> cameras, CancellationToken ct)
        {
            // One thread-pool task per camera, all run concurrently; each asks about its own
            // device and adds the camera only if supported. An empty list yields an already
            // completed WhenAll.
            var tasks = cameras.Select(camera => Task.Run(async () =>
            {
                var hasNotificationType = await notificationEventTypeService.HasNotificationEventTypeAsync(
                    camera.Device, NotificationEventType, ct);
                if (!hasNotificationType)
                {
                    Log.Debug($"{camera} does not support {NotificationEventType}.");
                    return;
                }

                Log.Debug($"Adding {NotificationEventType} for {camera}.");

                AddCamera(camera);
            }, ct));

            return Task.WhenAll(tasks);
        }

        private void RemoveCameras(IImmutableList<Camera> cameras)
        {
            lock (cameraCollectionLock)
            {
                foreach (var camera in cameras)
                {
                    // Matched by camera id; cameras not in the list are skipped.
                    var cameraVm = Cameras.FirstOrDefault(vm => vm.CameraId == camera.Id);
                    if (cameraVm != null)
                    {
                        RemoveCamera(cameraVm);
                    }
                }
            }
        }

        private void AddCamera(Camera camera)
        {
            lock (cameraCollectionLock)
            {
                // The same camera can arrive through both the device-added and the
                // application-initialized paths, so duplicates are dropped here.
                if (Cameras.Any(vm => vm.CameraId == camera.Id))
                {
                    Log.Debug($"Camera {camera} is already in list!");
                    return;
                }

                var vm = eventsCameraViewModelProvider(new EventsCameraViewModelParameters(camera, NotificationEventType));

                // RemoveCamera detaches this handler again, so only listed view models drive the
                // aggregates.
                vm.PropertyChanged += CameraPropertyChanged;
                Cameras.Add(vm);
            }
        }

        private void RemoveCamera(IEventsCameraViewModel cameraVm)
        {
            cameraVm.PropertyChanged -= CameraPropertyChanged;
            Cameras.Remove(cameraVm);
        }

        private void CameraPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on any camera recomputes every aggregate from the whole list,
            // not just from the sender.
            IsEventsEnabledOnAll = CheckIsEventsEnabledOnAllCameras();
            // Errors of uninitialized cameras do not count.
            HasError = Cameras.Any(vm => vm.HasError && vm.IsInitialized);
            ErrorMessage = HasError
                ? Resources.NotificationsEventsViewModel_The_notification_settings_could_not_be_saved
                : string.Empty;
            // Makes the UI re-evaluate ToggleEventsOnAllCommand's CanExecute after camera state
            // changed.
            commandManagerService.InvalidateRequerySuggested();
        }

        private bool CheckIsEventsEnabledOnAllCameras()
        {
            // Uninitialized cameras are ignored, and with no initialized camera the result is
            // false; two enabled initialized cameras plus one disabled uninitialized camera gives
            // true.
            return Cameras.Any(vm => vm.IsInitialized)
                && Cameras.Where(vm => vm.IsInitialized).All(vm => vm.IsEventsEnabled);
        }

        private bool CanExecuteToggleEventsOnAll()
        {
            // Unlike the enabled check, every camera's toggle command, initialized or not, must be
            // executable.
            return Cameras.Any(vm => vm.IsInitialized)
                && Cameras.All(vm => vm.ToggleEventsCommand.CanExecute(null));
        }

        private void OnSiteScheduleChanged(SiteScheduleNotification args)
        {
            // Any notification other than a SiteScheduleChangedNotification, or one with a null
            // schedule, sets HasSiteSchedule to false.
            var hasSchedule = (args as SiteScheduleChangedNotification)?.Schedule;
            HasSiteSchedule = hasSchedule != null && hasSchedule.TimeSlots.Any();
        }
    }
}
