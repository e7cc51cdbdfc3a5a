/*
 * Keeps mouse-wheel scrolling working over list views and moves keyboard focus back to the
 * selected list item after items are added. A static class handler lets wheel events on every
 * ListView keep bubbling. When the list loads, an Rx pipeline combines three event streams:
 * collection adds, the owner window regaining keyboard focus, and the list unloading. Each add
 * arms a single focus of the selected item on the next window focus.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.Configuration.Private.Cameras
{
    // ReSharper disable once RedundantExtendsListEntry
    internal partial class CameraSettingsControl : UserControl
    {
        static CameraSettingsControl()
        {
            // Class handlers apply to every ListView in the application, not just this control's.
            // Registering with handledEventsToo set to true means the handler still runs after the
            // list's own scroller has consumed the wheel event.
            EventManager.RegisterClassHandler(typeof(ListView),
                                              MouseWheelEvent,
                                              new MouseWheelEventHandler((_, args) =>
                                                                         {
                                                                             args.Handled = false; // Allows scrolling from ListViewItem
                                                                         }),
                                              true); // Allows scrolling from ScrollBar if disabled
        }

        public CameraSettingsControl()
        {
            InitializeComponent();
        }

        private void List_OnLoaded(object sender, RoutedEventArgs e)
        {
            // ItemsSource must already be set and implement INotifyCollectionChanged when Loaded
            // fires, or the cast or the later subscription fails.
            var list = (ListView)sender;

            var notifyingCollection = (INotifyCollectionChanged)list.ItemsSource;
            var ownerWindow = VisualTreeHelperExtensions.TryFindWindowOwner(list);

            // Focus the selected camera when the window regains focus after cameras were added
            var collectionChanged = Observable.FromEventPattern<NotifyCollectionChangedEventHandler,
                                      NotifyCollectionChangedEventArgs>(
                                   ev => notifyingCollection.CollectionChanged += ev,
                                   ev => notifyingCollection.CollectionChanged -= ev)
                              .Where(ev => ev.EventArgs.Action == NotifyCollectionChangedAction.Add);
            // Only a change to true counts, that is, keyboard focus entering the window, not
            // leaving it.
            var windowFocused = Observable.FromEventPattern<DependencyPropertyChangedEventHandler,
                                     DependencyPropertyChangedEventArgs>(
                                  ev => ownerWindow.IsKeyboardFocusWithinChanged += ev,
                                  ev => ownerWindow.IsKeyboardFocusWithinChanged -= ev)
                              .Where(ev => (bool)ev.EventArgs.NewValue);
            // Loaded can fire again after the list is re-added to the tree, and each Loaded builds
            // a new pipeline; ending it on the next Unloaded keeps the pipelines from piling up.
            var unloaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                                         ev => list.Unloaded += ev,
                                         ev => list.Unloaded -= ev)
                                     .Take(1); // Prevents memory leak

            // Take 1 to only focus one time, per repeat cycle
            windowFocused.SkipUntil(collectionChanged)
                         .Take(1)
                         .Repeat()
                         .TakeUntil(unloaded)
                         .Subscribe(ev => FocusSelectedItem(list));
        }

        /// <summary>
        /// ContainerFromItem returns null when nothing is selected or the item's container has not
        /// been generated, and the pattern match then skips focusing.
        /// </summary>
        private static void FocusSelectedItem(ListView listView)
        {
            if (listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) is ListViewItem element)
            {
                element.Focus();
            }
        }
    }
}
