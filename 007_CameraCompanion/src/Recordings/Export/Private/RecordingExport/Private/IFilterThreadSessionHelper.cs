/*
 * Runs a filter chain that takes a Matroska stream for one camera and writes it to a target file
 * in the chosen format with a digital signature. Relative progress is reported as a TimeSpan, and
 * the chain can be cancelled.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    interface IFilterThreadSessionHelper
    {
        Task RunFilterChainAsync(Camera camera, Stream matroskaStream, FileAttributes fileAttributes, string targetFilePath, string digitalSignature,
            ExportFormat exportFormat, IProgressProducer<TimeSpan> relativeExportProgress, CancellationToken ct);
    }
}
