/*
 * Abstract view model for a volume indicator. It keeps a volume level and a mute flag, mirrors
 * both into read-write settings, and passes each volume change to the injected callback. Muting
 * remembers the old level and then sets the volume to 0, and unmuting restores that level;
 * MuteCommand toggles between the two. The visibility, size and tooltip properties are computed
 * from Volume and IsMuted and are refreshed by a full property-changed notification.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CameraCompanion.Properties;
using Common.Settings;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Media.Audio.Volume
{
    internal abstract class VolumeIndicatorControlViewModel : ViewModelBase, IVolumeIndicatorControlViewModel
    {
        private readonly Action<int> updateVolumeAction;
        private readonly IReadWriteSetting<int> volumeSetting;
        private readonly IReadWriteSetting<bool> muteSetting;
        private int volumeBeforeMuting;

        protected VolumeIndicatorControlViewModel(Action<int> updateVolumeAction, IReadWriteSetting<int> volumeSetting, IReadWriteSetting<bool> muteSetting)
        {
            Parameter.RequiresNotNull(updateVolumeAction);

            this.updateVolumeAction = updateVolumeAction;
            this.volumeSetting = volumeSetting;
            this.muteSetting = muteSetting;

            // Volume is assigned before IsMuted because the Volume setter clears the mute flag, so
            // the other order would lose a stored mute.
            Volume = volumeSetting.Value;
            IsMuted = muteSetting.Value;
            // A stored mute comes with a stored volume of 0, so unmuting after a start returns to
            // the default level.
            volumeBeforeMuting = volumeSetting.DefaultValue;

            MuteCommand = new RelayCommand(ToggleAudio);
        }

        public ICommand MuteCommand { get; }

        public int Volume
        {
            get { return Get<int>(); }
            set
            {
                // Any volume assignment, even one to 0, clears the mute flag first.
                if (IsMuted)
                {
                    IsMuted = false;
                }

                Set(value);

                // The setting is written only when it differs, but the callback below runs on
                // every assignment.
                if (volumeSetting.Value != value)
                {
                    volumeSetting.Value = value;
                }

                updateVolumeAction(value);

                // Manually notify the UI that 'IsMuted' might have been changed in this setter
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsMuted
        {
            get { return Get<bool>(); }
            private set
            {
                Set(value);

                if (muteSetting.Value != value)
                {
                    muteSetting.Value = IsMuted;
                }
            }
        }

        public virtual bool IsEnabled
        {
            get { return true; }
        }

        public Visibility MutedGraphicsVisibility
        {
            get { return IsMuted ? Visibility.Visible : Visibility.Hidden; }
        }

        public Visibility NotMutedGraphicsVisibility
        {
            get { return IsMuted ? Visibility.Hidden : Visibility.Visible; }
        }

        public double VolumeGraphicsSize
        {
            // Scales with volume: 0 gives 0.5, 50 gives 0.75 and 100 gives 1.0.
            get { return (Volume / 200.0) + 0.5; }
        }

        public string MuteButtonToolTip
        {
            get { return IsMuted ? Resources.VolumeIndicatorControlViewModel_Unmute : Resources.VolumeIndicatorControlViewModel_Mute; }
        }

        protected void EnableAudio()
        {
            Volume = volumeBeforeMuting;
            IsMuted = false;
        }

        protected void DisableAudio()
        {
            // Order matters here. The level is saved before it is zeroed, and IsMuted is set last
            // because the Volume setter has just cleared it. Example: at 40, muting stores 40 and
            // sets 0, and unmuting sets 40 again.
            volumeBeforeMuting = Volume;
            Volume = 0;
            IsMuted = true;
        }
        
        private void ToggleAudio()
        {
            if (IsMuted)
            {
                EnableAudio();
            }
            else
            {
                DisableAudio();
            }

            NotifyAllPropertiesChanged();
        }
    }
}
