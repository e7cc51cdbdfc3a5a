using System;
using System.Reactive.Linq;
using CameraCompanion.Media.StreamingSessions;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.Bitrate
{
    /// <summary>
    /// The storage, in kB per day, that one video needs at the data rate it measures (bytes per
    /// second).
    /// </summary>
    internal class StorageEstimateViewModel : ViewModelBase, IStorageEstimateViewModel
    {
        private static readonly double SecondsPerDay = TimeSpan.FromDays(1).TotalSeconds;

        public StorageEstimateViewModel(VideoId videoId, IObservableDataRate dataRates)
        {
            dataRates
                .Where(dataRate => dataRate.VideoId.Equals(videoId))
                .Subscribe(dataRate => this.EstimatedStoragePerDayInKilobytes = dataRate.DataRate * SecondsPerDay / 1000);
        }

        public double EstimatedStoragePerDayInKilobytes
        {
            get => Get<double>();
            private set => Set(value);
        }
    }
}
