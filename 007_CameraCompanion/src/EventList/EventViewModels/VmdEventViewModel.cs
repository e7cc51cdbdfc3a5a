/*
 * Event list view model for Vmd events, built by the factory for that type. Its behaviour comes
 * from EventViewModelBase.
 */
using Common.Mediating;

using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.EventList.Navigation;
using CameraCompanion.EventList.Private;


namespace CameraCompanion.EventList.EventViewModels
{
    /// <summary>
    /// Not sealed, so unlike the call, door and guard view models it can be subclassed.
    /// </summary>
    internal class VmdEventViewModel : EventViewModelBase
    {
        public VmdEventViewModel(EventViewModelParameters eventViewModelParameters, IMediator mediator, IWorkspaceNavigatorService workspaceNavigatorService) : base(eventViewModelParameters, mediator, workspaceNavigatorService)
        {
        }

        public override MetadataEventType EventType => MetadataEventType.Vmd;
    }
}
