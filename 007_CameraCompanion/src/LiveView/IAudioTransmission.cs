using System.Threading.Tasks;
using NAudio;
using NAudio.Wave;

namespace CameraCompanion.LiveView
{
    internal interface IAudioTransmission
    {
        Task StartAsync();

        void Stop();
    }
}
