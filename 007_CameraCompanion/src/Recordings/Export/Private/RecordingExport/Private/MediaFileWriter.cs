/*
 * Drives the TelvonexFileWriter COM component to write an ASF or MP4 export from a sequence of
 * media frames. Start checks recording capability with a throwaway instance, then creates the
 * export's own instance and applies the signature and format settings. WriteFileAttributes must
 * come before any video or audio frame. WriteMediaFrame validates each frame and dispatches it by
 * major format, and the first MediaType frame begins the recording. Stop ends the recording,
 * releases the COM object and clears the timing state so the instance can be started again.
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AXISFILEWRITERLib;
    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;
    using CameraCompanion.Cameras;
    using global::Common.Extensions;
    using ErrorMediaType = Telvonex.MediaStreaming.ErrorMediaType;

    internal class MediaFileWriter : IMediaFileWriter
    {
        /// <summary>
        /// SetFileFormat assigns these two values to the COM writer's FileFormat for ASF and MP4
        /// respectively.
        /// </summary>
        private const int AsfFileFormat = 1;

        private const int Mp4FileFormat = 2;

        /// <summary>
        /// This is the first argument of WriteStreamSample. Configuration frames are written on the
        /// video stream as well.
        /// </summary>
        private const int VideoStreamType = 1;

        private const int AudioStreamType = 2;

        private readonly IFileAttributesWriter fileAttributesWriter;
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Start time of the last video frame written, or null before any. WriteArgumentChecks uses
        /// it to require a sync point first and strictly rising times, and WriteFileAttributes uses
        /// it to refuse attributes once frames have been written.
        /// </summary>
        private DateTime? lastVideoTime;

        private DateTime? lastAudioTime;

        /// <summary>
        /// Reset by Stop, so sample times of each export on the same instance are measured
        /// from that export's own first frame.
        /// </summary>
        private DateTime? firstFrameTime;

        /// <summary>
        /// The first frame accepted in this export, which WriteArgumentChecks guarantees is a
        /// MediaType frame. While it is null the next frame must be MediaType; once it is set,
        /// later MediaType frames are skipped.
        /// </summary>
        private MediaFrame firstMediaFrame;

        /// <summary>
        /// Set by Start and cleared by Stop. Start refuses to run while it is set, and
        /// WriteMediaFrame refuses to run while it is null.
        /// </summary>
        private ITelvonexFileWriter telvonexFileWriter;

        /// <summary>
        /// Kept from Start until the first MediaType frame, when it is passed to BeginRecord.
        /// </summary>
        private string exportFilePath;

        public MediaFileWriter(IFileAttributesWriter fileAttributesWriter)
        {
            this.fileAttributesWriter = fileAttributesWriter;
        }

        public void Start(ExportFormat fileFormat, string filePath, bool shouldAddSignature, string signaturePassword = null)
        {
            Parameter.Requires(!string.IsNullOrWhiteSpace(filePath));
            Asserter.Requires(telvonexFileWriter == null, "Cannot start when state is started");

            // The check uses a separate COM instance, so a failed check leaves telvonexFileWriter
            // null and the writer still unstarted.
            if (!CheckRecordingCapability()) 
            {
                throw new MediaRuntimeException();
            }

            exportFilePath = filePath;
            telvonexFileWriter = new TelvonexFileWriter();

            if (shouldAddSignature)
            {
                AddSignature(signaturePassword);
            }

            SetFileFormat(fileFormat);
        }

        public void Stop()
        {
            if (telvonexFileWriter == null)
            {
                return;
            }

            try
            {
                log.Debug("FileWriter end record");

                // These are cleared before EndRecording, so the next export on this instance
                // starts with fresh timing and first-frame state even if finalizing throws.
                lastVideoTime = null;
                lastAudioTime = null;
                firstMediaFrame = null;
                firstFrameTime = null;

                telvonexFileWriter.EndRecording();
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                const string message = "Error when finalizing file. Note that Windows 7 only allows exported files to be max 4 GB when exporting to Mp4: {0}";

                log.Warn(message, ex);
                throw;
            }
            finally
            {
                // Runs even when EndRecording fails so the COM object is never left held and
                // telvonexFileWriter is always null afterwards.
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(telvonexFileWriter);
                telvonexFileWriter = null;
            }
        }

        public void WriteFileAttributes(Camera camera, string name, FileAttributes fileAttributes)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(fileAttributes);
            // Only video and audio writes set these times, so attributes may still follow the
            // MediaType and configuration frames.
            Asserter.Requires(!lastVideoTime.HasValue && !lastAudioTime.HasValue, "Attributes must be set before any frames has been written to file.");

            fileAttributesWriter.WriteAttributes(telvonexFileWriter.AttributeStore, camera, name, fileAttributes);
        }

        public void WriteMediaFrame(MediaFrame mediaFrame)
        {
            Parameter.RequiresNotNull(mediaFrame);
            Asserter.Requires(telvonexFileWriter != null, "Need to start before writing frames.");

            // Validation runs before the filters below. A Trick frame arriving before any
            // MediaType frame is therefore still rejected, while Unknown frames pass through both
            // checks silently.
            WriteArgumentChecks(mediaFrame);

            if (mediaFrame.MajorFormat == MajorFormat.Unknown)
            {
                return;
            }

            if (mediaFrame.MajorFormat == MajorFormat.Trick)
            {
                // Ignoring trick frames exported from the VMA because they do not match a specific video profile that is supported
                // by the TELVONEX File Writer. 
                return;
            }

            // WriteArgumentChecks has already made sure a frame arriving while this is null is
            // MediaType, so only a MediaType frame is stored here.
            if (firstMediaFrame == null)
            {
                firstMediaFrame = mediaFrame;
            }
            else if (mediaFrame.MajorFormat == MajorFormat.MediaType)
            {
                // A new media type frame has been read from file. If we write it to file
                // the TelvonexFileWriter thinks something horrible has happened and refuses
                // writes completely (returns E_FAIL) so we need to skip it. 
                return;
            }

            // Only the first frame can reach the MediaType case, because later MediaType frames
            // return above. Any format not listed raises MediaException.
            switch (mediaFrame.MajorFormat)
            {
                case MajorFormat.MediaType:
                    WriteMediaType(mediaFrame);
                    break;
                case MajorFormat.Configuration:
                    WriteConfiguration(mediaFrame);
                    break;
                case MajorFormat.Video:
                    WriteVideo(mediaFrame);
                    break;
                case MajorFormat.Audio:
                    WriteAudio(mediaFrame);
                    break;
                default:
                    var description = MajorFormatDescription.GetDescription(mediaFrame.MajorFormat);
                    throw new MediaException("Unexpected major format found in file: {0}", description);
            }
        }

        private void AddSignature(string signaturePassword)
        {
            telvonexFileWriter.AddSignature = true;
            // A null or empty password is passed to the COM writer as string.Empty.
            telvonexFileWriter.SignaturePassword = string.IsNullOrEmpty(signaturePassword) ? string.Empty : signaturePassword;
        }

        private void SetFileFormat(ExportFormat fileFormat)
        {
            switch (fileFormat)
            {
                case ExportFormat.Asf:
                    telvonexFileWriter.FileFormat = AsfFileFormat;
                    break;
                case ExportFormat.Mp4:
                    telvonexFileWriter.FileFormat = Mp4FileFormat;
                    break;
                default:
                    Asserter.Fail("Unknown file format: " + fileFormat);
                    break;
            }
        }

        private static bool CheckRecordingCapability()
        {
            try
            {
                var writer = new TelvonexFileWriter();
                bool result = writer.CheckRecordingCapability();
                // This instance only answers the capability query and is released at once; the
                // export uses the instance created in Start.
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(writer);

                return result;
            }
            catch (ArgumentException ex)
            {
                Log.Info("Unexpected error {0}", ex);
                return false;
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Log.Info("Unable to load TelvonexFileWriter {0}", ex);
                return false;
            }
        }

        private void WriteMediaType(MediaFrame mediaFrame)
        {
            try
            {
                // The MediaType frame's data goes to BeginRecord along with the path from Start.
                // This is the only place a recording is begun.
                telvonexFileWriter.BeginRecord(exportFilePath, mediaFrame.GetData());
            }
            catch (System.Runtime.InteropServices.COMException exception)
            {
                throw new MediaException("Could not start writing to TELVONEX File Writer.", exception);
            }
        }

        private void WriteConfiguration(MediaFrame mediaFrame)
        {
            try
            {
                // Configuration data is written on the video stream at sample time 0 and changes
                // neither firstFrameTime nor lastVideoTime.
                telvonexFileWriter.WriteStreamSample(VideoStreamType, 0, 0, mediaFrame.GetData());
            }
            catch (System.Runtime.InteropServices.COMException exception)
            {
                throw new MediaException("Could not write configuration frame to TELVONEX File Writer.", exception);
            }
        }

        private void WriteVideo(MediaFrame mediaFrame)
        {
            // Whichever of the first video or audio frame arrives first sets the zero point for
            // both streams.
            SetFirstFrameTime(mediaFrame.StartTime);
            lastVideoTime = mediaFrame.StartTime;

            try
            {
                telvonexFileWriter.WriteStreamSample(VideoStreamType, GetSampleTime(mediaFrame), 0, mediaFrame.GetData());
            }
            catch (System.Runtime.InteropServices.COMException exception)
            {
                throw new MediaException("Could not write video frame to TELVONEX File Writer.", ErrorMediaType.Video, exception);
            }
        }

        private void WriteAudio(MediaFrame mediaFrame)
        {
            SetFirstFrameTime(mediaFrame.StartTime);
            lastAudioTime = mediaFrame.StartTime;

            try
            {
                telvonexFileWriter.WriteStreamSample(AudioStreamType, GetSampleTime(mediaFrame), 0, mediaFrame.GetData());
            }
            catch (System.Runtime.InteropServices.COMException exception)
            {
                throw new MediaException("Could not write audio frame to TELVONEX File Writer.", ErrorMediaType.Audio, exception);
            }
        }

        private void WriteArgumentChecks(MediaFrame mediaFrame)
        {
            if (mediaFrame.MajorFormat == MajorFormat.Unknown)
            {
                return;
            }

            if (firstMediaFrame == null && mediaFrame.MajorFormat != MajorFormat.MediaType)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "MajorFormat of first frame must be MediaType. Found {0} {1}", mediaFrame, MajorFormatDescription.GetDescription(mediaFrame.MajorFormat)));
            }

            if (mediaFrame.MajorFormat == MajorFormat.MediaType && firstMediaFrame != null && firstMediaFrame.Equals(mediaFrame))
            {
                throw new ArgumentException("Different MediaType received.", "mediaFrame");
            }

            if (mediaFrame.MajorFormat == MajorFormat.Video)
            {
                // If no video frame has been written yet, this one must be a sync point.
                if (!lastVideoTime.HasValue && !mediaFrame.IsSyncPoint)
                {
                    throw new ArgumentException("First video frame must be sync point.", "mediaFrame");
                }

                // Comparing with a null lastVideoTime gives false, so the first video frame
                // passes. A later frame whose time equals the previous one, for example
                // 10:00:00.040 twice, throws.
                if ((mediaFrame.StartTime <= lastVideoTime))
                {
                    string message = "Video timestamp {0} is less than or equal to previous video timestamp: {1}";

                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, message, mediaFrame.StartTime.AsLogFormat(), lastVideoTime.Value.AsLogFormat()), "mediaFrame");
                }
            }

            // Audio only needs strictly rising times; unlike video, its first frame has no
            // sync-point rule.
            if ((mediaFrame.MajorFormat == MajorFormat.Audio) && (lastAudioTime.HasValue) && (mediaFrame.StartTime <= lastAudioTime))
            {
                string message = "Audio timestamp {0} is less than or equal to previous audio timestamp: {1}.";

                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, message, mediaFrame.StartTime.AsLogFormat(), lastAudioTime.GetValueOrDefault().AsLogFormat()), "mediaFrame");
            }
        }

        private void SetFirstFrameTime(DateTime startTime)
        {
            if (!firstFrameTime.HasValue)
            {
                firstFrameTime = startTime;
            }
        }

        private ulong GetSampleTime(MediaFrame mediaFrame)
        {
            var majorFormatDescription = MajorFormatDescription.GetDescription(mediaFrame.MajorFormat);
            // Each stream's times already rise, so this fires only when one stream's frame is
            // older than the other stream's frame that started the export. For example, audio at
            // 09:59:59.900 after video started at 10:00:00.
            if (mediaFrame.StartTime < firstFrameTime)
            {
                const string messageTemplate = "The media frame time {0} is less than the start time of the recording {1}. Major Format: {2}";

                throw new MediaException(messageTemplate, mediaFrame.StartTime.AsLogFormat(), firstFrameTime.GetValueOrDefault().AsLogFormat(), majorFormatDescription);
            }

            // A first frame at 12:00:00.000 and this one at 12:00:01.500 give 1.5 s, which is
            // 15,000,000 ticks of 100 ns each.
            TimeSpan timeDiff = mediaFrame.StartTime - firstFrameTime.GetValueOrDefault();

            return Convert.ToUInt64(timeDiff.Ticks);
        }
    }
}
