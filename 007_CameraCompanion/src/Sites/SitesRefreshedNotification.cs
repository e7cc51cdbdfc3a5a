namespace CameraCompanion.Sites
{
	// ReactiveProperties can't handle null as events, so we need to have our own
	// type to be able to notify when a Site is being refreshed. This type is
	// used for this purpose.
	internal class SitesRefreshedNotification
	{
		// No data to hold since this is just a notification.
	}
}
