/*
 * Keeps the list view's selection on the item at its top-left corner while the user scrolls. On
 * each scroll change it hit-tests a point inside the list, then walks up the visual tree from the
 * element hit to the enclosing ListViewItem.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CameraCompanion.EventList.Private
{
    internal partial class EventListView : UserControl
    {
        public EventListView()
        {
            InitializeComponent();
        }

        private void EventList_ScrollChanged(
            object sender,
            ScrollChangedEventArgs e)
        {
            var v = sender as ListView;
            if (v == null)
            {
                return;
            }

            // Point (2, 2) lies just inside the top-left corner, so it lands on the first visible
            // row; null means no visible element was hit there.
            var hitTestResult = VisualTreeHelper.HitTest(
                v,
                new Point(2, 2));
            if (hitTestResult == null)
            {
                return;
            }

            var listViewItem = GetListViewItemFromEvent(
                v,
                hitTestResult.VisualHit);
            if (listViewItem != null)
            {
                v.SelectedValue = listViewItem.DataContext;
            }
        }

        private static ListViewItem GetListViewItemFromEvent(
            ListView sender,
            object originalSource)
        {
            var dependencyObject = originalSource as DependencyObject;
            if (dependencyObject == null)
            {
                return null;
            }

            // The climb stops at the ListView, so it never picks an element outside the list;
            // reaching the ListView without finding an item returns null.
            while ((dependencyObject != null) && (dependencyObject != sender))
            {
                var listViewItem = dependencyObject as ListViewItem;
                if (listViewItem != null)
                {
                    return listViewItem;
                }

                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }

            return null;
        }
    }
}
