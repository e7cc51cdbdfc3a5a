using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal partial class PrivacyMasksOverlayView : UserControl
    {
        /// <summary>
        /// The smallest mask side, as a fraction of the image, that resizing leaves.
        /// </summary>
        private const double MinimumSize = 0.01;

        /// <summary>
        /// Shows the privacy masks over the video; each is moved by dragging it and resized by its
        /// corner, and sent to the camera when the drag ends.
        /// </summary>
        public PrivacyMasksOverlayView()
        {
            InitializeComponent();
        }

        private void Thumb_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is IRectangularMaskViewModel mask)
            {
                mask.IsSelected = true;
            }
        }

        /// <summary>
        /// The thumb lies on the 1 by 1 canvas, so its changes are already fractions of the image;
        /// the mask is kept inside the image.
        /// </summary>
        private void MoveThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is IRectangularMaskViewModel mask)
            {
                mask.ScaledX = Math.Clamp(mask.ScaledX + e.HorizontalChange, 0, Math.Max(0, 1 - mask.ScaledWidth));
                mask.ScaledY = Math.Clamp(mask.ScaledY + e.VerticalChange, 0, Math.Max(0, 1 - mask.ScaledHeight));
            }
        }

        private void ResizeThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is IRectangularMaskViewModel mask)
            {
                mask.ScaledWidth = Math.Clamp(mask.ScaledWidth + e.HorizontalChange, MinimumSize, Math.Max(MinimumSize, 1 - mask.ScaledX));
                mask.ScaledHeight = Math.Clamp(mask.ScaledHeight + e.VerticalChange, MinimumSize, Math.Max(MinimumSize, 1 - mask.ScaledY));
            }
        }

        private void Thumb_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is RectangularMaskViewModel mask
                && mask.UpdateMaskCommand.CanExecute(null))
            {
                mask.UpdateMaskCommand.Execute(null);
            }
        }
    }
}
