/*
 * Describes one PoE port by number and description, and takes an immutable list of device names to
 * update.
 */
using System.Collections.Immutable;

namespace CameraCompanion.Devices.Nvr.Poe
{
    public interface IPoePortViewModel
    {
        uint PortNumber { get; }
        
        string PortDescription { get; }

        void UpdateDeviceNames(IImmutableList<string> deviceNames);
    }
}
