/*
 * Holds the frame-rate choice for one stream, where 0 means unlimited. The constructor maps an
 * unlimited initial value to the default rate for the selector, and turns on max mode only when
 * unlimited is supported; GetFrameRate maps back. Example: initial 0 and default 30 with unlimited
 * support give SelectedFrameRate 30, IsMaxFrameRate true and GetFrameRate 0; the same values
 * without that support give 30.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.FrameRate
{
    internal class FrameRateViewModel : ViewModelBase, IFrameRateViewModel
    {
        protected const int UnlimitedFrameRateValue = 0;

        public FrameRateViewModel(FrameRateViewModelParameters frameRateViewModelParameters)
        {
            SelectedFrameRate = frameRateViewModelParameters.InitialFrameRate == UnlimitedFrameRateValue
                ? frameRateViewModelParameters.DefaultFrameRate
                : frameRateViewModelParameters.InitialFrameRate;

            IsMaxFrameRate = frameRateViewModelParameters.IsSupportingUnlimitedFrameRate && frameRateViewModelParameters.InitialFrameRate == UnlimitedFrameRateValue;
            IsSupportingUnlimitedFrameRate = frameRateViewModelParameters.IsSupportingUnlimitedFrameRate;
        }

        public bool IsMaxFrameRate
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Max mode disables the numeric control, so after each set the two flags are
                // opposite.
                IsFrameRateControlEnabled = !value;
                NotifySelectedFrameRate();
            }
        }

        public bool IsFrameRateControlEnabled
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public int SelectedFrameRate
        {
            get => Get<int>();
            set => Set(value);
        }

        public bool IsSupportingUnlimitedFrameRate
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public int GetFrameRate()
        {
            return IsMaxFrameRate ? UnlimitedFrameRateValue : SelectedFrameRate;
        }

        private void NotifySelectedFrameRate()
        {
            var selectedFrameRate = SelectedFrameRate;
            // Passing through 0 raises a change for the selected rate even though it ends where it
            // began, so bindings re-read it after max mode toggles.
            SelectedFrameRate = 0;
            SelectedFrameRate = selectedFrameRate;
        }
    }
}
