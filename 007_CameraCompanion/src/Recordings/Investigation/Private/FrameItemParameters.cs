/*
 * Immutable data used to build one frame item: its index, timestamp, optional image and time
 * format, and callbacks to navigate to a frame and read the current frame. Frame items can change
 * the shared position only through these callbacks.
 */
using System;
using System.Windows.Media.Imaging;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Investigation.Private
{
    internal class FrameItemParameters
    {
        public FrameItemParameters(
            int position,
            DateTime frameTime,
            Action<int> navigateToFrameAction,
            Func<int> getCurrentPosition,
            BitmapSource frame = null,
            string timeFormat = null)
        {
            // Placeholder items reuse the current position, which is never negative, so this check
            // passes for them too.
            Parameter.Requires(position >= 0, nameof(position));
            Parameter.RequiresNotNull(navigateToFrameAction, nameof(navigateToFrameAction));
            Parameter.RequiresNotNull(getCurrentPosition, nameof(getCurrentPosition));
            
            Position = position;
            FrameTime = frameTime;
            TimeFormat = timeFormat;
            NavigateToFrameAction = navigateToFrameAction;
            GetCurrentPosition = getCurrentPosition;
            Frame = frame;
        }

        public int Position { get; private set; }

        /// <summary>
        /// Null for placeholder thumbnail items, which are built without an image.
        /// </summary>
        public BitmapSource Frame { get; private set; }

        public DateTime FrameTime { get; private set; }

        /// <summary>
        /// Null for thumbnails, and also when the culture has no time pattern with seconds.
        /// </summary>
        public string TimeFormat { get; private set; }

        public Action<int> NavigateToFrameAction { get; private set; }

        public Func<int> GetCurrentPosition { get; private set; }
    }
}
