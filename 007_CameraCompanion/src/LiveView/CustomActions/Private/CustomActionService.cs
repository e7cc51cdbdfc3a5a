/*
 * Provides a device's custom action rules, triggers them by changing virtual input port states,
 * and publishes the state of each port to observers. State is held in one BehaviorSubject per
 * serial number and virtual port pair. A subscriber or an incoming virtual input notification
 * creates it on first use, so late subscribers receive the latest known state at once. Triggering
 * goes through the virtual input service under a timeout and reports device errors or timeouts as
 * false instead of throwing. When a removed camera leaves no camera for its serial number, every
 * subject for that serial number is disposed and dropped.
 */
namespace CameraCompanion.LiveView.CustomActions.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using Telvonex.Vapix.ActionRules;
    using Cameras;
    using global::Common;
    using Devices;
    using Devices.IOPorts;
    using Metadata.VirtualInputStateNotification;
    using Recordings.ActionRules;
    using Session;
    using Session.Notifications;

    [SingleInstance]
    internal class CustomActionService : ICustomActionService
    {
        private readonly IActionRuleCache actionRuleCache;
        private readonly IVirtualInputService virtualInputService;
        private readonly ICameraService cameraService;
        /// <summary>
        /// Each single port change gets its own 10-second budget, so a fixed pulse of two changes
        /// can take up to 20 seconds.
        /// </summary>
        private readonly TimeSpan customActionInvocationTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Creating subjects and removing them happen from separate notification streams as well as
        /// from callers, so every access to the dictionary takes this lock.
        /// </summary>
        private readonly object customActionSubjectsLock = new object();
        private readonly IDictionary<CustomKey, BehaviorSubject<CustomActionNotification>> subjects = new Dictionary<CustomKey, BehaviorSubject<CustomActionNotification>>();

        public CustomActionService(IActionRuleCache actionRuleCache, IVirtualInputService virtualInputService, IVirtualInputStateChangedNotifier virtualInputStateChangedNotifier, ISessionDeviceNotifier sessionDeviceNotifier, ICameraService cameraService)
        {
            this.actionRuleCache = actionRuleCache;
            this.virtualInputService = virtualInputService;
            this.cameraService = cameraService;

            virtualInputStateChangedNotifier.VirtualInputChanged.Subscribe(HandleVirtualInputStateChanged);
            sessionDeviceNotifier.SessionDeviceChanged.OfType<SessionDeviceRemovedNotification>().WhereCameras()
                .Subscribe(notification =>
                {
                    HandleCamerasRemoved(notification.Item2);
                });
        }

        public IObservable<CustomActionNotification> CustomActionStateChanged(SerialNumber serialNumber, uint port)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            return this.GetSubject(serialNumber, port);
        }

        public async Task<IEnumerable<ActionRule>> GetCustomActionsAsync(Device device)
        {
            Parameter.RequiresNotNull(device);

            var actionRules = await this.actionRuleCache.GetActionRulesAsync(device.SerialNumber);
            // Only rules that IsCustomAction accepts are kept. The Where is deferred, so the
            // filter runs when the caller enumerates the result.
            return actionRules.Where(ar => ar.IsCustomAction());
        }

        public async Task<bool> TriggerCustomActionAsync(Device device, uint virtualPort, CustomActionType inputType, PortState currentState)
        {
            Parameter.RequiresNotNull(device);

            if (inputType == CustomActionType.Fixed)
            {
                return await PulseFixedCustomActionAsync(device, virtualPort);
            }

            // For non-fixed actions the state is toggled: Active becomes Inactive, while Inactive
            // or Unknown becomes Active.
            var newState = currentState == PortState.Active ? PortState.Inactive : PortState.Active;
            return await ChangeVirtualPortStateAsync(device, virtualPort, newState);
        }

        private async Task<bool> PulseFixedCustomActionAsync(Device device, uint virtualPort)
        {
            var activatedSuccess = await ChangeVirtualPortStateAsync(device, virtualPort, PortState.Active);
            // Because of the short-circuit, the port is not set back to Inactive if activation
            // failed. The result is true only when both changes succeed.
            return activatedSuccess && await ChangeVirtualPortStateAsync(device, virtualPort, PortState.Inactive);
        }

        private BehaviorSubject<CustomActionNotification> GetSubject(SerialNumber serialNumber, uint port)
        {
            lock (customActionSubjectsLock)
            {
                var key = new CustomKey(serialNumber, port);
                BehaviorSubject<CustomActionNotification> subject;
                // A new subject starts with an Unknown port state, so its first subscriber
                // receives a notification immediately.
                if (!subjects.TryGetValue(key, out subject))
                {
                    subject = new BehaviorSubject<CustomActionNotification>(new CustomActionNotification(serialNumber, port, PortState.Unknown));
                    subjects[key] = subject;
                }

                return subject;
            }
        }

        private async Task<bool> ChangeVirtualPortStateAsync(Device device, uint virtualPort, PortState state)
        {
            using (var cts = new CancellationTokenSource(this.customActionInvocationTimeout))
            {
                try
                {
                    // A VapixException or a cancellation from the timeout is logged and turned
                    // into false. Any other exception propagates to the caller.
                    await this.virtualInputService.ChangeVirtualPortStateAsync(device, virtualPort, state, cts.Token);
                    return true;
                }
                catch (VapixException exception)
                {
                    Log.Warn($"Trigger custom action with port {virtualPort} failed on device: {device}. Error {exception}");
                    return false;
                }
                catch (OperationCanceledException)
                {
                    Log.Warn($"Trigger custom action with port {virtualPort} timed out on device: {device}.");
                    return false;
                }
            }
        }

        private void HandleCamerasRemoved(IEnumerable<Camera> cameras)
        {
            foreach (var c in cameras)
            {
                var otherCameras = cameraService.GetCamerasForDevice(c.SerialNumber);
                if (!otherCameras.Any())
                {
                    // Only dispose the subject if no other cameras exist on the device.
                    this.DisposeCustomActionSubjects(c);
                }
            }
        }

        private void DisposeCustomActionSubjects(Camera camera)
        {
            lock (this.customActionSubjectsLock)
            {
                // The matching entries are copied with ToArray before the loop, because removing
                // entries from a Dictionary while enumerating it directly throws.
                foreach (KeyValuePair<CustomKey, BehaviorSubject<CustomActionNotification>> kvp in this.subjects.Where(kvp => kvp.Key.SerialNumber == camera.SerialNumber).ToArray())
                {
                    kvp.Value.Dispose();
                    subjects.Remove(kvp);
                }
            }
        }

        private void HandleVirtualInputStateChanged(VirtualInputNotification virtualInputNotification)
        {
            // GetSubject creates the subject if needed, so a state change for a port that nobody
            // observes yet is kept as the latest value for later subscribers.
            this.GetSubject(virtualInputNotification.SerialNumber, virtualInputNotification.VirtualPort)
                .OnNext(new CustomActionNotification(virtualInputNotification));
        }

        /// <summary>
        /// Dictionary key built from a serial number and a virtual port. Equality and hashing both
        /// cover the two values, so each pair maps to exactly one subject.
        /// </summary>
        private class CustomKey
        {
            public CustomKey(SerialNumber serialNumber, uint virtualPort)
            {
                Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

                this.SerialNumber = serialNumber;
                this.VirtualPort = virtualPort;
            }

            public SerialNumber SerialNumber { get; }

            private uint VirtualPort { get; }

            public override int GetHashCode()
            {
                // The serial hash is mixed with the port so that keys for different ports on the
                // same device usually land in different buckets.
                return (this.SerialNumber.GetHashCode() * 397) ^ (int)this.VirtualPort;
            }

            public override bool Equals(object obj)
            {
                var key = obj as CustomKey;
                return key != null
                       && key.SerialNumber == this.SerialNumber
                       && key.VirtualPort == this.VirtualPort;
            }
        }
    }
}
