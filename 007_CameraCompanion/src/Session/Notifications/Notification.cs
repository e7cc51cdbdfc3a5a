/*
 * Abstract base with a protected constructor, so only subclasses are instantiated.
 */
namespace CameraCompanion.Session.Notifications
{
    public abstract class Notification
    {
        protected Notification() { }
    }
}
