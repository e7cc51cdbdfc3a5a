using System.Collections.Generic;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.ApplicationWindow.Error
{
    /// <summary>
    /// The event stream errors shown on the main window's overlay, first arrived first shown.
    /// </summary>
    public interface IErrorOverlayService : IAutoStartedPlugin
    {
        bool AnyErrorToShow { get; }

        IReadOnlyList<EventStreamError> Errors { get; }
    }
}
