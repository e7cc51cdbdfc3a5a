/*
 * Builds the list-item view model for an IO event and picks the name it shows. For a multiport
 * device the name is looked up by serial number in the name service. For any other device the name
 * from the parameters is used.
 */
using Common.Mediating;
using Common.Settings;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;
using CameraCompanion.EventList.Navigation;
using CameraCompanion.EventList.Private;
using CameraCompanion.EventList.Private.EventControl;
using System.Reactive.Disposables;
using System.Windows;
using System.Runtime.CompilerServices;

namespace CameraCompanion.EventList.EventViewModels;

/// <summary>
/// Represents an IO event that is rendered by the event list
/// </summary>
internal sealed class IOEventViewModel : EventViewModelBase
{
    public IOEventViewModel(EventViewModelParameters eventViewModelParameters,
        IMediator mediator,
        IWorkspaceNavigatorService workspaceNavigatorService,
        ICameraService cameraService,
        INameService nameService)
        : base(eventViewModelParameters, mediator, workspaceNavigatorService)
    {
        if (cameraService.IsMultiportDevice(eventViewModelParameters.SerialNumber))
        {
            // If the name service has no name for this serial number, this falls back to the same
            // parameter name as the non-multiport branch.
            Name = nameService.TryGetName(eventViewModelParameters.SerialNumber, out var multiportName)
                ? multiportName
                : eventViewModelParameters.Name;
        }
        else
        {
            Name = eventViewModelParameters.Name;
        }
    }

    /// <summary>
    /// EventListViewModel.HandleRename checks this type, so renames on multiport devices re-resolve
    /// the device name instead of taking the camera's new name.
    /// </summary>
    public override MetadataEventType EventType => MetadataEventType.IOEvent;
}
