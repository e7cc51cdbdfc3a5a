using System;
using System.Threading;
using System.Threading.Tasks;
using Common;
using NAudio.Wave;

namespace CameraCompanion.Media.Audio.Transmit
{
    internal interface IAudioTransmitFilterChainRunner
    {
        Task ExecuteAsync(SerialNumber serialNumber, CancellationToken ct, Action startedAction = null);
    }
}
