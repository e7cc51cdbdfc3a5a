/*
 * Represents one frame in a frame-by-frame strip, with its picture, capture time and position, and
 * builds the offset and tooltip texts from the current position. The offset texts call the
 * current-position delegate on each read, so they match the position at the moment they are read.
 * The navigate command passes this item's position to the navigation delegate, and does so only
 * when a picture is present. All values are taken from the parameters object once, in the
 * constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Properties;

namespace CameraCompanion.Recordings.Investigation.Private
{
    [SuppressMessage("Ordering Rules", "SA1201", Justification = "Allowed")]
    internal class FrameItemViewModel : ViewModelBase, IFrameItemViewModel
    {
        private readonly Func<int> getCurrentPosition;
        private readonly Action<int> navigateToFrameAction;
        private readonly string timeFormat;

        public FrameItemViewModel(FrameItemParameters parameters)
        {
            Parameter.RequiresNotNull(parameters, "parameters");

            Frame = parameters.Frame;
            FrameTime = parameters.FrameTime;
            timeFormat = parameters.TimeFormat;
            Position = parameters.Position;

            navigateToFrameAction = parameters.NavigateToFrameAction;
            getCurrentPosition = parameters.GetCurrentPosition;
            NavigateToFrameCommand = new RelayCommand(NavigateToFrame);
        }

        public ICommand NavigateToFrameCommand { get; }

        public BitmapSource Frame { get; }

        public DateTime FrameTime { get; }

        public int Position { get; }

        public string PositionOffsetText
        {
            get
            {
                // Positive offsets get an explicit plus sign, so Position 12 against current
                // position 10 gives offset 2, which is formatted with "+2" and the plural
                // resource.
                var frameOffset = Position - getCurrentPosition();

                if (frameOffset > 0)
                {
                    return frameOffset == 1 ? 
                        Resources.FrameByFrame_Frame.FormatUI("+" + frameOffset) :
                        Resources.FrameByFrame_Frames.FormatUI("+" + frameOffset);
                }

                // Zero and negative offsets land here. -1 uses the singular resource, while 0 and
                // -3 use the plural one, and the minus sign comes from the number itself.
                return frameOffset == -1 ? 
                    Resources.FrameByFrame_Frame.FormatUI(frameOffset) :
                    Resources.FrameByFrame_Frames.FormatUI(frameOffset);
            }
        }

        public bool HasImageFrame => Frame != null;

        public string TimeText
        {
            get
            {
                // FrameTime is converted to local time before it is formatted, so it is displayed
                // in the machine's time zone using the format string from the parameters.
                var utcTime = FrameTime;
                utcTime = utcTime.ToLocalTime();

                return utcTime.ToString(timeFormat, CultureInfo.CurrentCulture);
            }
        }

        public string ToolTipText
        {
            get
            {
                // Positive offsets pick the forward resources and negative offsets pick the back
                // resources with the absolute value, so -3 is formatted as 3 with
                // FrameItem_ToolTipBack. An offset of 0 returns an empty string.
                var offset = Position - getCurrentPosition();
                if (offset > 0)
                {
                    if (offset == 1)
                    {
                        return string.Format(CultureInfo.CurrentCulture, Resources.FrameItem_ToolTipOneForward, offset);
                    }

                    return string.Format(CultureInfo.CurrentCulture, Resources.FrameItem_ToolTipForward, offset);
                }

                if (offset < 0)
                {
                    if (offset == -1)
                    {
                        return string.Format(CultureInfo.CurrentCulture, Resources.FrameItem_ToolTipOneBack, Math.Abs(offset));
                    }

                    return string.Format(CultureInfo.CurrentCulture, Resources.FrameItem_ToolTipBack, Math.Abs(offset));
                }

                return string.Empty;
            }
        }

        private void NavigateToFrame()
        {
            // An item with no picture ignores the command, so no navigation happens for a missing
            // frame.
            if (HasImageFrame)
            {
                navigateToFrameAction(Position);
            }
        }
    }
}
