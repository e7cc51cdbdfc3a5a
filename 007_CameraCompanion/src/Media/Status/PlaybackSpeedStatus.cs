/*
 * Status that renders a positive playback speed as text, such as "2x" or "1/4x", and flags that a
 * new speed ratio was set.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.Media.Status
{
    internal class PlaybackSpeedStatus : CameraStatusBase
    {
        public PlaybackSpeedStatus(double playbackSpeed)
        {
            Parameter.Requires(playbackSpeed > 0d, "Negative playback speed not allowed.");
            UpdateSpeed(playbackSpeed);
        }

        public string PlaybackSpeedText
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool HasNewSpeedRatio
        {
            get => Get<bool>();
            set => Set(value);
        }

        private void UpdateSpeed(double playbackSpeed)
        {
            if (playbackSpeed >= 1.0)
            {
                PlaybackSpeedText = playbackSpeed + "x";
            }
            else
            {
                // Slower speeds are shown as the next power-of-two fraction at or above them: 0.3
                // fails at 2 (0.6) and passes at 4 (1.2), giving "1/4x"; speeds below 1/16 leave
                // the text unset.
                for (int factor = 2; factor <= 16; factor *= 2)
                {
                    if (playbackSpeed * factor >= 1.0)
                    {
                        PlaybackSpeedText = "1/" + factor + "x";
                        break;
                    }
                }
            }
            HasNewSpeedRatio = true;
        }
    }
}
