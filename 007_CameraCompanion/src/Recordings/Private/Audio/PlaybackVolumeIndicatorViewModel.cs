/*
 * Shows the playback volume indicator, and mutes or restores audio automatically as the playback
 * speed changes. The indicator is enabled only while the playback service reports a speed ratio of
 * exactly 1.0. While loaded, each speed change is handled here. Leaving normal speed while unmuted
 * mutes the audio. Audio comes back at normal speed only when this class did the muting, so a mute
 * the user chose is kept.
 */
using CameraCompanion.Media.Audio.Volume;
using CameraCompanion.Recordings.Playback;
using System;

namespace CameraCompanion.Recordings.Private.Audio
{
    internal class PlaybackVolumeIndicatorViewModel : VolumeIndicatorControlViewModel, IPlaybackVolumeIndicatorViewModel
    {
        private const double NormalSpeedRatio = 1.0;
        private readonly IPlaybackService playbackService;
        /// <summary>
        /// Set only when a speed change caused the mute, so a later return to normal speed knows
        /// whether it may enable audio again.
        /// </summary>
        private bool automaticallyMuted;

        public PlaybackVolumeIndicatorViewModel(Action<int> updateVolumeAction,
            IPlaybackService playbackService,
            IPlaybackVolumeSetting volumeSetting,
            IPlaybackMuteSetting muteSetting)
            : base(updateVolumeAction, volumeSetting, muteSetting)
        {
            this.playbackService = playbackService;
        }
        public override bool IsEnabled => IsPlayingAtNormalSpeed;

        /// <summary>
        /// Exact double equality: a ratio such as 1.0001 counts as not normal, which disables the
        /// control.
        /// </summary>
        private bool IsPlayingAtNormalSpeed => playbackService.SpeedRatio.Equals(NormalSpeedRatio);

        public override void OnLoaded()
        {
            base.OnLoaded();

            // The handler is added here and removed in OnUnloaded, so speed changes are handled
            // only between the two calls.
            playbackService.SpeedRatioChanged += NotifySpeedRatioUpdated;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            playbackService.SpeedRatioChanged -= NotifySpeedRatioUpdated;
        }

        private void NotifySpeedRatioUpdated(object sender, EventArgs e)
        {
            // At most one of the two branches runs, because they test opposite speed states.
            // Example: going to 2x while unmuted mutes the audio and sets the flag, and going back
            // to 1x enables audio and clears it.
            if (!IsPlayingAtNormalSpeed && !IsMuted)
            {
                DisableAudio();
                automaticallyMuted = true;
            }

            if (IsPlayingAtNormalSpeed && automaticallyMuted)
            {
                EnableAudio();
                automaticallyMuted = false;
            }

            // Raised on every speed change, so IsEnabled is re-read even when the mute state did
            // not change.
            NotifyAllPropertiesChanged();
        }
    }
}
