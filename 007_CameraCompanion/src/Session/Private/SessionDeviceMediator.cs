using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Session.Notifications;
using Common;
using Common.ReactiveExtensions;

namespace CameraCompanion.Session.Private
{
    /// <summary>
    /// Mediator for sending notifications about session device changes.
    /// </summary>
    /// <remarks>
    /// The mediator has two consumers each having its intentions:
    ///
    /// 1. For session devices accessing the current state by subscribing. This
    /// target only need latest change for a given serial number.
    ///
    /// 2. For the session device notification todo list.
    /// The components handling the too-do list must handle the
    /// notification in order, i.e. the todo list.
    /// </remarks>
    [SingleInstance]
    internal class SessionDeviceMediator : ISessionDeviceMediator, ISessionDeviceNotifier, IAutoStartedPlugin, IDisposable
    {
        public SessionDeviceMediator()
        {
            // The replay subject is given the cache snapshot callback, so a new subscriber starts
            // from the current device state before live notifications arrive.
            this.sessionDeviceNotificationSubject =
                new CustomReplaySubject<Notification>(this.OnSubscribedSessionDevicesNotifications);
        }

        public IObservable<SessionDeviceNotification> SessionDeviceChanged
        {
            get
            {
                // The lock and last-seen value are created per property read, so each returned
                // observable filters duplicates on its own and does not share state with other
                // subscribers.
                var notificationLock = new object();
                SessionDeviceNotification latestNotification = null;
                return this.sessionDeviceNotificationSubject
                    .OfType<SessionDeviceNotification>()
                    .Where(n =>
                    {
                        lock (notificationLock)
                        {
                            // Only back-to-back equal notifications are dropped; an equal
                            // notification that arrives after a different one is still passed on.
                            var currentEqualToPrevious = n.Equals(latestNotification);
                            latestNotification = n;
                            return !currentEqualToPrevious;
                        }
                    })
                    .Select(sessionDeviceNotification => sessionDeviceNotification);
            }
        }

        public IObservable<SessionDevicesLoadedNotification> SessionDevicesLoaded =>
            this.sessionDeviceNotificationSubject.OfType<SessionDevicesLoadedNotification>();

        public void Enqueue(Notification deviceNotification)
        {
            // Enqueue only adds to the blocking queue, so callers never wait on subscribers;
            // delivery order is the order of Add calls across all threads.
            this.notificationsQueue.Add(deviceNotification);
        }

        public void Dispose()
        {
            // Cancelling makes the blocked Take throw OperationCanceledException, which ends the
            // consumer loop so the Wait below can return.
            this.cts?.Cancel();
            this.cts?.Dispose();
            // The consumer task must be finished before the cache and subject are torn down, or it
            // could still call OnNext on a disposed subject.
            this.notificationsTask.Wait();
            this.cachedNotifications.Clear();
            this.sessionDeviceNotificationSubject.Dispose();
            this.notificationsQueue.Dispose();
        }

        public void Start()
        {
            // Starting again cancels any earlier consumer, which leaves at most one consumer
            // running; the old token source is not disposed here.
            this.cts?.Cancel();
            this.cts = new CancellationTokenSource();
            this.notificationsTask = LongRunningTask.Run(
                () =>
                {
                    this.QueuedNotificationConsumer(this.cts.Token);
                });
            // A fault in the consumer is reported instead of being silently lost on an unobserved
            // task.
            this.notificationsTask.FailOnFaulted();
        }

        /// <summary>
        /// This function returns the starting state when someone subscribes
        /// for the streaming analytics data in the session.
        /// </summary>
        private IEnumerable<SessionDeviceNotification> OnSubscribedSessionDevicesNotifications()
        {
            lock (this.syncCachedNotifications)
            {
                // The snapshot is copied under the lock, so the consumer can keep changing the
                // lists while the subscriber reads it. Devices come in dictionary order, and each
                // device's notifications keep their arrival order.
                return this.cachedNotifications.Values.SelectMany(n => n).ToImmutableArray();
            }
        }

        /// <summary>
        /// Update the notification cache. I.e. for each device serial number
        /// have a bucket with a list of notifications that are currently
        /// active in the session.
        /// </summary>
        private void QueuedNotificationConsumer(CancellationToken ct)
        {
            Log.Info("Started");
            try
            {
                while (true)
                {
                    // Blocking call until an item is available
                    var notification = this.notificationsQueue.Take(ct);
                    // Only a null item added by a caller ends the loop this way; cancellation and
                    // a completed queue end it through the exception handlers below.
                    if (notification == null)
                    {
                        // This can be triggered by external entities, e.g.
                        // unit test or in future, the upgrade package.
                        break; // The notification queue is stopped
                    }

                    if (notification is SessionDeviceNotification sessionDeviceNotification)
                    {
                        // Update notification cache
                        lock (this.syncCachedNotifications)
                        {
                            // A removed notification clears the whole bucket, so later subscribers
                            // receive nothing for that serial number. The removed notification
                            // itself is still published below.
                            if (sessionDeviceNotification is SessionDeviceRemovedNotification)
                            {
                                Log.Info($"Removed from notification cache: {sessionDeviceNotification.SerialNumber}");
                                this.cachedNotifications.Remove(sessionDeviceNotification.SerialNumber);
                            }
                            else
                            {
                                // Every non-removed notification is appended, so the replay for a
                                // device is its full history since it was last removed, in order.
                                if (this.cachedNotifications.TryGetValue(
                                        sessionDeviceNotification.SerialNumber, out var deviceNotifications))
                                {
                                    deviceNotifications.Add(sessionDeviceNotification);
                                }
                                else
                                {
                                    this.cachedNotifications[sessionDeviceNotification.SerialNumber] = new()
                                    {
                                        sessionDeviceNotification,
                                    };
                                }
                            }
                        }
                    }

                    Log.Info($"Notifying: {notification}");
                    // Publishing happens after the cache update and outside its lock. A subscriber
                    // that joins between these two steps can see this notification twice: once
                    // from the snapshot and once live.
                    this.sessionDeviceNotificationSubject.OnNext(notification);
                }
            }
            catch (InvalidOperationException)
            {
                // Take throws InvalidOperationException when the queue has been marked complete
                // for adding and is empty.
                Log.Warn("Blocking collection forcefully completed");
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Cancelled");
            }

            Log.Info("Stopped");
        }

        // Used for two use cases:
        // 1. In real time for updating the session with the latest "from upgrade package"
        // 2. For loading a recording
        private readonly BlockingCollection<Notification> notificationsQueue = new();

        // Subject for notifying device changes
        // 1. SessionDeviceEventDispatcher
        // 2. SessionMessageSender
        private readonly CustomReplaySubject<Notification> sessionDeviceNotificationSubject;

        // Used for cleanly stopping the queue consumer thread.
        private CancellationTokenSource cts;

        // Latest notification queue consumer task
        private Task notificationsTask = Task.CompletedTask;

        // For recording start and device change notification purpose
        // The cache is shared between multiple contexts.
        // Prevent simultaneous readers and writers.
        private readonly object syncCachedNotifications = new();
        private readonly Dictionary<SerialNumber, List<SessionDeviceNotification>> cachedNotifications = new();
    }
}
