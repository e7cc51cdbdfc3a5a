/*
 * Video control for the motion detection dialog, adding settable video width and height to the
 * shared contract.
 */
using System.ComponentModel;
using CameraCompanion.Media.Video;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog
{
    internal interface IVmdVideoControlViewModel : IVideoControlViewModel, INotifyPropertyChanged
    {
        double VideoHeight { get; set; }

        double VideoWidth { get; set; }
    }
}
