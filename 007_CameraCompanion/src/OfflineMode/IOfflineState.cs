namespace CameraCompanion.OfflineMode
{
    /// <summary>
    /// Offline Site store local data locally on computer.
    /// The service deals with application in offline mode.
    /// </summary>
    public interface IOfflineState
    {
        /// <summary>
        /// True while the application runs in offline mode.
        /// </summary>
        bool IsOfflineMode { get; }
    }
}
