/*
 * Drives the recordings timeline. It keeps one item view model per camera, the shown date-time
 * interval, the marker position, the zoom, the selection, and an aggregated brush that stacks
 * every camera's timeline image. Camera add and remove notifications create and dispose items, and
 * each change is mirrored into the export view model. Service ticks move the marker only while the
 * user is not dragging. While dragging, the Position setter writes back to the timeline service
 * instead, so tick updates are not echoed back. A search start sets the interval and clears all
 * brushes, and per-camera brush events then fill them in and rebuild the aggregate on the UI
 * thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSortOrder;
using CameraCompanion.Recordings.Export;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Recordings.Scrubbing;
using CameraCompanion.Recordings.Timeline.Private.GoToTime;
using CameraCompanion.Recordings.ToolBar;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Recordings.Timeline.Private
{
	[SingleInstance]
    internal class TimelineControlViewModel : ViewModelBase, ITimelineControlViewModel
    {
        /// <summary>
        /// Pixel gap used to size export markers in TimelineImageWidth. For example, a width of
        /// 1500 gives 15/1500 = 0.01 day, about 14.4 minutes.
        /// </summary>
        private const double ExportMarkerSpacing = 15;
        /// <summary>
        /// Zoom doubles from 1.0 per step, so eight zoom-ins reach this cap.
        /// </summary>
        private const double MaxZoom = 256.0;
        private const double NoZoom = 1.0;
        private readonly IDispatcherService dispatcherService;
        private readonly ITimelineImageService timelineImageService;
        private readonly IGoToTimeDialogViewModel gotoTimeDialogViewModel;
        private readonly IViewService viewService;
        private readonly IPlaybackService playbackService;
        private readonly Func<Camera, Brush, bool, ITimelineControlViewModel, ITimelineControlItemViewModel> timelineControlItemProvider;
        private readonly IScrubbingControlViewModel scrubbingControlViewModel;
        /// <summary>
        /// Holds one item per camera, keyed by CameraId. The same instance backs
        /// SortedCameraCollectionView and DisplayedTimelineItems.
        /// </summary>
        private readonly ConcurrentObservableCollection<ITimelineControlItemViewModel> timelineItems;
        /// <summary>
        /// Serializes AddCameras and RemoveCameras so that the duplicate check and the insert
        /// cannot interleave.
        /// </summary>
        private readonly object syncList = new object();
        private readonly ITimelineService timelineService;
        /// <summary>
        /// Records at drag start whether playback was running, so that drag completion resumes only
        /// in that case.
        /// </summary>
        private bool shouldResumePlayback;
        public TimelineControlViewModel(
            IExportViewModel exportViewModel,
            IGoToTimeDialogViewModel gotoTimeDialogViewModel,
            IDatePickerControlViewModel datePickerControlViewModel,
            ITimelineImageService timelineImageService,
            ITimelineService timelineService,
            IDispatcherService dispatcherService,
            IViewService viewService,
            IRecordingSearchService recordingSearchService,
            IPlaybackService playbackService,
            ISessionDeviceNotifier sessionDeviceNotifier,
            Func<Camera, Brush, bool, ITimelineControlViewModel, ITimelineControlItemViewModel> timelineControlItemProvider,
            ISortedCameraCollectionViewProvider sortedCameraCollectionProvider,
            IScrubbingControlViewModel scrubbingControlViewModel)
        {
            ExportViewModel = exportViewModel;
            this.gotoTimeDialogViewModel = gotoTimeDialogViewModel;
            DatePickerControlViewModel = datePickerControlViewModel;
            this.timelineService = timelineService;
            this.dispatcherService = dispatcherService;
            this.timelineImageService = timelineImageService;
            this.viewService = viewService;
            this.playbackService = playbackService;
            this.timelineControlItemProvider = timelineControlItemProvider;
            this.scrubbingControlViewModel = scrubbingControlViewModel;
            timelineService.Tick += RecordingTicked;
            playbackService.SelectedCameraChanged += SelectedCameraChanged;
            playbackService.SearchStatusUpdated += SearchStatusUpdated;
            recordingSearchService.SearchStarted += SearchStarted;
            timelineImageService.CameraTimelineChanged += TimelineChanged;
            DatePickerControlViewModel.DateChanged += DateChanged;

            ZoomCommand = new RelayCommand(CalcZoomStep);
            GoToTimeCommand = new RelayCommand(OpenGoToTimeDialog);
            timelineItems = new ConcurrentObservableCollection<ITimelineControlItemViewModel>(dispatcherService);
            // Starts on a one-day window from yesterday's midnight to today's midnight until a
            // search supplies its own interval.
            DateTimeInterval = new DateTimeInterval(DateTime.Now.Date.AddDays(-1), DateTime.Now.Date);
            StepLeftCommand = new RelayCommand(playbackService.JumpBackward);
            StepRightCommand = new RelayCommand(playbackService.JumpForward);
            NextItemCommand = new RelayCommand(SelectNext);
            PreviousItemCommand = new RelayCommand(SelectPrevious);
            OnThumbDragStarted = new RelayCommandAsync(HandleThumbDragStartedAsync);
            OnThumbDragDelta = new RelayCommandAsync(HandleThumbDragDeltaAsync);
            OnThumbDragCompleted = new RelayCommandAsync(HandleThumbDragCompletedAsync);
            IsTimelineAggregated = false;
            ZoomLevel = NoZoom;
            // Only camera notifications reach OnCameraCollectionChanged, as a notification and the
            // cameras it concerns.
            sessionDeviceNotifier.SessionDeviceChanged.WhereCameras().Subscribe(n =>
                OnCameraCollectionChanged(n.Item1, n.Item2));
            SortedCameraCollectionView = sortedCameraCollectionProvider.CreateCollectionView(timelineItems);
        }

        private void OnCameraCollectionChanged(SessionDeviceNotification notification,
            IReadOnlyCollection<Camera> cameras)
        {
            // Notification types other than added and removing fall through and are ignored.
            switch (notification)
            {
                case SessionDeviceAddedNotification _:
                    AddCameras(cameras);
                    break;
                case SessionDeviceRemovingNotification _:
                    RemoveCameras(cameras);
                    break;
            }
        }

        public ICollectionView SortedCameraCollectionView { get; }

        public IExportViewModel ExportViewModel { get; }

        public IDatePickerControlViewModel DatePickerControlViewModel { get; }

        public ICommand NextItemCommand { get; }

        public ICommand PreviousItemCommand { get; }

        public ICommand ZoomCommand { get; }

        public ICommand GoToTimeCommand { get; }

        public ICommand StepLeftCommand { get; }

        public ICommand StepRightCommand { get; }

        public ICommand OnThumbDragStarted { get; }

        public ICommand OnThumbDragCompleted { get; }

        public ICommand OnThumbDragDelta { get; }

        public bool CanZoomIn
        {
            get { return ZoomLevel < MaxZoom; }
        }

        public bool CanExpand
        {
            // Aggregating only makes sense with two or more cameras. RemoveCameras turns
            // aggregation off when the count drops below that.
            get { return timelineItems.Count > 1; }
        }

        /// <summary>
        /// While aggregated, the tooltip offers to expand, and otherwise it offers to collapse.
        /// </summary>
        public string ExpanderToolTip =>
            IsTimelineAggregated 
                ? Properties.Resources.TimelineExpander_Expand 
                : Properties.Resources.TimelineExpander_Collapse;

        public bool CanZoomOut
        {
            get { return ZoomLevel > NoZoom; }
        }

        public double TimelineImageWidth
        {
            get { return Get<double>(); }
            set
            {
                // The guard keeps repeated layout passes with the same width from re-reporting it
                // to the image service.
                if (TimelineImageWidth != value)
                {
                    Set(value);
                    timelineImageService.ReportNewTimelineWidth(value);
                    // Caps the marker width at one day. A width of 0 gives 15/0 = infinity, which
                    // Math.Min also turns into one day.
                    ExportViewModel.MarkerWidth = TimeSpan.FromDays(Math.Min(ExportMarkerSpacing / value, 1.0));
                }
            }
        }

        public bool IsTimelineAggregated
        {
            get { return Get<bool>(); }
            set
            {
                // Has no equality check, so every assignment reapplies item visibility and
                // selection.
                Set(value);
                UpdateItemVisibilitySelection();
                NotifyAllPropertiesChanged();
            }
        }

        public Brush AggregatedTimelineBrush
        {
            get { return Get<Brush>(); }
            private set { Set(value); }
        }

        public ConcurrentObservableCollection<ITimelineControlItemViewModel> DisplayedTimelineItems
        {
            get { return timelineItems; }
        }

        public IEnumerable<Camera> Cameras
        {
            get { return timelineItems.Select(item => item.Camera); }
        }

        public DateTimeInterval DateTimeInterval
        {
            get { return Get<DateTimeInterval>(); }
            private set
            {
                // Export is updated only on a real change, but the marker is recomputed on every
                // assignment, so re-sending the same interval still resyncs the position.
                if (value != DateTimeInterval)
                {
                    Set(value);
                    ExportViewModel.DateTimeInterval = value;
                }

                UpdateMarkerPosition(timelineService.Position);
            }
        }

        public TimeSpan Position
        {
            get { return Get<TimeSpan>(); }
            set
            {
                // Clamps to the range 0 to Duration. With a one-day interval, a value of 25 hours
                // is stored as 24 hours.
                if (value < TimeSpan.Zero)
                {
                    Set(TimeSpan.Zero);
                }
                else if (value > DateTimeInterval.Duration)
                {
                    Set(DateTimeInterval.Duration);
                }
                else
                {
                    Set(value);
                }

                // Ticks set Position only while the mouse is up, and this write-back happens only
                // while it is down, which prevents a feedback loop.
                if (!IsMouseDown) return;
                if (!IsTimelineAggregated)
                {
                    // In expanded mode the selection is taken from each item's IsSelected flag
                    // before the position is pushed.
                    SelectedTimelineItemViewModel =
                        timelineItems.FirstOrDefault(timelineControlItemViewModel =>
                            timelineControlItemViewModel.IsSelected);
                }
                
                // Uses the clamped value, so the service never gets a time outside the interval.
                timelineService.Position = DateTimeInterval.Start + Position;
            }
        }

        public DateTime SearchTime
        {
            get { return Get<DateTime>(); }
            set { Set(value); }
        }

        public double RecordingEndPixelPosition
        {
            get
            {
                // Maps SearchTime to a pixel offset. For example, 6 hours into a 24-hour interval
                // with a width of 800 gives 0.25 × 800 = 200. The result is then clamped to the
                // range 0 to width.
                var durationFromStart = SearchTime - DateTimeInterval.Start;
                var leftPosition = durationFromStart.Ticks / (double)DateTimeInterval.Duration.Ticks *
                                   TimelineImageWidth;
                if (leftPosition >= TimelineImageWidth)
                    return TimelineImageWidth;
                return leftPosition < 0 ? 0 : leftPosition;
            }
        }

        public bool IsMouseDown
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                // Tells the timeline service whether the user is dragging, and so previewing.
                timelineService.IsPreviewing = value;
            }
        }

        public bool IsAnyCameraSearching
        {
            get { return timelineItems.Any(c => c.IsSearching); }
        }

        public double ZoomLevel
        {
            get { return Get<double>(); }
            set
            {
                // Clamps to the range 1 to 256, then notifies every property so that CanZoomIn and
                // CanZoomOut refresh.
                if (value > MaxZoom)
                    Set(MaxZoom);
                else if (value < NoZoom)
                    Set(NoZoom);
                else
                    Set(value);

                NotifyAllPropertiesChanged();
            }
        }

        public ITimelineControlItemViewModel SelectedTimelineItemViewModel
        {
            get { return Get<ITimelineControlItemViewModel>(); }
            set
            {
                // The guard stops a cycle: if SetSelectedCamera raises SelectedCameraChanged, that
                // handler assigns the same item and returns here.
                if (value == SelectedTimelineItemViewModel) return;

                Set(value);
                var camera = value?.Camera;
                Log.Info("Selected camera: {0}", camera);
                // Passes the absolute time under the marker, which is the interval start plus the
                // offset.
                playbackService.SetSelectedCamera(camera, DateTimeInterval.Start + Position);
                ExportViewModel.SelectedExportItemChanged(SelectedTimelineItemViewModel);
                UpdateItemVisibilitySelection();
                NotifyAllPropertiesChanged();
            }
        }

        public override async Task OnLoadedAsync()
        {
            // Marks every camera as searching before the date picker refresh, which is expected to
            // start new searches.
            foreach (var c in timelineItems)
            {
                c.IsSearching = true;
            }

            await DatePickerControlViewModel.RefreshAsync();
        }

        public override void OnUnloaded()
        {
            scrubbingControlViewModel.ResetScrubbingImageAsync();
        }

        private async Task HandleThumbDragStartedAsync()
        {
            IsMouseDown = true;
            // Captures the state before Pause, which would otherwise always read as not playing.
            shouldResumePlayback = playbackService.CurrentState == PlaybackState.Playing;
            playbackService.Pause();
            await scrubbingControlViewModel.SetScrubbingImageAsync(timelineService.Position);
        }

        private async Task HandleThumbDragDeltaAsync()
        {
            await scrubbingControlViewModel.SetScrubbingImageAsync(timelineService.Position);
        }
         
        private async Task HandleThumbDragCompletedAsync()
        {
            IsMouseDown = false;
            if (shouldResumePlayback)
            {
                playbackService.Play();
            }

            await scrubbingControlViewModel.ResetScrubbingImageAsync();
        }
         
        private void AddCameras(IReadOnlyCollection<Camera> camerasToAdd)
        {
            lock (syncList)
            {
                // New items open expanded or collapsed to match the current mode.
                var isExpanded = !IsTimelineAggregated;
                foreach (var newCamera in camerasToAdd)
                {
                    var localCamera = newCamera;
                    // Cameras already present, matched by Id, are skipped, so a repeated add
                    // notification creates no duplicates.
                    if (timelineItems.Contains(c => c.CameraId == localCamera.Id)) continue;

                    // The item starts with no brush. TimelineChanged supplies the brush once it is
                    // rendered.
                    var timelineItem = timelineControlItemProvider(newCamera, null, isExpanded, this);
                    timelineItems.Add(timelineItem);
                    ExportViewModel.AddExportItem(timelineItem);
                }

                // Restores the selection held by the playback service when this view has none,
                // such as when the selected camera arrives late.
                if (SelectedTimelineItemViewModel == null && playbackService.SelectedCamera != null)
                {
                    SelectedTimelineItemViewModel = timelineItems.FirstOrDefault(item => item.CameraId == playbackService.SelectedCamera.Id);
                }
            }
        }

        private void RemoveCameras(IReadOnlyCollection<Camera> camerasToRemove)
        {
            lock (syncList)
            {
                foreach (var camera in camerasToRemove)
                {
                    var timelineControlItemViewModel = timelineItems.FirstOrDefault(c => c.CameraId == camera.Id);
                    if (timelineControlItemViewModel != null)
                    {
                        timelineItems.Remove(timelineControlItemViewModel);
                        ExportViewModel.RemoveExportItem(timelineControlItemViewModel);
                        // Disposed only after it leaves both the timeline and the export lists.
                        timelineControlItemViewModel.Dispose();
                    }
                }

                // With one camera or none left, the aggregated mode is switched off.
                if (!CanExpand)
                {
                    IsTimelineAggregated = false;
                }
            }

            NotifyAllPropertiesChanged();
        }

        private void UpdateItemVisibilitySelection()
        {
            // Falls back to the first item when nothing is selected. With three cameras A, B and C
            // and B selected, aggregated mode shows only B, while expanded mode shows all three
            // with B selected. An empty list changes nothing.
            var selected = SelectedTimelineItemViewModel ?? timelineItems.FirstOrDefault();
            var visible = IsTimelineAggregated ? selected : null;

            foreach (var item in timelineItems)
            {
                item.IsSelected = item == selected;
                item.IsVisible = visible == null || item == visible;
            }
        }

        private void UpdateMarkerPosition(DateTime newClockPosition)
        {
            if (!IsMouseDown)
            {
                // Converts the clock time to UTC and makes it an offset from the interval start.
                // Position then clamps it.
                Position = newClockPosition.ToUniversalTime() - DateTimeInterval.Start;
            }
        }

        private void RecordingTicked(object sender, TickEventArgs e)
        {
            UpdateMarkerPosition(e.Position);
        }

        private void SearchStarted(object sender, SearchStartedEventArgs e)
        {
            Log.Info("Clearing timeline data for new recording search.");

            lock (timelineItems)
            {
                // Brushes from the previous interval are cleared, so CombineTimelines then finds
                // them all null and clears the aggregate.
                SearchTime = e.SearchTime;
                DateTimeInterval = e.SearchInterval;
                foreach (var item in timelineItems)
                {
                    item.TimelineBrush = null;
                }
                CombineTimelines();
            }
        }

        private void CombineTimelines()
        {
            // With no brushes, the aggregate is cleared synchronously and no UI work is queued.
            if (timelineItems.All(item => item.TimelineBrush == null))
            {
                AggregatedTimelineBrush = null;
                return;
            }

            // The brushes are gathered on the calling thread, so the UI callback works on this
            // fixed list even if the items change later.
            var timelineBrushes = timelineItems
                .Select(item => (VisualBrush)item.TimelineBrush)
                .Where(brush => brush != null).ToList();
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                var drawingVisual = new DrawingVisual();
                using (var drawingContext = drawingVisual.RenderOpen())
                {
                    // Each brush is drawn at the origin in list order, so later cameras paint over
                    // earlier ones where they overlap.
                    foreach (var brush in timelineBrushes)
                    {
                        drawingContext.DrawRectangle(brush, null,
                            new Rect(0, 0, brush.Viewbox.Width, brush.Viewbox.Height));
                    }
                }

                var combinedTimelineBrush = new VisualBrush(drawingVisual)
                {
                    Stretch = Stretch.None,
                    Viewbox = new Rect(0, 0, (int)timelineBrushes[0].Viewbox.Width, (int)timelineBrushes[0].Viewbox.Height),
                    ViewboxUnits = BrushMappingMode.Absolute
                };

                AggregatedTimelineBrush = combinedTimelineBrush;
                NotifyAllPropertiesChanged();
            });
        }

        private void TimelineChanged(object sender, CameraTimelineChangedEventArgs e)
        {
            lock (timelineItems)
            {
                var timelineItem = timelineItems.FirstOrDefault(c =>
                    c.CameraId == e.CameraId);
                if (timelineItem == null)
                    return;
                // A brush rendered for an older interval is dropped, but the aggregate is still
                // rebuilt.
                if (DateTimeInterval == e.SearchInterval)
                {
                    timelineItem.TimelineBrush = e.TimelineBrush;
                }
                CombineTimelines();
            }
        }

        private void SelectedCameraChanged(object sender, EventArgs e)
        {
            if (playbackService.SelectedCamera == null)
            {
                SelectedTimelineItemViewModel = null;
                return;
            }
            SelectedTimelineItemViewModel = timelineItems.FirstOrDefault(camera => camera.Camera.Id == playbackService?.SelectedCamera.Id);
        }

        private void SearchStatusUpdated(object sender, SearchStatusEventArgs e)
        {
            var timelineItem = timelineItems.FirstOrDefault(c => c.CameraId == e.CameraId);
            if (timelineItem == null) return;
            // Any status other than Completed keeps the item marked as searching.
            timelineItem.IsSearching = e.SearchStatus != SearchStatus.Completed;
            timelineItem.SearchResult = e.SchedulerResult;
            NotifyAllPropertiesChanged();
        }

        private void DateChanged(object sender, EventArgs e)
        {
            // A new date resets zoom to 1 and leaves export mode.
            ZoomLevel = NoZoom;
            ExportViewModel.IsExportModeEnabled = false;
        }

        private void OpenGoToTimeDialog()
        {
            viewService.ShowDialog<GoToTime.GoToTimeDialog>(this, gotoTimeDialogViewModel);
        }

        private void CalcZoomStep(object zoomAction)
        {
            // Any action other than ZoomIn halves the zoom. Doubling from 256 gives 512, which the
            // ZoomLevel setter clamps back to 256.
            switch ((ZoomAction)zoomAction)
            {
                case ZoomAction.ZoomIn:
                    ZoomLevel *= 2.0;
                    break;
                default:
                    ZoomLevel /= 2.0;
                    break;
            }

            NotifyAllPropertiesChanged();
        }

        private void SelectNext()
        {
            // Does nothing without a selection. Otherwise it moves to the next item and wraps from
            // last to first.
            if (SelectedTimelineItemViewModel != null)
            {
                if (SelectedTimelineItemViewModel == timelineItems.Last())
                    SelectedTimelineItemViewModel = timelineItems.First();
                else
                {
                    var selectedIndex = timelineItems.IndexOf(SelectedTimelineItemViewModel);
                    SelectedTimelineItemViewModel = timelineItems[++selectedIndex];
                }
            }
        }

        private void SelectPrevious()
        {
            // Moves to the previous item and wraps from first to last, doing nothing when nothing
            // is selected.
            if (SelectedTimelineItemViewModel != null)
            {
                if (SelectedTimelineItemViewModel == timelineItems.First())
                    SelectedTimelineItemViewModel = timelineItems.Last();
                else
                {
                    var selectedIndex = timelineItems.IndexOf(SelectedTimelineItemViewModel);
                    SelectedTimelineItemViewModel = timelineItems[--selectedIndex];
                }
            }
        }
    }
}
