/*
 * Plays a looping ringtone on one shared SoundPlayer for any number of requesters, stopping only
 * when the last one withdraws. The stream comes from a custom ringtone file when the setting
 * differs from its default and the file repository supplies one, otherwise from an embedded
 * resource. A mediator message reloads the stream and, if anyone is still requesting, restarts
 * playback with the new sound.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Media;

    using Configuration;

    using Telvonex.Core.Contracts;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Logging.Private;
    using global::Common.Mediating;
    using global::Common.Settings;

    [SingleInstance]
    internal class SoundService : ISoundService
    {
        private const string IncomingCallSoundPath = "/RalreNor;Component/Resources/call.wav";

        private readonly IDoorStationIncomingCallRingToneSetting doorStationRingtoneFileSetting;
        private readonly IDoorStationClientFileRepository doorStationClientFileRepository;

        private readonly SoundPlayer player = new SoundPlayer();
        /// <summary>
        /// Requesters currently wanting the ringtone; one is added only after playback starts, and
        /// a duplicate counts once.
        /// </summary>
        private readonly ISet<object> soundRequesters = new HashSet<object>();

        public SoundService(
            IDoorStationIncomingCallRingToneSetting doorStationRingtoneFileSetting,
            IDoorStationClientFileRepository doorStationClientFileRepository,
            IMediator mediator)
        {
            this.doorStationRingtoneFileSetting = doorStationRingtoneFileSetting;
            this.doorStationClientFileRepository = doorStationClientFileRepository;

            SetPlayerStreamBasedOnSetting();

            mediator.DataObservable<SoundServiceMediatorData>()
                .Subscribe(OnFilenameSettingChanged);
        }

        public void PlayIncomingCallSound(object soundRequester)
        {
            try
            {
                // Rewinds the shared stream so each ring starts from the beginning even after an
                // earlier play.
                player.Stream.Position = 0;
                player.PlayLooping();
                soundRequesters.Add(soundRequester);
            }
            catch (InvalidOperationException e)
            {
                // An unplayable sound is logged and the requester is not recorded.
                Log.Warn($"Sound not playable. {e}");
            }
        }

        public void StopCallSound(object soundRequester)
        {
            soundRequesters.Remove(soundRequester);

            // Other requesters keep the sound going; for example, two panels ringing and one
            // stopping leaves it playing.
            if (soundRequesters.Any())
            {
                return;
            }

            player.Stop();
        }

        public void Dispose()
        {
            player.Dispose();
        }

        private void OnFilenameSettingChanged(SoundServiceMediatorData mediatorData)
        {
            SetPlayerStreamBasedOnSetting();
            
            if (soundRequesters.Any())
            {
                try
                {
                    player.PlayLooping();
                }
                catch (InvalidOperationException e)
                {
                    Log.Warn($"Sound not playable. {e}");
                }
            }
        }

        private void SetPlayerStreamBasedOnSetting()
        {
            // The previous stream is disposed before a new one is assigned, since the player gets
            // a fresh stream on each reload.
            player.Stream?.Dispose();

            if (doorStationRingtoneFileSetting.Value != doorStationRingtoneFileSetting.DefaultValue &&
                doorStationClientFileRepository.TryGetSound(out var stream))
            {
                player.Stream = stream;
            }
            else
            {
                SetDefaultPlayerStream();
            }
        }

        private void SetDefaultPlayerStream()
        {
            var streamInfo = System.Windows.Application.GetResourceStream(new Uri(IncomingCallSoundPath, UriKind.Relative));
            // The embedded resource must exist; the assertion fails otherwise.
            Asserter.Requires(streamInfo != null);
            player.Stream = streamInfo.Stream;
        }
    }
}
