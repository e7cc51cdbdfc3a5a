using NAudio.Wave;

namespace CameraCompanion.Media.Audio.Transmit.Private
{
    partial class AudioReceiver
    {
        /// <summary>
        /// The default recording device in the microphone format, its recorded chunks going to the
        /// buffer (DisposeMicrophone detaches the handler again).
        /// </summary>
        private IWaveIn GetMicrophone()
        {
            var waveIn = new WaveInEvent { WaveFormat = microphoneFormat };
            waveIn.DataAvailable += HandleDataAvailable;
            return waveIn;
        }
    }
}
