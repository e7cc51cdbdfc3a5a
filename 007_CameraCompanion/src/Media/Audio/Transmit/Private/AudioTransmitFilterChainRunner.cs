/*
 * Builds and runs the pipeline that sends microphone audio to a camera. Each ExecuteAsync call
 * creates a new chain. An AudioReceiver serves as both source and input of a ByteFilterThread and
 * feeds a G711Encoder, which passes mu-law frames to an AudioTransmitter. The transmitter's
 * connection uses the address, port, scheme and credentials looked up by serial number, with the
 * configured timeout as its send timeout. Receiver and encoder share one 16 kHz mono PCM format.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NorraRia;
using CameraCompanion.Common.Constants;
using CameraCompanion.Common.Net;
using CameraCompanion.Credentials;
using CameraCompanion.Devices.DeviceConnection;
using Common;
using NAudio.Wave;
using IFilterThread = Telvonex.MediaStreaming.IFilterThread;
using ByteFilterThread = Telvonex.MediaStreaming.ByteFilterThread;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.HttpConnections;
using Telvonex.MediaStreaming.VapixAudio;

namespace CameraCompanion.Media.Audio.Transmit.Private
{
    class AudioTransmitFilterChainRunner : IAudioTransmitFilterChainRunner
    {
        private const int SampleRate = 16000;
        private const int Channels = 1;

        /// <summary>
        /// NAudio's two-argument WaveFormat is 16-bit PCM, so 16 kHz mono means 32,000 bytes per
        /// second reaching the encoder.
        /// </summary>
        private static readonly WaveFormat MicrophoneFormat = new WaveFormat(SampleRate, Channels);
        private readonly IAudioTransmitTimeoutSetting audioTransmitTimeoutSetting;
        private readonly IConnectionInfoProvider connectionInfoProvider;
        private readonly INetworkCredentialsService networkCredentialsService;
        private readonly IHttpsCertificateValidator httpsCertificateValidator;
        /// <summary>
        /// Each ExecuteAsync call overwrites this field, so it refers to the chain of the most
        /// recent run.
        /// </summary>
        private IFilterThread transmitChain;

        public AudioTransmitFilterChainRunner(
            IAudioTransmitTimeoutSetting audioTransmitTimeoutSetting, 
            IConnectionInfoProvider connectionInfoProvider, 
            INetworkCredentialsService networkCredentialsService, 
            IHttpsCertificateValidator httpsCertificateValidator)
        {
            this.audioTransmitTimeoutSetting = audioTransmitTimeoutSetting;
            this.connectionInfoProvider = connectionInfoProvider;
            this.networkCredentialsService = networkCredentialsService;
            this.httpsCertificateValidator = httpsCertificateValidator;
        }

        public async Task ExecuteAsync(SerialNumber serialNumber, CancellationToken ct, Action startedAction = null)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            // The whole chain, including the connection lookups, is built once per call before
            // anything runs.
            transmitChain = CreateFilterChain(serialNumber);

            var filterChainRunner = new FilterChainRunner(transmitChain);
            // The started callback goes to the FilterChainRunner overload that accepts it;
            // otherwise the plain overload is used.
            if (startedAction != null)
            {
                await filterChainRunner.ExecuteAsync(startedAction, ct);
            }
            else
            {
                await filterChainRunner.ExecuteAsync(ct);
            }
        }
        
        private IFilterThread CreateFilterChain(SerialNumber serialNumber)
        {
            AudioReceiver audioReceiver = new AudioReceiver(MicrophoneFormat);
            IByteWriteFilter outputFilter = GetOutputFilter(serialNumber);
            return GetByteFilterThread(audioReceiver, outputFilter);
        }

        private IByteWriteFilter GetOutputFilter(SerialNumber serialNumber) => 
            new G711Encoder(MicrophoneFormat, CreateAudioTransmitter(serialNumber));

        private IWriteFilter<MediaFrame> CreateAudioTransmitter(SerialNumber serialNumber) =>
            new AudioTransmitter(CreateConnectionBehavior(serialNumber));

        private ConnectionBehavior CreateConnectionBehavior(SerialNumber serialNumber)
        {
            ConnectionInfo connectionInfo = connectionInfoProvider.Create(serialNumber);
            var authenticationInfo = networkCredentialsService.GetAuthenticationInfo(serialNumber);

            var responseTimeout = GetResponseTimeout();

            Log.Info($"TransmitAudio timeout: {responseTimeout.TotalMilliseconds}, Port: {connectionInfo.Port}");

            // The Basic flag is true only for AuthenticationMode.Basic; every other mode passes
            // false.
            var authenticationParameters = new AuthenticationParameters(
                authenticationInfo.Credentials,
                authenticationInfo.AuthenticationMode == AuthenticationMode.Basic,
                httpsCertificateValidator.CertificateCallback);

            // Only the Http scheme gets a plain connection; any other scheme falls to default and
            // gets a SecureConnectionBehavior.
            switch (connectionInfo.ProtocolScheme)
            {
                case ProtocolScheme.Http:
                    return new ConnectionBehavior(
                        authenticationParameters,
                        connectionInfo.Address,
                        (ushort) connectionInfo.Port,
                        sendTimeout: responseTimeout);
                default:
                    return new SecureConnectionBehavior(
                        authenticationParameters, 
                        connectionInfo.Address, 
                        (ushort) connectionInfo.Port,
                        sendTimeout: responseTimeout);
            }
        }

        private TimeSpan GetResponseTimeout()
        {
            // The setting holds milliseconds; for example, 5000 becomes a five-second send
            // timeout.
            return TimeSpan.FromMilliseconds(audioTransmitTimeoutSetting.Value);
        }

        private static ByteFilterThread GetByteFilterThread(AudioReceiver audioReceiver, IByteWriteFilter output)
        {
            // The same receiver instance fills both the Source and Input roles.
            return new ByteFilterThread(ThreadPriority.AboveNormal)
            {
                Source = audioReceiver,
                Input = audioReceiver,
                Output = output
            };
        }
    }
}
