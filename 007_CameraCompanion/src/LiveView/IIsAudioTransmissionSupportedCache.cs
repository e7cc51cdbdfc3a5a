using System.Threading.Tasks;
using Common;

namespace CameraCompanion.LiveView
{
    internal interface IIsAudioTransmissionSupportedCache
    {
        Task<bool> IsAudioTransmissionSupportedAsync(SerialNumber serialNumber) => GetCachedValueAsync(serialNumber);
    }
}
