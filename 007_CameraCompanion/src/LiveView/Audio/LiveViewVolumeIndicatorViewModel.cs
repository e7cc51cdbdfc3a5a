/*
 * Mutes live-view audio while a door station call is in progress and restores it once no calls
 * remain, and switches audio off while the push-to-talk microphone is on for cameras without
 * active echo cancellation. The constructor subscribes to all three sources, so handling starts as
 * soon as the single instance is built. The automaticallyMuted flag is the only state shared by
 * Mute and Unmute.
 */
namespace CameraCompanion.LiveView.Audio
{
    using System;
    using System.Threading.Tasks;

    using Telvonex.Core.DependencyInjection;

    using CameraCompanion.LiveView.Audio.Private;
    using CameraCompanion.LiveView.DoorStation;
    using CameraCompanion.LiveView.Private;
    using CameraCompanion.LiveView.Private.TwoWayAudio;
    using CameraCompanion.Media.Audio.Volume;

    [SingleInstance]
    internal class LiveViewVolumeIndicatorViewModel : VolumeIndicatorControlViewModel, ILiveViewVolumeIndicatorViewModel
    {
        private readonly IIsEchoCancellationSupportedCache isEchoCancellationSupportedCache;

        /// <summary>
        /// Set only when Mute actually disabled audio, so Unmute restores audio only after a
        /// call-driven mute and leaves a mute that existed before the call in place.
        /// </summary>
        private bool automaticallyMuted;

        public LiveViewVolumeIndicatorViewModel(
            Action<int> updateVolumeAction,
            ILiveViewVolumeSetting volumeSetting,
            ILiveViewMuteSetting muteSetting,
            IDoorStationCallNotifier doorStationCallNotifier,
            IPushToTalkNotifier pushToTalkNotifier,
            IIsEchoCancellationSupportedCache isEchoCancellationSupportedCache)
            : base(updateVolumeAction, volumeSetting, muteSetting)
        {
            this.isEchoCancellationSupportedCache = isEchoCancellationSupportedCache;

            doorStationCallNotifier.FirstCall += this.Mute;
            doorStationCallNotifier.NoMoreCalls += this.Unmute;
            // Each notification starts an asynchronous check whose task is handed to FailOnFaulted
            // instead of being awaited.
            pushToTalkNotifier.PushToTalkActive.Subscribe(e => HandleToggleMicrophoneAsync(e).FailOnFaulted());
        }

        private async Task HandleToggleMicrophoneAsync(ToggleMicrophoneNotification e)
        {
            // With echo cancellation supported and enabled on the notifying camera, playback is
            // left as it is while talking.
            if (await this.isEchoCancellationSupportedCache.IsEchoCancellationSupportedAndEnabledAsync(e.SerialNumber))
            {
                return;
            }

            // Audio follows the microphone in reverse: microphone on disables audio, microphone
            // off enables it again.
            if (e.MicrophoneEnabled)
            {
                this.DisableAudio();
            }
            else
            {
                this.EnableAudio();
            }
        }

        private void Mute(object sender, EventArgs e)
        {
            // Already muted means nothing changes and the flag stays false.
            if (!this.IsMuted)
            {
                this.DisableAudio();
                this.automaticallyMuted = true;
            }
        }

        private void Unmute(object sender, EventArgs e)
        {
            if (this.automaticallyMuted)
            {
                this.EnableAudio();
                this.automaticallyMuted = false;
            }
        }
    }
}
