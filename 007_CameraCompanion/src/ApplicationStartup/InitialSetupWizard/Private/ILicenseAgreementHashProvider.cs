namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private
{
    /// <summary>
    /// Gives the hash of the current licence agreement.
    /// </summary>
    internal interface ILicenseAgreementHashProvider
    {
        bool TryGetHash(out string hash);
    }
}
