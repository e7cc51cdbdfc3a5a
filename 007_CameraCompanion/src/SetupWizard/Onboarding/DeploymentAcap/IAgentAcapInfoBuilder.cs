namespace CameraCompanion.SetupWizard.Onboarding.DeploymentAcap
{
    /// <summary>
    /// Looks up the remote-communication agent installer that matches a device's chip architecture,
    /// using the cloud deployment service.
    /// </summary>
    internal interface IAgentAcapInfoBuilder
    {
    }
}
