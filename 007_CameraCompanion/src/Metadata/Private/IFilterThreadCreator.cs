/*
 * Declares creating a media filter thread for one device.
 */
using CameraCompanion.Devices;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Metadata.Private
{
    internal interface IFilterThreadCreator
    {
        IFilterThread CreateFilterThread(Device device);
    }
}
