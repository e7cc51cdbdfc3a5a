/*
 * Main playback control adding dewarp data, a high-quality toggle and a check for whether a
 * snapshot can be taken.
 */
using System.ComponentModel;
using Telvonex.Dewarp;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Private
{
    internal interface IMainPlaybackControlViewModel : IPlaybackControlViewModel, INotifyPropertyChanged
    {
        DewarpData DewarpData { get; }

        bool IsHighQualitySelected { get; set; }

        bool CanTakeSnapshot();
    }
}
