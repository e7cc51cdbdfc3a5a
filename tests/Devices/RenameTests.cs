/*
 * Checks that renaming a camera through the program's rename service changes the name in the
 * cloud's device record and on the device itself, where both the Bonjour and the UPnP friendly
 * names must take the new name. The session starts with the error overlay replaced by a double
 * that answers every call with null.
 */
namespace Tests.Devices
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationWindow.Error;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices.Name;
    using global::NorraRia.Devices;
    using Tests.Recordings;
    using Tests.Sites;
    using Xunit;

    [Collection("Track")]
    public sealed class RenameTests : IDisposable
    {
        private readonly string dataFolder = Directory.CreateTempSubdirectory("rename").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        [Fact]
        public async Task RenamedCameraHasItsNewNameInTheCloudAndOnTheDevice()
        {
            const string serial = "ACCC8E000091";
            var host = DevicesContainer.SetUp("rename.test");
            var ct = CancellationToken.None;
            // The main window's error overlay (WPF, which does not load here) shows nothing.
            await using var session = await ProgramSession.StartAsync(dataFolder, replace: b => b.RegisterInstance(Double<IErrorOverlayService>.Answering((name, args) => null)));
            var id = await session.LogInWithDeviceAsync(serial, "Gate", "rename.test");
            var cameras = session.Resolve<ICameraService>();
            // The camera list fills in asynchronously, so this waits up to 100 × 50 ms for the
            // device's camera to appear.
            for (var i = 0; i < 100 && cameras.GetCamerasForDevice((global::Common.SerialNumber)serial).Count == 0; i++)
            {
                await Task.Delay(50);
            }

            var camera = Assert.Single(cameras.GetCamerasForDevice((global::Common.SerialNumber)serial));

            // TryRenameAsync must report success within 20 seconds; WaitAsync turns a hang into a
            // TimeoutException.
            Assert.True(await session.Resolve<IRenameCameraService>().TryRenameAsync(camera, "Back door", ct).WaitAsync(TimeSpan.FromSeconds(20)));

            Assert.Equal("Back door", (await session.Resolve<IDevicesClient>().GetDeviceAsync(id, ct)).Data.Name);
            // Comparing a tuple checks both discovery names in one assertion, so a failure shows
            // both values.
            Assert.Equal(("Back door", "Back door"), (host.Parameters["Network.Bonjour.FriendlyName"], host.Parameters["Network.UPnP.FriendlyName"]));
        }
    }
}
