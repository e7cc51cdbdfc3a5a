namespace CameraCompanion.Devices.Name.Private.NameServiceStrategies
{
    /// <summary>
    /// The name strategy that keeps a name per video source.
    /// </summary>
    internal interface IVideoSourceNameService : INameService
    {
    }
}
