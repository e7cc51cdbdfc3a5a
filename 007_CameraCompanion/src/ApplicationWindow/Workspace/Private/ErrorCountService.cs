/*
 * Keeps a live count of items in error for each product type and publishes it as ErrorCount
 * snapshots. Status, configuration and session events from the injected services become
 * UpdateErrorCountMessage or ClearErrorCountMessage items on a blocking queue, and the constructor
 * also queues one message per camera or camera-less device to seed the counts. A single consumer
 * loop started by Start takes the messages in order and is the only code that reads or writes
 * errorDictionary, which holds the IDs currently in error for each product type. Whenever a set's
 * size changes, or on a clear, the counts are copied out and pushed through a BehaviorSubject.
 * Dispose unsubscribes, lets the consumer drain the queue and waits for it to finish.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Status;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Session.Subscriptions;
using Common;

namespace CameraCompanion.ApplicationWindow.Workspace.Private
{
    [SingleInstance]
    internal class ErrorCountService : IErrorCountService, IDisposable, IAutoStartedPlugin
    {
        private readonly IConfigurationStatusService configurationStatusService;
        private readonly IDeviceStatusService deviceStatusService;
        private readonly IDeviceService deviceService;
        private readonly ICameraService cameraService;
        private readonly IDisposable cameraConfigurationStatusSubscription;
        private readonly IDisposable deviceConfigurationStatusSubscription;
        private readonly IDisposable statusSubscription;
        private readonly IDisposable sessionEndingSubscription;
        private readonly IDisposable sessionDeviceChangedSubscription;

        private Task consumerTask;

        /// <summary>
        /// Starts at ErrorCount.Empty and replays the latest snapshot to each new subscriber, so a
        /// late subscriber sees the current counts without waiting for a change.
        /// </summary>
        private readonly BehaviorSubject<ErrorCount> errorCountSubject = new BehaviorSubject<ErrorCount>(ErrorCount.Empty);
        /// <summary>
        /// For each product type, the set of IDs currently in error: camera IDs or device IDs as
        /// strings. The count for a type is the size of its set.
        /// </summary>
        private readonly Dictionary<ProductType, HashSet<string>> errorDictionary = new Dictionary<ProductType, HashSet<string>>();
        /// <summary>
        /// Event handlers on any thread only add to this queue. The consumer applies messages one
        /// at a time in arrival order, so clears and updates never interleave.
        /// </summary>
        private readonly BlockingCollection<ErrorCountMessage> messageQueue = new BlockingCollection<ErrorCountMessage>();

        public ErrorCountService(
            IConfigurationStatusService configurationStatusService,
            IDeviceStatusService deviceStatusService,
            IDeviceService deviceService,
            ICameraService cameraService,
            ISessionEndingSubscription sessionEndingSubscriptionService,
            ISessionDeviceNotifier sessionDeviceNotifier)
        {
            this.configurationStatusService = configurationStatusService;
            this.deviceStatusService = deviceStatusService;
            this.deviceService = deviceService;
            this.cameraService = cameraService;

            this.cameraConfigurationStatusSubscription = configurationStatusService.CameraConfigurationStatusChanged.Subscribe(OnCameraConfigurationStatusChanged);
            this.deviceConfigurationStatusSubscription = configurationStatusService.DeviceStatusChanged.Subscribe(OnDeviceConfigurationStatusChanged);
            this.statusSubscription = deviceStatusService.StatusChanged.Subscribe(OnDeviceStatusChanged);
            this.sessionEndingSubscription = sessionEndingSubscriptionService.GetObservable().Subscribe(OnSessionEnding);
            this.sessionDeviceChangedSubscription = sessionDeviceNotifier.SessionDeviceChanged.Subscribe(OnSessionCamerasChanged);

            // The seed messages wait in the queue until Start runs the consumer, so before that
            // subscribers see only the initial empty snapshot.
            InitializeErrorCount();
        }

        public IObservable<ErrorCount> ErrorCountChanged => errorCountSubject;

        public void Dispose()
        {
            // Unsubscribing first stops handlers from calling Add after CompleteAdding, which
            // would throw InvalidOperationException.
            cameraConfigurationStatusSubscription.Dispose();
            deviceConfigurationStatusSubscription.Dispose();
            statusSubscription.Dispose();
            sessionEndingSubscription.Dispose();
            sessionDeviceChangedSubscription.Dispose();
            
            // After CompleteAdding the consumer still drains any queued messages, then Take throws
            // and the loop ends, so Wait returns. If Start never ran, consumerTask is null and the
            // wait is skipped.
            messageQueue.CompleteAdding();
            consumerTask?.Wait();
            // The queue and the subject are disposed only after the consumer has stopped, because
            // the consumer uses both.
            messageQueue.Dispose();
            errorCountSubject.Dispose();
        }

        public void Start()
        {
            // Call Start only once: a second call would start another consumer on the same queue
            // and the same dictionary.
            consumerTask = LongRunningTask.Run(() =>
            {
                while (true)
                {
                    try
                    {
                        // Blocks until a message arrives. Throws InvalidOperationException once
                        // the queue is marked complete and is empty.
                        var message = messageQueue.Take();
                    
                        switch (message)
                        {
                            case UpdateErrorCountMessage x:
                                UpdateCacheAndNotifyChanges(x.ProductType, x.Id, x.HasError);
                                break;
                            case ClearErrorCountMessage _:
                                ClearCaches();
                                break;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // This is the normal shutdown path, reached after Dispose calls
                        // CompleteAdding.
                        break;
                    }
                }
            });
        }
        
        /// <summary>
        /// Devices in maintenance are skipped entirely and start with no entries. A device with
        /// cameras gets one entry per camera under ProductType.Camera. A device without cameras
        /// gets one entry under its own product type.
        /// </summary>
        private void InitializeErrorCount()
        {
            foreach (var device in deviceService.GetDevices())
            {
                var deviceStatus = deviceStatusService.GetStatus(device.SerialNumber);

                if (deviceStatus == DeviceStatus.InMaintenance)
                {
                    continue;
                }

                var cameras = cameraService.GetCamerasForDevice(device);
                if (cameras.Any())
                {
                    foreach (var camera in cameras)
                    {
                        var cameraStatus = configurationStatusService.TryGetCurrentStatus(camera.Id);
                        messageQueue.Add(new UpdateErrorCountMessage(ProductType.Camera, camera.Id.ToString(), EvaluateError(deviceStatus, cameraStatus.HasError)));
                    }
                }
                else
                {
                    var configurationStatusFound = configurationStatusService.TryGetCurrentStatus(device.SerialNumber, out var configurationStatus);
                    // No maintenance check is needed here because maintenance devices were skipped
                    // above. A missing configuration status counts as no configuration error.
                    var hasError = DeviceHasErrorStatus(deviceStatus) || configurationStatusFound && configurationStatus.HasError;

                    messageQueue.Add(new UpdateErrorCountMessage(device.ProductType, (string)device.Id, hasError));
                }
            }
        }

        private void NotifyChangedErrorCount()
        {
            // Copies each set's size into an immutable dictionary, so subscribers get a snapshot
            // that later updates cannot change. Sets that have emptied still appear with a count
            // of 0.
            var errorCount = ErrorCount.Create(errorDictionary.ToImmutableDictionary(x => x.Key, x => x.Value.Count));
            errorCountSubject.OnNext(errorCount);
        }

        /// <summary>
        /// Acts only on removing and removed notifications and ignores all other types. It queues a
        /// no-error update for the device, or for each of its cameras, which drops those IDs from
        /// the sets.
        /// </summary>
        private void OnSessionCamerasChanged(SessionDeviceNotification notification)
        {
            void RemoveDevice(SessionDevice sessionDevice)
            {
                var cameras = cameraService.GetCamerasForDevice(sessionDevice.SerialNumber);

                if (cameras.IsEmpty())
                {
                    messageQueue.Add(new UpdateErrorCountMessage(sessionDevice.ProductType, (string)sessionDevice.Id, false));
                }
                else
                {
                    foreach (var camera in cameras)
                    {
                        messageQueue.Add(new UpdateErrorCountMessage(ProductType.Camera, camera.Id.ToString(), false));
                    }
                }
            }

            if (notification is SessionDeviceRemovingNotification || notification is SessionDeviceRemovedNotification)
            {
                RemoveDevice(notification.SessionDevice);
            }
        }

        private void OnDeviceStatusChanged(DeviceStatusChangedNotification notification)
        {
            // Combines the new device status with the device's current configuration status; a
            // missing configuration status counts as no error. The device's camera entries are not
            // re-evaluated on this path.
            var configurationStatusFound = configurationStatusService.TryGetCurrentStatus(notification.SerialNumber, out var configurationStatus);
            var deviceHasError = EvaluateError(notification.Status, configurationStatusFound && configurationStatus.HasError);
            
            HandleNonCameraDeviceError(notification.SerialNumber, deviceHasError);
        }

        private void OnDeviceConfigurationStatusChanged(DeviceConfigurationStatusNotification notification)
        {
            // Looks up the device's current status, so a device in maintenance reports no error
            // even when its configuration has one.
            var deviceHasError = EvaluateError(notification.SerialNumber, notification.HasError);
            
            HandleNonCameraDeviceError(notification.SerialNumber, deviceHasError);
        }

        /// <summary>
        /// Ignores cameras the camera service no longer knows. A camera's error also depends on the
        /// status of the device with its serial number: NoContact makes it true even without a
        /// configuration error, and InMaintenance makes it false.
        /// </summary>
        private void OnCameraConfigurationStatusChanged(CameraConfigurationStatusNotification notification)
        {
            if (!cameraService.TryGetCamera(notification.CameraId, out var camera))
            {
                return;
            }
            
            var cameraHasError = EvaluateError(camera.SerialNumber, notification.HasError);
            
            messageQueue.Add(new UpdateErrorCountMessage(ProductType.Camera, camera.Id.ToString(), cameraHasError));
        }

        private void OnSessionEnding(SessionNotification sessionNotification)
        {
            // Sending the clear through the queue places it after every update queued before it.
            messageQueue.Add(new ClearErrorCountMessage());
        }

        /// <summary>
        /// Only Linea, Cito, Sentry, Fosforo and S3008 get entries of their own. Unknown, Aiwa and
        /// Camera are skipped, and any other value throws ArgumentOutOfRangeException on the thread
        /// that raised the event. Serial numbers the device service does not know are ignored.
        /// </summary>
        private void HandleNonCameraDeviceError(SerialNumber serialNumber, bool deviceHasError)
        {
            if (!deviceService.TryGetDevice(serialNumber, out var device))
            {
                return;
            }
            
            switch (device.ProductType)
            {
                case ProductType.Unknown:
                case ProductType.Aiwa:
                case ProductType.Camera:
                    break;
                case ProductType.Linea:
                case ProductType.Cito:
                case ProductType.Sentry:
                case ProductType.Fosforo:
                case ProductType.S3008:
                    messageQueue.Add(new UpdateErrorCountMessage(device.ProductType, (string)device.Id, deviceHasError));
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unexpected {nameof(ProductType)} = {device.ProductType}.");
            }
        }

        /// <summary>
        /// Creates the set for a product type on first use, so after ClearCaches each type
        /// reappears only when a message for it arrives.
        /// </summary>
        private HashSet<string> GetCache(ProductType productType)
        {
            if (!errorDictionary.TryGetValue(productType, out var cache))
            {
                return errorDictionary[productType] = new HashSet<string>();
            }

            return cache;
        }
        
        private bool EvaluateError(SerialNumber serialNumber, bool hasConfigError)
        {
            var deviceStatus = deviceStatusService.GetStatus(serialNumber);
            return EvaluateError(deviceStatus, hasConfigError);
        }

        /// <summary>
        /// Maintenance overrides everything: InMaintenance gives false. Otherwise an Unknown or
        /// NoContact status, or a configuration error, gives true. For example, Ok with a
        /// configuration error gives true, and NoContact without one also gives true.
        /// </summary>
        private static bool EvaluateError(DeviceStatus deviceStatus, bool hasConfigError)
        {
            return deviceStatus != DeviceStatus.InMaintenance && (DeviceHasErrorStatus(deviceStatus) || hasConfigError);
        }
        
        /// <summary>
        /// Any DeviceStatus value other than these four throws ArgumentOutOfRangeException.
        /// </summary>
        private static bool DeviceHasErrorStatus(DeviceStatus status)
        {
            switch (status)
            {
                case DeviceStatus.Ok:
                    return false;
                case DeviceStatus.InMaintenance:
                    return false;
                case DeviceStatus.Unknown:
                    return true;
                case DeviceStatus.NoContact:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }

        /// <summary>
        /// Adding an ID that is already present, or removing one that is absent, leaves the count
        /// unchanged and publishes nothing. For example, with the set {"a"}: an error for "a" keeps
        /// the count at 1, no error for "b" keeps it at 1, and an error for "b" raises it from 1 to
        /// 2 and publishes.
        /// </summary>
        private void UpdateCacheAndNotifyChanges(ProductType productType, string id, bool hasError)
        {
            var cache = GetCache(productType);

            var currentCacheCount = cache.Count;

            if (hasError)
            {
                cache.Add(id);
            }
            else
            {
                cache.Remove(id);
            }

            var newCacheCount = cache.Count;

            if (currentCacheCount == newCacheCount)
            {
                return;
            }

            Log.Debug($"{productType} cache count: was {currentCacheCount}, now {newCacheCount}.");

            NotifyChangedErrorCount();
        }

        /// <summary>
        /// Removes every product type's set and publishes an empty snapshot, even when nothing was
        /// counted.
        /// </summary>
        private void ClearCaches()
        {
            errorDictionary.Clear();
            NotifyChangedErrorCount();
        }

        /// <summary>
        /// Base type the consumer switches on. A derived type not handled by that switch would be
        /// taken from the queue and dropped.
        /// </summary>
        private class ErrorCountMessage
        {
        }

        /// <summary>
        /// HasError true puts one ID into the set for ProductType; false takes it out.
        /// </summary>
        private class UpdateErrorCountMessage : ErrorCountMessage
        {
            public UpdateErrorCountMessage(ProductType productType, string id, bool hasError)
            {
                ProductType = productType;
                Id = id;
                HasError = hasError;
            }
            
            public ProductType ProductType { get; }
            public string Id { get; }
            public bool HasError { get; }
        }

        /// <summary>
        /// Carries no data and tells the consumer to drop all counts.
        /// </summary>
        private class ClearErrorCountMessage : ErrorCountMessage
        {
        }
    }
}
