namespace Tests.Webrtc
{
    using System;
    using System.IO;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Configuration.WebRtc;
    using CameraCompanion.ConnectSignIn.OpenIdConnect;
    using CameraCompanion.NorraRia.Events;
    using CameraCompanion.NorraRia.Private;
    using CameraCompanion.Sites;
    using global::Common;
    using global::NorraRia.CloudBridge.Configuration;
    using SignalingService;
    using Tests.Sites;
    using Xunit;

    /// <summary>
    /// Remote access to a camera as the program opens it (WebRtcService's connection, the proxy of
    /// the WebRTC part), through the signaling stand-in that the cloud addresses setting names; and its
    /// onboarding and version check, through the cloud stand-in.
    /// </summary>
    [Collection("Track")]
    public sealed class WebRtcServiceTests : IDisposable
    {
        private const string CameraId = "B8A44F3A0001";
        private readonly string dataFolder = Directory.CreateTempSubdirectory("webrtc").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        [Fact]
        public async Task ARemoteAccessConnectionGetsTheCameraWebPage()
        {
            // The program's container is left undisposed, as the program leaves its own: the WebRTC
            // part disposes what it resolves itself.
            var session = await ProgramSession.StartAsync(dataFolder);
            await using var cloud = session.Service;
            await using var signaling = new SignalingServer();
            await using var camera = new CameraWebServer();
            Assert.True(session.Resolve<IAccessTokenStore>().TryGetAccessToken(out var accessToken));
            signaling.AddAccessToken(accessToken);
            signaling.AddCamera(CameraId, camera.EndPoint);
            session.Resolve<INorraRiaAddressesSetting>().Value.SignalingServiceAddress = signaling.Address;
            using var stop = new CancellationTokenSource();

            var connection = session.Resolve<IWebRtcService>().CreateConnection((SerialNumber)CameraId, "organization-1", stop.Token);

            var credential = session.Resolve<ICloudBridgeCredentialsService>().Credential;
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes($"{credential.UserName}:{credential.Password}")));
            using var response = await http.GetAsync($"http://{connection.Address}:{connection.Port}/config/network.html");
            Assert.Equal("GET /config/network.html HTTP/1.1", await response.Content.ReadAsStringAsync());
            stop.Cancel();
        }

        [Fact]
        public async Task TheInstallStepOnboardsACameraWhoseVersionCheckThenReadsTheInstalledRelease()
        {
            var serial = (SerialNumber)"B8A44F3A0002";
            await using var session = await ProgramSession.StartAsync(dataFolder);
            session.Service.ReleaseWebRtc("stable", "1.2.0");
            session.Resolve<INorraRiaAddressesSetting>().Value.WebRtcServiceAddress = session.Service.Address.ToString();
            await session.LogInWithDeviceAsync(serial.ToString(), "Gate", "192.0.2.11");
            var webRtc = session.Resolve<IWebRtcService>();
            Assert.True(session.Resolve<ISiteService>().TryGetCurrentSite(out var site));
            Assert.Equal((null, new Version(1, 2, 0)), await webRtc.GetInstalledAndAvailableVersionAsync(serial, CancellationToken.None));

            // The wizard's install step onboards each device it is given; the web page's check then reads the versions.
            Assert.Equal(JobCompletionStatus.Completed, await webRtc.OnboardAsync(site, serial, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(20)));
            Assert.Equal((new Version(1, 2, 0), new Version(1, 2, 0)), await webRtc.GetInstalledAndAvailableVersionAsync(serial, CancellationToken.None));
        }
    }
}
