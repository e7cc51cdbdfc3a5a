/*
 * Sets an Image's Stretch, StretchDirection and maximum size so that a snapshot is displayed
 * according to the chosen fill mode. Fill compares the area's orientation with the video's, and
 * any unlisted mode throws ArgumentOutOfRangeException.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.MediaEngine.Streaming.Data;

namespace Telvonex.MediaEngine.UI
{
    public static class SnapshotHelper
    {
        public static void UpdateSnapshotImage(
            this Image image,
            FillMode fillMode,
            Size areaSize,
            Size videoSize)
        {
            switch (fillMode)
            {
                // The maximum size caps the image at the video's own size, so Uniform can shrink
                // it but never enlarge it beyond that. StretchDirection is not set here and keeps
                // its earlier value.
                case FillMode.Fit:
                    image.Stretch = Stretch.Uniform;
                    image.MaxHeight = videoSize.Height;
                    image.MaxWidth = videoSize.Width;

                    break;
                case FillMode.Stretch:
                    image.MaxHeight = double.PositiveInfinity;
                    image.MaxWidth = double.PositiveInfinity;
                    image.Stretch = Stretch.Uniform;
                    image.StretchDirection = StretchDirection.Both;

                    break;
                case FillMode.Fill:
                    image.MaxHeight = double.PositiveInfinity;
                    image.MaxWidth = double.PositiveInfinity;
                    image.StretchDirection = StretchDirection.Both;
                    // Area 800x600 (ratio 1.33) with video 720x1280 (ratio 0.56) is a mismatch and
                    // gets Uniform. An exact ratio of 1 counts as neither orientation and gets
                    // UniformToFill.
                    var videoAspectRatio = videoSize.Width / videoSize.Height;
                    var aspectRatio = areaSize.Width / areaSize.Height;

                    // Chose Fit when the aspect ratio (orientation, portrait / landscape) are opposite
                    if ((aspectRatio < 1 && videoAspectRatio > 1) ||
                        (aspectRatio > 1 && videoAspectRatio < 1))
                    {
                        image.Stretch = Stretch.Uniform;
                    }
                    else
                    {
                        image.Stretch = Stretch.UniformToFill;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(fillMode));
            }
        }
    }
}
