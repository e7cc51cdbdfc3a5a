/*
 * Sizes the attached element to the video surface, swapping width and height when the video
 * transformation matrix is a quarter-turn rotation. A change to either property recomputes the
 * size. A matrix change first updates the isFlipped flag and then resizes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    // The image from the video stream is sometimes flipped horizontally by the camera. So to make the video
    // surface preview correct we need to check if the camera has flipped either the height or width.
    internal sealed class ResizeBasedOnVideoSurfaceBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// A default size of NaN leaves the element's WPF Width and Height on Auto until a real
        /// surface size is set.
        /// </summary>
        public static readonly DependencyProperty VideoSurfaceSizeProperty =
            DependencyProperty.RegisterAttached(
                "VideoSurfaceSize",
                typeof(Size),
                typeof(ResizeBasedOnVideoSurfaceBehavior),
                new PropertyMetadata(new Size(double.NaN, double.NaN), VideoSurfaceSizeChangedCallback));

        public static readonly DependencyProperty VideoTransformationMatrixProperty =
            DependencyProperty.RegisterAttached(
                "VideoTransformationMatrix",
                typeof(Matrix),
                typeof(ResizeBasedOnVideoSurfaceBehavior),
                new PropertyMetadata(Matrix.Identity, VideoTransformationMatrixChangedCallback));

        private bool isFlipped;

        public Size VideoSurfaceSize
        {
            get => (Size)GetValue(VideoSurfaceSizeProperty);
            set => SetValue(VideoSurfaceSizeProperty, value);
        }

        public Matrix VideoTransformationMatrix
        {
            get => (Matrix)GetValue(VideoTransformationMatrixProperty);
            set => SetValue(VideoTransformationMatrixProperty, value);
        }

        private static void VideoSurfaceSizeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ResizeBasedOnVideoSurfaceBehavior)d).UpdateSize();
        }

        private static void VideoTransformationMatrixChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ResizeBasedOnVideoSurfaceBehavior)d).UpdateVideoTransformationMatrix();
        }

        private void UpdateVideoTransformationMatrix()
        {
            // M12=1 with M21=-1 is the off-diagonal pattern of a +90 degree rotation, and the
            // reversed signs give -90 degrees. Under either one, a 1920x1080 surface becomes 1080
            // wide and 1920 tall.
            if (IsAlmostEqual(VideoTransformationMatrix.M12, 1) && IsAlmostEqual(VideoTransformationMatrix.M21, -1))
            {
                isFlipped = true;
            }

            if (IsAlmostEqual(VideoTransformationMatrix.M12, -1) && IsAlmostEqual(VideoTransformationMatrix.M21, 1))
            {
                isFlipped = true;
            }

            UpdateSize();

            bool IsAlmostEqual(double leftValue, double rightValue)
            {
                return Math.Abs(leftValue - rightValue) <= double.Epsilon;
            }
        }

        /// <summary>
        /// Both property callbacks call this, so it also runs when only the matrix changes.
        /// </summary>
        private void UpdateSize()
        {
            if (isFlipped)
            {
                // The values are swapped because a quarter turn makes the displayed frame's width
                // equal to the surface's height.
                AssociatedObject.Width = VideoSurfaceSize.Height;
                AssociatedObject.Height = VideoSurfaceSize.Width;
            }
            else
            {
                AssociatedObject.Width = VideoSurfaceSize.Width;
                AssociatedObject.Height = VideoSurfaceSize.Height;
            }
        }
    }
}
