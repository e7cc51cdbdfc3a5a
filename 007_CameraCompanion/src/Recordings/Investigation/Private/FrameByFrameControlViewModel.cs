/*
 * Drives a frame-by-frame view of recorded video around the timeline's current position. On load
 * it reads the camera's tilt orientation, then asks the transcode service for JPEG frames covering
 * about four seconds on each side of that position, clamped to the recording clip. Frames come
 * back as raw bytes plus thumbnail items, and the view starts at the frame nearest the timeline
 * time. Moving Position rebuilds the large frame item and the strips of neighbouring thumbnails
 * above and below it. Snapshots save the current frame, dewarped when dewarp data is set, and
 * loading, error and progress flags drive the busy and retry states.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Devices.Name;
using CameraCompanion.Media.Recorded;
using CameraCompanion.Media.Snapshot;
using CameraCompanion.Media.Snapshot.Result;
using CameraCompanion.Media.Video;
using CameraCompanion.Recordings.Investigation.Private.StreamTranscoding;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Settings;
using CameraCompanion.Sites.Access.User;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Dewarp;
using Telvonex.UI.Mvvm;

using Telvonex.UI.UIDispatcher;
using Telvonex.Vapix;
using System.Windows.Media.Imaging;
using NorraRia;
using Common.Telemetry;
using EventArgs = System.EventArgs;
using TiltOrientation = CameraCompanion.Cameras.TiltOrientations.TiltOrientation;

namespace CameraCompanion.Recordings.Investigation.Private
{
    internal class FrameByFrameControlViewModel : ViewModelBase, IFrameByFrameControlViewModel
    {
        /// <summary>
        /// With at most this many frames per second, the thumbnail strips use small steps of 1, 2,
        /// 3 and 5 frames; above it they use 1, 5, 15 and 30.
        /// </summary>
        private const int SmallStepFpsLimit = 12;
        private const int ThumbnailDecodeHeight = 120;
        /// <summary>
        /// Half the width of the decode window. The window spans twice this, so 8 seconds in all.
        /// </summary>
        private readonly TimeSpan clipInterval = TimeSpan.FromSeconds(4);
        private const string SecondsPattern = "ss";
        private readonly ISnapshotFileNamer snapshotFileNamer;
        private readonly ISnapshotFileWriter snapshotFileWriter;
        private readonly IDispatcherService dispatcher;
        private readonly ITimelineService timelineService;
        private readonly IStreamTranscodeService streamTranscodeService;
        private readonly IBitmapLoader bitmapLoader;
        private readonly Func<Telvonex.Core.Threading.IProgress<double>> progressProvider;
        private readonly Func<FrameItemParameters, IFrameItemViewModel> frameItemProvider;
        private readonly ICommandManagerService commandManagerService;
        private readonly ITiltOrientationService tiltOrientationService;
        private readonly IRenderCapabilityService renderCapabilityService;
        private readonly IDewarpSnapshotHelper dewarpSnapshotHelper;
        private readonly ISnapshotResultService snapshotResultService;
        private readonly ISnapshotEnabledSetting snapshotEnabledSetting;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
        private readonly INameService nameService;
        private readonly Camera selectedCamera;
        private readonly IList<IFrameItemViewModel> frameItemViewModels;
        /// <summary>
        /// Full JPEG bytes for each decoded frame. The index matches frameItemViewModels, and its
        /// count sets LastFramePosition and the step limits.
        /// </summary>
        private readonly List<byte[]> images;
        /// <summary>
        /// Stays null until frames arrive. UpdateThumbnails needs it, so it must be set before the
        /// first Position change.
        /// </summary>
        private List<int> navigationSteps;
        private Telvonex.Core.Threading.IProgress<double> progress;
        private string timeFormat;
        private CancellationTokenSource cancellationTokenSource;

        public FrameByFrameControlViewModel(
            ISnapshotFileNamer snapshotFileNamer,
            ISnapshotFileWriter snapshotFileWriter,
            IDispatcherService dispatcher,
            ITimelineService timelineService,
            IStreamTranscodeService streamTranscodeService,
            IBitmapLoader bitmapLoader,
            Func<Telvonex.Core.Threading.IProgress<double>> progressProvider,
            Func<FrameItemParameters, IFrameItemViewModel> frameItemProvider,
            ICommandManagerService commandManagerService,
            ITiltOrientationService tiltOrientationService,
            IRenderCapabilityService renderCapabilityService,
            IDewarpSnapshotHelper dewarpSnapshotHelper,
            ISnapshotResultService snapshotResultService,
            ISnapshotEnabledSetting snapshotEnabledSetting,
            ICurrentUserAccessLevelService currentUserAccessLevelService,
            INameService nameService,
            FrameByFrameControlViewModelParameters frameByFrameControlViewModelParameters)
        {
            this.snapshotFileNamer = snapshotFileNamer;
            this.snapshotFileWriter = snapshotFileWriter;
            this.dispatcher = dispatcher;
            this.timelineService = timelineService;
            this.streamTranscodeService = streamTranscodeService;
            this.bitmapLoader = bitmapLoader;
            this.progressProvider = progressProvider;
            this.frameItemProvider = frameItemProvider;
            this.commandManagerService = commandManagerService;
            this.tiltOrientationService = tiltOrientationService;
            this.renderCapabilityService = renderCapabilityService;
            this.dewarpSnapshotHelper = dewarpSnapshotHelper;
            this.snapshotResultService = snapshotResultService;
            this.snapshotEnabledSetting = snapshotEnabledSetting;
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.nameService = nameService;
            selectedCamera = frameByFrameControlViewModelParameters.SelectedCamera;

            UpperThumbnails = new ObservableCollection<IFrameItemViewModel>();
            LowerThumbnails = new ObservableCollection<IFrameItemViewModel>();
            frameItemViewModels = new List<IFrameItemViewModel>();
            images = new List<byte[]>();

            NextFrameCommand = new RelayCommand(() => Position++, CanStepToNextFrame);
            PreviousFrameCommand = new RelayCommand(() => Position--, CanStepToPreviousFrame);
            SaveSnapshotCommand = new RelayCommandAsync(SaveSnapshotAsync);
            RetryCommand = new RelayCommandAsync(StartImageTranscodingAsync);
            CloseCommand = new RelayCommand(frameByFrameControlViewModelParameters.CloseDialogAction);

            // Starts in the busy state so the view shows progress before OnLoadedAsync begins
            // transcoding.
            IsTranscodingFrames = true;

            SetTimeFormat();
        }

        /// <summary>
        /// Administrators can always take snapshots. Other users can only when the snapshot setting
        /// is on.
        /// </summary>
        public bool IsSnapshotFunctionEnabled =>
            currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Administrator ||
            snapshotEnabledSetting.Value;

        public ICommand NextFrameCommand { get; }

        public ICommand PreviousFrameCommand { get; }

        public RelayCommandAsync SaveSnapshotCommand { get; }

        public ICommand RetryCommand { get; }

        public ICommand CloseCommand { get; }

        public ObservableCollection<IFrameItemViewModel> UpperThumbnails { get; }

        public ObservableCollection<IFrameItemViewModel> LowerThumbnails { get; }

        public int Position
        {
            get => Get<int>();
            set
            {
                // The value must index an existing frame, because both images and
                // frameItemViewModels are read at that index below.
                Set(value);
                // Builds a fresh main item from the stored full bytes, with the millisecond time
                // format. The list items were decoded at the 120-pixel thumbnail height and carry
                // no format.
                var frameItemParameters = new FrameItemParameters(
                    value,
                    frameItemViewModels[value].FrameTime,
                    position => Position = position,
                    () => Position,
                    bitmapLoader.Load(images[value], true),
                    timeFormat);
                FrameItem = frameItemProvider(frameItemParameters);
                UpdateThumbnails(value);
                // Dependent properties and command states change with the position, so all
                // bindings and CanExecute checks are refreshed.
                NotifyAllPropertiesChanged();
                commandManagerService.InvalidateRequerySuggested();
            }
        }

        public int LastFramePosition => images.Count - 1;

        public IFrameItemViewModel FrameItem
        {
            get => Get<IFrameItemViewModel>();
            set => Set(value);
        }

        /// <summary>
        /// Setting this flag to true clears HasTranscodingError. Setting that flag to true clears
        /// this one, so the busy and error states never both show as true.
        /// </summary>
        public bool IsTranscodingFrames
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (value)
                {
                    HasTranscodingError = false;
                }
            }
        }

        public bool HasTranscodingError
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (value)
                {
                    IsTranscodingFrames = false;
                }
            }
        }

        public double ProgressValue
        {
            // Progress arrives as a fraction times 100 and is rounded and capped here, so 0.456
            // shows as 46 and any overshoot shows as 100.
            get => Math.Min(100, Math.Round(Get<double>(), 0));
            set => Set(value);
        }

        public ImageSource SnapshotPath
        {
            get => Get<ImageSource>();
            set => Set(value);
        }

        /// <summary>
        /// Dewarping applies only when the camera is not wall-mounted and the renderer supports it.
        /// Otherwise digital PTZ is used and dewarp keyboard capture is turned off.
        /// </summary>
        public bool IsDewarpEffectSupported => TiltOrientation != TiltOrientation.Wall && renderCapabilityService.IsWPFDewarpSupported;

        public bool IsUsingDigitalPtz => !IsDewarpEffectSupported;

        public TiltOrientation TiltOrientation
        {
            get => Get<TiltOrientation>();
            set
            {
                Set(value);
                // The dewarp and PTZ flags derive from the orientation, so every binding is
                // refreshed.
                NotifyAllPropertiesChanged();
            }
        }

        public DewarpData DewarpData
        {
            get => Get<DewarpData>();
            set => Set(value);
        }

        public bool DisableDewarpKeyboardCapturing => !IsDewarpEffectSupported;

        public override async Task OnLoadedAsync()
        {
            // Clears frames from an earlier load so the parallel lists start empty before new
            // frames are appended.
            images.Clear();
            frameItemViewModels.Clear();

            Track.Event(TelemetryCategory.FrameByFrameGui, TelemetryLabel.Open);

            await RetrieveTiltOrientationAsync();

            await StartImageTranscodingAsync();
        }

        /// <summary>
        /// Only an unfinished transcode is cancelled. The progress handler is detached so late
        /// progress events no longer touch this instance.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            if (IsTranscodingFrames)
            {
                if (progress != null)
                {
                    progress.NewProgress -= NewProgressValue;
                }

                cancellationTokenSource?.Cancel();
            }
        }

        public void ShowSnapshotTakenIndication(string path)
        {
            // OnLoad caching reads the whole file during EndInit, and Freeze lets the bitmap cross
            // threads.
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(path);
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.EndInit();
            bitmap.Freeze();

            SnapshotPath = bitmap;
        }

        private async Task RetrieveTiltOrientationAsync()
        {
            try
            {
                // If this fails, the orientation keeps its default value and transcoding still
                // goes ahead.
                TiltOrientation = await tiltOrientationService.GetAsync(selectedCamera.SerialNumber, CancellationToken.None);
            }
            catch (VapixException e)
            {
                Log.Warn($"Exception when retrieving capabilities for {selectedCamera}: {e}");
            }
        }

        /// <summary>
        /// Also runs for RetryCommand. Each run creates a new cancellation source and a new
        /// progress object, and subscribes to it.
        /// </summary>
        private async Task StartImageTranscodingAsync()
        {
            Log.Info("ControlEvent - Started image transcoding");

            IsTranscodingFrames = true;
            HasTranscodingError = false;
            ProgressValue = 0;

            cancellationTokenSource = new CancellationTokenSource();
            progress = progressProvider.Invoke();
            progress.NewProgress += NewProgressValue;

            if (timelineService.RecordingClip == null)
            {
                Log.Warn("RecordingClip is null");
                // Without a clip there is no recording to decode, so the view goes straight to the
                // error state at 100 percent.
                SetTranscodingError();
                return;
            }

            var (startTime, stopTime) = GetDecodingStartAndStopTimes();
            try
            {
                HandleGetImages(await streamTranscodeService.GetImagesAsync(
                    selectedCamera,
                    timelineService.RecordingClip.RecordingId,
                    timelineService.RecordingClip.Recording.DiskId,
                    startTime,
                    stopTime,
                    progress,
                    cancellationTokenSource.Token));
            }
            catch (TranscodeStreamException e)
            {
                HandleTranscodingError(e);
            }
        }

        private void HandleGetImages(IList<JpegFrame> mediaFrames)
        {
            // An empty result is treated like a transcoder failure and shows the retry state.
            if (!mediaFrames.Any())
            {
                HandleTranscodingError(new TranscodeStreamException("No frames from transcoder"));
                return;
            }

            // The frame lists, observable collections and bound properties are filled on the UI
            // thread.
            dispatcher.DispatchOnUIThread(() =>
            {
                progress.NewProgress -= NewProgressValue;
                IsTranscodingFrames = false;

                var position = 0;
                foreach (var mediaFrame in mediaFrames)
                {
                    images.Add(mediaFrame.GetImageData());
                    var frameItem = CreateFrameItem(
                        position++,
                        bitmapLoader.Load(mediaFrame.GetImageData(), false, ThumbnailDecodeHeight),
                        mediaFrame.Timestamp);
                    frameItemViewModels.Add(frameItem);
                }

                // Steps must exist before SetPosition, because the Position setter calls
                // UpdateThumbnails.
                SetThumbnailNavigationSteps();
                SetPosition(timelineService.Position);
                NotifyAllPropertiesChanged();
                commandManagerService.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// Picks the last frame at or before the given time, clamped to the first and last frames.
        /// With frames at 0.0, 0.1 and 0.2 s and time 0.15 s, the first later frame is at position
        /// 2, so Position becomes 1.
        /// </summary>
        private void SetPosition(DateTime time)
        {
            if (frameItemViewModels.First().FrameTime >= time)
            {
                Position = 0;
                return;
            }

            if (frameItemViewModels.Last().FrameTime <= time)
            {
                Position = frameItemViewModels.Last().Position;
                return;
            }

            Position = frameItemViewModels.First(frameItem => frameItem.FrameTime > time).Position - 1;
        }

        private void HandleTranscodingError(TranscodeStreamException exception)
        {
            Log.Warn("Image transcoding failed: {0}", exception.Message);
            dispatcher.DispatchOnUIThread(SetTranscodingError);
        }

        /// <summary>
        /// Runs on the UI thread, either through the dispatcher or straight from
        /// StartImageTranscodingAsync.
        /// </summary>
        private void SetTranscodingError()
        {
            progress.NewProgress -= NewProgressValue;
            ProgressValue = 100;
            HasTranscodingError = true;
        }

        private void SetThumbnailNavigationSteps()
        {
            const int numberOfNavigationSteps = 4;
            // This is the average frame rate over the 8-second window. For example, 80 frames
            // gives 10 fps, which selects the small steps, while 200 frames gives 25 fps, which
            // selects the large steps.
            var framesPerSecond = images.Count / (clipInterval.TotalSeconds * 2);
            navigationSteps = framesPerSecond < SmallStepFpsLimit ? new List<int>(numberOfNavigationSteps) { 1, 2, 3, 5 } : new List<int>(numberOfNavigationSteps) { 1, 5, 15, 30 };
        }

        private void NewProgressValue(object sender, EventArgs<double> e)
        {
            dispatcher.DispatchOnUIThread(() => ProgressValue = e.Data * 100);
        }

        /// <summary>
        /// Keeps the window about 8 seconds long inside the clip by shifting the part that falls
        /// outside to the other side. With the clip running 10:00:00–10:01:00 and the position at
        /// 10:00:02, the start is clamped to 10:00:00 and the stop becomes 10:00:08. At 10:00:58
        /// the stop is clamped to 10:01:00 and the start moves back to 10:00:52.
        /// </summary>
        private (DateTime startTime, DateTime stopTime) GetDecodingStartAndStopTimes()
        {
            var startDiffTime = clipInterval;
            var stopDiffTime = clipInterval;
            var startIsOutsideClip = false;

            var startTime = timelineService.Position.Subtract(startDiffTime);
            if (startTime < timelineService.RecordingClip.ClipStartTime)
            {
                stopDiffTime += timelineService.RecordingClip.ClipStartTime - startTime;
                startTime = timelineService.RecordingClip.ClipStartTime;
                startIsOutsideClip = true;
            }

            var stopTime = timelineService.Position.Add(stopDiffTime);
            if (stopTime > timelineService.RecordingClip.ClipStopTime)
            {
                // When both ends fall outside the clip, the start is already at the clip start and
                // only the stop is clamped, so the window is the whole clip.
                if (!startIsOutsideClip)
                {
                    startTime = startTime - (stopTime - timelineService.RecordingClip.ClipStopTime);
                    if (startTime < timelineService.RecordingClip.ClipStartTime)
                    {
                        startTime = timelineService.RecordingClip.ClipStartTime;
                    }
                }

                stopTime = timelineService.RecordingClip.ClipStopTime;
            }

            return (startTime, stopTime);
        }

        private IFrameItemViewModel CreateFrameItem(int position, BitmapSource image, DateTime frameTime)
        {
            var frameItemParameters = new FrameItemParameters(
                position,
                frameTime,
                pos => Position = pos,
                () => Position,
                image);

            return frameItemProvider(frameItemParameters);
        }

        /// <summary>
        /// The upper strip lists earlier frames, farthest first, and the lower strip lists later
        /// frames, nearest first. Each strip always gets one entry per step. At position 2 with
        /// steps 1, 2, 3 and 5, the upper strip holds a placeholder, another placeholder, frame 0
        /// and frame 1.
        /// </summary>
        private void UpdateThumbnails(int position)
        {
            UpperThumbnails.Clear();
            LowerThumbnails.Clear();
            foreach (var step in navigationSteps)
            {
                if (position - step >= 0)
                {
                    UpperThumbnails.Insert(0, frameItemViewModels[position - step]);
                }
                else
                {
                    // An item with no image stands in for a step that falls outside the frame
                    // range, so the strip keeps its length.
                    var frameItemParameters = new FrameItemParameters(position, DateTime.Now, pos => Position = pos, () => Position);
                    var emptyFrameItem = frameItemProvider(frameItemParameters);
                    UpperThumbnails.Insert(0, emptyFrameItem);
                }

                if (position + step < images.Count)
                {
                    LowerThumbnails.Add(frameItemViewModels[position + step]);
                }
                else
                {
                    var frameItemParameters = new FrameItemParameters(position, DateTime.Now, pos => Position = pos, () => Position);
                    var emptyFrameItem = frameItemProvider(frameItemParameters);
                    LowerThumbnails.Add(emptyFrameItem);
                }
            }
        }

        private bool CanStepToNextFrame()
        {
            return Position < images.Count - 1;
        }

        private bool CanStepToPreviousFrame()
        {
            return Position > 0;
        }

        /// <summary>
        /// Builds the current culture's long time pattern with milliseconds, falling back to the
        /// parent culture's pattern. "HH:mm:ss" splits into "HH:mm:" and "", giving "HH:mm:ss.fff",
        /// and "h:mm:ss tt" gives "h:mm:ss.fff tt". If neither pattern has seconds, the format
        /// stays null.
        /// </summary>
        private void SetTimeFormat()
        {
            var timePatternCollection = new List<string>
                                            {
                                                CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern,
                                                CultureInfo.CurrentCulture.Parent.DateTimeFormat.LongTimePattern
                                            };
            var timePatternWithSeconds = timePatternCollection.FirstOrDefault(format => format.Contains(SecondsPattern));
            if (timePatternWithSeconds == null)
            {
                timeFormat = null;
                return;
            }

            var formatParts = timePatternWithSeconds.Split(new[] { SecondsPattern }, StringSplitOptions.None);
            timeFormat = formatParts[0] + SecondsPattern + ".fff" + formatParts[1];
        }

        private async Task SaveSnapshotAsync()
        {
            Log.Info("ControlEvent - Take snapshot");

            string cameraName;
            // The file name starts with the camera's name when it has one, otherwise with its
            // serial number.
            var filePrefix = nameService.TryGetName(selectedCamera.Id, out cameraName)
                       ? cameraName
                       : selectedCamera.SerialNumber.ToString();

            var frameItem = FrameItem.Frame;

            BitmapSource snapshot;
            if (DewarpData == null)
            {
                snapshot = frameItem;
            }
            else
            {
                // Zoom is pi divided by the field of view, so a field of view of pi/2 gives zoom
                // 2.00. The prefix uses invariant culture so the decimal separator does not change
                // with locale.
                var zoom = Math.PI / DewarpData.FieldOfView;
                filePrefix = string.Format(CultureInfo.InvariantCulture, "{0}_pan({1:0.00})_tilt({2:0.00})_zoom({3:0.00})", filePrefix, DewarpData.Pan, DewarpData.Tilt, zoom);
                snapshot = await dewarpSnapshotHelper.CreateDewarpedSnapshotAsync(DewarpData, frameItem);
            }

            // The file name uses the frame's own time converted to local time, not the time of
            // saving.
            var path = snapshotFileNamer.CreateSnapshotFilePath(filePrefix, FrameItem.FrameTime.ToLocalTime());
            var saveResult = await snapshotFileWriter.SaveSnapshotAsync(snapshot, path);
            snapshotResultService.GetPresenter(this, saveResult).ShowResult(path);
        }
    }
}
