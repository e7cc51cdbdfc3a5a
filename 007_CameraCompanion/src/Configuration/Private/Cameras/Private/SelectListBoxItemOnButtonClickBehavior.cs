/*
 * Makes a click on any button inside a ListBox item select that item. The behavior listens for
 * button clicks bubbling up to the list and selects the row that contains the clicked element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace CameraCompanion.Configuration.Private.Cameras.Private
{
    internal class SelectListBoxItemOnButtonClickBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Passing true makes the handler run even when an earlier handler has already marked
            // the click handled.
            AssociatedObject.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(HandleClick), true);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(HandleClick));
        }

        private void HandleClick(object sender, RoutedEventArgs e)
        {
            var originalSource = (DependencyObject)e.OriginalSource;
            // ContainerFromElement walks up from the clicked element to its ListBoxItem. Clicks
            // outside any item give null and are ignored.
            if (AssociatedObject.ContainerFromElement(originalSource) is ListBoxItem item)
            {
                item.IsSelected = true;
            }
        }
    }
}
