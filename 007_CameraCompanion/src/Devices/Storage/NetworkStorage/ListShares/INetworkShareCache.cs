/*
 * Returns, asynchronously, the network share info for a serial number.
 */
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.ListShares
{
    internal interface INetworkShareCache
    {
        Task<NetworkShareInfo> GetNetworkShareAsync(SerialNumber serialNumber);
    }
}
