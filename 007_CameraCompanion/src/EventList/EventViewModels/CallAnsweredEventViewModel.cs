/*
 * Event list view model for an answered call. All of its behaviour comes from EventViewModelBase;
 * the factory builds it for CallAnswered events.
 */
using Common.Mediating;

using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.EventList.Navigation;
using CameraCompanion.EventList.Private;


namespace CameraCompanion.EventList.EventViewModels
{
    internal sealed class CallAnsweredEventViewModel : EventViewModelBase
    {
        public CallAnsweredEventViewModel(EventViewModelParameters eventViewModelParameters, IMediator mediator, IWorkspaceNavigatorService workspaceNavigatorService) : base(eventViewModelParameters, mediator, workspaceNavigatorService)
        {
        }

        /// <summary>
        /// Reports the same type the factory switched on to create it.
        /// </summary>
        public override MetadataEventType EventType => MetadataEventType.CallAnswered;
    }
}
