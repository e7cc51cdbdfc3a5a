namespace CameraCompanion.Media.ViewModes
{
    /// <summary>
    /// Provides view mode information for the currently selected camera.
    /// </summary>
    public interface IViewModeSelectionService
    {
        /// <summary>
        /// <para>Saves a user selected view mode.</para>
        /// <para>Attaching a listener to event <see cref="IViewModeChangedNotifier.ViewModeChangedNotification"/>
        /// is required to setup the facility to save a view for a specific camera.</para>
        /// <para>The event will then recieve a <see cref="CameraViewModeChangedNotification"/> instance with data.</para>
        /// </summary>
        /// <param name="viewMode">The view state</param>
        void SetSelectedViewMode(ViewMode viewMode);

        /// <returns>
        /// The ViewMode for the currently selected camera.
        /// This may not actually be the view mode of the first camera in the selected camera collection,
        /// because of another camera set by an invocation of <see cref="SetSelectedViewMode(ViewMode)"/>.
        /// </returns>
        ViewMode GetSelectedViewMode();
    }
}
