/*
 * Passes mouse wheel scrolling from a ListBox to the nearest ScrollViewer above it in the visual
 * tree. The handler is hooked to PreviewMouseWheel on attach and removed on detach. When an
 * ancestor ScrollViewer exists, the original event is marked handled and a new MouseWheel event
 * with the same delta is raised on that ancestor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace CameraCompanion.UI.Behaviors
{
    // ReSharper disable once UnusedType.Global
    // ReSharper disable once ClassNeverInstantiated.Global
    /// <summary>
    /// This class makes a scrollevent bubble up to an enclosing scrollviewer
    /// </summary>
    internal class ListBoxInScrollViewerBehavior : System.Windows.Interactivity.Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += OnMouseScroll;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewMouseWheel -= OnMouseScroll;
        }

        private void OnMouseScroll(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollviewer = null;
            // The search starts above the ListBox, so the ScrollViewer inside its own template is
            // never chosen.
            DependencyObject child = AssociatedObject;
            // search for an enclosing scrollviewer
            while (scrollviewer == null)
            {
                child = VisualTreeHelper.GetParent(child);
                if (child == null)
                {
                    // With no ancestor ScrollViewer, the event is left unhandled and the ListBox
                    // scrolls itself.
                    return;
                }

                scrollviewer = child as ScrollViewer;
            }

            e.Handled = true;
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = Mouse.MouseWheelEvent,
                Source = sender as ListBox
            };
            scrollviewer.RaiseEvent(e2);
        }
    }
}
