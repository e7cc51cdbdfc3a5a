/*
 * Turns a stream of media frames into an unsigned MP4 export by driving an IMediaFileWriter. Start
 * opens the writer in MP4 format with signing off. Write passes on every frame while started,
 * leaving all format filtering and ordering checks to the file writer. Stop closes it once and
 * ignores repeat calls, and no file attributes are written.
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    using System.IO;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    internal class Mp4Writer : IMp4Writer
    {
        public const string Mp4Extension = ".mp4";

        private readonly IMediaFileWriter mediaFileWriter;

        private readonly ILog log = Log.Create();

        private readonly string filePath;

        private bool isStarted;

        public Mp4Writer(string filePath, IMediaFileWriter mediaFileWriter)
        {
            this.mediaFileWriter = mediaFileWriter;
            // The .mp4 extension is forced, so "out/clip.asf" becomes "out/clip.mp4".
            this.filePath = Path.ChangeExtension(filePath, Mp4Extension);
        }

        public void Start()
        {
            log.Debug("Start");

            Asserter.Requires(!isStarted, "Cannot start when state is started");
            isStarted = true;
            mediaFileWriter.Start(ExportFormat.Mp4, filePath, false);
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("Mp4Writer", GetHashCode());
        }

        public void Stop()
        {
            log.Debug("Stop");

            if (!isStarted)
            {
                log.Debug("Ignoring stop because state is already stopped");
                return;
            }

            isStarted = false;

            mediaFileWriter.Stop();
        }

        public void Write(MediaFrame mediaFrame)
        {
            log.Trace(mediaFrame);
            Parameter.RequiresNotNull(mediaFrame);

            if (!isStarted)
            {
                log.Debug("Ignoring write because state is stopped");
                return;
            }

            // There is no first-frame or content filtering here, so configuration frames and
            // repeated MediaType frames are left to MediaFileWriter to accept or skip.
            mediaFileWriter.WriteMediaFrame(mediaFrame);
        }
    }
}
