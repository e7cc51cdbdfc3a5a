namespace CameraCompanion.Devices.DeviceConnection
{
    /// <summary>
    /// Implemented by ProtocolSchemeChangedMediator.
    /// </summary>
    public interface IProtocolSchemePublisher
    {
        void Notify(ProtocolSchemeChangedNotification notification);
    }
}
