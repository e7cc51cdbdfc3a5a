using System.Windows;

namespace CameraCompanion.Media.ViewModes
{
    /// <summary>
    /// <p>
    /// Renders a collection of buttons that represent <see cref="ViewMode"/>s that can be applied to a <see cref="Camera"/>.
    /// </p>
    /// <p>
    /// The selected <see cref="ViewMode"/> button can be clicked again and will toggle between a normal <see cref="ViewMode.Single"/> view and
    /// a split <see cref="ViewMode.Single"/> view, depending on <see cref="IsSelectedViewModeSingleView"/>.
    /// </p>
    /// </summary>
    public interface IViewModeCollectionViewModel
    {
        /// <summary>
        /// <value>True</value> if the currently selected <see cref="ViewMode"/> is a single view.
        /// </summary>
        bool IsSelectedViewModeSingleView { get; }

        /// <summary>
        /// <see cref="Visibility.Visible"/> if more than one <see cref="ViewMode"/> is available, otherwise <see cref="Visibility.Collapsed"/>.
        /// </summary>
        Visibility ViewModeListVisibility { get; }
        
        /// <summary>
        /// Callers should call this once they no longer use the view model.
        /// </summary>
        void Dispose();
    }
}
