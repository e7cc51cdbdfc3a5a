/*
 * Turns a metadata event into a view model, reporting success as a bool.
 */
namespace CameraCompanion.EventList.EventViewModels
{
    interface IEventViewModelFactory
    {
        bool TryCreateEventViewModel(ConnectMetadataEvent metadataEventParameters, out IEventViewModel eventViewModel);
    }
}
