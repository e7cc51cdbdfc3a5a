using CameraCompanion.Media.Recorded.Private;
using Telvonex.Dewarp;
using Xunit;

namespace Tests.Recordings
{
    /// <summary>
    /// Where the dewarped snapshot of a fisheye frame looks, as its dewarp data point it. (The
    /// snapshot itself is a WPF bitmap, which does not run here, so the pixels are checked.)
    /// </summary>
    public class DewarpSnapshotTests
    {
        private const int Width = 64;
        private const int Height = 48;

        [Theory]
        [InlineData(0, 0, 32, 24)]
        [InlineData(0, System.Math.PI / 4, 32, 36)]
        [InlineData(System.Math.PI / 2, System.Math.PI / 4, 20, 24)]
        public void TheViewsCenterComesFromWherePanAndTiltPoint(double pan, double tilt, int x, int y)
        {
            var view = Dewarp(new DewarpData(pan, tilt, System.Math.PI / 2));

            var (sourceX, sourceY) = Source(view[(Height / 2 * Width) + (Width / 2)]);
            Assert.InRange(sourceX, x - 1, x + 1);
            Assert.InRange(sourceY, y - 1, y + 1);
        }

        [Fact]
        public void ANarrowerFieldOfViewZoomsInAndRaysPastTheLensCircleStayEmpty()
        {
            var wide = Dewarp(new DewarpData(0, 0, System.Math.PI / 2));
            var narrow = Dewarp(new DewarpData(0, 0, System.Math.PI / 4));
            var rightOfCenter = (Height / 2 * Width) + 48;
            Assert.True(Source(narrow[rightOfCenter]).X < Source(wide[rightOfCenter]).X);

            // Tilted to the rim, the lower half of the view looks past the lens's 180 degrees.
            var rim = Dewarp(new DewarpData(0, System.Math.PI / 2, System.Math.PI / 2));
            Assert.NotEqual(0, rim[Width / 2]);
            Assert.Equal(0, rim[((Height - 1) * Width) + (Width / 2)]);
        }

        /// <summary>Each frame pixel holds its own index plus one, so an empty pixel reads 0.</summary>
        private static int[] Dewarp(DewarpData dewarpData)
        {
            var frame = new int[Width * Height];
            for (var i = 0; i < frame.Length; i++)
            {
                frame[i] = i + 1;
            }

            return DewarpSnapshotHelper.Dewarp(frame, Width, Height, dewarpData);
        }

        private static (int X, int Y) Source(int pixel) => ((pixel - 1) % Width, (pixel - 1) / Width);
    }
}
