/*
 * Fetches a recording from a disk between a start time and a stop time and returns its frames as a
 * list of JPEG frames. Progress reporting and cancellation are optional.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding
{
    internal interface IStreamTranscodeService
    {
        Task<IList<JpegFrame>> GetImagesAsync(Camera camera, string recordingId, string diskId,
            DateTime startTime, DateTime stopTime, IProgressProducer<double> progressProducer = null,
            CancellationToken cancellationToken = default);
    }
}
