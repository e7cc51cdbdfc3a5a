/*
 * Seen-state storage for events: an asynchronous InitializeAsync, plus synchronous marking of an
 * event as seen or unseen and a query of that state.
 */
using Telvonex.UI.Mvvm;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Common;
using Common;
using System.Threading.Tasks;
using System.Threading;
using Common.Logging;

namespace CameraCompanion.EventList.Private
{
    interface ISeenEventsRepository
    {
        Task InitializeAsync(CancellationToken ct);
        void MarkEvent(IEventViewModel eventViewModel, bool isSeen);
        bool IsSeen(IEventViewModel eventVm);
    }
}
