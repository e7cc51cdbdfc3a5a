namespace Tests.LiveView
{
    using System.Net;
    using Autofac;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices;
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
        private static readonly VapixDevice Device = new VapixDevice("ptz-commands.test", 80, new NetworkCredential("root", "pass"));

        [Fact]
        public void CommandsMoveTheCameraOnlyWhileItsSupportIsSet()
        {
            Tests.Devices.DevicesContainer.SetUp(Device.Address);
            var builder = new ContainerBuilder();
            builder.RegisterAssemblyTypes(typeof(IPtzClient).Assembly).Where(t => t.Namespace == "Telvonex.Vapix.Ptz").AsImplementedInterfaces();
            var ptzClient = builder.Build().Resolve<IPtzClient>();
            var camera = new Camera(new SerialNumber("ACCC8E000001"), 0);
            var commands = new MechanicalPtzCommands(camera, new PtzService(ptzClient, new Converter(), null));
            var source = new VapixVideoSource(Device, 0);

            commands.PanTiltCommand.Execute(PtzDirection.Right);
            commands.ZoomCommand.Execute(3);
            var unmoved = ptzClient.GetPtzPositionAsync(source, default).Result;
            Assert.Equal((0f, 0f, 1), (unmoved.Pan, unmoved.Tilt, unmoved.Zoom));

            commands.HasPtzSupport = true;
            commands.PanTiltCommand.Execute(PtzDirection.Right);
            commands.PanTiltCommand.Execute(PtzDirection.Up);
            commands.ZoomCommand.Execute(3);
            var panned = ptzClient.GetPtzPositionAsync(source, default).Result;
            Assert.Equal((1f, 1f, 1), (panned.Pan, panned.Tilt, panned.Zoom));

            commands.HasZoomSupport = true;
            commands.ZoomCommand.Execute(3);
            Assert.Equal(4, ptzClient.GetPtzPositionAsync(source, default).Result.Zoom);
        }

        /// <summary>
        /// Test double of the program's converter (which takes the session's addresses and
        /// credentials): every camera is the test device.
        /// </summary>
        private sealed class Converter : IToVapixDeviceConverter
        {
            public VapixDevice ToVapixDevice(Device device) => Device;

            public VapixVideoSource ToVapixVideoSource(Camera camera) => new VapixVideoSource(Device, (int)camera.VideoSourceIndex);

            public VapixVideoSource ToVapixVideoSource(SerialNumber serialNumber, uint videoSourceIndex) => new VapixVideoSource(Device, (int)videoSourceIndex);
        }
    }
}
