/*
 * Tracks one pending completion per device serial number from session device notifications.
 * Sign-out can then await all devices that were present when it asked.
 */
namespace CameraCompanion.Sites.LogIn.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using CameraCompanion.Session;
    using CameraCompanion.Session.Notifications;

    /// <summary>
    /// Used on sign out to wait for confirmation that all sessions have ended on the devices in the site.
    /// </summary>
    [SingleInstance]
    internal class LogOutCompletionService : ILogOutCompletionService
    {
        /// <summary>
        /// An entry exists only between a device's adding and removed notifications; the removal
        /// completes the entry's task before dropping it.
        /// </summary>
        private readonly Dictionary<string, TaskCompletionSource<bool>> sourcesPerDevice =
            new Dictionary<string, TaskCompletionSource<bool>>();

        private readonly object locker = new object();

        public LogOutCompletionService(ISessionDeviceNotifier sessionDeviceNotifier)
        {
            sessionDeviceNotifier.SessionDeviceChanged.Subscribe(HandleDeviceCollectionChanges);
        }

        public Task WaitForSignOutAsync(CancellationToken ct)
        {
            IList<Task> tasks = new List<Task>();
            lock (locker)
            {
                foreach (var task in sourcesPerDevice.Values.Select(tcs => tcs.Task).ToList())
                {
                    // The tasks are taken as a snapshot under the lock, so devices added later are
                    // not awaited, and with no devices the returned task completes at once. The
                    // token only goes to Task.Run, so once a wrapper has started, cancelling does
                    // not end its wait.
                    tasks.Add(Task.Run(() => task, ct));
                }

                return Task.WhenAll(tasks);
            }
        }
        
        private void HandleDeviceCollectionChanges(SessionDeviceNotification notification)
        {
            lock (locker)
            {
                switch (notification)
                {
                    case SessionDeviceAddingNotification _:
                        Asserter.Requires(!sourcesPerDevice.ContainsKey(notification.SerialNumber));
                        sourcesPerDevice[notification.SerialNumber] = new TaskCompletionSource<bool>();
                        break;
                    case SessionDeviceRemovedNotification _:
                        // A removal must follow an adding for the same serial number, because the
                        // indexer throws for an unknown key.
                        sourcesPerDevice[notification.SerialNumber].SetResult(true);
                        sourcesPerDevice.Remove(notification.SerialNumber);
                        break;
                }
            }
        }
    }
}
