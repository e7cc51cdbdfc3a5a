/*
 * Lets the user drag a rectangle across its parent canvas, and attaches a resize adorner once the
 * control has loaded. A mouse down records the pointer position relative to the parent and
 * captures the mouse on MotionDetectionWindow. Each move while the mouse is captured shifts
 * Canvas.Left and Canvas.Top by the distance since the last position, bounded by the parent's
 * size. Mouse up releases the capture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite.RectangleOverlay.Private;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite.RectangleOverlay
{
    /// <summary>
    /// Rectangle control based on the below article. Meant for drag and resize.
    /// https://blog.scottlogic.com/2014/11/07/rubber-band-selection-in-wpf.html
    /// </summary>
    internal partial class RectangleControl : UserControl
    {
        /// <summary>
        /// Pointer position relative to the parent at the last handled event. It is updated after
        /// every move, so each drag step applies only the new distance.
        /// </summary>
        private Point mouseDownPoint;
        private Adorner adorner;

        public RectangleControl()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            var myAdornerLayer = AdornerLayer.GetAdornerLayer(this);

            if (myAdornerLayer == null)
            {
                throw new InvalidOperationException("Unable to find adorner layer for RectangleControl");
            }

            var template = (ControlTemplate)FindResource("AdornerTemplate");
            adorner = new ResizeAdorner(this, template);
            myAdornerLayer.Add(adorner);

            // Elements in the adorner layer do not follow this control's visibility, so visibility
            // changes are copied onto the adorner until unload removes this handler.
            IsVisibleChanged += OnIsVisibleChanged;
        }

        private void OnUnloaded(object sender, EventArgs e)
        {
            IsVisibleChanged -= OnIsVisibleChanged;
        }

        private void OnMouseDownOnIncludeWindow(object sender, MouseButtonEventArgs e)
        {
            mouseDownPoint = e.GetPosition((IInputElement)Parent);
            MotionDetectionWindow.CaptureMouse();
            e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!MotionDetectionWindow.IsMouseCaptured)
            {
                return;
            }

            var newMouseDownPoint = e.GetPosition((IInputElement)Parent);
            MoveWindow(newMouseDownPoint);

            mouseDownPoint = newMouseDownPoint;
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            ((IInputElement)sender).ReleaseMouseCapture();

            e.Handled = true;
        }

        private void MoveWindow(Point newMouseDownPoint)
        {
            var deltaX = newMouseDownPoint.X - mouseDownPoint.X;
            var deltaY = newMouseDownPoint.Y - mouseDownPoint.Y;

            // Canvas.Left and Canvas.Top must already be set, because an unset value reads as NaN
            // and would pass NaN into the range check.
            var oldLeft = Canvas.GetLeft(this);
            var oldTop = Canvas.GetTop(this);
            var parentWidth = ((FrameworkElement)Parent).ActualWidth;
            var parentHeight = ((FrameworkElement)Parent).ActualHeight;

            // The upper bound is the parent's size minus the rectangle's own size. For a parent
            // 400 wide and a rectangle 100 wide, oldLeft 250 plus deltaX 80 gives 330, which is
            // checked against 300.
            Canvas.SetLeft(this, RectangleMath.GetValueWithinRange(oldLeft + deltaX, parentWidth - ActualWidth));
            Canvas.SetTop(this, RectangleMath.GetValueWithinRange(oldTop + deltaY, parentHeight - ActualHeight));
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            adorner.Visibility = IsVisible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
