namespace CameraCompanion.NorraRia.Private
{
    /// <summary>
    /// Implemented by ConnectivityCheckerStarter.
    /// </summary>
    internal interface IConnectivityCheckerStarter : System.IDisposable
    {
        void Start();
    }
}
