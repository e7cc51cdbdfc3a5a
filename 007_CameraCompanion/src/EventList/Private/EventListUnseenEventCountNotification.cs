/*
 * Carries the number of unseen events in the event list as one read-only count.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.EventList.Private
{
    internal class EventListUnseenEventCountNotification
    {
        public EventListUnseenEventCountNotification(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }
}
