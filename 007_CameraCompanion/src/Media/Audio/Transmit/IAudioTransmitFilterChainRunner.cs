/*
 * Runs the audio transmit filter chain for the device with the given serial number; the optional
 * started action defaults to null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Media.Audio.Transmit
{
    internal interface IAudioTransmitFilterChainRunner
    {
        Task ExecuteAsync(SerialNumber serialNumber, CancellationToken ct, Action startedAction = null);
    }
}
