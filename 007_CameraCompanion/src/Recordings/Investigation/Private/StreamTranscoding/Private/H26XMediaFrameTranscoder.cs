/*
 * Decodes H.264 or H.265 frames with a COM media object into RGB32 pictures, encodes each picture
 * as JPEG, and writes it to the output filter as a new frame. The constructor only creates the
 * decoder. Initialize must run before Transcode, because it sets the decoder's input and output
 * types and allocates the reusable input and output buffers. Each Transcode call submits one frame
 * and takes at most one picture out. FlushDecoder drains the pictures the decoder still holds. A
 * FIFO queue of submitted frames pairs each decoded picture with its source frame, so every JPEG
 * frame carries the start time of the frame it was decoded from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using CameraCompanion.Media.Streaming;
using CameraCompanion.Recordings.Private.FrameDecoding.DirectShow;
using VideoInformation = Telvonex.MediaStreaming.VideoInformation;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal class H26XMediaFrameTranscoder : IMediaFrameTranscoder, IDisposable
    {
        private readonly TelvonexMediaType videoMediaType;
        private readonly IMediaObject mediaDecoder;
        private readonly IJpegEncoder jpegEncoder;
        private readonly IWriteFilter<MediaFrame> outputFilter;
        private readonly Resolution resolution;
        /// <summary>
        /// Frames are added here when they are submitted to the decoder and removed one per decoded
        /// picture, so outputs are matched to inputs in submission order. Any frames left after a
        /// flush are counted in the error log.
        /// </summary>
        private readonly Queue<MediaFrame> bufferedDecoderFrames = new Queue<MediaFrame>();

        /// <summary>
        /// Both buffers are reused for every frame. The input buffer must be empty before each
        /// fill, and it can be replaced by a larger one.
        /// </summary>
        private MediaBuffer inputBuffer;
        private MediaBuffer outputBuffer;
        private bool isDisposed;

        internal H26XMediaFrameTranscoder(
            TelvonexMediaType videoMediaType,
            VideoInformation videoInformation,
            IJpegEncoder jpegEncoder,
            IWriteFilter<MediaFrame> outputFilter)
        {
            Parameter.RequiresNotNull(videoMediaType, nameof(videoMediaType));
            Parameter.RequiresNotNull(jpegEncoder, nameof(jpegEncoder));
            Parameter.RequiresNotNull(outputFilter, nameof(outputFilter));

            this.videoMediaType = videoMediaType;
            this.jpegEncoder = jpegEncoder;
            this.outputFilter = outputFilter;

            resolution = videoInformation.Resolution;
            // COM and missing-file errors raised while the decoder is created are wrapped in
            // MediaException. The unsupported-encoding failure from CreateMediaDecoder is not
            // caught here.
            try
            {
                mediaDecoder = CreateMediaDecoder(videoInformation.VideoEncoding);
            }
            catch (COMException e)
            {
                throw new MediaException("Could not load decoder", e);
            }
            catch (FileNotFoundException e)
            {
                throw new MediaException("Could not load decoder", e);
            }
        }

        /// <summary>
        /// The finalizer frees only the COM decoder and leaves the managed buffers alone.
        /// </summary>
        ~H26XMediaFrameTranscoder()
        {
            Dispose(false);
        }

        /// <summary>
        /// The size queries come after InitializeDecoder, because the sizes depend on the stream
        /// types it sets.
        /// </summary>
        public void Initialize()
        {
            InitializeDecoder();
            InitializeInputBuffer();
            InitializeOutputBuffer();
        }

        public void Transcode(MediaFrame mediaFrame)
        {
            Parameter.RequiresNotNull(mediaFrame, nameof(mediaFrame));

            ThrowIfDisposed();

            // Fill, submit, then clear the length, so the next FillInputBuffer finds an empty
            // buffer as its assertion requires.
            FillInputBuffer(mediaFrame);

            ProcessInput(mediaFrame);

            inputBuffer.SetLength(0);

            // Only one picture is taken out per input frame. Further pictures stay in the decoder
            // until later calls or FlushDecoder.
            if (ProcessOutput())
            {
                WriteDecoderOutput();
            }
        }

        public void FlushDecoder()
        {
            // The loop runs until ProcessOutput stops returning S_OK, emptying the decoder of
            // pictures from frames already submitted.
            while (ProcessOutput())
            {
                WriteDecoderOutput();
            }

            if (bufferedDecoderFrames.Any())
            {
                Log.Error("{0} buffered frame was left in decoder", bufferedDecoderFrames.Count);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The isDisposed flag makes repeated Dispose calls, and a finalizer run after a
            // partial dispose, do nothing.
            if (!isDisposed)
            {
                if (disposing)
                {
                    DisposeManagedResources();
                }

                DisposeUnmanagedResources();

                isDisposed = true;
            }
        }

        private void DisposeManagedResources()
        {
            if (inputBuffer != null)
            {
                inputBuffer.Dispose();
                inputBuffer = null;
            }

            if (outputBuffer != null)
            {
                outputBuffer.Dispose();
                outputBuffer = null;
            }
        }

        private void DisposeUnmanagedResources()
        {
            if (mediaDecoder != null)
            {
                Marshal.ReleaseComObject(mediaDecoder);
            }
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private void InitializeDecoder()
        {
            using (var amMediaType = ConvertToAmMediaType(videoMediaType))
            {
                using (var decoderOutputType = new AmMediaType())
                {
                    var hresult = mediaDecoder.SetInputType(0, amMediaType, DmoSetTypeFlags.None);
                    ThrowExceptionForHResult(hresult, "Could not set decoder input type");

                    // Output types are enumerated by index until one has the Rgb32 subtype or the
                    // call fails. Running past the last type returns a failing HRESULT, which is
                    // then thrown below, so a decoder with no Rgb32 output aborts Initialize.
                    var i = 0;

                    do
                    {
                        hresult = mediaDecoder.GetOutputType(0, i, decoderOutputType);
                        ++i;
                    }
                    while (hresult == 0 && decoderOutputType.subType != MediaSubtypes.Rgb32);

                    ThrowExceptionForHResult(hresult, "Could not get correct decoder output type");

                    hresult = mediaDecoder.SetOutputType(0, decoderOutputType, DmoSetTypeFlags.None);
                    ThrowExceptionForHResult(hresult, "Could not set decoder output type");
                }
            }
        }

        private void InitializeInputBuffer()
        {
            int minInputSize, minInputAlign, lookAhead;

            var hresult = mediaDecoder.GetInputSizeInfo(0, out minInputSize, out minInputAlign, out lookAhead);
            ThrowExceptionForHResult(hresult, "Failed to allocate input buffer");

            // The buffer is sized from the decoder's reported minimum input size.
            inputBuffer = new MediaBuffer(minInputSize);
        }

        private void InitializeOutputBuffer()
        {
            int minOutputSize, minOutputAlign;
            var hresult = mediaDecoder.GetOutputSizeInfo(0, out minOutputSize, out minOutputAlign);
            ThrowExceptionForHResult(hresult, "Failed to allocate output buffer");

            outputBuffer = new MediaBuffer(minOutputSize);
        }

        /// <summary>
        /// Reads a serialized media type in this order: a 16-byte major type GUID, a 16-byte
        /// subtype GUID, an int fixed-size flag and an int temporal-compression flag (any positive
        /// value counts as true), an int sample size, a 16-byte format type GUID, an int format
        /// size, and then that many format bytes. The format bytes are copied into COM task memory.
        /// If reading throws, the partly built type is disposed in finally. On success the local is
        /// set to null, so the caller receives the type undisposed and owns it.
        /// </summary>
        private static AmMediaType ConvertToAmMediaType(TelvonexMediaType videoMediaType)
        {
            AmMediaType amMediaType = null;
            MemoryStream memoryStream = null;

            try
            {
                amMediaType = new AmMediaType();
                memoryStream = new MemoryStream(videoMediaType.Data.ToArray());
                using (var reader = new BinaryReader(memoryStream))
                {
                    // The reader now owns the stream and disposes it. Clearing the local stops
                    // finally from disposing it a second time.
                    memoryStream = null;
                    amMediaType.majorType = new Guid(reader.ReadBytes(16));
                    amMediaType.subType = new Guid(reader.ReadBytes(16));
                    // Because this comparison is greater than zero, a negative flag value becomes
                    // false, exactly like 0.
                    amMediaType.fixedSizeSamples = (reader.ReadInt32() > 0) ? true : false;
                    amMediaType.temporalCompression = (reader.ReadInt32() > 0) ? true : false;
                    amMediaType.sampleSize = reader.ReadInt32();
                    amMediaType.formatType = new Guid(reader.ReadBytes(16));
                    amMediaType.unknownPointer = IntPtr.Zero;
                    amMediaType.formatSize = reader.ReadInt32();
                    // A format size of 0 or less leaves formatPointer unset, and no format bytes
                    // are read.
                    if (amMediaType.formatSize > 0)
                    {
                        amMediaType.formatPointer = Marshal.AllocCoTaskMem(amMediaType.formatSize);
                        Marshal.Copy(reader.ReadBytes(amMediaType.formatSize), 0, amMediaType.formatPointer, amMediaType.formatSize);
                    }
                }

                var result = amMediaType;
                amMediaType = null;

                return result;
            }
            finally
            {
                amMediaType?.Dispose();
                memoryStream?.Dispose();
            }
        }

        private void FillInputBuffer(MediaFrame mediaFrame)
        {
            var data = mediaFrame.GetData();

            int maxLength;
            inputBuffer.GetMaxLength(out maxLength);
            // The buffer is sized first from the decoder's minimum input size. Any frame larger
            // than that gets a larger buffer instead of being truncated.
            if (maxLength < data.Length)
            {
                inputBuffer.Dispose();
                inputBuffer = new MediaBuffer(data.Length);
            }

            IntPtr buffer;
            int bufferLength;
            inputBuffer.GetBufferAndLength(out buffer, out bufferLength);
            // Transcode clears the length after each submission, so a leftover length here means
            // the previous frame was never cleared.
            Asserter.Requires(bufferLength == 0, "Buffer already contains data");

            inputBuffer.SetLength(data.Length);

            // The length is set before the copy so the decoder sees exactly data.Length valid
            // bytes, even when the buffer is larger.
            Marshal.Copy(data, 0, buffer, data.Length);
        }

        private void ProcessInput(MediaFrame mediaFrame)
        {
            DmoInputStatusFlags inputStatusFlags;
            var hresult = mediaDecoder.GetInputStatus(0, out inputStatusFlags);
            ThrowExceptionForHResult(hresult, "Failed getting input status");
            // Input is submitted only when the status equals AcceptData exactly. Otherwise the
            // frame is neither queued nor decoded, and only a warning is logged.
            if (inputStatusFlags == DmoInputStatusFlags.AcceptData)
            {
                var dataBufferFlags = DmoInputDataBufferFlags.Time | DmoInputDataBufferFlags.TimeLength;

                if (mediaFrame.IsSyncPoint)
                {
                    dataBufferFlags |= DmoInputDataBufferFlags.SyncPoint;
                }

                bufferedDecoderFrames.Enqueue(mediaFrame);

                // The frame's start time is passed in ticks, together with a length of 1 tick,
                // because the Time and TimeLength flags are set.
                hresult = mediaDecoder.ProcessInput(0, inputBuffer, dataBufferFlags, mediaFrame.StartTime.Ticks, 1);
                ThrowExceptionForHResult(hresult, "Failed processing input");
            }
            else
            {
                Log.Warn("Unexpected input status: {0}", inputStatusFlags);
            }
        }

        private bool ProcessOutput()
        {
            // The output is written into the one reusable output buffer, wrapped in a
            // single-element array because the call takes an array of output buffers.
            var outputBuffers = new DmoOutputDataBuffer[1];
            outputBuffers[0].buffer = outputBuffer;

            var processOutputFlags = DmoProcessOutputFlags.None;
            int status;

            var hresult = mediaDecoder.ProcessOutput(processOutputFlags, 1, outputBuffers, out status);
            ThrowExceptionForHResult(hresult, "Failed processing output");

            // Failure codes have already thrown. Success codes other than 0, such as S_FALSE when
            // no picture is ready, return false so that nothing is written.
            return hresult == 0 ? true : false;
        }

        private void WriteDecoderOutput()
        {
            IntPtr buffer;
            int bufferLength;
            // The pointer and length are read before the length is reset. The bytes stay in place
            // while encoding, and the reset readies the buffer for the next ProcessOutput call.
            outputBuffer.GetBufferAndLength(out buffer, out bufferLength);

            try
            {
                outputBuffer.SetLength(0);

                var srcMediaFrame = bufferedDecoderFrames.Dequeue();

                // Width and height come from the stream's video information, not from the decoded
                // picture.
                var jpegImage = jpegEncoder.Encode(buffer, bufferLength, (int)resolution.Width, (int)resolution.Height);
                var mediaFrame = new MediaFrame(srcMediaFrame.MajorFormat, true, false, srcMediaFrame.StartTime, jpegImage);

                outputFilter.Write(mediaFrame);
            }
            catch (ExternalException e)
            {
                // When encoding fails, the picture is skipped and its queued source frame is
                // dropped.
                Log.Warn($"Failed to encode data. {e}");
            }
        }

        /// <summary>
        /// The decoder class is resolved from a COM class ID and instantiated through Activator.
        /// Any encoding other than H264 or H265 fails.
        /// </summary>
        private static IMediaObject CreateMediaDecoder(VideoEncoding videoEncoding)
        {
            switch (videoEncoding)
            {
                case VideoEncoding.H264:
                    var h264Type = Type.GetTypeFromCLSID(ExternalComClsid.H264Decoder);
                    return (IMediaObject)Activator.CreateInstance(h264Type);

                case VideoEncoding.H265:
                    var h265Type = Type.GetTypeFromCLSID(ExternalComClsid.H265Decoder);
                    return (IMediaObject)Activator.CreateInstance(h265Type);

                default:
                    throw Asserter.FailException("Unsupported video encoding {0}", videoEncoding);
            }
        }

        /// <summary>
        /// ThrowExceptionForHR returns normally for success HRESULTs. It wraps COM errors in
        /// MediaException with the given message. Other exception types that it maps from an
        /// HRESULT pass through unwrapped.
        /// </summary>
        private static void ThrowExceptionForHResult(int hresult, string errorMessage)
        {
            try
            {
                Marshal.ThrowExceptionForHR(hresult);
            }
            catch (COMException e)
            {
                throw new MediaException(errorMessage, e);
            }
        }
    }
}
