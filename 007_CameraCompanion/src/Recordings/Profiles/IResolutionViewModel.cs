using System.ComponentModel;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Profiles
{
    /// <summary>
    /// Selectable resolution entry for the profile settings lists.
    /// </summary>
    internal interface IResolutionViewModel : ISelectable, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the resolution associated to this view model.
        /// </summary>
        Resolution Resolution { get; }

        /// <summary>
        /// Gets the resolution string.
        /// </summary>
        string ResolutionString { get; }

        /// <summary>
        /// Gets a flag telling if the resolution is native to the camera sensor.
        /// 
        /// <para>
        /// May be null if a determination has not yet been made.
        /// </para>
        /// </summary>
        bool? IsNativeResolution { get; }
    }
}
