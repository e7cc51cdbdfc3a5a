/*
 * Drives the preview image shown while scrubbing through a recording. SetScrubbingImageAsync takes
 * the schedule service's clip for a position, asks the scrubbing service for a bitmap of the
 * selected camera there, and converts it into the WPF BitmapSource exposed as Image.
 * ResetScrubbingImageAsync clears the preview only after playback notifications show the video
 * connecting and then playing or paused, with each step bounded by a timeout. Both methods hold
 * the same async lock, so a reset and a preview never interleave.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.Video;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Recordings.Playback.Scheduling;
using Common.Events;
using Common.Mediating;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace CameraCompanion.Recordings.Scrubbing.Private
{
	/// <summary>
	/// ViewModel for the scrubbing controls.
	/// </summary>
	[SingleInstance]
	internal sealed class ScrubbingControlViewModel : ViewModelBase, IScrubbingControlViewModel
	{
		private readonly IScrubbingService scrubbingService;
		private readonly IPlaybackService playbackService;
		private readonly IScheduleService scheduleService;
		private readonly IMediator mediator;
		private readonly IEventWaiterFactory eventWaiterFactory;
		private readonly TimeSpan eventWaitTimeout = TimeSpan.FromSeconds(2.5);
		private readonly AsyncLock scrubbingLock = new AsyncLock();
		private bool isRetrievingImage;

		public ScrubbingControlViewModel(IScrubbingService scrubbingService, IPlaybackService playbackService, IScheduleService scheduleService, IMediator mediator,
			IEventWaiterFactory eventWaiterFactory)
		{
			this.scrubbingService = scrubbingService;
			this.playbackService = playbackService;
			this.scheduleService = scheduleService;
			this.mediator = mediator;
			this.eventWaiterFactory = eventWaiterFactory;
		}

		/// <summary>
		/// Gets or sets the image.
		/// </summary>
		public BitmapSource Image
		{
			get => Get<BitmapSource>(nameof(Image));
			private set => Set(value, nameof(Image));
		}

		public async Task SetScrubbingImageAsync(DateTime position)
		{
			using (await scrubbingLock.LockAsync())
			{
				if (isRetrievingImage) return;
				isRetrievingImage = true;
				var recordingClip = scheduleService.GetLowRecordingClipForPosition(position);
				// No clip covers this position, so the flag is cleared and the current image is
				// left unchanged.
				if (recordingClip == null)
				{
					isRetrievingImage = false;
					return;
				}
				try
				{
					var bitmap = await scrubbingService.TryGetBitmapAsync(playbackService.SelectedCamera, recordingClip.RecordingId, recordingClip.Recording.DiskId, position, CancellationToken.None);
					if (bitmap != null)
					{
						// Convert has finished reading the locked pixels before the GDI bitmap is
						// disposed here.
						using (bitmap)
						{
							Image = Convert(bitmap);
						}
					}
				}
				finally
				{
					// Cleared even when TryGetBitmapAsync throws, so further previews are not blocked.
					isRetrievingImage = false;
				}
			}
		}

		public async Task ResetScrubbingImageAsync()
		{
			using (await scrubbingLock.LockAsync())
			{
				// The old preview stays visible until the new video is loading or a wait times
				// out, and the image is cleared in either case.
				await WaitForRecordingToLoadAsync();
				Image = null;
			}
		}

		private async Task WaitForRecordingToLoadAsync()
		{
			Log.Debug("Starting wait for video to load.");
			// Throttle emits a notification only after 300 ms pass without a newer one, so a state
			// that lasts less than that never reaches the filter.
			var connectingSituationObservable = mediator.DataObservable<PlaybackStatusNotification>()
				.Throttle(TimeSpan.FromMilliseconds(300))
				.Where(n => n.VideoControlState == ActualState.Connecting);
			using (var eventAwaiter = eventWaiterFactory.CreateEventWaiter(connectingSituationObservable, eventWaitTimeout))
			{
				try
				{
					// A timeout of eventWaitTimeout (2.5 s) arrives as TaskCanceledException, and
					// the method then returns without the second wait.
					await eventAwaiter.WaitForEventAsync();
				}
				catch (TaskCanceledException)
				{
					Log.Debug("Timeout when waiting for 'Connecting' video status.");
					return;
				}
			}
			// Second stage: the first settled Playing or Paused state after Connecting. In the
			// worst case the image clears only after about two 2.5 s timeouts.
			var metadataObservable = mediator.DataObservable<PlaybackStatusNotification>()
				.Throttle(TimeSpan.FromMilliseconds(300))
				.Where(n => n.VideoControlState == ActualState.Playing || n.VideoControlState == ActualState.Paused);
			using (var eventAwaiter = eventWaiterFactory.CreateEventWaiter(metadataObservable, eventWaitTimeout))
			{
				try
				{
					await eventAwaiter.WaitForEventAsync();
				}
				catch (TaskCanceledException)
				{
					Log.Info("Timeout when waiting for 'Playing' or 'Paused' video status.");
					return;
				}
			}
			Log.Debug("Done waiting for video to load!");
		}

		private static BitmapSource Convert(Bitmap bitmap)
		{
			var bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
			// The pixels are read as Bgr32 whatever the source format, with stride times height as
			// the buffer size. For example, a 640 by 480 image with a 2560-byte stride gives
			// 1,228,800 bytes.
			var converted = BitmapSource.Create(bitmapData.Width, bitmapData.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution,
				System.Windows.Media.PixelFormats.Bgr32, null, bitmapData.Scan0, bitmapData.Stride * bitmapData.Height, bitmapData.Stride);
			bitmap.UnlockBits(bitmapData);
			return converted;
		}
	}
}
