/*
 * Backs one camera row of the timeline control and keeps its camera, brush, and search and export
 * flags in the base class's property storage. The constructor opens a subscription to the name
 * service that keeps the displayed name current, and Dispose releases it, so owners must call
 * Dispose when they drop the row. Each change to IsExporting is pushed to listeners through
 * ExportStateChanged.
 */
using System;
using System.Reactive.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;
using CameraCompanion.Recordings.Export;
using CameraCompanion.Recordings.Playback;
using IExportItem = CameraCompanion.Recordings.Export.IExportItem;

namespace CameraCompanion.Recordings.Timeline.Private
{
    internal class TimelineControlItemViewModel : ViewModelBase, ITimelineControlItemViewModel
    {
        private readonly IDisposable renameSubscription;

        public TimelineControlItemViewModel(IExportViewModel exportViewModel, ITimelineControlViewModel timelineControlViewModel, INameService nameService, Camera camera, System.Windows.Media.Brush timelineBrush, bool isVisible)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            ExportViewModel = exportViewModel;
            TimelineControlViewModel = timelineControlViewModel;

            Camera = camera;
            TimelineBrush = timelineBrush;
            IsVisible = isVisible;

            // The filter reads Camera.Id on every emitted name, so if Camera is later replaced,
            // the row follows the new camera's names. CameraName is only ever assigned here.
            renameSubscription = nameService.CameraNameObservable
                .Where(n => n.CameraId == Camera.Id)
                .Subscribe(n => CameraName = n.Name);

        }

        public event EventHandler<EventArgs> ExportStateChanged;
        public IExportViewModel ExportViewModel { get; }
        public ITimelineControlViewModel TimelineControlViewModel { get; }

        public Camera Camera { get; set; }

        public string CameraName
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public CameraId CameraId => Camera.Id;

        public System.Windows.Media.Brush TimelineBrush
        {
            get { return Get<System.Windows.Media.Brush>(); }
            set { Set(value); }
        }

        public bool IsSearching
        {
            get { return Get<bool>(); }
            // Besides storing the value, this calls NotifyAllPropertiesChanged, as IsVisible and
            // SearchResult also do, while IsSelected and IsHovered only store.
            set { Set(value); NotifyAllPropertiesChanged(); }
        }

        public bool IsSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsVisible
        {
            get { return Get<bool>(); }
            set { Set(value); NotifyAllPropertiesChanged(); }
        }

        public bool IsExporting
        {
            get { return Get<bool>(); }
            // The event fires after every assignment, whether or not the value differs.
            set { Set(value); OnExportStateChanged(); }
        }

        public bool IsHovered
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public SchedulerResult SearchResult
        {
            get { return Get<SchedulerResult>(); }
            set { Set(value); NotifyAllPropertiesChanged(); }
        }

        public void Dispose()
        {
            renameSubscription.Dispose();
        }

        private void OnExportStateChanged()
        {
            ExportStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
