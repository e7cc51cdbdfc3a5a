/*
 * Declares the bindable state of one camera's video control, with change notification through
 * INotifyPropertyChanged. This covers requested versus actual playback state, connection URI,
 * volume, audio, quality mode, resolution, error and dewarp flags, and a transformation matrix.
 */
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Media.Status;
using TelvonexVideoElementLib;
using System;
using System.ComponentModel;
using System.Windows;

namespace CameraCompanion.Media.Video
{
    internal interface IVideoControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        Camera Camera { get; }

        string CameraName { get; }

        bool IsStreamingEnabled { get; set; }

        /// <summary>
        /// The two state enums differ: NoChange exists only as a request, while the error values
        /// such as DecoderError exist only as actual states.
        /// </summary>
        RequestedState RequestedState { get; set; }

        ActualState ActualState { get; set; }        
        
        Uri ConnectionUrl { get; }
        
        ICameraStatusControlViewModel CameraStatusControlViewModel { get; }

        int Volume { get; set; }

        H264QualityMode QualityMode { get; set; }

        bool HasAudio { get; set; }

        bool ReuseControl { get; set; }

        // How this may affect the video is dependent on the H264QualityMode of the camera
        Size Resolution { get; set; }

        bool HasStreamingError { get; }

        bool IsDewarpEffectSupported { get; }

        System.Windows.Media.Matrix VideoTransformationMatrix { get; }
    }
}
