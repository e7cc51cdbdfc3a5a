/*
 * Checks that the program's digital PTZ service reads the default view area lock of the camera's
 * own video source. The device host gets a lock value for each of two sources, and a converter
 * double sends every device to that one host.
 */
namespace Tests.Devices
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices.Ptz;
    using global::Common;
    using Telvonex.Vapix;
    using Tests.Cameras;
    using Tests.Recordings;
    using Xunit;

    /// <summary>
    /// The digital PTZ capabilities as the program's service reads them from the device stand-in.
    /// </summary>
    public class DigitalPtzTests
    {
        [Fact]
        public async Task TheSecondCameraOfADeviceReadsItsOwnViewArea()
        {
            // A new GUID in the address gives this test its own record in the device host, because
            // the host keys its records by address.
            var vapixDevice = new VapixDevice("digital-ptz-test-" + Guid.NewGuid(), 80, null);
            var host = DevicesContainer.SetUp(vapixDevice.Address);
            host.Parameters["Properties.PTZ.DigitalPTZ"] = "yes";
            host.Parameters["PTZ.Various.V1.Locked"] = "true";
            // The camera below has index 1, so the assertion holds only if that index reads V2,
            // which is unlocked; reading V1 would give a locked view area.
            host.Parameters["PTZ.Various.V2.Locked"] = "false";
            // The double answers every call with the same VapixDevice, so the camera's serial
            // number has no effect on which host is asked.
            var container = ProgramContainer.Build(b => b.RegisterInstance(Double<IToVapixDeviceConverter>.Answering((name, args) => vapixDevice)));

            var capabilities = await container.Resolve<IDigitalPtzService>().GetDigitalPtzCapabilitiesAsync(new Camera((SerialNumber)"ACCC8E5E0032", 1), CancellationToken.None);

            Assert.True(capabilities.IsDefaultViewAreaEnabled);
        }
    }
}
