using Telvonex.UI.Mvvm;
using System.Windows;
using System.Windows.Controls;
using CameraCompanion.Common.UI.Controls;
using CameraCompanion.Media.Video;
using CameraCompanion.Recordings.Thumbnails;
using System.Windows.Media;
using Common.DependencyInjection;
using Telvonex.Core.Contracts;

namespace CameraCompanion.LiveView.Mirroring
{
    /// <summary>
    /// A behavior for selecting what video control to continously mirror on the screen
    /// </summary>
    internal class MirrorBehavior : BehaviorBase<CameraSelectionControl>
    {
        private readonly IMirrorVisualService mirrorVisualService;
        private ListBox associatedListBox;

        /// <summary>
        /// Default constructor
        /// </summary>
        public MirrorBehavior()
        {
            // Resolved here because behaviors are created from XAML through the parameterless
            // constructor, so nothing can be injected.
            this.mirrorVisualService = ServiceResolver.Resolve<IMirrorVisualService>();
        }

        /// <summary>
        /// Initialize the behavior
        /// </summary>
        protected override void Initialize()
        {
            this.AssociatedObject.Loaded += this.OnControlLoaded;
            base.Initialize();
        }

        /// <summary>
        /// Uninitialize the behavior
        /// </summary>
        protected override void Uninitialize()
        {
            this.AssociatedObject.Loaded -= this.OnControlLoaded;
            if (associatedListBox != null)
            {
                associatedListBox.SelectionChanged -= OnSelectionChanged;
            }
            base.Uninitialize();
        }

        /// <summary>
        /// Reset the mirroring if the associated control is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            // Clears any earlier mirror so a reloaded control never shows a video control from
            // before it was loaded.
            this.mirrorVisualService.SetVideoControlToMirror(null);
            // Throws if the template holds no ListBox, and the handler is attached again on every
            // load, while Uninitialize detaches it only once.
            this.associatedListBox = GetChildOfType<ListBox>(this.AssociatedObject);
            associatedListBox.SelectionChanged += OnSelectionChanged;
        }

        /// <summary>
        /// Callback for selection changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Returns null when no item is selected or its container has not been generated yet,
            // for example when virtualization has not realized it.
            var selectedListboxItem = this.GetSelectedListBoxItem();
            if (selectedListboxItem == null)
            {
                return;
            }

            // Control must be visible (loaded) to not enter the streaming limit sequence while
            // putting device offline/online after firmware upgrade.
            if (selectedListboxItem.IsLoaded == false)
            {
                return;
            }

            VideoControl videoControl = GetVideoControl(selectedListboxItem);

            this.mirrorVisualService.SetVideoControlToMirror(videoControl);
        }

        /// <summary>
        /// Gets the videoControl that is visible
        /// </summary>
        /// <param name="selecListBoxItem"></param>
        /// <returns></returns>
        private static VideoControl GetVideoControl(DependencyObject selecListBoxItem)
        {
            // Throws rather than returning null when the item holds no VideoControl, so every item
            // template must contain one.
            VideoControl visibleVideoControl = GetChildOfType<VideoControl>(selecListBoxItem);

            // Check for visibility
            if (visibleVideoControl.IsVisible == false)
            {
                // A hidden video control is mirrored as null, which clears the mirror instead of
                // showing a hidden stream.
                return null;
            }

            return visibleVideoControl;
        }

        /// <summary>
        /// Gets the selected ListBoxItem
        /// </summary>
        /// <returns></returns>
        private FrameworkElement GetSelectedListBoxItem()
        {
            // Maps the selected data item back to its generated container, since SelectedItem is
            // the view model rather than the visual.
            return (FrameworkElement)(this.associatedListBox.ItemContainerGenerator.ContainerFromItem(this.associatedListBox.SelectedItem));
        }

        /// <summary>
        /// Gets a child of a specific type from a dependancy object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="depObj"></param>
        /// <returns></returns>
        private static T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            Parameter.RequiresNotNull(depObj);
            // Depth-first search of the visual tree that returns the first match in child order,
            // so an outer control is found before one nested deeper.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                var result = (child as T) ?? FindChildOfType<T>(child);
                if (result != null)
                {
                    return result;
                }
            }

            throw Asserter.FailException("A child of type {0} could not be found", typeof(T));
        }

        /// <summary>
        /// Depth-first search for a child of a specific type, returning null when none is found
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="depObj"></param>
        /// <returns></returns>
        private static T FindChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                var result = (child as T) ?? FindChildOfType<T>(child);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
    }
}
