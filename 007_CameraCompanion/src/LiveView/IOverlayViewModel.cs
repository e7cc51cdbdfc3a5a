/*
 * An empty interface for the overlay view model, declaring no members of its own.
 */
namespace CameraCompanion.LiveView
{
    internal interface IOverlayViewModel
    {
    }
}
