/*
 * Checks whether a network share, a share path string or a network share info is a companion
 * recorder one; the first two checks also take a serial number.
 */
using Telvonex.Vapix.Shares;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr
{
    public interface INvrIdentifier
    {
        bool IsCompanionRecorderPath(NetworkShare networkShare, SerialNumber serialNumber);

        bool IsCompanionRecorderSharePath(string sharePath, SerialNumber serialNumber);
        
        bool IsCompanionRecorderShare(NetworkShareInfo networkShareInfo);
    }
}
