/*
 * Adds three live camera view model doubles to the live cameras service: two video sources of one
 * device and one source of another device. It then selects source 1 of the first device and
 * afterwards an unknown device. The first selection must remain, both as the selected camera and
 * in the stored setting. The dispatcher and log-out doubles answer null to every call.
 */
namespace Tests.LiveView
{
    using Autofac;
    using CameraCompanion.Cameras;
    using CameraCompanion.LiveView;
    using CameraCompanion.LiveView.Private.Settings;
    using CameraCompanion.Sites.LogIn;
    using global::Common;
    using Telvonex.UI.UIDispatcher;
    using Tests.Cameras;
    using Tests.Recordings;
    using Xunit;

    /// <summary>
    /// Selecting a live view camera by device and video source, through the program's live camera
    /// and selection services: an unknown device leaves the selection, which is kept for the next start.
    /// </summary>
    public class CameraSelectionTests
    {
        [Fact]
        public void TheVideoSourceOfTheDeviceIsSelectedAndKept()
        {
            var container = ProgramContainer.Build(b =>
            {
                b.RegisterInstance(Double<IDispatcherService>.Answering((name, args) => null));
                b.RegisterInstance(Double<ILogOutService>.Answering((name, args) => null));
            });
            var live = container.Resolve<ILiveCamerasService>();
            var door = new SerialNumber("ACCC8E000010");
            // The third camera shares index 1 with the second but has another serial number, so a
            // match must check both.
            var cameras = new[] { new Camera(door, 0), new Camera(door, 1), new Camera(new SerialNumber("ACCC8E000011"), 1) };
            foreach (var camera in cameras)
            {
                // The double answers only get_Camera and get_CameraId; every other member returns
                // null.
                live.Cameras.Add(Double<ILiveCameraViewModel>.Answering((name, args) => name == "get_Camera" ? camera : name == "get_CameraId" ? camera.Id : null));
            }

            var select = container.Resolve<ISelectLiveViewDeviceService>();

            select.SelectCamera(door, 1);
            // No camera in the list has this serial number, so this call must leave the previous
            // selection in place.
            select.SelectCamera(new SerialNumber("ACCC8E000099"), 0);

            Assert.Equal(cameras[1], live.SelectedCamera);
            Assert.Equal(cameras[1].Id, container.Resolve<ISelectedLiveCameraSetting>().Value.CameraId);
        }
    }
}
