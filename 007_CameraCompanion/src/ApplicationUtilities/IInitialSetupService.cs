namespace CameraCompanion.ApplicationUtilities
{
    /// <summary>
    /// Runs the first-time setup.
    /// </summary>
    internal interface IInitialSetupService
    {
        InitialSetupResult Run();
    }
}
