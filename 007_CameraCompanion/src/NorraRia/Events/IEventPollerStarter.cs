namespace CameraCompanion.NorraRia.Events
{
    /// <summary>
    /// Implemented by EventPollerStarter.
    /// </summary>
    internal interface IEventPollerStarter
    {
        void Start();
    }
}
