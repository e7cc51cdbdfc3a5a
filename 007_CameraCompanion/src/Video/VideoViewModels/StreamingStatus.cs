namespace CameraCompanion.Video.VideoViewModels
{
    public enum StreamingStatus
    {
        /// <summary>
        /// By default, a stream is idle.
        /// </summary>
        Idle,
        Connecting,
        Streaming,
        Error,
        UnauthorizedAccess,
    }
}
