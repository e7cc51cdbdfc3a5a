/*
 * Opens a short-lived metadata stream for a device that the device service does not already hold.
 * It returns a handle whose disposal stops the stream. For a device the service already holds,
 * nothing starts and an empty handle comes back. Otherwise the filter thread is created and
 * started, then wrapped so that Dispose interrupts it and waits for it to stop. A
 * FilterThreadCreationException from creation reaches the caller before anything has started.
 */
using System;
using System.Threading;
using CameraCompanion.Devices;
using Telvonex.Core.DependencyInjection;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Metadata.Private
{
    [SingleInstance]
    internal class TemporaryMetadataService : ITemporaryMetadataService
    {
        private readonly IFilterThreadCreator filterChainCreator;
        private readonly IDeviceService deviceService;

        public TemporaryMetadataService(IFilterThreadCreator filterChainCreator, IDeviceService deviceService)
        {
            this.filterChainCreator = filterChainCreator;
            this.deviceService = deviceService;
        }

        public IDisposable CreateMetadataThread(Device device)
        {
            // Devices already known to the device service get no extra stream.
            if (deviceService.TryGetDevice(device.SerialNumber, out CompanionDevice camera))
            {
                return new EmptyDisposer();
            }

            var filterThread = filterChainCreator.CreateFilterThread(device);
            filterThread.Start();

            return new FilterThreadDisposer(filterThread);
        }

        private class FilterThreadDisposer : IDisposable
        {
            private readonly IFilterThread filterThread;

            public FilterThreadDisposer(IFilterThread filterThread)
            {
                this.filterThread = filterThread;
            }

            public void Dispose()
            {
                // Waits up to 60 s for the thread to report Stopped; the handler is attached before
                // Interrupt, so a thread that stops at once is not missed.
                using (var mr = new ManualResetEventSlim(false))
                {
                    var scopedManualResetEventSlim = mr;
                    filterThread.Stopped += (s, e) => scopedManualResetEventSlim.Set();
                    filterThread.Interrupt();
                    // The wait result is not checked, so Dispose returns after at most 60000 ms
                    // whether or not Stopped fired.
                    mr.Wait(60000);
                }
            }
        }

        /// <summary>
        /// Returned for known devices so callers can dispose the result the same way in both cases.
        /// </summary>
        private class EmptyDisposer : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
