namespace CameraCompanion.NorraRia.Events
{
    /// <summary>
    /// Implemented by EventPollerStarter.
    /// </summary>
    internal interface IEventPollerStarter : System.IDisposable
    {
        void Start();
    }
}
