using System.Threading.Tasks;
using Common;

namespace CameraCompanion.LiveView
{
    internal interface IIsEchoCancellationSupportedCache
    {
        Task<bool> IsEchoCancellationSupportedAndEnabledAsync(SerialNumber serialNumber) => GetCachedValueAsync(serialNumber);
    }
}
