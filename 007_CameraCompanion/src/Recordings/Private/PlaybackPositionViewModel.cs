/*
 * Shows the timeline's current position as a local long-time string and, on every timeline tick,
 * raises change notifications for all properties so bound views re-read it.
 */
namespace CameraCompanion.Recordings.Private
{
	using Telvonex.Core.Contracts;
	using Telvonex.Core.DependencyInjection;
	using Telvonex.UI.Mvvm;

	using CameraCompanion.Recordings.Playback;

	using JetBrains.Annotations;

	[SingleInstance]
	internal class PlaybackPositionViewModel : ViewModelBase, IPlaybackPositionViewModel
	{
		private readonly ITimelineService timelineService;

		public PlaybackPositionViewModel(ITimelineService timelineService)
		{
			Parameter.RequiresNotNull(timelineService, nameof(timelineService));

			this.timelineService = timelineService;
			this.timelineService.Tick += this.TimelineServiceTick;
		}

		#region IPlaybackPositionViewModel

		[NotNull]
		public string PositionText => this.timelineService.Position.ToLocalTime().ToLongTimeString();

		#endregion

		private void TimelineServiceTick(object sender, TickEventArgs e)
		{
			this.NotifyAllPropertiesChanged();
		}
	}
}
