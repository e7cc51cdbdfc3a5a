namespace CameraCompanion.Devices.Name.Private.NameServiceStrategies
{
    /// <summary>
    /// The name strategy that takes camera names from the device name.
    /// </summary>
    internal interface IDeviceNameService : INameService
    {
    }
}
