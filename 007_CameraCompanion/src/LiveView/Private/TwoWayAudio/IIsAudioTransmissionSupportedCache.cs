/*
 * Answers asynchronously whether the device with the given serial number supports audio
 * transmission.
 */
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.LiveView.Private.TwoWayAudio
{
    internal interface IIsAudioTransmissionSupportedCache
    {
        Task<bool> IsAudioTransmissionSupportedAsync(SerialNumber serialNumber);
    }
}
