using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.ApplicationWindow.Error
{
    /// <summary>
    /// The overlay that covers the main window while the event stream reports an error.
    /// </summary>
    internal interface IErrorOverlayViewModel
    {
        EventStreamError CurrentError { get; }

        void ShowOverlay(EventStreamError error);
    }
}
