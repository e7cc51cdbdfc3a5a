/*
 * Declares storage of filter threads keyed by serial number, with a reverse lookup returning the
 * serial as a plain string.
 */
using Common;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Metadata.Private
{
    internal interface IFilterThreadRepository
    {
        IFilterThread GetFilterThread(SerialNumber serialNumber);

        void StoreFilterThread(SerialNumber serialNumber, IFilterThread filterThread);

        void RemoveFilterThread(SerialNumber serialNumber);

        string TryGetDeviceSerial(IFilterThread filterThread);
    }
}
