using System;
using System.Reactive.Linq;
using CameraCompanion.Media.StreamingSessions;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.Bitrate
{
    /// <summary>
    /// The bitrate, in kbit/s, that one video measures (its data rate is in bytes per second).
    /// </summary>
    internal class BitrateViewModel : ViewModelBase, IBitrateViewModel
    {
        public BitrateViewModel(VideoId videoId, IObservableDataRate dataRates)
        {
            dataRates
                .Where(dataRate => dataRate.VideoId.Equals(videoId))
                .Subscribe(dataRate => this.Bitrate = dataRate.DataRate * 8 / 1000);
        }

        public double Bitrate
        {
            get => Get<double>();
            private set => Set(value);
        }
    }
}
