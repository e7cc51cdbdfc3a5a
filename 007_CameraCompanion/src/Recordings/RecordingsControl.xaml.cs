/*
 * Hosts the recordings view and publishes two elements of the inner playback control, its status
 * element and its current video control, as dependency properties that others can bind to. While
 * loaded, the control watches the Content of the playback content control; each change walks the
 * generated visual tree to the named PlaybackVideoControl and exposes its VideoControl as
 * MainVideo. SearchStartedEventArgs bundles a search's per-camera result tasks with the time the
 * search ran and the interval it covered.
 */
using CameraCompanion.Recordings.Private;
using CameraCompanion.Recordings.Thumbnails;
using CameraCompanion.Recordings.Timeline;
using CameraCompanion.Recordings.ToolBar;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CameraCompanion.Recordings
{
    public class SearchStartedEventArgs : EventArgs
    {
        public SearchStartedEventArgs(System.Collections.Generic.IDictionary<Cameras.CameraId, System.Threading.Tasks.Task<RecordingSearchResult>> searchResultTasks, DateTime searchTime, Timeline.DateTimeInterval searchInterval)
        {
            // Keyed by camera, with one pending search task per camera.
            SearchResultTasks = searchResultTasks;
            SearchTime = searchTime;
            SearchInterval = searchInterval;
        }

        public System.Collections.Generic.IDictionary<Cameras.CameraId, System.Threading.Tasks.Task<RecordingSearchResult>> SearchResultTasks { get; private set; }
        public DateTime SearchTime { get; private set; }
        public Timeline.DateTimeInterval SearchInterval { get; private set; }
    }


    /// <summary>
    /// Interaction logic for RecordingsControl.xaml
    /// </summary>
    public partial class RecordingsControl : UserControl
    {
        private System.ComponentModel.DependencyPropertyDescriptor descriptor;

        public RecordingsControl()
        {
            InitializeComponent();
            // Read after InitializeComponent because the named MainPlaybackControl field is only
            // assigned there; the value is set once and not refreshed.
            StatusControl = MainPlaybackControl.StatusControl;
        }

        public FrameworkElement MainVideo
        {
            get => (FrameworkElement)GetValue(MainVideoProperty);
            set => SetValue(MainVideoProperty, value);
        }

        public FrameworkElement StatusControl
        {
            get => (FrameworkElement)GetValue(StatusControlProperty);
            set => SetValue(StatusControlProperty, value);
        }

        public static readonly DependencyProperty MainVideoProperty =
            DependencyProperty.Register("MainVideo", typeof(FrameworkElement), typeof(RecordingsControl));

        public static readonly DependencyProperty StatusControlProperty =
            DependencyProperty.Register("StatusControl", typeof(FrameworkElement), typeof(RecordingsControl));

        private void ContentChanged(object sender, EventArgs e)
        {
            var contentControl = (ContentControl)sender;

            // Empty content clears MainVideo; every other early return below leaves the previous
            // MainVideo in place.
            if (!contentControl.HasContent)
            {
                MainVideo = null;
                return;
            }

            var key = new DataTemplateKey(typeof(PlaybackVideoControlViewModel));
            var template = MainPlaybackControl.FindResource(key) as DataTemplate;

            if (template == null)
                return;

            var p0 = VisualTreeHelper.GetChild(contentControl, 0) as ContentPresenter;
            if (p0 == null) 
                return;
            // ApplyTemplate builds the presenter's visual children now, so the next GetChild finds
            // them even if layout has not run yet.
            p0.ApplyTemplate();

            var p1 = VisualTreeHelper.GetChild(p0, 0) as ContentPresenter;
            if (p1 == null) 
                return;
            p1.ApplyTemplate();

            // FindName resolves the name in the template's namescope as applied to p1, the
            // presenter two levels below the content control that shows the
            // PlaybackVideoControlViewModel template.
            if (template.FindName("PlaybackVideoControl", p1) is PlaybackVideoControl childContent)
                MainVideo = childContent.VideoControl;
        }

        private void RecordingsControlLoaded(object sender, RoutedEventArgs e)
        {
            descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(ContentControl.ContentProperty, typeof(ContentControl));
            // Subscribes on each Loaded and is paired with removal on each Unloaded; the
            // descriptor holds its handlers strongly, so the removal keeps the control from being
            // held after it leaves the tree.
            descriptor.AddValueChanged(MainPlaybackControl.PlaybackContentControl, ContentChanged);
        }

        private void RecordingsControlUnloaded(object sender, RoutedEventArgs e)
        {
            // Relies on Loaded having run first to set descriptor.
            descriptor.RemoveValueChanged(MainPlaybackControl.PlaybackContentControl, ContentChanged);
        }

        /// <summary>
        /// Dragging the splitter above the camera list stores the list's new height.
        /// </summary>
        private void CameraSelectionSplitterDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            (DataContext as RecordingsControlViewModel)?.SaveSelectionControlHeightCommand.Execute(null);
        }

        private void SystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // Press-and-hold and two-finger tap open the context menu a right click would;
            // PlacementTarget is set first so the menu is positioned against the playback control.
            if (e.SystemGesture == System.Windows.Input.SystemGesture.HoldEnter || e.SystemGesture == System.Windows.Input.SystemGesture.TwoFingerTap)
            {
                MainPlaybackControl.ContextMenu.PlacementTarget = MainPlaybackControl;
                MainPlaybackControl.ContextMenu.IsOpen = true;
            }
        }
    }
}
