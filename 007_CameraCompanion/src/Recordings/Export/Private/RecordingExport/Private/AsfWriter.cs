/*
 * Turns a stream of media frames into a signed ASF export by driving an IMediaFileWriter. Start
 * opens the writer in ASF format with signing on, then writes the camera, name and file attributes
 * before any frame. Write passes on the first frame, which must be a MediaType frame, and after
 * that only video and audio frames. Stop closes the writer once and ignores repeat calls, and
 * frames arriving while stopped are dropped.
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    using System.IO;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;
    using CameraCompanion.Cameras;

    internal class AsfWriter : IAsfWriter
    {
        private const string AsfExtension = ".asf";

        private readonly IMediaFileWriter mediaFileWriter;

        private readonly ILog log = Log.Create();

        private readonly string filePath;

        private readonly string signaturePassword;

        private readonly Camera camera;

        private readonly string name;

        private readonly FileAttributes fileAttributes;

        private bool isStarted;

        private bool isFirstFrame = true;

        public AsfWriter(FileWriterParameters parameters, IMediaFileWriter mediaFileWriter)
        {
            this.mediaFileWriter = mediaFileWriter;
            // Path.ChangeExtension replaces or appends the extension, so "export/clip.mp4" and
            // "export/clip" both become "export/clip.asf".
            this.filePath = Path.ChangeExtension(parameters.FilePath, AsfExtension);
            this.signaturePassword = parameters.SignaturePassword;
            this.camera = parameters.Camera;
            this.name = parameters.Name;
            this.fileAttributes = parameters.FileAttributes;
        }

        public void Start()
        {
            log.Debug("Start");

            Asserter.Requires(!isStarted, "Cannot start when state is started");

            isStarted = true;
            // The true argument turns signing on, using the password from the parameters, which
            // may be null or empty.
            mediaFileWriter.Start(ExportFormat.Asf, filePath, true, signaturePassword);

            // This has to come after Start, because MediaFileWriter writes the attributes into the
            // COM writer that Start creates. It also refuses attributes once any video or audio
            // frame has been written.
            WriteFileAttributes();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("AsfWriter", GetHashCode());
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
            Parameter.RequiresNotNull(mediaFrame);

            log.Trace(mediaFrame);

            if (!isStarted)
            {
                log.Debug("Ignoring write because state is stopped");
                return;
            }

            if (isFirstFrame)
            {
                isFirstFrame = false;

                if (mediaFrame.MajorFormat != MajorFormat.MediaType)
                {
                    throw new MediaException("The first frame must have MajorFormat MediaType.");
                }
            }
            else
            {
                // After the first frame, configuration frames and any further MediaType frames are
                // dropped here, so only video and audio reach the file writer.
                if (!IsMediaContentFrame(mediaFrame))
                {
                    return;
                }
            }

            mediaFileWriter.WriteMediaFrame(mediaFrame);
        }

        private void WriteFileAttributes()
        {
            mediaFileWriter.WriteFileAttributes(camera, name, fileAttributes);
        }

        private static bool IsMediaContentFrame(MediaFrame mediaFrame)
        {
            return (mediaFrame.MajorFormat == MajorFormat.Video) ||
                   (mediaFrame.MajorFormat == MajorFormat.Audio);
        }
    }
}
