/*
 * Runs the audio transmit filter chain for one device serial number until it completes or is
 * cancelled. StartAsync creates a cancellation source, stores it in the shared field and awaits
 * the runner; Stop cancels whatever source that field holds. NAudio MmException, MediaException
 * and cancellation are logged and swallowed, while any other exception reaches the caller of
 * StartAsync. Stop before the first start, or after the latest run has ended, does nothing because
 * the field is then null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using CameraCompanion.Media.Audio.Transmit;
using Common;
using NAudio;
using NAudio.Wave;

namespace CameraCompanion.LiveView.Private.AudioTransmission
{
    internal class AudioTransmission : IAudioTransmission
    {
        private readonly IAudioTransmitFilterChainRunner audioTransmitFilterChainRunner;
        private readonly SerialNumber serialNumber;
        /// <summary>
        /// Source of the latest run, which Stop cancels; null before any start and after the latest
        /// run ends.
        /// </summary>
        private CancellationTokenSource cts;

        public AudioTransmission(SerialNumber serialNumber, IAudioTransmitFilterChainRunner audioTransmitFilterChainRunner)
        {
            this.serialNumber = serialNumber;
            this.audioTransmitFilterChainRunner = audioTransmitFilterChainRunner;
        }

        public async Task StartAsync()
        {
            // Each start replaces the source, so Stop cancels only the most recent run; the
            // finally block disposes its own source and clears the field if it still holds it.
            var source = new CancellationTokenSource();
            cts = source;
            try
            {
                await audioTransmitFilterChainRunner.ExecuteAsync(serialNumber, cts.Token);
            }
            catch (MmException ex)
            {
                // MmException comes from NAudio's multimedia layer; the warning points to missing
                // codecs as the usual cause.
                Log.Warn($"Issue with NAudio, make sure all codecs are installed. {ex}.");
            }
            catch (MediaException ex)
            {
                Log.Warn(ex);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is the normal way Stop ends a run, so it is logged at info level,
                // not as a warning.
                Log.Info($"Audio transmission canceled to: {serialNumber}");
            }
            finally
            {
                source.Dispose();
                if (cts == source)
                {
                    cts = null;
                }
            }
        }

        public void Stop()
        {
            cts?.Cancel();
        }
    }
}
