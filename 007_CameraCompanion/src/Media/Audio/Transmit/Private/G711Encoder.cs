/*
 * Encodes each chunk of PCM into mu-law (G.711) and forwards it to the next filter as an audio
 * MediaFrame. Start must come first. It builds the streams: raw PCM is written into one memory
 * stream, read through a format conversion stream, and collected in a second memory stream. Stop
 * disposes those streams and then stops the downstream filter.
 */
using System;
using System.IO;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using NAudio.Wave;

namespace CameraCompanion.Media.Audio.Transmit.Private
{
    class G711Encoder : IByteWriteFilter, IDisposable
    {
        private const int SampleRate = 16000;
        private const int Channels = 1;
        private readonly WaveFormat microphoneFormat;
        private readonly IWriteFilter<MediaFrame> outputFilter;
        /// <summary>
        /// It matches the runner's 16 kHz mono input, so conversion only changes the encoding: each
        /// 16-bit sample becomes one 8-bit mu-law byte.
        /// </summary>
        private readonly WaveFormat g711Format = WaveFormat.CreateMuLawFormat(SampleRate, Channels);
        private readonly ILog log = Log.Create();
        
        private MemoryStream encoderBufferStream;
        private RawSourceWaveStream waveStream;
        private WaveFormatConversionStream conversionStream;
        private MemoryStream encodedBufferStream;

        public G711Encoder(WaveFormat microphoneFormat, IWriteFilter<MediaFrame> outputFilter)
        {
            this.microphoneFormat = microphoneFormat;
            this.outputFilter = outputFilter;
        }

        public void Start()
        {
            encoderBufferStream = new MemoryStream();
            waveStream = new RawSourceWaveStream(encoderBufferStream, microphoneFormat);
            conversionStream = new WaveFormatConversionStream(g711Format, waveStream);
            encodedBufferStream = new MemoryStream();

            log.Debug();
            outputFilter.Start();
        }

        public FilterInfo GetFilterInfo() => new FilterInfo("G711Encoder", GetHashCode());

        public void Stop()
        {
            ((IDisposable)this).Dispose();
            log.Debug();
            outputFilter.Stop();
        }

        public void Write(byte[] data) => Write(data, data.Length);

        public void Write(byte[] data, int dataSize)
        {
            byte[] encodedData = Encode(data, dataSize);
            var g711Frame = new MediaFrame(MajorFormat.Audio, true, false, DateTime.UtcNow, encodedData);
            outputFilter.Write(g711Frame);
        }
        
        void IDisposable.Dispose()
        {
            conversionStream.Dispose();
            waveStream.Dispose();
            encoderBufferStream.Dispose();
            encodedBufferStream.Dispose();
        }

        /// <summary>
        /// Example: 320 bytes of PCM (160 samples) come out as 160 bytes, one mu-law byte per
        /// sample.
        /// </summary>
        private byte[] Encode(byte[] data, int dataSize)
        {
            encoderBufferStream.Write(data, 0, dataSize);
            // Rewinding lets the conversion stream read the chunk just written from its start.
            encoderBufferStream.Position = 0;
            conversionStream.CopyTo(encodedBufferStream);

            var encodedData = encodedBufferStream.ToArray();
            // Truncating both streams keeps each call's output limited to its own input; without
            // it, older PCM could be re-read and encoded bytes would pile up.
            ResetBufferStreams();
            return encodedData;
        }

        private void ResetBufferStreams()
        {
            encoderBufferStream.Position = 0;
            encoderBufferStream.SetLength(0);
            encodedBufferStream.Position = 0;
            encodedBufferStream.SetLength(0);
        }
    }
}
