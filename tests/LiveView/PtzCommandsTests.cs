/*
 * Drives the live view's mechanical PTZ commands and the PTZ service's presets against a device
 * host, and reads the camera's position back through the real PTZ client. The client is resolved
 * from an Autofac container holding the PTZ namespace's types. The service reaches the host
 * through a converter double that maps every camera and serial to the one test device. The first
 * test shows the commands do nothing until HasPtzSupport is set and that zoom also needs
 * HasZoomSupport; the second saves a preset, moves away and returns.
 */
namespace Tests.LiveView
{
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices;
    using CameraCompanion.LiveView.MechanicalPtz;
    using CameraCompanion.LiveView.MechanicalPtz.Private;
    using global::Common;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Ptz;
    using Xunit;

    /// <summary>
    /// The live view's mechanical PTZ commands, through the program's PTZ service, move the camera
    /// that the Vapix stand-in keeps.
    /// </summary>
    public class PtzCommandsTests
    {
        /// <summary>
        /// Address and credentials of the device the first test sets up a host for.
        /// </summary>
        private static readonly VapixDevice Device = new VapixDevice("ptz-commands.test", 80, new NetworkCredential("root", "pass"));

        [Fact]
        public void CommandsMoveTheCameraOnlyWhileItsSupportIsSet()
        {
            Tests.Devices.DevicesContainer.SetUp(Device.Address);
            var builder = new ContainerBuilder();
            // Only concrete types from the PTZ namespace are registered, so IPtzClient resolves to
            // the real client.
            builder.RegisterAssemblyTypes(typeof(IPtzClient).Assembly).Where(t => t.Namespace == "Telvonex.Vapix.Ptz").AsImplementedInterfaces();
            var ptzClient = builder.Build().Resolve<IPtzClient>();
            var camera = new Camera(new SerialNumber("ACCC8E000001"), 0);
            var commands = new MechanicalPtzCommands(camera, new PtzService(ptzClient, new Converter(Device), null));
            var source = new VapixVideoSource(Device, 0);

            commands.PanTiltCommand.Execute(PtzDirection.Right);
            commands.ZoomCommand.Execute(3);
            // Without PTZ support neither pan nor zoom moves the camera, which stays at pan 0,
            // tilt 0, zoom 1.
            var unmoved = ptzClient.GetPtzPositionAsync(source, default).Result;
            Assert.Equal((0f, 0f, 1), (unmoved.Pan, unmoved.Tilt, unmoved.Zoom));

            commands.HasPtzSupport = true;
            commands.PanTiltCommand.Execute(PtzDirection.Right);
            commands.PanTiltCommand.Execute(PtzDirection.Up);
            commands.ZoomCommand.Execute(3);
            // With PTZ support, Right steps pan to 1 and Up steps tilt to 1. Zoom stays at 1
            // because zoom has its own support flag.
            var panned = ptzClient.GetPtzPositionAsync(source, default).Result;
            Assert.Equal((1f, 1f, 1), (panned.Pan, panned.Tilt, panned.Zoom));

            commands.HasZoomSupport = true;
            commands.ZoomCommand.Execute(3);
            // Zoom is relative on this host: the zoom of 1 plus 3 gives 4.
            Assert.Equal(4, ptzClient.GetPtzPositionAsync(source, default).Result.Zoom);
        }

        [Fact]
        public async Task GoingToAPresetMovesTheCameraToWhereThePresetWasSaved()
        {
            var device = new VapixDevice("ptz-presets.test", 80, new NetworkCredential("root", "pass"));
            Tests.Devices.DevicesContainer.SetUp(device.Address);
            var builder = new ContainerBuilder();
            builder.RegisterAssemblyTypes(typeof(IPtzClient).Assembly).Where(t => t.Namespace == "Telvonex.Vapix.Ptz").AsImplementedInterfaces();
            var ptzClient = builder.Build().Resolve<IPtzClient>();
            var ptz = new PtzService(ptzClient, new Converter(device), null);
            // The converter double maps only by video source index, so CameraId.None still reaches
            // the test device.
            var camera = new PtzDevice(CameraId.None, new SerialNumber("ACCC8E000002"), 0);
            var source = new VapixVideoSource(device, 0);
            // Before the preset is saved, the camera is at pan 1, tilt 0 and zoom 1 + 2 = 3.
            await ptzClient.MoveAsync(source, PtzDirection.Right, default);
            await ptzClient.ZoomAsync(source, 2, default);

            await ptz.AddPresetAsync(camera, "Door", default);
            await ptzClient.MoveAsync(source, PtzDirection.Up, default);
            // The preset is found by its name among the client's key/value pairs, and its key is
            // what GotoPresetAsync takes. Moving Up set tilt to 1, so landing back at pan 1, tilt
            // 0, zoom 3 shows the preset kept the whole position.
            await ptz.GotoPresetAsync(camera, (await ptzClient.GetPresetsAsync(source, default)).Single(p => p.Value == "Door").Key, default);

            var position = await ptzClient.GetPtzPositionAsync(source, default);
            Assert.Equal((1f, 0f, 3), (position.Pan, position.Tilt, position.Zoom));
        }

        /// <summary>
        /// Test double of the program's converter (which takes the session's addresses and
        /// credentials): every camera is the test device.
        /// </summary>
        private sealed class Converter : IToVapixDeviceConverter
        {
            private readonly VapixDevice device;

            public Converter(VapixDevice device) => this.device = device;

            /// <summary>
            /// Both ToVapixVideoSource overloads keep the requested video source index and only
            /// substitute the device.
            /// </summary>
            public VapixDevice ToVapixDevice(Device device) => this.device;

            public VapixVideoSource ToVapixVideoSource(Camera camera) => new VapixVideoSource(this.device, (int)camera.VideoSourceIndex);

            public VapixVideoSource ToVapixVideoSource(SerialNumber serialNumber, uint videoSourceIndex) => new VapixVideoSource(this.device, (int)videoSourceIndex);
        }
    }
}
