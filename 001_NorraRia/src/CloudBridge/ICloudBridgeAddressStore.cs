/*
 * Holds the cloud bridge base address; GetAsync lets readers wait until Set supplies it.
 */
using System;
using System.Threading.Tasks;

namespace NorraRia.CloudBridge
{
    public interface ICloudBridgeAddressStore
    {
        void Set(Uri cloudBridgeAddress);

        Task<Uri> GetAsync();
    }
}
