/*
 * Answers asynchronously whether the device with the given serial number both supports echo
 * cancellation and has it enabled.
 */
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.LiveView.Private.TwoWayAudio
{
    internal interface IIsEchoCancellationSupportedCache
    {
        Task<bool> IsEchoCancellationSupportedAndEnabledAsync(SerialNumber serialNumber);
    }
}
