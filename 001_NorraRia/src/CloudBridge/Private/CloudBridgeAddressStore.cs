/*
 * Shares the cloud bridge address between a writer and any number of waiting readers through a
 * TaskCompletionSource guarded by a lock. A reader that calls GetAsync before the first Set
 * receives a task that completes once Set runs.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;

namespace NorraRia.CloudBridge.Private
{
    [SingleInstance]
    internal class CloudBridgeAddressStore : ICloudBridgeAddressStore
    {
        #region Private Fields

        private readonly object taskCompletionLock = new object();
        private TaskCompletionSource<Uri> cloudBridgeAddressTask = new TaskCompletionSource<Uri>();

        #endregion Private Fields

        #region ICloudBridgeAddressStore implementation

        public void Set(Uri cloudBridgeAddress)
        {
            lock (taskCompletionLock)
            {
                // A completed source cannot take a second value, so each later Set swaps in a new
                // source; readers already holding the old task keep the old address.
                if (cloudBridgeAddressTask.Task.IsCompleted)
                {
                    cloudBridgeAddressTask = new TaskCompletionSource<Uri>();
                }

                cloudBridgeAddressTask.TrySetResult(cloudBridgeAddress);
            }
        }

        public Task<Uri> GetAsync()
        {
            lock (taskCompletionLock)
            {
                return cloudBridgeAddressTask.Task;
            }
        }

        #endregion ICloudBridgeAddressStore implementation
    }
}
