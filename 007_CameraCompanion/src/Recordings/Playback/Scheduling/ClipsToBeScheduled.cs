/*
 * Holds the three clips chosen from one set: the best quality, the worst quality and the highest
 * priority. The same clip may fill several roles, none may be null, and all three are fixed in the
 * constructor.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    public class ClipsToBeScheduled
    {
        public ClipsToBeScheduled(RecordingClip highestQualityClip, RecordingClip lowestQualityClip, RecordingClip highestPriorityClip)
        {
            Parameter.RequiresNotNull(highestQualityClip, "highestQualityClip");
            Parameter.RequiresNotNull(lowestQualityClip, "lowestQualityClip");
            Parameter.RequiresNotNull(highestPriorityClip, "highestPriorityClip");

            HighestQualityClip = highestQualityClip;
            LowestQualityClip = lowestQualityClip;
            HighestPriorityClip = highestPriorityClip;
        }

        public RecordingClip HighestQualityClip { get; private set; }
        public RecordingClip LowestQualityClip { get; private set; }
        public RecordingClip HighestPriorityClip { get; private set; }
    }
}
