/*
 * Immutable carrier pairing an event stream error with a flag telling whether that error is
 * currently active.
 */
namespace CameraCompanion.NorraRia.Events.Notifications
{
    public class EventStreamErrorNotification
    {
        public EventStreamErrorNotification(EventStreamError error, bool isActive)
        {
            Error = error;
            IsActive = isActive;
        }

        public EventStreamError Error { get; }

        public bool IsActive { get; }
    }
}
