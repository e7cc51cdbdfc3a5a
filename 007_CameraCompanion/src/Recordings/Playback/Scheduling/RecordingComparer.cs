using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    internal static class RecordingComparer
    {
        public static bool AreRecordingsOfEqualQuality(Recording x, Recording y)
        {
            return CompareQuality(x, y) == 0;
        }

        /// <summary>
        /// Get recording with highest video quality. In case of equal video quality, the recording 
        /// with the highest priority is returned.
        /// </summary>
        public static Recording GetHighestQualityRecording(IEnumerable<Recording> recordings)
        {
            // The fold keeps the running winner; ties go to priority, and equal priority keeps the
            // earlier recording.
            return recordings.Aggregate(GetHighestQualityRecording);
        }
        
        /// <summary>
        /// Get recording with lowest video quality. In case of equal video quality, the recording 
        /// with the highest priority is returned.
        /// </summary>
        public static Recording GetLowestQualityRecording(IEnumerable<Recording> recordings)
        {
            return recordings.Aggregate(GetLowestQualityRecording);
        }

        /// <summary>
        /// Get recording with highest priority.
        /// </summary>
        public static Recording GetHighestPriorityRecording(IEnumerable<Recording> recordings)
        {
            return recordings.Aggregate(GetHighestPriorityRecording);
        }
        
        private static Recording GetHighestQualityRecording(Recording x, Recording y)
        {
            Parameter.RequiresNotNull(x, "x");
            Parameter.RequiresNotNull(y, "y");

            int qualityCompare = CompareQuality(x, y);

            if (qualityCompare == 0)
            {
                return GetHighestPriorityRecording(x, y);
            }

            // Ties cannot reach here, so the 0 in >= 0 changes nothing.
            return qualityCompare >= 0 ? x : y;
        }

        private static Recording GetLowestQualityRecording(Recording x, Recording y)
        {
            Parameter.RequiresNotNull(x, "x");
            Parameter.RequiresNotNull(y, "y");

            var qualityCompare = CompareQuality(x, y);

            if (qualityCompare == 0)
            {
                return GetHighestPriorityRecording(x, y);
            }

            return qualityCompare <= 0 ? x : y;
        }

        private static Recording GetHighestPriorityRecording(Recording x, Recording y)
        {
            // On equal priority the first argument wins, so in a fold the earlier recording is
            // kept.
            return ComparePriority(x, y) >= 0 ? x : y;
        }

        /// <summary>
        /// Represents ordering of qualities. return -1 if first recording is less visually appealing.
        /// Return 0 if both recordings are of same visual quality. Return 1 if first recording
        /// is of higher visual quality.
        /// </summary>
        private static int CompareQuality(Recording x, Recording y)
        {
            Parameter.RequiresNotNull(x, "x");
            Parameter.RequiresNotNull(y, "y");

            // Quality is pixel count first, then frame rate; for example, 1920x1080 beats 1280x720
            // whatever the frame rates are.
            var xPixels = x.Height * x.Width;
            var yPixels = y.Height * y.Width;

            if (xPixels == yPixels)
            {
                return x.FrameRate.CompareTo(y.FrameRate);
            }

            return xPixels.CompareTo(yPixels);
        }

        /// <summary>
        /// Represents ordering of priority. Return -1 if first recording has lower priority.
        /// Return 0 if both recordings are of same priority. Return 1 if first recording
        /// has higher priority.
        /// </summary>
        private static int ComparePriority(Recording x, Recording y)
        {
            Parameter.RequiresNotNull(x, "x");
            Parameter.RequiresNotNull(y, "y");

            return GetPriority(x).CompareTo(GetPriority(y));
        }

        /// <summary>
        /// Int value that represents the clipPriority of recording. Higher value = higher priority
        /// </summary>
        private static int GetPriority(Recording recording)
        {
            // Optimized ranks above Continuous, which ranks above Motion; any other category ranks
            // lowest with 0.
            switch (recording.RecordingCategory)
            {
                case RecordingCategory.Continuous:
                    return 2;
                case RecordingCategory.Motion:
                    return 1;
                case RecordingCategory.Optimized:
                    return 3;
                default:
                    return 0;
            }
        }
    }
}
