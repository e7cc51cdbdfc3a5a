using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info
{
    public interface INvrInfoCacheService
    {
        /// <summary>
        /// Will try to retrieve Nvr info. 
        /// </summary>
        Task<BasicAccessibleNvrInfo> TryGetBasicNvrInfoAsync(SerialNumber serialNumber);
    }
}
