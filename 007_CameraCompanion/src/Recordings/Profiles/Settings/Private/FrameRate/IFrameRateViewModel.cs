using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.FrameRate
{
    /// <summary>
    /// Frame rate selection; when IsMaxFrameRate is set, the dropdown can be disabled, so
    /// GetFrameRate is the value to read rather than SelectedFrameRate.
    /// </summary>
    internal interface IFrameRateViewModel : IViewModelBase
    {
        /// <summary>
        /// Selected frame rate.
        /// </summary>
        int SelectedFrameRate { get; set; }

        /// <summary>
        /// Unlimited frame rate toggle is enabled.
        /// </summary>
        bool IsMaxFrameRate { get; set; }

        /// <summary>
        /// Frame rate control dropdown is enabled.
        /// </summary>
        bool IsFrameRateControlEnabled { get; }

        /// <summary>
        /// Get the frame rate.
        /// </summary>
        /// <returns>Resulting <see cref="int"/> frame rate.</returns>
        int GetFrameRate();
    }
}
