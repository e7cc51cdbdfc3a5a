/*
 * Represents one frame in the frame-by-frame strip: its bitmap, time, position and offset text,
 * tooltip, and a command that navigates to it.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Investigation.Private
{
    internal interface IFrameItemViewModel : IViewModelBase
    {
        ICommand NavigateToFrameCommand { get; }

        BitmapSource Frame { get; }

        DateTime FrameTime { get; }
        int Position { get; }
        string PositionOffsetText { get; }

        /// <summary>
        /// Lets the view tell apart entries that carry a bitmap from those that do not.
        /// </summary>
        bool HasImageFrame { get; }

        string TimeText { get; }
        string ToolTipText { get; }
    }
}
