/*
 * Wraps a native display adapter information provider, reporting whether the basic render driver
 * is in use and listing adapters as DisplayAdapterInformation objects. A null provider field marks
 * the service as disposed: both queries then throw ObjectDisposedException, and repeated Dispose
 * calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaEngine_Intermediate_DisplayAdapterInformation;

namespace Telvonex.MediaEngine.Services.DisplayAdapter.Private
{
    internal class DisplayAdapterService : IDisplayAdapterService
    {
        private DisplayAdapterInformationProvider displayAdapterProvider = new DisplayAdapterInformationProvider();

        public bool IsUsingBasicRenderDriver
        {
            get
            {
                if (displayAdapterProvider == null)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return displayAdapterProvider.IsUsingBasicRenderDriver();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public IEnumerable<DisplayAdapterInformation> GetDisplayAdapterInformation()
        {
            if (displayAdapterProvider == null)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
            // ToList materializes the converted sequence now, while the provider is still alive,
            // instead of deferring the Select.
            var migrated = displayAdapterProvider.GetDisplayAdapterInformation();
            return migrated.Select(element =>
                new DisplayAdapterInformation(element.DeviceId, element.DeviceIndex, element.DeviceDescription)).ToList();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (displayAdapterProvider == null)
            {
                return;
            }
            displayAdapterProvider.Dispose();
            // The other members check this cleared field to detect disposal.
            displayAdapterProvider = null;
        }
    }
}
