namespace CameraCompanion.NorraRia.Events
{
    /// <summary>
    /// Implemented by EventStreamListenerStarter.
    /// </summary>
    internal interface IEventStreamListenerStarter
    {
        void Start();
    }
}
