/*
 * Checks end to end that removing a camera through the camera removal service, and a speaker
 * through the device-and-agent remover, deletes both from the cloud's device list and drops their
 * serial numbers from the signed-in session. Two device hosts are first given product parameters.
 * A program session is then started over a temporary data folder and logs in with both devices,
 * which yields a map from serial number to cloud device id. Cameras and session membership change
 * asynchronously, so the test polls for them instead of asserting at once.
 */
namespace Tests.Devices
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Cameras;
    using CameraCompanion.Configuration;
    using CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.NorraRia.Devices;
    using global::NorraRia.Devices;
    using Tests.Sites;
    using Xunit;

    /// <summary>
    /// Belongs to the Track collection, so xUnit runs it one after another with the other tests of
    /// that collection instead of in parallel.
    /// </summary>
    [Collection("Track")]
    public sealed class RemoveTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temporary folder for the session's data, and Dispose
        /// deletes it recursively afterwards.
        /// </summary>
        private readonly string dataFolder = Directory.CreateTempSubdirectory("remove").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        [Fact]
        public async Task ARemovedCameraAndSpeakerLeaveTheCloudAndTheSession()
        {
            // The product type parameter set on each host is what the Speaker assertion below
            // depends on; the speaker host also gets a short product name.
            DevicesContainer.SetUp("remove-camera.test").Parameters["Brand.ProdType"] = "Network Camera";
            var speakerHost = DevicesContainer.SetUp("remove-speaker.test");
            speakerHost.Parameters["Brand.ProdType"] = "Network Speaker";
            speakerHost.Parameters["Brand.ProdShortName"] = "C1310";
            var ct = CancellationToken.None;
            await using var session = await ProgramSession.StartAsync(dataFolder);
            var ids = await session.LogInWithDevicesAsync(("ACCC00000092", "remove-camera.test"), ("ACCC00000093", "remove-speaker.test"));
            var devices = session.Resolve<IDeviceService>();
            Assert.True(devices.TryGetDevice((global::Common.SerialNumber)"ACCC00000093", out var speaker));
            Assert.Equal(ProductType.Speaker, speaker.ProductType);
            var cameras = session.Resolve<ICameraService>();
            // The camera appears only after the session has processed the device. This loop polls
            // up to 100 times at 50 ms, about 5 seconds, before Assert.Single requires exactly one
            // camera.
            for (var i = 0; i < 100 && cameras.GetCamerasForDevice((global::Common.SerialNumber)"ACCC00000092").Count == 0; i++)
            {
                await Task.Delay(50);
            }

            var camera = Assert.Single(cameras.GetCamerasForDevice((global::Common.SerialNumber)"ACCC00000092"));

            // Each removal has a 30-second limit, so a hang ends in a TimeoutException instead of
            // blocking the test, and each removal must report true.
            Assert.True(await session.Resolve<IRemoveCameraService>().RemoveCameraAsync(camera, new RemoveCameraOptions(false), ct).WaitAsync(TimeSpan.FromSeconds(30)));
            Assert.True(await session.Resolve<INorraRiaDeviceRemover>().RemoveDeviceAndAgentAsync(speaker.SerialNumber, speaker.AgentId, ct).WaitAsync(TimeSpan.FromSeconds(30)));

            foreach (var id in ids.Values)
            {
                // A removed device must no longer be readable from the cloud: looking it up by its
                // id has to return an error.
                Assert.True((await session.Resolve<IDevicesClient>().GetDeviceAsync(id, ct)).HasError);
            }

            // Leaving the session is asynchronous too. Polling stops once no serial number is
            // still in the session, or after the same 5-second cap.
            for (var i = 0; i < 100 && ids.Keys.Any(s => devices.IsSerialNumberInSession((global::Common.SerialNumber)s)); i++)
            {
                await Task.Delay(50);
            }

            Assert.DoesNotContain(ids.Keys, s => devices.IsSerialNumberInSession((global::Common.SerialNumber)s));
        }
    }
}
