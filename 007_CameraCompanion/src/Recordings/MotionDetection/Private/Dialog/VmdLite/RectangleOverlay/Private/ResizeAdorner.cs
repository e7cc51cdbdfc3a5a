namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite.RectangleOverlay.Private
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Places four corner thumbs on the adorned element and resizes it on the canvas, keeping it at
    /// least ThumbSize in each dimension.
    /// </summary>
    internal class ResizeAdorner : Adorner
    {
        /// <summary>
        /// This is the minimum width and height the element may shrink to, and it is also the size
        /// of each thumb.
        /// </summary>
        private const double ThumbSize = 15;

        // Resizing adorner uses Thumbs for visual elements. 
        // The Thumbs have built-in mouse input handling.
        private readonly Thumb topLeft;

        private readonly Thumb topRight;

        private readonly Thumb bottomLeft;

        private readonly Thumb bottomRight;

        // To store and manage the adorner's visual children.
        private readonly VisualCollection visualChildren;

        #region Constructor

        public ResizeAdorner(UIElement adornedElement, ControlTemplate template)
            : base(adornedElement)
        {
            // The collection must exist before BuildAdornerCorner runs, because that method adds
            // each thumb to it.
            visualChildren = new VisualCollection(this);

            // Call our private method to initialize the adorners
            // and define the corners for resizing.
            this.BuildAdornerCorner(ref this.topLeft, Cursors.SizeNWSE, template);
            // Diagonal cursors are chosen to match the corner's drag direction.
            this.BuildAdornerCorner(ref this.topRight, Cursors.SizeNESW, template);
            this.BuildAdornerCorner(ref this.bottomLeft, Cursors.SizeNESW, template);
            this.BuildAdornerCorner(ref this.bottomRight, Cursors.SizeNWSE, template);

            // Add handlers for resizing.
            bottomLeft.DragDelta += this.HandleBottomLeft;
            bottomRight.DragDelta += this.HandleBottomRight;
            topLeft.DragDelta += this.HandleTopLeft;
            topRight.DragDelta += this.HandleTopRight;
        }

        #endregion

        #region Override Visual Parts Handling Code

        // Arrange the Adorners.
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Size of the adorned element.
            double desiredWidth = ((FrameworkElement)AdornedElement).ActualWidth;
            // These assume that the adorned element is a FrameworkElement; the cast throws
            // otherwise.
            double desiredHeight = ((FrameworkElement)AdornedElement).ActualHeight;

            // Adorners are positioned on the corners.
            this.topLeft.Arrange(new Rect(-base.ActualWidth / 2, -base.ActualHeight / 2, base.ActualWidth, base.ActualHeight));
            // Each thumb is centred on its corner by offsetting it by half the adorner's own
            // ActualWidth and ActualHeight.
            this.topRight.Arrange(new Rect(desiredWidth - base.ActualWidth / 2, -base.ActualHeight / 2, base.ActualWidth, base.ActualHeight));
            this.bottomLeft.Arrange(new Rect(-base.ActualWidth / 2, desiredHeight - base.ActualHeight / 2, base.ActualWidth, base.ActualHeight));
            this.bottomRight.Arrange(new Rect(desiredWidth - base.ActualWidth / 2, desiredHeight - base.ActualHeight / 2, base.ActualWidth, base.ActualHeight));

            // The adorner takes all the space it was given.
            return finalSize;
        }

        protected override int VisualChildrenCount => visualChildren.Count;

        protected override Visual GetVisualChild(int index)
        {
            return this.visualChildren[index];
        }

        #endregion

        #region Resize Handler Methods

        /// <summary>
        /// Moving the top-left corner shifts the position and changes the size in opposite
        /// directions, so the far edges stay fixed.
        /// </summary>
        private void HandleTopLeft(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = (FrameworkElement)this.AdornedElement;
            // NaN sizes must be replaced first, or the arithmetic below would produce NaN.
            EnforceSize(adornedElement);

            // Calculate the allowable left and up values.
            var currentPosition = new Point(Canvas.GetLeft(adornedElement), Canvas.GetTop(adornedElement));

            // The left/up coordinate shan't be to the right of the right side of the element, nor shall it be more that the width decreased by a ThumbSize.
            var newLeft = RectangleMath.GetValueWithinRange(currentPosition.X + args.HorizontalChange, currentPosition.X + adornedElement.Width - ThumbSize);
            // The lower bound 0 keeps the element inside the canvas. The upper bound keeps at
            // least ThumbSize between the new edge and the opposite edge.
            var newTop = RectangleMath.GetValueWithinRange(currentPosition.Y + args.VerticalChange, currentPosition.Y + adornedElement.Height - ThumbSize);

            var newPosition = new Point(newLeft, newTop);
            Canvas.SetLeft(adornedElement, newPosition.X);
            Canvas.SetTop(adornedElement, newPosition.Y);

            // On resize top and left, the dimensions should be increased based on the old position.
            adornedElement.Width = System.Math.Max(adornedElement.Width + (currentPosition.X - newPosition.X), ThumbSize);
            // The size grows by the distance the edge actually moved after clamping, not by the
            // raw drag delta.
            adornedElement.Height = System.Math.Max(adornedElement.Height + (currentPosition.Y - newPosition.Y), ThumbSize);
        }

        /// <summary>
        /// Only the size changes here; the position stays fixed.
        /// </summary>
        private void HandleBottomRight(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = (FrameworkElement)this.AdornedElement;
            // MaxWidth and MaxHeight are used as the container extent. If they are left at
            // infinity, no upper limit applies.
            EnforceSize(adornedElement);

            var currentPosition = new Point(Canvas.GetLeft(adornedElement), Canvas.GetTop(adornedElement));

            // The width shan't be decreased into the element's left side nor larger than the max Width.
            var newWidth = RectangleMath.GetValueWithinRange(adornedElement.Width + args.HorizontalChange, adornedElement.MaxWidth - currentPosition.X);

            // The height shan't be decreased into the element's top side nor larger than the max Height.
            var newHeight = RectangleMath.GetValueWithinRange(adornedElement.Height + args.VerticalChange, adornedElement.MaxHeight - currentPosition.Y);

            // Always make sure the we have at least enough space for the Thumb.
            adornedElement.Height = System.Math.Max(newHeight, ThumbSize);
            // The clamp to 0 above can give 0, so this raise to ThumbSize is what sets the real
            // minimum.
            adornedElement.Width = System.Math.Max(newWidth, ThumbSize);
        }

        /// <summary>
        /// Combines the vertical handling of the top-left corner with the horizontal handling of
        /// the bottom-right corner.
        /// </summary>
        private void HandleTopRight(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = (FrameworkElement)this.AdornedElement;
            EnforceSize(adornedElement);

            var currentPosition = new Point(Canvas.GetLeft(adornedElement), Canvas.GetTop(adornedElement));

            // The top coordinate shan't be below the bottom side of the element, nor shall it be more than the height decreased by a ThumbSize.
            var newTop = RectangleMath.GetValueWithinRange(currentPosition.Y + args.VerticalChange, currentPosition.Y + adornedElement.Height - ThumbSize);
            // The top is set before the height is computed; the height uses currentPosition, which
            // was captured before the move.
            Canvas.SetTop(adornedElement, newTop);

            // The width shan't be decreased into the element's left side nor larger than the max Width.
            var newWidth = RectangleMath.GetValueWithinRange(adornedElement.Width + args.HorizontalChange, adornedElement.MaxWidth - currentPosition.X);

            // On resize up, the height should be increased based on the old position.
            adornedElement.Height = System.Math.Max(adornedElement.Height + (currentPosition.Y - newTop), ThumbSize);
            adornedElement.Width = System.Math.Max(newWidth, ThumbSize);
        }

        /// <summary>
        /// Mirror of HandleTopRight: the left edge moves and the bottom edge resizes.
        /// </summary>
        private void HandleBottomLeft(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = (FrameworkElement)this.AdornedElement;
            EnforceSize(adornedElement);

            var currentPosition = new Point(Canvas.GetLeft(adornedElement), Canvas.GetTop(adornedElement));

            var newLeft = RectangleMath.GetValueWithinRange(currentPosition.X + args.HorizontalChange, currentPosition.X + adornedElement.Width - ThumbSize);
            Canvas.SetLeft(adornedElement, newLeft);

            // The height shan't be decreased into the element's top side nor larger than the max Height.
            var newHeight = RectangleMath.GetValueWithinRange(adornedElement.Height + args.VerticalChange, adornedElement.MaxHeight - currentPosition.Y);

            // On resize left, the width should be increased based on the old position.
            adornedElement.Height = System.Math.Max(newHeight, ThumbSize);
            // The width grows by how far the left edge moved, so the right edge stays fixed.
            adornedElement.Width = System.Math.Max(adornedElement.Width + (currentPosition.X - newLeft), ThumbSize);
        }
        #endregion

        #region Helper Methods

        // Creates a corner Thumb with the given cursor and template.
        private void BuildAdornerCorner(ref Thumb cornerThumb, Cursor customizedCursor, ControlTemplate template)
        {
            // Runs only once per thumb, so a thumb is never added twice to visualChildren.
            if (cornerThumb != null)
            {
                return;
            }

            cornerThumb = new Thumb { Cursor = customizedCursor, Height = ThumbSize, Template = template, Width = ThumbSize };
            visualChildren.Add(cornerThumb);
        }

        // If element size is set to NaN, the desired size is used.
        private static void EnforceSize(FrameworkElement adornedElement)
        {
            // Equals is used because NaN == NaN is false, while double.Equals treats two NaN
            // values as equal.
            if (adornedElement.Width.Equals(double.NaN))
            {
                adornedElement.Width = adornedElement.DesiredSize.Width;
            }

            if (adornedElement.Height.Equals(double.NaN))
            {
                adornedElement.Height = adornedElement.DesiredSize.Height;
            }
        }
        #endregion
    }
}
