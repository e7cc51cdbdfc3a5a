namespace CameraCompanion.NorraRia.Private
{
    /// <summary>
    /// Reports a lost connection only after the stream has stayed down for disconnectedInterval, and
    /// reports a reconnect only after a lost connection was reported.
    /// </summary>
    internal interface IConnectivityChecker
    {
        void Start();

        void Stop();
    }
}
