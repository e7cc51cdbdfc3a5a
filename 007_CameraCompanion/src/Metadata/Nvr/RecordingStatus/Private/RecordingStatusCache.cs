/*
 * Keeps the latest recording status for each rule name on each device, and answers whether any
 * enabled recording rule of a device is currently in error. Notifications come in through the
 * notifier subscription. Each one is mapped to a serial number through its rule name or
 * recording-group id, then stored, or removed when its status is Deleted. When a status turns to
 * Error, or an earlier error on that name clears, a validation request is published for the
 * device's first camera. When a device is removed from the session, its stored statuses are
 * dropped. HasErrorAsync and the notification path read and write the dictionary under a single
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix.ActionRules.Actions.V2;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Validators;
using CameraCompanion.Metadata.Nvr.RecordingStatus;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common;

namespace CameraCompanion.Metadata.Nvr.RecordingStatus.Private
{
    [SingleInstance]
    internal class RecordingStatusCache : IRecordingStatusCache, IAutoStartedPlugin, IDisposable
    {
        /// <summary>
        /// Passed as the last argument of every validation request this class publishes.
        /// </summary>
        private const bool ValidateEntireDevice = true;

        private readonly object locker = new object();
        private readonly ICameraService cameraService;
        private readonly IRecordActionRuleNameBuilder recordActionRuleNameBuilder;
        private readonly IValidationRequestedPublisher validationRequestedPublisher;
        private readonly IRecordActionRuleCacheService actionRuleCache;
        private readonly IDisposable subscription;
        private readonly IDisposable deviceRemovedSubscription;
        /// <summary>
        /// Keyed by device serial number. An entry is created on the first notification for a
        /// device. It is removed when its last rule status is deleted or when the device leaves the
        /// session.
        /// </summary>
        private readonly Dictionary<string, DeviceRecordingStatus> latestStreamStateNotifications = new Dictionary<string, DeviceRecordingStatus>();

        public RecordingStatusCache(IRecordingStatusNotifier streamStateNotifier, ICameraService cameraService, IRecordActionRuleNameBuilder recordActionRuleNameBuilder, IValidationRequestedPublisher validationRequestedPublisher, 
            IRecordActionRuleCacheService actionRuleCache, ISessionDeviceNotifier sessionDeviceNotifier)
        {
            this.cameraService = cameraService;
            this.recordActionRuleNameBuilder = recordActionRuleNameBuilder;
            this.validationRequestedPublisher = validationRequestedPublisher;
            this.actionRuleCache = actionRuleCache;
            // Both subscriptions start here, in the constructor, rather than in Start, and are
            // released in Dispose.
            subscription = streamStateNotifier.StorageRecordingStatusChanged.Subscribe(HandleStreamStateChange);
            // Removing the entry discards every stored status for the device, so HasErrorAsync
            // returns false for it until new notifications arrive.
            deviceRemovedSubscription = sessionDeviceNotifier.SessionDeviceChanged.OfType<SessionDeviceRemovedNotification>().Subscribe(n => latestStreamStateNotifications.Remove(n.SerialNumber));
        }

        /// <summary>
        /// Builds the set of names to match from the device's enabled rules: each rule's name plus
        /// the recording-group id of each rule whose action records with a recording group. It
        /// returns true only if the device has an entry and a stored Error status carries one of
        /// those names. For example, if rule "A" is stored as Error but "A" is now disabled, the
        /// result is false.
        /// </summary>
        public async Task<bool> HasErrorAsync(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));
            
            // The rules are awaited before the lock is taken, because C# does not allow an await
            // inside a lock block.
            var rules = (await actionRuleCache.GetActionRulesAsync(serialNumber)).SelectMany(d => d.ActionRules).Where(rule => rule.IsEnabled).ToImmutableList();
            var actionRuleNames = rules.Select(rule => rule.Name).ToImmutableList();
            var groupIdNames = rules.Select(r => r.Action).OfType<RecordWithRecordingGroup>().Select(rule => rule.RecordingGroupId).ToImmutableList();
            // Stored statuses are keyed by either a rule name or a recording-group id, so both
            // lists are matched.
            var niceNames = actionRuleNames.Concat<string>(groupIdNames);
            
            lock (locker)
            {
                // A device with no entry counts as having no error.
                return latestStreamStateNotifications.TryGetValue(serialNumber, out var device) && device.HasAnyErrors(niceNames);
            }
        }

        /// <summary>
        /// Nothing to do here; the subscriptions are already active from the constructor.
        /// </summary>
        public void Start()
        {
        }
        public void Dispose()
        {
            subscription.Dispose();
            deviceRemovedSubscription.Dispose();
        }

        /// <summary>
        /// The serial number is derived from the notification's rule name, not from its
        /// SerialNumber property. A name that matches neither the record-rule pattern nor a
        /// recording-group id leaves the serial null, and the notification is ignored.
        /// </summary>
        private void HandleStreamStateChange(RecordingStatusNotification notification)
        {
            var serialNumber = (SerialNumber)(string)null;
            if (recordActionRuleNameBuilder.TryGetSerial(notification.NiceName, out var niceNameSerial))
            {
                serialNumber = niceNameSerial;
            }
            else if (RecordingGroupId.TryParse(notification.NiceName, out var recordingGroupId))
            {
                serialNumber = recordingGroupId.SerialNumber;
            }

            if (!string.IsNullOrWhiteSpace(serialNumber))
            {
                
                if (notification.Status == StorageRecordingStatus.Error || notification.Status == StorageRecordingStatus.Unparsable) 
                    Log.Warn($"Status on {serialNumber} for {notification.NiceName}: {notification.Status}.");
                
                // The previous error state is read before the cache is updated, so it reflects the
                // last status stored under this name.
                var wasInError = false;
                lock (locker)
                {
                    if (latestStreamStateNotifications.TryGetValue(serialNumber, out var device))
                    {
                        wasInError = device.HasAnyErrors(new[] { notification.NiceName });
                    }
                }

                var becameNoneError = notification.Status != StorageRecordingStatus.Error && wasInError;
                // Validation is requested on entering Error and on leaving it. For example, Error
                // followed by Ok gives wasInError true and becameError true. Ok followed by Ok
                // gives false. A first Unparsable status gives false, because only Error or a
                // cleared error counts.
                var becameError = notification.Status == StorageRecordingStatus.Error || becameNoneError;

                // This runs after the transition is computed; running it earlier would overwrite
                // the previous status that wasInError depends on.
                UpdateCacheWithNotification(serialNumber, notification);

                var cameras = cameraService.GetCamerasForDevice(serialNumber);
                // Devices with no camera get no validation request, and only the first camera's id
                // is sent.
                if (cameras.Any() && becameError)
                {
                    validationRequestedPublisher.Publish(cameras.First().Id, serialNumber, ValidateEntireDevice);
                }
            }
        }

        /// <summary>
        /// A Deleted status removes that name's entry, and the device entry goes too once it is
        /// empty. For a Deleted status on an unknown device, GetStatusFor first creates an empty
        /// entry, which the emptiness check then removes again.
        /// </summary>
        private void UpdateCacheWithNotification(SerialNumber serialNumber, RecordingStatusNotification notification)
        {
            lock (locker)
            {
                var status = GetStatusFor(serialNumber);
                if (notification.Status == StorageRecordingStatus.Deleted)
                {
                    status.Remove(notification);
                    if(!status.Any()) latestStreamStateNotifications.Remove(serialNumber);
                    return;
                }
                status.AddOrUpdate(notification);
            }
        }

        /// <summary>
        /// Callers must already hold the lock, because this both reads and inserts into the shared
        /// dictionary.
        /// </summary>
        private DeviceRecordingStatus GetStatusFor(SerialNumber serialNumber)
        {
            if (latestStreamStateNotifications.TryGetValue(serialNumber, out var deviceRecordingStatus))
            {
                return deviceRecordingStatus;
            }

            var result = new DeviceRecordingStatus();
            latestStreamStateNotifications.Add(serialNumber, result);
            return result;
        }

        /// <summary>
        /// Holds one notification per rule or group name; a later notification for the same name
        /// replaces the earlier one.
        /// </summary>
        private class DeviceRecordingStatus
        {
            private readonly Dictionary<string, RecordingStatusNotification> recordingStatusPerActionRule =
                new Dictionary<string, RecordingStatusNotification>();

            public bool HasAnyErrors(IEnumerable<string> niceName)
            {
                // Names are compared with ordinary case-sensitive string equality, and only
                // statuses equal to Error count; Unparsable does not.
                return recordingStatusPerActionRule.Values.Any(n => n.Status == StorageRecordingStatus.Error && niceName.Any(rule => rule == n.NiceName));
            }

            public void AddOrUpdate(RecordingStatusNotification recordingStatusNotification)
            {
                recordingStatusPerActionRule[recordingStatusNotification.NiceName] = recordingStatusNotification;
            }

            public void Remove(RecordingStatusNotification recordingStatusNotification)
            {
                recordingStatusPerActionRule.Remove(recordingStatusNotification.NiceName);
            }
            public bool Any()
            {
                return recordingStatusPerActionRule.Any();
            }
        }
    }
}
