/*
 * Acts as a barrier for a group of devices. Each device's run removes its serial number from a
 * shared pending list, then waits until the list is empty. A serial number also leaves the list
 * when the token from the cancellation provider for it is cancelled, so that device stops holding
 * back the others. One lock guards both the list and the cleanup of the token subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CameraCompanion.Devices;
using CameraCompanion.Devices.CollectionChanges;
using Common;

namespace CameraCompanion.Configuration.Operations.Private
{
    internal class SynchronizeOperation : ISynchronizeOperation
    {
        private readonly ILog log = Log.Create();
        private readonly List<string> serialNumbers;
        private readonly object syncContext = new object();
        /// <summary>
        /// Completed with true by whichever removal empties the list; later TrySetResult calls have
        /// no effect.
        /// </summary>
        private readonly TaskCompletionSource<bool> taskCompletionSource = new EventBasedAsyncTask<bool>();
        private readonly List<IDisposable> subscriptions;

        public SynchronizeOperation(SynchronizeOperationParameters parameters, IRemovingCancellationProvider removingCancellationProvider)
        {
            Parameter.RequiresNotNull(parameters);
            
            // Filled before the registrations below, because a token that is already cancelled
            // runs its callback at once inside Register, and that callback removes from this list.
            this.serialNumbers = parameters.SerialNumbers.ToList();
            // One cancellation source and its registration are kept per serial number so both can
            // be disposed once synchronization ends.
            this.subscriptions = this.serialNumbers.SelectMany(
                serialNumber =>
                {
                    var cts = removingCancellationProvider.Create(serialNumber);
                    var ctr = cts.Token.Register(() =>
                    {
                        Log.Info($"Aborting synchronization for {serialNumber}.");
                        this.Remove(serialNumber);
                        Log.Info($"Aborted synchronization for {serialNumber}.");
                    });
                    return new IDisposable[] { cts, ctr };
                })
                .ToList();
        }

        public string Description => CameraCompanion.Properties.Resources.ConfigurationProgress_WaitForDevices;

        public async Task RunAsync(Device subject, CancellationToken ct)
        {
            this.Remove(subject.SerialNumber);
            await this.taskCompletionSource.Task;

            // Every waiting run reaches this cleanup. The first one disposes and clears the
            // subscriptions, so the others find the list empty and each subscription is disposed
            // once.
            lock (this.syncContext)
            {
                foreach (var subscription in this.subscriptions)
                {
                    subscription.Dispose();
                }

                this.subscriptions.Clear();
            }
        }

        private void Remove(SerialNumber serialNumber)
        {
            lock (this.syncContext)
            {
                // Returns false if the serial number was already removed, for example by a
                // cancellation and then by the run. With an empty starting list, the first run
                // completes the barrier at once.
                var success = this.serialNumbers.Remove(serialNumber);
                log.Debug($"Synchronized {serialNumber} with result {success}. Waiting for {string.Join(", ", serialNumbers)}.");

                if (!serialNumbers.Any())
                {
                    log.Debug($"Synchronization done.");
                    this.taskCompletionSource.TrySetResult(true);
                }
            }
        }
    }
}
