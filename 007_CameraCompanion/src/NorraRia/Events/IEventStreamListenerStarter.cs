namespace CameraCompanion.NorraRia.Events
{
    /// <summary>
    /// Implemented by EventStreamListenerStarter.
    /// </summary>
    internal interface IEventStreamListenerStarter : System.IDisposable
    {
        void Start();
    }
}
