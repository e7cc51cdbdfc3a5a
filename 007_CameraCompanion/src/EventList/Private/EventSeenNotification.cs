/*
 * Mediator message saying an event view model was marked seen or unseen, as given by IsSeen.
 */
using Common.Mediating;

namespace CameraCompanion.EventList.Private
{
    internal class EventSeenNotification : IMediatorData
    {
        public EventSeenNotification(IEventViewModel eventVm, bool isSeen)
        {
            Event = eventVm;
            IsSeen = isSeen;
        }

        public IEventViewModel Event { get; }

        public bool IsSeen { get; }
    }
}
