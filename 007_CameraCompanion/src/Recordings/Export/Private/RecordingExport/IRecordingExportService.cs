/*
 * Exports recording clips, keyed per camera, to a target path with a digital signature string, and
 * returns one aggregate ExportResult. Progress, cancellation and the external flag are optional
 * and default to null, no cancellation and false.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Playback.Scheduling;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport
{
    internal interface IRecordingExportService
    {
        ExportFormat SelectedExportFormat { get; }
        Task<ExportResult> ExportRecordingsAsync(
            Dictionary<Camera, IList<RecordingClip>> recordingsToExport,
            string targetFilePath,
            string digitalSignature,
            IProgressProducer<double> progressProducer = null,
            CancellationToken cancellationToken = default,
            bool external = false);
    }
}
