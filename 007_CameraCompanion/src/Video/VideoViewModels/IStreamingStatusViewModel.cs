/*
 * Disposable view model holding a settable StreamingStatus with change notification.
 */
using System;
using System.ComponentModel;

namespace CameraCompanion.Video.VideoViewModels
{
    public interface IStreamingStatusViewModel : INotifyPropertyChanged, IDisposable
    {
        StreamingStatus Status { get; set; }
    }
}
