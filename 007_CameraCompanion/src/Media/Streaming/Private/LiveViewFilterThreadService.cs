/*
 * Streams live view from a camera into a data channel by running a byte filter thread whose RTSP
 * client, reached over an HTTP connection, writes media frames through a chain of writers.
 * RunAsync hands InternalRunAsync to a refresh request policy, and each InternalRunAsync call
 * builds a new filter thread, writer chain and client, so every execution starts from scratch. The
 * live URL carries the camera and stream selection in its query, while the connection URI keeps
 * only its host, port and path under the resolved scheme. Credentials belong to the device that
 * serves the video, resolved from the camera's serial number.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.RtspClient;
using Telvonex.MediaStreaming.RtspClient.HttpConnection;
using Telvonex.MediaStreaming.ServerClientConnection;
using Telvonex.Web.Net;
using CameraCompanion.Cameras.VideoSourceProvider;
using CameraCompanion.Common;
using CameraCompanion.Common.Constants;
using CameraCompanion.Common.MediaStreamingExtensions;
using CameraCompanion.Common.Net;
using CameraCompanion.Credentials;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Media.Streaming.Private;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.OfflineMode.SchemeResolver;
using CameraCompanion.Settings;
using CameraCompanion.Wrappers.RequestPolicy;

namespace CameraCompanion.Media.Streaming.Private
{
    internal class LiveViewFilterThreadService : ILiveViewFilterThreadService
    {
        private const int MediaDataBufferSize = 8192;
        private readonly IMediaStreamingConfigurationSetting mediaStreamingConfigurationSetting;
        private readonly IConnectionInfoProvider connectionInfoProvider;
        private readonly IRtspContentLengthSetting rtspContentLengthSetting;
        private readonly INetworkCredentialsService networkCredentialsService;
        private readonly IVideoSourceProviderService videoSourceProviderService;
        private readonly IRtspUrlBuilder rtspUrlBuilder;
        private readonly IHttpsCertificateValidator httpsCertificateValidator;
        private readonly ISchemeResolverService schemeResolverService;
        /// <summary>
        /// Creates the runner that drives a wired-up filter thread; InternalRunAsync calls it once
        /// per run with the thread it has just configured.
        /// </summary>
        private readonly Func<IFilterThread, IFilterChainRunner> filterChainProvider;
        private readonly IRequestPolicyService requestPolicyService;
        private readonly string userAgent;

        public LiveViewFilterThreadService(
            IMediaStreamingConfigurationSetting mediaStreamingConfigurationSetting,
            Func<IRtspUrlBuilder> rtspUrlBuilderProvider,
            IWebUserAgentConfiguration userAgentConfiguration,
            IConnectionInfoProvider connectionInfoProvider,
            IRtspContentLengthSetting rtspContentLengthSetting,
            INetworkCredentialsService networkCredentialsService,
            IVideoSourceProviderService videoSourceProviderService,
            IHttpsCertificateValidator httpsCertificateValidator,
            ISchemeResolverService schemeResolverService,
            Func<IFilterThread, IFilterChainRunner> filterChainProvider,
            IRequestPolicyService requestPolicyService)
        {
            Parameter.RequiresNotNull(mediaStreamingConfigurationSetting);
            Parameter.RequiresNotNull(rtspUrlBuilderProvider);
            this.mediaStreamingConfigurationSetting = mediaStreamingConfigurationSetting;
            this.connectionInfoProvider = connectionInfoProvider;
            this.rtspContentLengthSetting = rtspContentLengthSetting;
            this.networkCredentialsService = networkCredentialsService;
            this.videoSourceProviderService = videoSourceProviderService;
            this.httpsCertificateValidator = httpsCertificateValidator;
            this.schemeResolverService = schemeResolverService;
            this.filterChainProvider = filterChainProvider;
            this.requestPolicyService = requestPolicyService;
            userAgent = userAgentConfiguration.GetUserAgent();
            // The provider is invoked only here, so every run of this instance shares one URL
            // builder.
            rtspUrlBuilder = rtspUrlBuilderProvider();
        }

        public async Task RunAsync(LiveConnectionPoint liveConnectionPoint, IExtendedDataChannel dataChannel, CancellationToken ct)
        {
            Parameter.RequiresNotNull(liveConnectionPoint);
            Parameter.RequiresNotNull(dataChannel);

            // A new policy is created on each call, and the whole setup and stream run is passed
            // as one delegate, so however often the policy executes it, the same token reaches
            // every execution.
            var requestPolicy = requestPolicyService.CreateRefreshPolicy();
            await requestPolicy.ExecuteAsync(() => this.InternalRunAsync(liveConnectionPoint, dataChannel, ct));
        }

        internal async Task InternalRunAsync(LiveConnectionPoint liveConnectionPoint, IExtendedDataChannel dataChannel, CancellationToken ct)
        {
            MediaServerInformation serverInformation = liveConnectionPoint.MediaServerInformation;
            ByteFilterThread filterThread = new ByteFilterThread(ThreadPriority.Normal, MediaDataBufferSize) { ThreadName = this.GetFilterThreadName(serverInformation, "LiveView") };
            TargetWriter targetWriter = new TargetWriter();
            // The last stage hands each byte block to TargetWriter together with the data channel,
            // the run's token and a factory returning this run's filter thread.
            TargetWriteFilter targetWriteFilter = new TargetWriteFilter(new Telvonex.MediaStreaming.TargetWriter((bytes, offset, count) =>
            {
                targetWriter.Write(dataChannel, () => filterThread, bytes, offset, count, ct);
            }));
            // Frames flow DataRateFilter → StreamInfoWriter → VideoInfoReceiver →
            // EndOfStreamFrameWriter → MediaFrameStreamWriter → targetWriteFilter; the returned
            // head is where the RTSP client writes.
            DataRateFilter dataRateFilter = CreateWriterChain(liveConnectionPoint, targetWriteFilter);
            Uri liveRtspUrl = await this.rtspUrlBuilder.CreateLiveUrlAsync((string)serverInformation.SerialNumber, serverInformation.ImageIndex, liveConnectionPoint.LiveMediaConfiguration);
            // Only the query of the live URL is reused, so the session URL keeps the camera,
            // device and stream selection while its host is fixed by the builder.
            Uri rtspClientSessionUrl = this.rtspUrlBuilder.CreateRtspClientSessionUrl(liveRtspUrl.Query);
            // CancellationToken.None means this lookup ignores ct; cancellation only takes effect
            // in later awaited steps.
            string deviceSerialNumber = (string)await videoSourceProviderService.GetAsync(serverInformation.SerialNumber, CancellationToken.None);
            IAuthenticationInfo authenticationInfo = this.networkCredentialsService.GetAuthenticationInfo((global::Common.SerialNumber)deviceSerialNumber);
            // Basic authentication is allowed only when the stored mode is Basic, and the same
            // flag is later passed on to the HTTP connection configuration.
            RtspClientSessionParameters rtspClientSessionParameters = new RtspClientSessionParameters(rtspClientSessionUrl, userAgent, allowBasicAuthentication: (authenticationInfo.AuthenticationMode == AuthenticationMode.Basic));
            this.BuildRtspClientFilters(filterThread, liveRtspUrl, dataRateFilter, rtspClientSessionParameters, ClockDriftSettings.Inactive.WithoutDriftValidation(), authenticationInfo);
            // Exceptions from the running chain propagate to the request policy in RunAsync.
            await filterChainProvider(filterThread).ExecuteAsync(ct);
        }

        /// <summary>
        /// Builds the chain tail-first, since each filter's Output must point at an already built
        /// next stage; the data-rate filter is returned as the entry point and reports rates
        /// through UpdateDataRateAction.
        /// </summary>
        private static DataRateFilter CreateWriterChain(LiveConnectionPoint liveConnectionPoint, TargetWriteFilter targetWriteFilter)
        {
            DataRateFilter result;
            MediaFrameStreamWriter mediaFrameStreamWriter = new MediaFrameStreamWriter
            {
                Output = targetWriteFilter
            };
            EndOfStreamFrameWriter endOfStreamFrameWriter = new EndOfStreamFrameWriter
            {
                Output = mediaFrameStreamWriter
            };
            VideoInfoReceiver videoInfoReceiver = new VideoInfoReceiver
            {
                Output = endOfStreamFrameWriter
            };
            videoInfoReceiver.VideoInfoReceived += OneTimeEventHandlerWhenDiscardedOccurs(liveConnectionPoint.VideoInfoAction, videoInfoReceiver);
            StreamInfoWriter streamInfoWriter = new StreamInfoWriter
            {
                Output = videoInfoReceiver
            };
            result = new DataRateFilter(new DataRateCalculator(), liveConnectionPoint.UpdateDataRateAction)
            {
                Output = streamInfoWriter
            };

            return result;
        }

        /// <summary>
        /// The handler variable starts as null so the delegate can refer to itself and unsubscribe
        /// on its first event; after that, later video info reaches no handler from here. Only the
        /// sensor-to-video matrix elements are delivered; the metadata-to-video transform is only
        /// logged.
        /// </summary>
        private static EventHandler<VideoInfoEventArgs> OneTimeEventHandlerWhenDiscardedOccurs(Action<VideoInformation> videoInfoAction, VideoInfoReceiver videoInfoReceiver)
        {
            EventHandler<VideoInfoEventArgs> result = null;
            result = delegate (object s, VideoInfoEventArgs e)
            {
                videoInfoAction(new VideoInformation(e.VideoInfo.TransformSensorToVideo.Elements));
                videoInfoReceiver.VideoInfoReceived -= result;
                Log.Debug($"Matrix relative to sensor: {e.VideoInfo.TransformSensorToVideo?.MatrixText}");
                Log.Debug($"Matrix relative to rotation: {e.VideoInfo.TransformMetadataToVideo?.MatrixText}");
            };
            return result;
        }

        /// <summary>
        /// In the live path streamStartTime and defaultFrameRate keep their defaults: no start time
        /// and 30 frames per second.
        /// </summary>
        private void BuildRtspClientFilters(ByteFilterThread filterThread, Uri rtspUrl, IWriteFilter<MediaFrame> mediaFrameWriteFilter, RtspClientSessionParameters sessionParameters, ClockDriftSettings clockDriftSettings, IAuthenticationInfo authenticationInfo, DateTime? streamStartTime = null, double defaultFrameRate = 30.0)
        {
            var uri = new UriBuilder(rtspUrl) { Scheme = schemeResolverService.ResolvedSchemeResult.Scheme, Query = string.Empty, Fragment = string.Empty }.Uri;

            var httpConfig = new HttpConnectionConfiguration(uri,
                authenticationInfo.Credentials,
                mediaStreamingConfigurationSetting.Value.ConnectTimeout,
                mediaStreamingConfigurationSetting.Value.KeepConnectionTimeout,
                userAgent,
                sessionParameters.AllowBasicAuthentication,
                httpsCertificateValidator.CertificateCallback,
                contentLength: rtspContentLengthSetting.Value);

            var httpRtspClientConfiguration = new HttpRtspClientConfiguration(
                sessionParameters,
                httpConfig,
                clockDriftSettings,
                mediaStreamingConfigurationSetting.Value.MaxRtpSequenceNumberGap,
                streamStartTime,
                default,
                false,
                defaultFrameRate);

            HttpRtspClientInitializer.InitializeHttpRtspClient(filterThread, mediaFrameWriteFilter, httpRtspClientConfiguration);
        }

        /// <summary>
        /// Formats "{address}/{imageIndex}_{threadType}" with the invariant culture so the name
        /// does not depend on the current culture.
        /// </summary>
        private string GetFilterThreadName(MediaServerInformation serverInformation, string threadType)
        {
            ConnectionInfo connectionInfo = this.connectionInfoProvider.Create(serverInformation.SerialNumber);
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}_{2}", connectionInfo.Address, serverInformation.ImageIndex, threadType);
        }
    }
}
