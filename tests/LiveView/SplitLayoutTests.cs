namespace Tests.LiveView
{
    using System.Collections.Immutable;
    using System.Linq;
    using Autofac;
    using CameraCompanion.Cameras;
    using CameraCompanion.LiveView.FullScreen.Private;
    using global::Common;
    using Tests.Cameras;
    using Tests.Recordings;
    using Xunit;

    /// <summary>
    /// The split view's layouts as the program's full screen settings service keeps them: the size
    /// that fits the cameras, a saved layout's cameras, and the saved layout as the next default.
    /// </summary>
    public class SplitLayoutTests
    {
        [Fact]
        public void TheSplitViewOpensInTheLastSavedLayoutThatStillFitsTheCameras()
        {
            var cameras = Enumerable.Range(1, 4).Select(i => new Camera(new SerialNumber("ACCC8E00000" + i), 0)).ToImmutableList();
            var container = ProgramContainer.Build(b => b.RegisterInstance(Double<ICameraService>.Answering((name, args) => name == "get_Cameras" ? cameras : null)));
            var layouts = container.Resolve<IFullScreenSettingsService>();

            Assert.Equal((2u, 2u), (layouts.DefaultSplitRows, layouts.DefaultSplitColumns));
            Assert.Equal(cameras, layouts.GetCameras(2, 2));

            layouts.SaveSplitConfiguration(new[] { cameras[3], cameras[0] }, 1, 2);
            Assert.Equal((1u, 2u), (layouts.DefaultSplitRows, layouts.DefaultSplitColumns));
            Assert.Equal(new[] { cameras[3], cameras[0] }, layouts.GetCameras(1, 2));

            // A 3x3 grid is larger than four cameras need, so the default falls back to 2x2.
            layouts.SaveSplitConfiguration(cameras, 3, 3);
            Assert.Equal((2u, 2u), (layouts.DefaultSplitRows, layouts.DefaultSplitColumns));
        }
    }
}
