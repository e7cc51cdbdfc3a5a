namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// A receiver that sends the search requests itself and reports the answers.
    /// </summary>
    internal interface IActiveReceiver : IReceiver
    {
    }
}
