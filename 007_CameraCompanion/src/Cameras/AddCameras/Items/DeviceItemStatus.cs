namespace CameraCompanion.Cameras.AddCameras.Items
{
    /// <summary>
    /// Where a discovered device stands on its way to being added.
    /// </summary>
    internal enum DeviceItemStatus
    {
        Ok,
        Ready,
        Working,
        Locked,
        NoPassword,
        WrongPassword,
        InvalidCredentials,
        NotSupported,
        Error
    }
}
