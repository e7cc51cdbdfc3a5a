/*
 * Declares mapping a video element exception or an InvalidOperationException to an ActualState
 * error value.
 */
using System;
using TelvonexVideoElementLib;

namespace CameraCompanion.Media.Video
{
    internal interface IVideoExceptionHandler
    {
        ActualState GetErrorStateForException(TelvonexVideoException videoException);
        ActualState GetErrorStateForException(InvalidOperationException exception);
    }
}
