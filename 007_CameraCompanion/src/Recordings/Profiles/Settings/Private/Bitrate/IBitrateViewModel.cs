using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.Bitrate
{
    /// <summary>
    /// Read-only bitrate of the currently selected stream settings.
    /// </summary>
    internal interface IBitrateViewModel : IViewModelBase
    {
        /// <summary>
        /// Gets the bitrate.
        /// </summary>
        double Bitrate { get; }
    }
}
