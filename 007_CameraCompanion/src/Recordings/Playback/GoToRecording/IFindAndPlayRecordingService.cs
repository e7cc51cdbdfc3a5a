/*
 * Contract to find and play the recording for a serial number, video source index and timestamp,
 * with cancellation.
 */
using Common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Recordings.Playback.GoToRecording
{
    interface IFindAndPlayRecordingService
    {
        Task GoToAndPlayRecordingAsync(SerialNumber serialNumber, UInt32 videoSourceIndex, DateTime timestamp, CancellationToken ct);
    }
}
