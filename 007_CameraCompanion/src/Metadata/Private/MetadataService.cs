/*
 * Keeps one metadata filter thread per session device and rebuilds it after it stops, when its
 * connection returns to Ok, or after the computer resumes from sleep. A newly added device waits
 * 20 seconds before its thread is created, and a removal during that wait cancels the add through
 * ongoingAddFilterThreads. Stopped threads push their serial into a blocking queue drained by a
 * long-running consumer. The consumer uses a per-device error count to choose an immediate retry,
 * a 10 second delay, or no retry. Dispose removes all threads and shuts the consumer down.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaStreaming;
using CameraCompanion.Common.Delay;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Wrappers.RequestPolicy;
using Common;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace CameraCompanion.Metadata.Private
{
    [Telvonex.Core.DependencyInjection.SingleInstance]
    internal class MetadataService : ApplicationStartup.Services.IAutoStartedPlugin, IDisposable
    {
        private const int MillisecondDelayBeforeReconnectingWhenResumingFromSleep = 5000;
        /// <summary>
        /// The consumer picks a retry from a device's error count. No count, or a count up to
        /// UndelayedAttempts, means an immediate rebuild; counts 3 to MaxAttempts wait
        /// ErrorDelaySeconds; from 11 on, nothing is scheduled. For example, a fourth error gives
        /// count 4 and a 10 second delay.
        /// </summary>
        private const int ErrorDelaySeconds = 10;
        private const int MaxAttempts = 10;
        private const int UndelayedAttempts = 2;
        private const int SecondsDelayedBeforeListeningToMetadataStream = 20;

        private readonly ISessionDeviceNotifier sessionDeviceNotifier;
        private readonly IFilterThreadRepository filterThreadRepository;
        private readonly IFilterThreadCreator filterChainCreator;
        private readonly IMetadataServiceStateMediator metadataServiceStateMediator;
        private readonly IDelayService delayService;
        private readonly IDeviceFactory deviceFactory;
        private readonly IDeviceService deviceService;
        private readonly IConnectionStatusService connectionStatusService;
        private readonly IRequestPolicyService requestPolicyService;
        /// <summary>
        /// Serializes the remove-then-add pair during rebuilds so two rebuilds of one device cannot
        /// interleave. The initial add after a device joins does not take this lock.
        /// </summary>
        private readonly AsyncLock filterThreadLock = new AsyncLock();
        /// <summary>
        /// Serial numbers of stopped filter threads, produced by HandleFilterThreadStopped and
        /// taken by CreateFilterThreadConsumer. CompleteAdding in Dispose ends the consumer.
        /// </summary>
        private readonly BlockingCollection<string> createFilterThreadCollection = new BlockingCollection<string>();
        /// <summary>
        /// Error count per serial, raised by HandleFilterThreadError and cleared when the device is
        /// removed or its connection turns Ok.
        /// </summary>
        private readonly ConcurrentDictionary<string, int> errors = new ConcurrentDictionary<string, int>();
        /// <summary>
        /// Used as a set of serials whose initial add is still in its delay; the byte value carries
        /// no meaning.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte> ongoingAddFilterThreads = new ConcurrentDictionary<string, byte>();
        private Task createFilterThreadTask;
        private bool isDisposed;

        public MetadataService(ISessionDeviceNotifier sessionDeviceNotifier,
                               IFilterThreadRepository filterThreadRepository,
                               IFilterThreadCreator filterChainCreator,
                               IMetadataServiceStateMediator metadataServiceStateMediator,
                               IDelayService delayService,
                               IDeviceFactory deviceFactory,
                               IDeviceService deviceService,
                               IConnectionStatusService connectionStatusService,
                               IRequestPolicyService requestPolicyService)
        {
            this.sessionDeviceNotifier = sessionDeviceNotifier;
            this.filterThreadRepository = filterThreadRepository;
            this.filterChainCreator = filterChainCreator;
            this.metadataServiceStateMediator = metadataServiceStateMediator;
            this.delayService = delayService;
            this.deviceFactory = deviceFactory;
            this.deviceService = deviceService;
            this.connectionStatusService = connectionStatusService;
            this.requestPolicyService = requestPolicyService;
        }

        public void Start()
        {
            Log.Context(() =>
            {
                Log.Info("Starting metadata service");

                createFilterThreadTask = LongRunningTask.Run(CreateFilterThreadConsumer);

                sessionDeviceNotifier.SessionDeviceChanged.Subscribe(HandleDeviceCollectionChanged);
                // Only transitions to Ok trigger a rebuild; other statuses are filtered out before
                // the handler.
                connectionStatusService.ConnectionStatusChanged
                    .Where(notification => notification.NewStatus == ConnectionStatus.Ok)
                    .Subscribe(notification => HandleConnectionStatusChangedToOk(notification.SerialNumber));
                
                SystemEvents.PowerModeChanged += HandlePowerModeChanged;
            });
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Threads are removed first, so their handlers are detached and they queue no new stops.
        /// CompleteAdding then makes the consumer's Take throw and end its loop. The collection is
        /// disposed only after that task has finished.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    foreach (var serialNumber in deviceService.GetSerialNumbers())
                    {
                        RemoveFilterThread(serialNumber);
                    }
                    createFilterThreadCollection.CompleteAdding();
                    createFilterThreadTask?.Wait();
                    createFilterThreadCollection.Dispose();
                }

                isDisposed = true;
            }
        }

        private void CreateFilterThreadConsumer()
        {
            Log.Info("Create metadata filter thread consumer running.");
            while (true)
            {
                try
                {
                    // Take blocks until a serial arrives, and throws InvalidOperationException
                    // once adding is complete and the queue is empty, which ends the loop.
                    var serialNumber = (SerialNumber)createFilterThreadCollection.Take();
                    // Stops from threads the repository could not match arrive as null or empty
                    // entries and are skipped here.
                    if (string.IsNullOrEmpty(serialNumber)) { continue; }

                    var delay = errors.TryGetValue(serialNumber, out int errorcount) && errorcount > UndelayedAttempts ? ErrorDelaySeconds : 0;
                    if (!errors.TryGetValue(serialNumber, out errorcount) || errorcount <= MaxAttempts)
                    {
                        // The delay and rebuild run as a detached continuation, so the consumer
                        // goes straight back to Take and one device's wait never holds up
                        // another's.
                        Task.Delay(TimeSpan.FromSeconds(delay)).ContinueWith(_ => HandleFilterThreadErrorAsync(serialNumber)).FailOnFaulted();
                    }
                }
                catch (InvalidOperationException)
                {
                    break;
                }
            }
            Log.Info("Create metadata filter thread consumer stopped.");
        }

        /// <summary>
        /// Other notification kinds are ignored. A removal also clears the error count, so a
        /// re-added device starts the retry schedule afresh.
        /// </summary>
        private void HandleDeviceCollectionChanged(SessionDeviceNotification notification)
        {
            switch (notification)
            {
                case SessionDeviceAddedNotification _:
                    AddFilterThreadForAddedDevicesAsync(notification.SerialNumber).FailOnFaulted();
                    break;
                case SessionDeviceRemovingNotification _:
                    errors.TryRemove(notification.SerialNumber, out int _);
                    RemoveFilterThread(notification.SerialNumber);
                    break;
            }
        }

        private async Task AddFilterThreadForAddedDevicesAsync(SerialNumber serialNumber)
        {
            // Marks the add as pending before the wait. A removal during the wait finds no thread
            // and clears the mark, which makes TryRemove below fail and cancels the add.
            ongoingAddFilterThreads.AddOrUpdate((string)serialNumber, (byte)0);
            await delayService.WaitAsync(TimeSpan.FromSeconds(SecondsDelayedBeforeListeningToMetadataStream));
            if (!ongoingAddFilterThreads.TryRemove(serialNumber, out _))
            {
                Log.Info($"The filter thread was removed during the delay. No filter thread is started for {serialNumber}.");
                return;
            }

            if (DoesNotExistInRepository(serialNumber))
            {
                await StartFilterThreadAsync(serialNumber);
            }
        }

        private async Task StartFilterThreadAsync(SerialNumber serialNumber)
        {
            // The add runs inside the refresh policy from the request policy service.
            // AddFilterThread returns null when creation fails, and Start is then skipped.
            await requestPolicyService.CreateRefreshPolicy().ExecuteAsync(() =>
            {
                AddFilterThread(serialNumber)?.Start();
                return Task.CompletedTask;
            });
        }

        private void RemoveFilterThread(SerialNumber serialNumber)
        {
            var filterThread = filterThreadRepository.GetFilterThread(serialNumber);

            // With no stored thread, the device may still be in its initial delay, so clearing the
            // pending mark cancels that add.
            if (filterThread == null)
            {
                ongoingAddFilterThreads.TryRemove(serialNumber, out _);
                return;
            }

            // Handlers are detached before Interrupt, so no later event from this thread can queue
            // a rebuild, change the error count or report state.
            filterThread.ErrorOccurred -= HandleFilterThreadError;
            filterThread.Stopped -= HandleFilterThreadStopped;
            filterThread.Started -= HandleFilterThreadStarted;

            filterThread.Interrupt();
            filterThreadRepository.RemoveFilterThread(serialNumber);
            Log.Info($"Stopped streaming metadata for {serialNumber}");
        }

        private void HandlePowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Resume)
            {
                // Only a resume triggers work. The returned task is handed to FailOnFaulted
                // instead of being awaited.
                RecreateFilterThreadsAfterSleepAsync().FailOnFaulted();
            }
        }

        private async Task RecreateFilterThreadsAfterSleepAsync()
        {
            await delayService.WaitAsync(TimeSpan.FromMilliseconds(MillisecondDelayBeforeReconnectingWhenResumingFromSleep));
            RecreateFilterThreads();
        }

        private void RecreateFilterThreads()
        {
            foreach (var serialNumber in deviceService.GetSerialNumbers())
            {
                // Each device is rebuilt without waiting for the others, and the callee leaves
                // devices with no stored thread alone.
                RecreateFilterThreadIfExistsAsync(serialNumber).FailOnFaulted();
            }
        }

        private void HandleConnectionStatusChangedToOk(SerialNumber serialNumber)
        {
            // Devices outside the session are ignored. For session devices the error count is
            // reset, so retries start undelayed again.
            if (deviceService.IsSerialNumberInSession(serialNumber))
            {
                RemoveErrors(serialNumber);
                RecreateFilterThreadIfExistsAsync(serialNumber).FailOnFaulted();
            }
        }

        private void RemoveErrors(SerialNumber serialNumber)
        {
            if (errors.TryGetValue(serialNumber, out int _))
            {
                errors.TryRemove(serialNumber, out int _);
            }
        }

        private async Task RecreateFilterThreadIfExistsAsync(SerialNumber serialNumber)
        {
            // The existence check runs before the lock is taken. A device whose creation failed
            // has no stored thread, so it is not rebuilt here.
            await requestPolicyService.CreateRefreshPolicy().ExecuteAsync(async () =>
            {
                if (ExistsInRepository(serialNumber))
                {
                    IFilterThread filterThread;
                    // Remove and add run together under the lock so concurrent rebuilds cannot
                    // interleave them. Start is called after the lock is released.
                    using (await filterThreadLock.LockAsync())
                    {
                        Log.Info($"Reconnecting metadata stream for {serialNumber}");
                        RemoveFilterThread(serialNumber);
                        filterThread = AddFilterThread(serialNumber);
                    }
                    filterThread?.Start();
                }
            });
        }

        private IFilterThread AddFilterThread(SerialNumber serialNumber)
        {
            IFilterThread filterThread = null;
            try
            {
                var device = deviceFactory.Create(serialNumber);
                filterThread = filterChainCreator.CreateFilterThread(device);
                // The thread is stored before handlers are attached because each handler maps the
                // sender back to its serial through the repository.
                filterThreadRepository.StoreFilterThread(serialNumber, filterThread);

                filterThread.ErrorOccurred += HandleFilterThreadError;
                filterThread.Stopped += HandleFilterThreadStopped;
                filterThread.Started += HandleFilterThreadStarted;
            }
            catch (FilterThreadCreationException ex)
            {
                Log.Warn($"Failed to create metadata stream for {serialNumber}: {ex}");
            }

            // Only FilterThreadCreationException becomes a null return; other exceptions propagate
            // to the caller.
            return filterThread;
        }

        private void HandleFilterThreadStarted(object sender, EventArgs e)
        {
            // Threads the repository cannot map to a serial are ignored; a known one is reported
            // to the mediator as streaming.
            var serialNumber = (SerialNumber)filterThreadRepository.TryGetDeviceSerial((IFilterThread)sender);
            if (!string.IsNullOrEmpty(serialNumber))
            {
                Log.Info($"Started streaming metadata for {serialNumber}");
                metadataServiceStateMediator.NotifyStateChanged(serialNumber, true);
            }
        }

        private void HandleFilterThreadStopped(object sender, EventArgs eventArgs)
        {
            var serialNumber = (SerialNumber)filterThreadRepository.TryGetDeviceSerial((IFilterThread)sender);
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                Log.Info("Unknown filter thread stopped.");
            }

            // After disposal nothing more is queued, so no rebuild follows. Otherwise every stop,
            // with or without an earlier error, is passed to the consumer.
            if (!isDisposed)
            {
                createFilterThreadCollection.Add(serialNumber);
            }

            if (!string.IsNullOrWhiteSpace(serialNumber))
            {
                metadataServiceStateMediator.NotifyStateChanged(serialNumber, false);
            }
        }

        private void HandleFilterThreadError(object sender, ErrorOccurredEventArgs e)
        {
            var serialNumber = (SerialNumber)filterThreadRepository.TryGetDeviceSerial((IFilterThread)sender);
            if (string.IsNullOrEmpty(serialNumber))
            {
                Log.Warn("An error occurred with metadata stream: {0}", e.Error);
                return;
            }

            // The count rises by one per error, using a compare-and-swap against the value just
            // read. Errors only feed the retry schedule and start no rebuild themselves. For
            // example, two errors leave a count of 2, still in the undelayed range.
            if (errors.TryGetValue(serialNumber, out int previousValue))
            {
                errors.TryUpdate(serialNumber, previousValue + 1, previousValue);
            }
            else
            {
                errors.TryAdd(serialNumber, 1);
            }
        }

        private async Task HandleFilterThreadErrorAsync(SerialNumber serialNumber)
        {
            // A rebuild happens only while the connection is Ok. Otherwise the later change to Ok
            // triggers it through the status subscription.
            if (connectionStatusService.GetStatus(serialNumber) == ConnectionStatus.Ok)
            {
                await RecreateFilterThreadIfExistsAsync(serialNumber);
            }
        }

        private bool ExistsInRepository(SerialNumber serialNumber)
        {
            return filterThreadRepository.GetFilterThread(serialNumber) != null;
        }

        private bool DoesNotExistInRepository(SerialNumber serialNumber)
        {
            return !ExistsInRepository(serialNumber);
        }
    }
}
