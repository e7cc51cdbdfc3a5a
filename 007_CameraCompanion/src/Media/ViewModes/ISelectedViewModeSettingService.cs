using CameraCompanion.Cameras;

namespace CameraCompanion.Media.ViewModes
{
    /// <summary>
    /// Stores and reads SelectedViewModeSettings.
    /// </summary>
    public interface ISelectedViewModeSettingService
    {
        /// <summary>
        /// Saves a user selected view mode for one <see cref="Camera"/>. The <see cref="Camera"/> may be a split camera, in which case the
        /// saved view mode will apply to one of its inner cameras during playback. One or more inner cameras may have a custom view mode.
        /// </summary>
        /// <param name="cameraId">Identifier unique for a custom view mode.</param>
        /// <param name="areaIdentifier">Identifier unique for an area within a view.</param>
        /// <param name="viewMode">View mode state for a specific camera.</param>
        void StoreSelectedViewMode(CameraId cameraId, string areaIdentifier, ViewMode viewMode);

        /// <summary>
        /// Tries to read the persisted <see cref="ViewMode"/> for one <see cref="Camera"/>.
        /// </summary>
        /// <param name="cameraId">Identifier unique for a custom view mode.</param>
        /// <param name="areaIdentifier">Identifier unique for an area within a view.</param>
        /// <param name="viewMode">Custom <see cref="ViewMode"/>, if any was found.</param>
        /// <returns>True if any mode was persisted for <paramref name="cameraId"/>.</returns>
        bool TryGetSelectedViewMode(CameraId cameraId, string areaIdentifier, out ViewMode viewMode);

        /// <summary>
        /// Deletes all persisted view modes by id.
        /// </summary>
        /// <param name="cameraId">Identifier unique for a custom view mode.</param>
        /// <returns><value>True</value> if any persisted setting was deleted.</returns>
        bool RemoveSelectedViewModes(CameraId cameraId);
        
        /// <summary>
        /// Returns true if there is any persisted setting for the specified camera id.
        /// </summary>
        /// <param name="cameraId">Identifier unique for a custom view mode.</param>
        /// <returns><value>True</value> if any persisted setting was found.</returns>
        bool HasAnySelectedViewMode(CameraId cameraId);
    }
}
