/*
 * Holds a stream's video transformation matrix as a flat sequence of doubles, stored as given.
 */
using System.Collections.Generic;

namespace CameraCompanion.Media.Streaming
{
    public class VideoInformation
    {
        public VideoInformation(IEnumerable<double> videoTransformationMatrix)
        {
            VideoTransformationMatrix = videoTransformationMatrix;
        }

        public IEnumerable<double> VideoTransformationMatrix { get; private set; }
    }
}
