/*
 * Tracks the devices in the site session under one lock and turns every change to that set into
 * ordered notifications queued on the session device mediator. StartSession and RefreshAsync merge
 * a device list into the set through AddOrUpdateRange, and Remove queues notifications for the
 * devices it takes out. Session start and end are also announced on the session publisher, and
 * ending a session removes every device. A device-removed event whose device id belongs to the
 * session triggers a refresh, which is cancelled if the session ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Session.Notifications;
using Common;

namespace CameraCompanion.Session.Private
{
    /// <summary>
    /// API for interacting with the site session.
    /// Thread safe implementation.
    /// </summary>
    [SingleInstance]
    internal sealed class SiteSessionService : ISiteSessionService
    {
        /// <summary>
        /// The subscription returned for device-removed events is not stored, so nothing here
        /// disposes it; each handler's task is passed to FailOnFaulted rather than awaited.
        /// </summary>
        public SiteSessionService(
            ICurrentUserAccessLevelService currentUserAccessLevelService,
            ISessionDeviceMediator sessionDeviceMediator,
            ISessionDeviceProvider sessionDeviceProvider,
            ISessionPublisher sessionPublisher,
            IDeviceRemovedEventNotifier deviceRemovedEventNotifier,
            ISessionEndingCancellationProvider sessionEndingCancellationProvider)
        {
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.sessionDeviceMediator = sessionDeviceMediator;
            this.sessionDeviceProvider = sessionDeviceProvider;
            this.sessionPublisher = sessionPublisher;
            this.sessionEndingCancellationProvider = sessionEndingCancellationProvider;

            deviceRemovedEventNotifier.DeviceRemovedEvent.Subscribe(
                n => HandleDeviceRemovedEventAsync(n).FailOnFaulted());
        }

        /// <summary>
        /// Set to true only by StartSession and to false only by EndSession, both while holding
        /// sessionLock.
        /// </summary>
        public bool InSession { get; private set; }

        public void StartSession(
            UserAccessLevel userAccessLevel,
            IEnumerable<StartSessionDevice> devices,
            CancellationToken ct)
        {
            lock (this.sessionLock)
            {
                Log.Info("Session starting");
                this.currentUserAccessLevelService.CurrentUserAccessLevel = userAccessLevel;

                // ToImmutableArray enumerates the caller's devices once, giving AddOrUpdateRange
                // the immutable list it requires.
                this.AddOrUpdateRange(devices.ToImmutableArray());

                this.InSession = true;
            }

            // Published after the lock is released, so the device notifications for this start are
            // already queued on the mediator by then.
            this.sessionPublisher.Notify(new(SessionNotificationType.Started));

            Log.Info("Session started");
        }

        public void EndSession()
        {
            Log.Info("Session ending");

            // Ending is published before the lock and before the InSession check, so it goes out
            // even when no session is active; only the reset and the device removal are skipped in
            // that case.
            this.sessionPublisher.Notify(new(SessionNotificationType.Ending));

            lock (this.sessionLock)
            {
                if (!this.InSession)
                {
                    return;
                }

                this.currentUserAccessLevelService.CurrentUserAccessLevel = UserAccessLevel.Unknown;
                this.InSession = false;
                // ToArray copies the serial numbers first because Remove changes sessionDevices;
                // Remove takes sessionLock again, which the same thread may do.
                this.Remove(this.sessionDevices.Select(d => d.SerialNumber).ToArray());
                Log.Info("Session ended");
            }
        }

        public void Remove(params SerialNumber[] serialNumbers)
        {
            // An unmatched or repeated serial number is skipped because the set no longer holds
            // its device. For serial numbers A and B the queue gets removing A, removing B,
            // removed A, removed B, so every removing notification comes before any removed one,
            // and the mediator drops its cached notifications for a serial number on the removed
            // one.
            Parameter.RequiresNotNull(serialNumbers);

            lock (this.sessionLock)
            {
                var removedSessionDevices = new List<SessionDevice>(serialNumbers.Length);
                foreach (var serialNumber in serialNumbers)
                {
                    // Expects at most one device per serial number; SingleOrDefault throws if two
                    // match.
                    var deviceToRemove =
                        this.sessionDevices.SingleOrDefault(d => d.SerialNumber == serialNumber);

                    if (this.sessionDevices.Remove(deviceToRemove))
                    {
                        removedSessionDevices.Add(deviceToRemove);
                        this.sessionDeviceMediator.Enqueue(new SessionDeviceRemovingNotification(deviceToRemove));
                    }
                }

                foreach (var sessionDevice in removedSessionDevices)
                {
                    this.sessionDeviceMediator.Enqueue(new SessionDeviceRemovedNotification(sessionDevice));
                }
            }
        }

        public async Task RefreshAsync(CancellationToken ct)
        {
            // The provider is awaited outside the lock; when it reports that no list was created
            // the session is left unchanged.
            var (created, devices) = await this.sessionDeviceProvider.CreateSessionDeviceListAsync(ct);
            if (!created)
            {
                return;
            }

            lock (this.sessionLock)
            {
                // For a session holding A and B refreshed with B and C, C is added, B takes the
                // update path, and A is then removed; the loaded notification queued during the
                // merge still lists A, B and C.
                this.AddOrUpdateRange(devices);

                var serialNumbersToRemove = new List<SerialNumber>();
                serialNumbersToRemove.AddRange(this.sessionDevices
                    .Where(sessionDevice => devices.All(
                        startSessionDevice => startSessionDevice.SerialNumber != sessionDevice.SerialNumber))
                    .Select(d => d.SerialNumber));

                this.Remove(serialNumbersToRemove.ToArray());
            }
        }

        /// <summary>This method is expected to add or update a range.</summary>
        private void AddOrUpdateRange(
            IImmutableList<StartSessionDevice> devicesToAddOrUpdate)
        {
            Parameter.RequiresNotNull(devicesToAddOrUpdate);

            lock (this.sessionLock)
            {
                // Each device is added to the set while being mapped; HashSet.Add returns false
                // when an equal device is already present and keeps that entry, so the fresh
                // SessionDevice is used only for the updated notification. ToImmutableList runs
                // the adds once, here.
                var newOrUpdatedSessionDevices = devicesToAddOrUpdate
                    .Select(
                        startSessionDevice =>
                        {
                            var sessionDevice = SessionDevice.Create(startSessionDevice);
                            return (
                                sessionDeviceWasAddedToCollection: this.sessionDevices.Add(sessionDevice),
                                sessionDevice,
                                startSessionDevice);
                        })
                    .ToImmutableList();

                // For new devices X and Y the queue gets adding X, adding Y, added X, added Y,
                // then one updated notification per device already present, then one loaded
                // notification.
                var newlyAddedStartSessionDevices = newOrUpdatedSessionDevices
                    .Where(n => n.sessionDeviceWasAddedToCollection)
                    .Select(n => n.startSessionDevice)
                    .ToImmutableArray();

                // Notify others that we are going to add devices.
                // This gives them a chance to pre-load preconditions.
                foreach (var startSessionDevice in newlyAddedStartSessionDevices)
                {
                    this.sessionDeviceMediator.Enqueue(
                        new SessionDeviceAddingNotification(startSessionDevice));
                }

                // Then finally add the devices. This should ensure that the devices themselves can
                // finish loading fast. Expensive preconditions have been pre-loaded by the above.
                // For example:
                // - The GDRTelvonex authentication is a possibly slow operation.
                // - The event notification depends on the GDRTelvonex authentication
                //   being pre-loaded (using the username and password).
                foreach (var startSessionDevice in newlyAddedStartSessionDevices)
                {
                    this.sessionDeviceMediator.Enqueue(
                        new SessionDeviceAddedNotification(startSessionDevice));
                }

                foreach (var updatedSessionDevice in newOrUpdatedSessionDevices
                             .Where(n => !n.sessionDeviceWasAddedToCollection)
                             .Select(n => n.sessionDevice))
                {
                    this.sessionDeviceMediator.Enqueue(
                        new SessionDeviceUpdatedNotification(updatedSessionDevice));
                }

                // Queued even when the input is empty, and it always carries every serial number
                // currently in the set.
                var serialNumbers = this.sessionDevices.Select(d => d.SerialNumber).ToImmutableArray();
                this.sessionDeviceMediator.Enqueue(
                    new SessionDevicesLoadedNotification(serialNumbers));
            }
        }

        private async Task HandleDeviceRemovedEventAsync(DeviceRemovedEventNotification notification)
        {
            // This check reads the set while holding sessionLock.
            bool isSessionDevice;
            // The lock is released before the refresh is awaited, since C# does not allow await
            // inside a lock body; the refresh then takes the lock again itself.
            lock (this.sessionLock)
            {
                isSessionDevice = this.sessionDevices.Contains(d => d.Id == notification.DeviceId);
            }

            if (isSessionDevice)
            {
                // Only cancellation is caught and logged; any other exception faults the task
                // handed to FailOnFaulted in the constructor.
                using (var cts = this.sessionEndingCancellationProvider.Create())
                {
                    // Synchronize so there are no open connection while removing the device
                    // which cause the NorraRiaion to not refresh
                    try
                    {
                        await this.RefreshAsync(cts.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        Log.Info($"Cancelled refreshing session since it is ending.");
                    }
                }
            }
        }

        /// <summary>
        /// Guards sessionDevices and InSession; methods call one another while holding it, such as
        /// EndSession calling Remove and RefreshAsync calling AddOrUpdateRange and Remove.
        /// </summary>
        private readonly object sessionLock = new();

        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;

        private readonly ISessionDeviceMediator sessionDeviceMediator;

        private readonly ISessionEndingCancellationProvider sessionEndingCancellationProvider;

        private readonly ISessionDeviceProvider sessionDeviceProvider;

        private readonly ISessionPublisher sessionPublisher;

        /// <summary>
        /// Remove finds devices by serial number and the device-removed handler by Id, while
        /// uniqueness in the set follows SessionDevice equality.
        /// </summary>
        private readonly HashSet<SessionDevice> sessionDevices = new();
    }
}
