/*
 * Starts the relay executable for real and talks to it through the program's cloud bridge service.
 * It does this once as the program starts it through ICloudBridgeProcessProvider, and once as an
 * external process given root credentials and a fixed port. Each test opens a ProgramSession on
 * its own temporary data folder and starts the process through the process service. It polls
 * UpdateAccessTokenAsync every 100 ms until the relay accepts a token from session.Service,
 * failing after 30 seconds or if the process exits. The process is killed and waited for in
 * finally, so a failed assertion does not leave it running. The "Track" collection keeps these
 * tests from running in parallel with the other classes in that collection.
 */
namespace Tests.Sites
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Security;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.NorraRia.CloudBridge;
    using global::Common;
    using global::NorraRia.CloudBridge;
    using global::NorraRia.ProcessHelper;
    using Xunit;

    /// <summary>
    /// The cloud relay process (stubs/p2pproxy, built beside the program and the tests under the name
    /// the program starts), started as CloudBridgeRunner starts it: the runner itself reaches WPF's
    /// Application here, so the test takes its steps.
    /// </summary>
    [Collection("Track")]
    public sealed class CloudBridgeTests : IDisposable
    {
        /// <summary>
        /// One temporary folder per test instance; Dispose deletes it with all its contents.
        /// </summary>
        private readonly string dataFolder = Directory.CreateTempSubdirectory("relay").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        [Fact]
        public async Task TheRelayTheProgramStartsKeepsTheDeviceItIsSent()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            using var process = session.Resolve<ICloudBridgeProcessProvider>().Create();
            Assert.True(session.Resolve<IProcessService>().TryStartProcess(process));
            try
            {
                var relay = session.Resolve<ICloudBridgeService>();
                var deadline = DateTime.UtcNow.AddSeconds(30);
                // The relay refuses requests until it is up, so false here means not yet ready
                // rather than failure.
                while (!await relay.UpdateAccessTokenAsync(session.Service.IssueToken(), CancellationToken.None))
                {
                    // Gives up once the 30-second deadline passes or the relay process has already
                    // exited.
                    Assert.True(DateTime.UtcNow < deadline && !process.HasExited, "The relay did not start.");
                    await Task.Delay(100);
                }

                // Adds one device, then reads the relay's device list back.
                await relay.AddDeviceAsync("agent-1", (SerialNumber)"ACCC8E000001", "device-1", "folder-1", CancellationToken.None);

                var device = Assert.Single(await relay.GetDeviceConfigurationsAsync(CancellationToken.None));
                Assert.Equal(("ACCC8E000001", "device-1", "folder-1"), ((string)device.SerialNumber, device.Id, device.FolderId));
                // The program's cache must hold the same port the relay assigned, and that port
                // must be a real one, not 0.
                Assert.True(session.Resolve<ICloudBridgeCache>().TryGet((SerialNumber)"ACCC8E000001", out var cached) && cached.Port == device.Port && device.Port != 0);
            }
            finally
            {
                // Waiting for exit after Kill makes sure the process is gone before the data
                // folder is deleted in Dispose.
                process.Kill();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// A relay run apart from the program (the external bridge) with the root password the
        /// program is configured with.
        /// </summary>
        [Fact]
        public async Task AnExternalRelayStartedWithTheRootPasswordTakesTheProgramsRequests()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            // The program is configured with "secret", the same password the relay gets on its
            // command line as root:secret.
            var password = new SecureString();
            foreach (var c in "secret")
            {
                password.AppendChar(c);
            }

            session.Resolve<ICloudBridgePasswordStore>().Password = password;
            // Binding to port 0 lets the system pick a free port; stopping the listener frees it
            // for the relay to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Points the program's bridge address at that port, so its requests reach the external
            // relay and not one it started.
            session.Resolve<ICloudBridgeAddressStore>().Set(new Uri($"http://localhost:{port}"));
            // Built with the program's own process factory from the program's executable path,
            // without the shell.
            using var process = session.Resolve<Func<ProcessStartInfo, IProcessWrapper>>()(
                new ProcessStartInfo(session.Resolve<ICloudBridgeExecutableProvider>().FilePath, $"-credentials root:secret -port {port}") { UseShellExecute = false });
            Assert.True(session.Resolve<IProcessService>().TryStartProcess(process));
            try
            {
                var relay = session.Resolve<ICloudBridgeService>();
                var deadline = DateTime.UtcNow.AddSeconds(30);
                while (!await relay.UpdateAccessTokenAsync(session.Service.IssueToken(), CancellationToken.None))
                {
                    Assert.True(DateTime.UtcNow < deadline && !process.HasExited, "The relay did not take the program's requests.");
                    await Task.Delay(100);
                }
            }
            finally
            {
                process.Kill();
                process.WaitForExit();
            }
        }
    }
}
