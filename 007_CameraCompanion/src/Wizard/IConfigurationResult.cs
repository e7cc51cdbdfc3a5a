namespace CameraCompanion.Wizard
{
    /// <summary>
    /// The state a wizard's pages fill in and hand on to each other.
    /// </summary>
    internal interface IConfigurationResult
    {
    }
}
