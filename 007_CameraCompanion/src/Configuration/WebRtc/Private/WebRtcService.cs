/*
 * Decides whether a camera can use WebRTC, asks the user to opt in, onboards the device with the
 * WebRTC service and starts a local proxy that tunnels to it. The support check combines a
 * settings flag, the Windows version, the firmware version and the chipset, and treats an unknown
 * firmware or chipset as supported. Onboarding sends a request through the WebRTC client, then
 * waits on the job awaiter using the correlation id from the response. CreateConnection picks a
 * free loopback port, starts the proxy on it without awaiting it, and returns the loopback HTTP
 * endpoint that callers connect to.
 */
namespace CameraCompanion.Configuration.WebRtc.Private
{
    using System;
    using System.Collections.Immutable;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using global::NorraRia;
    using global::NorraRia.CloudBridge.Configuration;
    using global::NorraRia.Common.Net;
    using global::NorraRia.WebRtc;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using CameraCompanion.NorraRia.Events;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.ConnectSignIn.OpenIdConnect;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.Chipset;
    using CameraCompanion.Devices.Firmware;
    using CameraCompanion.Sites;
    using CameraCompanion.Settings;
    using CameraCompanion.Telemetry;
    using CameraCompanion.Wrappers.Connect.Private;
    using global::Common;
    using global::Common.Settings;
    using global::Common.Telemetry;
    using CameraCompanion.Configuration.Private.WebRtc;
    using CameraCompanion.Devices.DeviceConnection;
    using Telvonex.Webrtc;
    using Telvonex.Webrtc.Proxy;

    internal class WebRtcService : IWebRtcService
    {
        /// <summary>
        /// Used only when the addresses setting has no signaling address; the placeholder is filled
        /// with the environment setting value, using the invariant culture so the result does not
        /// depend on locale.
        /// </summary>
        private const string SignalServiceUrlFormat = "wss://signaling.{0}.webrtc.connect.telvonex.com";
        /// <summary>
        /// The same track name goes to both the onboarding request and the version query.
        /// </summary>
        private const string TrackType = "stable";
        /// <summary>
        /// Port 0 makes the OS assign a free port when a socket binds to it, which is how
        /// GetAvailablePort finds one.
        /// </summary>
        private static readonly IPEndPoint DefaultLoopbackEndpoint = new IPEndPoint(IPAddress.Loopback, 0);
        /// <summary>
        /// Upper bound handed to the job awaiter while onboarding completes on the device.
        /// </summary>
        private readonly TimeSpan waitForDeviceTimeout = TimeSpan.FromMinutes(5);
        /// <summary>
        /// A factory rather than one instance: each CreateConnection call invokes it to get the
        /// proxy it starts.
        /// </summary>
        private readonly Func<ITcpWebrtcWebProxy> tcpWebRtcWebProxyProvider;
        private readonly IAccessTokenStore accessTokenStore;
        private readonly IOpenIdConnectRefreshService openIdConnectRefreshService;
        private readonly INorraRiaEnvironmentSetting norraRiaEnvironmentSetting;
        private readonly IWebRtcEnabledSetting webRtcEnabledSetting;
        private readonly ICloudBridgeCredentialsService cloudBridgeCredentialsService;
        private readonly IViewService viewService;
        private readonly IFirmwareVersionService firmwareVersionService;
        private readonly IChipsetService chipsetService;
        private readonly IDeviceService deviceService;
        private readonly IJobAwaiter jobAwaiter;
        private readonly IProxyProvider proxyProvider;
        private readonly IWebRtcClient webRtcClient;
        private readonly IEnvironmentProvider environmentProvider;
        private readonly CameraCompanion.NorraRia.Private.INorraRiaAddressesSetting norraRiaAddressesSetting;

        public WebRtcService(
            Func<ITcpWebrtcWebProxy> tcpWebRtcWebProxyProvider,
            IAccessTokenStore accessTokenStore,
            IOpenIdConnectRefreshService openIdConnectRefreshService,
            INorraRiaEnvironmentSetting norraRiaEnvironmentSetting,
            IWebRtcEnabledSetting webRtcEnabledSetting,
            ICloudBridgeCredentialsService cloudBridgeCredentialsService,
            IViewService viewService,
            IFirmwareVersionService firmwareVersionService,
            IChipsetService chipsetService,
            IDeviceService deviceService,
            IJobAwaiter jobAwaiter,
            IProxyProvider proxyProvider,
            IWebRtcClient webRtcClient,
            IEnvironmentProvider environmentProvider,
            CameraCompanion.NorraRia.Private.INorraRiaAddressesSetting norraRiaAddressesSetting)
        {
            this.tcpWebRtcWebProxyProvider = tcpWebRtcWebProxyProvider;
            this.accessTokenStore = accessTokenStore;
            this.openIdConnectRefreshService = openIdConnectRefreshService;
            this.norraRiaEnvironmentSetting = norraRiaEnvironmentSetting;
            this.webRtcEnabledSetting = webRtcEnabledSetting;
            this.cloudBridgeCredentialsService = cloudBridgeCredentialsService;
            this.viewService = viewService;
            this.firmwareVersionService = firmwareVersionService;
            this.chipsetService = chipsetService;
            this.deviceService = deviceService;
            this.jobAwaiter = jobAwaiter;
            this.proxyProvider = proxyProvider;
            this.webRtcClient = webRtcClient;
            this.environmentProvider = environmentProvider;
            this.norraRiaAddressesSetting = norraRiaAddressesSetting;
        }

        /// <summary>
        /// Returns Failed if the device is unknown, the onboard response is an error, or the
        /// response has no correlation id. Otherwise it returns whatever status the job awaiter
        /// reports for that correlation id.
        /// </summary>
        public async Task<JobCompletionStatus> OnboardAsync(Site site, SerialNumber serialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNull(site, nameof(site));

            Log.Info("Gathering information for onboarding.");

            // A failed refresh is only logged, and onboarding goes on with whatever token is
            // already stored.
            if (!await this.openIdConnectRefreshService.RefreshAsync())
            {
                Log.Warn($"Unable to refresh access token before onboarding of {serialNumber}.");
            }

            if (!this.deviceService.TryGetDevice(serialNumber, out var device))
            {
                Log.Error($"Selected device id could not be found, unable to onboard {serialNumber}.");
                return JobCompletionStatus.Failed;
            }

            // The lookup can return null, and then null is passed to the onboard call as the
            // address. The token ct covers this lookup only.
            var signalingService = await this.proxyProvider.TryGetProxyUriToUseAsync(new Uri(this.environmentProvider.WebRtcServiceAddress), ct);

            Log.Info($"Sending onboard request for {serialNumber}.");

            // CancellationToken.None is passed here, so cancelling ct does not stop the onboard
            // request itself.
            var onboardResponse = await this.webRtcClient.OnboardWebRtcAsync(device.Id, site.OrganizationId, site.Id, TrackType, CancellationToken.None, signalingService?.AbsoluteUri);
            if (onboardResponse.IsError())
            {
                Log.Error($"Failed response for onboarding {serialNumber}" 
                    + $" with parameters: {device.Id}, {site.OrganizationId}, {site.Id} and {TrackType}");
                return JobCompletionStatus.Failed;
            }

            if (!onboardResponse.TryGetCorrelationId(out var correlationId))
            {
                Log.Error($"Failed to get correlation id for onboard request for {serialNumber}.");
                return JobCompletionStatus.Failed;
            }

            Log.Info($"Waiting for onboarding of {serialNumber} to finish.");

            // The wait gets no cancellation token; only waitForDeviceTimeout bounds it.
            var jobCompletionStatus = await this.jobAwaiter.WaitAsync(correlationId, this.waitForDeviceTimeout);

            return jobCompletionStatus;
        }

        /// <summary>
        /// Returns false without showing a prompt when IsWebRtcSupportedAsync rejects the device.
        /// Otherwise it shows a Yes/No box with Yes as the default, records the answer in
        /// telemetry, and returns true only for Yes.
        /// </summary>
        public async Task<bool> PromptCanUseWebRtcCommunicationAsync(SerialNumber serialNumber)
        {
            if (!await this.IsWebRtcSupportedAsync(serialNumber))
            {
                return false;
            }

            var useWebRtc = this.viewService.ShowMessageBox(
                    "Would you like to use WebRTC communication, currently in beta testing?",
                    "Use WebRTC",
                    System.Windows.MessageBoxButton.YesNo,
                    System.Windows.MessageBoxImage.Question,
                    System.Windows.MessageBoxResult.Yes) 
                        == System.Windows.MessageBoxResult.Yes;

            this.SendTelemetry(useWebRtc, serialNumber);
            Log.Info($"User chose to use {(useWebRtc ? "WebRTC" : "standard")} communication.");

            return useWebRtc;
        }

        /// <summary>
        /// The port is chosen before the proxy starts, and the same value is logged, passed to the
        /// proxy and returned to the caller.
        /// </summary>
        public ConnectionInfo CreateConnection(SerialNumber serialNumber, string organizationId, CancellationToken stopProxyCt)
        {
            var port = GetAvailablePort();
            // The cloud addresses setting's signaling address where it gives one.
            var signalServiceUrl = string.IsNullOrWhiteSpace(this.norraRiaAddressesSetting.Value.SignalingServiceAddress)
                ? string.Format(CultureInfo.InvariantCulture, SignalServiceUrlFormat, this.norraRiaEnvironmentSetting.Value)
                : this.norraRiaAddressesSetting.Value.SignalingServiceAddress;

            Log.Info($"Starting WebRTC proxy for {serialNumber} on {port} with signaling url {signalServiceUrl}.");

            // The proxy calls both token delegates itself. The access token provider yields an
            // empty string when the store holds no token.
            var startProxyParameters = new StartProxyParameters(
                new Target(
                    serialNumber,
                    organizationId),
                signalServiceUrl,
                this.cloudBridgeCredentialsService.Credential,
                refreshAccessToken: () => this.openIdConnectRefreshService.RefreshAsync(),
                accessTokenProvider: () => this.accessTokenStore.TryGetAccessToken(out var accessToken) ? accessToken : string.Empty);

            // Runs in the background and is not awaited, so the method returns at once. The proxy
            // lives until stopProxyCt is cancelled. With TaskContinuationOptions.None the stop
            // message is logged however the task ends: completed, cancelled or faulted.
            this.tcpWebRtcWebProxyProvider.Invoke().StartProxyAsync(port, startProxyParameters, stopProxyCt)
                .ContinueWith(
                    t => Log.Info($"WebRTC proxy for {serialNumber} on {port} stopped."),
                    TaskContinuationOptions.None)
                .FailOnFaulted();

            return new ConnectionInfo(
                (uint)port,
                ProtocolScheme.Http,
                "127.0.0.1");
        }

        /// <summary>
        /// Returns (null, null) if the device is unknown or the API responds with an error.
        /// Available alone can be null, in which case a warning is logged and the installed version
        /// is still returned.
        /// </summary>
        public async Task<(Version Installed, Version Available)> GetInstalledAndAvailableVersionAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            if (!this.deviceService.TryGetDevice(serialNumber, out var device))
            {
                Log.Error($"Could not find device with serial number {serialNumber}.");
                return (null, null);
            }

            Log.Info($"Sending installed and available version request for {serialNumber}.");

            var response = await this.webRtcClient.GetInstalledAndAvailableVersionAsync(device.Id, TrackType, ct);
            if (response.IsError())
            {
                Log.Error($"Failed response from 'installed and available version' api");
                return (null, null);
            }

            if (response.Data.AvailableVersion == null)
            {
                Log.Warn($"Could not find latest available WebRTC version.");
            }

            return (response.Data.InstalledVersion, response.Data.AvailableVersion);
        }

        /// <summary>
        /// Returns false early when the setting is off or the OS is too old. Otherwise both the
        /// firmware check and the chipset check must pass.
        /// </summary>
        public async Task<bool> IsWebRtcSupportedAsync(SerialNumber serialNumber)
        {
            if (!this.webRtcEnabledSetting.Value || !IsWebRtcSupportedByOS())
            {
                return false;
            }

            Log.Info($"Checking support for WebRTC on {serialNumber}.");
            // Compared as a Version, so parts are numbers rather than decimals. For example, "9.8"
            // parses with minor 8, which is below 80 and fails, while "10.2" passes.
            var minimumVersion = new Version(9, 80);
            bool isFirmwareVersionOk;
            // If the firmware version is missing or cannot be parsed, the device is assumed to be
            // supported, and the log may then show an empty or null value.
            if (this.firmwareVersionService.TryGetFirmwareVersion(serialNumber, out string firmwareVersion) && Version.TryParse(firmwareVersion, out Version currentVersion))
            {
                isFirmwareVersionOk = currentVersion.CompareTo(minimumVersion) >= 0;
            }
            else
            {
                Log.Info($"Unable to determine WebRTC support for {serialNumber} with firmware '{firmwareVersion}', assuming it OK.");
                isFirmwareVersionOk = true;
            }

            if (!isFirmwareVersionOk)
            {
                Log.Info($"{serialNumber} has too low firmware version. Current version: {firmwareVersion}."
                        + $" Minimum required version: {minimumVersion}");
            }

            var supportedArchitectures = ImmutableArray.Create<Architecture>(
                Architecture.ArmV7Hf,
                Architecture.AArch64);

            var architecture = await this.chipsetService.GetChipsetAsync(serialNumber);
            // An Unknown chipset counts as supported, just as unknown firmware does above.
            var isArchitectureOk = architecture == Architecture.Unknown || supportedArchitectures.Any(c => c.Equals(architecture));

            if (!isArchitectureOk)
            {
                var supported = string.Join(", ", supportedArchitectures);
                Log.Info($"{serialNumber} has an unsupported chipset. Device chipset: {architecture}." +
                         $" Supported chipsets: {supported}");
            }

            // Both checks are evaluated and logged before they are combined, so a log records
            // every reason a device failed.
            Log.Info($"{serialNumber} {(isFirmwareVersionOk && isArchitectureOk ? "supports" : " doesn't support")} WebRTC.");
            return isFirmwareVersionOk && isArchitectureOk;
        }

        /// <summary>
        /// Only major and minor are compared, so build and revision are ignored. The comparison is
        /// strictly greater, so a version equal to the Windows7 constant returns false.
        /// </summary>
        private static bool IsWebRtcSupportedByOS()
        {
            var currentVersion = Environment.OSVersion.Version;

            return new Version(currentVersion.Major, currentVersion.Minor)
                .CompareTo(WindowsVersionConstants.Windows7) > 0;
        }

        /// <summary>
        /// Binds a TCP socket to loopback port 0, reads the port the OS assigned, and disposes the
        /// socket, which frees the port before the number is returned.
        /// </summary>
        private static int GetAvailablePort()
        {
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                socket.Bind(DefaultLoopbackEndpoint);
                return ((IPEndPoint)socket.LocalEndPoint).Port;
            }
        }

        /// <summary>
        /// The event is always sent. The camera model is added only when the device is found;
        /// otherwise that is just logged.
        /// </summary>
        private void SendTelemetry(bool useWebRtc, SerialNumber serialNumber)
        {
            var trackData = TrackData.Create().Add("UseWebRTC", useWebRtc);

            if (this.deviceService.TryGetDevice(serialNumber, out var device))
            {
                trackData.AddCameraModelName(device.Model);
            }
            else
            {
                Log.Info($"Unable to get device info for telemetry data for {serialNumber}.");
            }

            Track.Event(TelemetryCategory.Site, TelemetryLabel.SiteConnectPitReplaced, trackData);
        }
    }
}
