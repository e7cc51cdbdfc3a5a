/*
 * View model exposing the playback position as display text.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Private
{
    internal interface IPlaybackPositionViewModel : IViewModelBase, INotifyPropertyChanged
    {
        string PositionText { get; }
    }
}
