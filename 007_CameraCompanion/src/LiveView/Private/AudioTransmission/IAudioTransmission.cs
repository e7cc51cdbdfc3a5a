/*
 * Starts sending audio asynchronously; stopping is a plain synchronous call.
 */
using System.Threading.Tasks;

namespace CameraCompanion.LiveView.Private.AudioTransmission
{
    /// <summary>
    /// Implemented by AudioTransmission.
    /// </summary>
    internal interface IAudioTransmission
    {
        Task StartAsync();

        void Stop();
    }
}
