/*
 * Builds a byte filter thread that reads a device's event metadata over an HTTP-carried RTSP
 * connection and feeds it to that device's metadata receiver. CreateFilterThread makes the thread
 * and builds the client configuration from the device's RTSP metadata URL, credentials, user agent
 * and content-length setting. It then hands the thread, the configuration and the receiver to the
 * initializer. Media errors during setup become FilterThreadCreationException. The thread is
 * returned unstarted, and callers start and interrupt it.
 */
using System;
using System.Collections.Concurrent;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Web.Net;
using CameraCompanion.Common.Constants;
using CameraCompanion.Credentials;
using CameraCompanion.Common.MediaStreamingExtensions;
using CameraCompanion.Common.Net;
using CameraCompanion.Devices;
using CameraCompanion.Media.Streaming;
using CameraCompanion.OfflineMode.SchemeResolver;
using Common;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.RtspClient;
using Telvonex.MediaStreaming.RtspClient.HttpConnection;
using static Telvonex.Core.Text.Txt;

namespace CameraCompanion.Metadata.Private
{
    internal class FilterThreadCreator : IFilterThreadCreator
    {
        /// <summary>
        /// Buffer size in bytes given to each filter thread.
        /// </summary>
        private const int DefaultBufferSize = 8192;
        /// <summary>
        /// Passed to the client configuration as the largest RTP sequence number gap it accepts.
        /// </summary>
        private const int MaxRtpSequenceNumberGap = 2500;
        /// <summary>
        /// Replaces the whole query of the HTTP URL, turning video and audio off and events on, so
        /// the stream carries only event metadata.
        /// </summary>
        private const string MetadataHttpQueryParameters = "video=0&audio=0&event=on";
        private const string MetadataFilterThreadName = "MetadataFilterThread";

        private readonly IWebUserAgentConfiguration webUserAgentConfiguration;
        private readonly Func<SerialNumber, IMetadataReceiver> metadataReceiverProvider;
        private readonly IRtspUrlBuilder rtspUrlBuilder;
        private readonly IRtspContentLengthSetting rtspContentLengthSetting;
        private readonly INetworkCredentialsService networkCredentialsService;
        private readonly ISchemeResolverService schemeResolverService;
        private readonly IHttpsCertificateValidator httpsCertificateValidator;

        public FilterThreadCreator(
            IWebUserAgentConfiguration webUserAgentConfiguration,
            Func<SerialNumber, IMetadataReceiver> metadataReceiverProvider,
            IRtspUrlBuilder rtspUrlBuilder,
            IRtspContentLengthSetting rtspContentLengthSetting,
            INetworkCredentialsService networkCredentialsService,
            ISchemeResolverService schemeResolverService,
            IHttpsCertificateValidator httpsCertificateValidator)
        {
            this.webUserAgentConfiguration = webUserAgentConfiguration;
            this.metadataReceiverProvider = metadataReceiverProvider;
            this.rtspUrlBuilder = rtspUrlBuilder;
            this.rtspContentLengthSetting = rtspContentLengthSetting;
            this.networkCredentialsService = networkCredentialsService;
            this.schemeResolverService = schemeResolverService;
            this.httpsCertificateValidator = httpsCertificateValidator;
        }

        public IFilterThread CreateFilterThread(Device device)
        {
            // AboveNormal priority is set for the reading thread.
            var filterThread = new ByteFilterThread(System.Threading.ThreadPriority.AboveNormal, DefaultBufferSize)
            {
                ThreadName = MetadataFilterThreadName
            };

            // Only MediaException is wrapped; any other exception from configuration or
            // initialization reaches the caller unchanged.
            try
            {
                var config = CreateHttpRtspClientConfiguration(device);
                // A receiver is obtained from the provider per serial number, so each device's
                // metadata goes to its own receiver.
                HttpRtspClientInitializer.InitializeHttpRtspClient(filterThread, metadataReceiverProvider(device.SerialNumber), config);
            }
            catch (MediaException e)
            {
                throw new FilterThreadCreationException(I($"Failed to create a metadata stream for {device}"), e);
            }

            return filterThread;
        }

        private HttpRtspClientConfiguration CreateHttpRtspClientConfiguration(Device device)
        {
            var rtspMetadataUri = rtspUrlBuilder.CreateMetadataUrl(device.SerialNumber);
            // The session URL reuses the metadata URL's query, so the RTSP session carries the
            // same parameters as the metadata request.
            var clientSessionUri = rtspUrlBuilder.CreateRtspClientSessionUrl(rtspMetadataUri.Query);
            // The HTTP connection URL differs from the RTSP one: same host and path, with the
            // resolved scheme and the metadata-only query.
            var metadataUri = BuildUri(rtspMetadataUri);
            var userAgent = webUserAgentConfiguration.GetUserAgent();
            var rtspClientSessionParameters = new RtspClientSessionParameters(clientSessionUri, userAgent);

            var authenticationInfo = networkCredentialsService.GetAuthenticationInfo(device.SerialNumber);
            // Both timeouts are 30 seconds; basic authentication is flagged only when the device's
            // authentication mode is Basic, and server certificates are checked through the shared
            // validator callback.
            var httpClientConfiguration = new HttpConnectionConfiguration(
                metadataUri,
                authenticationInfo.Credentials,
                TimeSpan.FromSeconds(30),
                TimeSpan.FromSeconds(30),
                userAgent,
                authenticationInfo.AuthenticationMode == AuthenticationMode.Basic,
                httpsCertificateValidator.CertificateCallback,
                contentLength: rtspContentLengthSetting.Value);
            // Clock drift handling is inactive and drift validation is turned off for metadata
            // streams.
            var settings = ClockDriftSettingsExtensions.WithoutDriftValidation(ClockDriftSettings.Inactive);
            return new HttpRtspClientConfiguration(rtspClientSessionParameters, httpClientConfiguration, settings, MaxRtpSequenceNumberGap, requestTimeout: 30);
        }

        private Uri BuildUri(Uri rtspUri)
        {
            var scheme = schemeResolverService.ResolvedSchemeResult.Scheme;
            var builder = new UriBuilder(rtspUri) { Scheme = scheme, Query = MetadataHttpQueryParameters };
            return builder.Uri;
        }
    }
}
