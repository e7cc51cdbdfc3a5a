/*
 * Read-only camera name exposed by a view model for display.
 */
namespace CameraCompanion.Devices.Name.ViewModel
{
    internal interface ICameraNameViewModel
    {
        string CameraName { get; }
    }
}
