namespace CameraCompanion.Media.ViewModes
{
    /// <summary>
    /// The view mode specifies the appearance of a camera's view.
    /// </summary>
    public enum ViewMode
    {
        /// <summary>
        /// Single is the normal view that the selected mode toggles back to.
        /// </summary>
        Single,
        SingleOverview,
        Panorama,
        DoublePanorama,
        Quad
    }
}
