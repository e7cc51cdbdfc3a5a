using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Recordings.Playback;
using Common.Settings;

namespace CameraCompanion.Recordings.Thumbnails.Private
{
	/// <summary>
	/// Single shared instance, so every thumbnail and the selection list read and write the same
	/// show-video flag.
	/// </summary>
	[SingleInstance]
	internal class ThumbnailDisplayService : IThumbnailDisplayService
	{
		private readonly IShowVideoInThumbnailsSetting showVideoInThumbnailsSetting;
		private readonly IClockService clockService;

		public ThumbnailDisplayService(IShowVideoInThumbnailsSetting showVideoInThumbnailsSetting, IClockService clockService)
		{
			this.showVideoInThumbnailsSetting = showVideoInThumbnailsSetting;
			this.clockService = clockService;
		}

		public event EventHandler<VideoInThumbnailsEventArgs> VideoInThumbnailsChanged;

		public bool ShowVideoInThumbnails
		{
			get { return showVideoInThumbnailsSetting.Value; }
			set
			{
				// Only a real change logs, stores, raises the event and re-seeks the clock;
				// setting the current value again does nothing.
				if (value != showVideoInThumbnailsSetting.Value)
				{
					Log.Info("ControlEvent - Show video in thumbnails set to {0}", value);
					showVideoInThumbnailsSetting.Value = value;

					// The event is raised both when video is switched off and when it is
					// switched on.
					if (!showVideoInThumbnailsSetting.Value)
					{
						OnVideoInThumbnailsDisabled();
					}
					else
					{
						RaiseEvent(VideoInThumbnailsChanged, new VideoInThumbnailsEventArgs(isShowingVideo: true));
					}

					// If we are disabling thumbnails, we need to pause the video streams
					// too so that no more updates are triggered.
					// If we are enabling thumbnails, we need to move to the position to
					// display a thumbnail for the current position.
					clockService.MoveToPosition(clockService.Position);
				}
			}
		}

		/// <summary>
		/// Passes isShowingVideo false so subscribers drop their extra thumbnail
		/// information.
		/// </summary>
		private void OnVideoInThumbnailsDisabled() => RaiseEvent(VideoInThumbnailsChanged, new VideoInThumbnailsEventArgs(isShowingVideo: false));

		private void RaiseEvent<T>(EventHandler<T> handler, T e)
			where T: EventArgs
		{
			// Without subscribers the handler is null and nothing is raised.
			handler?.Invoke(this, e);
		}
	}
}
