namespace CameraCompanion.Cameras.CameraSnapshot
{
    /// <summary>
    /// What a camera's tile shows in place of video.
    /// </summary>
    public enum CameraImage
    {
        Placeholder,
        Snapshot,
        NoContact,
        Error
    }
}
