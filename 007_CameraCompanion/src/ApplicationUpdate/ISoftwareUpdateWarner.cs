namespace CameraCompanion.ApplicationUpdate
{
    /// <summary>
    /// Warns that an update is under way.
    /// </summary>
    internal interface ISoftwareUpdateWarner
    {
        void Warn();
    }
}
