namespace CameraCompanion.Devices.Storage
{
    /// <summary>
    /// Command that opens the storage dialog for one camera, enabled only while no tracked camera on
    /// the same device or the same recording target blocks it. Call Dispose to drop the notification
    /// subscriptions made in the constructor.
    /// </summary>
    internal interface IOpenStorageDialogCommand
    {
    }
}
