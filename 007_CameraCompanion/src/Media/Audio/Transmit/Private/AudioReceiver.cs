/*
 * Acts as the source of the audio transmit chain: it captures microphone audio into an AudioBuffer
 * and hands it out through Read, which blocks until a chunk arrives. Start creates a fresh buffer
 * and opens the microphone. If that throws MmException, a background task feeds the buffer
 * zero-filled placeholder chunks instead. EndStreaming stops whichever producer is active and
 * releases the buffer. syncRoot guards the microphone and the placeholder task's cancellation
 * source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using NAudio;
using NAudio.Wave;

namespace CameraCompanion.Media.Audio.Transmit.Private
{
    partial class AudioReceiver : IByteReadFilter
    {
        private readonly WaveFormat microphoneFormat;
        private readonly object syncRoot = new object();
        private readonly ILog log = Log.Create();

        private IWaveIn microphone;
        private AudioBuffer audioBuffer;
        private CancellationTokenSource cts;

        public AudioReceiver(WaveFormat microphoneFormat)
        {
            this.microphoneFormat = microphoneFormat;
        }

        public void Start()
        {
            log.Debug();
            // Read dereferences this buffer, so Start must run before Read.
            audioBuffer = new AudioBuffer();
            lock (syncRoot)
            {
                try
                {
                    microphone = GetMicrophone();
                    microphone.StartRecording();
                }
                catch (MmException mexc)
                {
                    Log.Warn($"Microphone error, faking call. {mexc}.");
                    // This runs while syncRoot is held; Monitor locks are reentrant, so the nested
                    // locks in StartFakeCall and StopFakeCall do not deadlock.
                    StartFakeCall();
                }
            }
        }

        public FilterInfo GetFilterInfo() => new FilterInfo("AudioReceiver", GetHashCode());

        public void EndStreaming()
        {
            log.Debug();
            DisposeMicrophone();
            StopFakeCall();
            // Releasing after both producers are stopped wakes a Read blocked on an empty buffer
            // so that it returns null.
            audioBuffer?.Release();
        }

        public void AbortStreaming() => EndStreaming();

        public byte[] Read()
        {
             return audioBuffer.TakeNext();
        }

        public int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        private void DisposeMicrophone()
        {
            lock (syncRoot)
            {
                if (microphone is null)
                {
                    return;
                }
                try
                {
                    microphone.DataAvailable -= HandleDataAvailable;
                    microphone.Dispose();
                }
                catch (MmException mexc)
                {
                    Log.Warn($"Unable to dispose microphone recording. {mexc}");
                }
                finally
                {
                    microphone = null;
                }
            }
        }

        private void StartFakeCall()
        {
            lock (syncRoot)
            {
                StopFakeCall();
                cts = new CancellationTokenSource();
                FakeMicrophoneAsync(cts.Token).FailOnFaulted();
            }
        }

        private void StopFakeCall()
        {
            lock (syncRoot)
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = null;
            }
        }

        private void HandleDataAvailable(object sender, WaveInEventArgs e)
        {
            log.Trace("Adding bytes: {0}", e.BytesRecorded);
            // Copies only BytesRecorded bytes, since the event buffer can be longer than the data
            // recorded into it.
            var data = new byte[e.BytesRecorded];
            Array.Copy(e.Buffer, 0, data, 0, e.BytesRecorded);
            audioBuffer.Add(data);
        }
        
        private async Task FakeMicrophoneAsync(CancellationToken ct)
        {
            Log.Info("Start faking microphone data.");
            try
            {
                // One 5-byte zero array is reused for every add; at one add per 500 ms this gives
                // 10 bytes per second.
                byte[] fakeSound = new byte[5];
                while (!ct.IsCancellationRequested)
                {
                    audioBuffer.Add(fakeSound);
                    // Cancelling the token makes Delay throw OperationCanceledException, which the
                    // catch treats as a normal stop.
                    await Task.Delay(500, ct);
                }
            }
            catch (OperationCanceledException)
            {
                Log.Info("Stopped faking microphone data.");
            }
        }
    }
}
