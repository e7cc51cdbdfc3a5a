/*
 * Carries whether the event list is enabled.
 */
namespace CameraCompanion.EventList.Private
{
	internal class EventListStateNotification
	{
		public EventListStateNotification(bool enabled)
		{
			Enabled = enabled;
		}

		public bool Enabled { get; }
	}
}
