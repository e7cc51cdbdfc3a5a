/*
 * Pairs a site with the kind of update that happened to it, as one notification value.
 */
namespace CameraCompanion.Sites
{
	public class SiteUpdatedNotification
	{
		public SiteUpdatedNotification(Site site, SiteUpdatedAction eventType)
		{
			Site = site;
			EventType = eventType;
		}

		public Site Site { get; }

		public SiteUpdatedAction EventType { get; }
	}
}
