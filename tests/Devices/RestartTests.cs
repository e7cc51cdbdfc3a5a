namespace Tests.Devices
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationWindow.Error;
    using CameraCompanion.Configuration;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.Restart;
    using CameraCompanion.Metadata;
    using CameraCompanion.Metadata.Private;
    using CameraCompanion.Metadata.SystemReady;
    using CameraCompanion.Metadata.VisualConfirmationEvent.Private;
    using CameraCompanion.Wrappers.Vapix.Param;
    using Telvonex.MediaStreaming;
    using Tests.Recordings;
    using Tests.Sites;
    using Xunit;

    [Collection("Track")]
    public sealed class RestartTests : IDisposable
    {
        private readonly string dataFolder = Directory.CreateTempSubdirectory("restart").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        [Fact]
        public async Task ARestartedDeviceComesBack()
        {
            const string serial = "ACCC00000070";
            // A camera at an address of this machine, where the agent that enrols it with the cloud answers.
            var host = DevicesContainer.SetUp("127.0.26.3");
            host.Parameters["Brand.ProdNbr"] = "M3000";
            host.Parameters["Properties.System.SerialNumber"] = serial;
            var ct = CancellationToken.None;
            // The main window's error overlay and error dialogs (WPF, which does not load here) show nothing,
            // nor does the metadata processor of the motion overlay (its rectangles are WPF's) take events.
            await using var session = await ProgramSession.StartAsync(dataFolder, replace: b =>
            {
                b.RegisterDecorator<IMetaDataEventProcessor>((c, p, processor) => processor is VisualConfirmationEventProcessor ? Double<IMetaDataEventProcessor>.Answering((name, args) => null) : processor);
                b.RegisterInstance(Double<IErrorOverlayService>.Answering((name, args) => null));
                b.RegisterInstance(Double<IConfigurationErrorHandler>.Answering((name, args) => null));
            });
            // The program's start runs the metadata plugin, which opens each session device's metadata
            // stream; its last step, listening for the power events, is Windows' alone.
            Assert.Throws<PlatformNotSupportedException>(() => session.Resolve<MetadataService>().Start());
            // The program starts the relay beside itself once signed in.
            await session.StartRelayAsync();
            // The site's session holds the device, which is enrolled with the cloud.
            await session.LogInWithDeviceAsync(serial, "Entrance", "127.0.26.3", enrolled: true);

            // The program's wait for the device to be back, which its restart waits on too.
            var back = session.Resolve<IDeviceAwaiter>().WaitForDeviceConnectableAsync((global::Common.SerialNumber)serial, ct);

            await session.Resolve<IRestartService>().RestartAsync((global::Common.SerialNumber)serial);

            // The device's agent tells the cloud of its connection going as it restarts, and coming back once it answers.
            Assert.Equal(ConnectionStatus.Ok, await back.WaitAsync(TimeSpan.FromSeconds(10)));
            // The wait ended on the event stream's thread, which the session's end waits for: the test
            // goes on off it.
            await Task.Yield();
            Assert.Equal(1, host.Restarts);
            // The device reports system ready on its metadata stream (which the program opens 20 s after the
            // device joins the session), as the restart waits for, well before the wait's timeout (60 s).
            Assert.True(await session.Resolve<ISystemReadyService>().WaitAsync(new Device(serial), ct).WaitAsync(TimeSpan.FromSeconds(30)));
            var parameters = session.Resolve<IParamClientWrapper>();
            Assert.Equal("M3000", (await parameters.GetParametersAsync(new Device(serial), new[] { "Brand.ProdNbr" }, ct))["Brand.ProdNbr"]);
        }

        /// <summary>
        /// The metadata stream that the wait for system ready opens closes at once when its thread
        /// stops as soon as it is interrupted.
        /// </summary>
        [Fact]
        public void AMetadataStreamThatStopsAtOnceClosesAtOnce()
        {
            EventHandler stopped = null;
            var thread = Double<IFilterThread>.Answering((name, args) =>
            {
                stopped = name == "add_Stopped" ? (EventHandler)args[0] : stopped;
                if (name == "Interrupt")
                {
                    stopped?.Invoke(null, EventArgs.Empty);
                }

                return null;
            });
            using var container = Tests.Cameras.ProgramContainer.Build(b =>
            {
                b.RegisterInstance(Double<IFilterThreadCreator>.Answering((name, args) => thread));
                b.RegisterInstance(Double<IDeviceService>.Answering((name, args) => null));
            });
            var stream = container.Resolve<ITemporaryMetadataService>().CreateMetadataThread(new Device("ACCC00000071"));

            Assert.True(Task.Run(stream.Dispose).Wait(TimeSpan.FromSeconds(10)));
        }
    }
}
