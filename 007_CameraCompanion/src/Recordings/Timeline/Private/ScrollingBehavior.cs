/*
 * Lets a binding drive a ScrollViewer's vertical scroll position: setting the dependency property
 * scrolls the viewer through the change callback.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Timeline.Private
{
    internal class ScrollingBehavior : BehaviorBase<ScrollViewer>
    {
        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register(
            nameof(VerticalOffset),
            typeof(double),
            typeof(ScrollingBehavior),
            new PropertyMetadata(OnVerticalOffsetChanged));

        public double VerticalOffset
        {
            // Reads the viewer's actual offset rather than the stored value, so the getter also
            // reflects scrolling not made through this property.
            get => this.AssociatedObject.VerticalOffset;
            set => this.SetValue(VerticalOffsetProperty, value);
        }

        private static void OnVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (ScrollingBehavior)d;
            var newValue = (double)e.NewValue;
            behavior.AssociatedObject.ScrollToVerticalOffset(newValue);
        }
    }
}
