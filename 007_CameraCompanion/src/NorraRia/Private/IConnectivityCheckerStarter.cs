namespace CameraCompanion.NorraRia.Private
{
    /// <summary>
    /// Implemented by ConnectivityCheckerStarter.
    /// </summary>
    internal interface IConnectivityCheckerStarter
    {
        void Start();
    }
}
