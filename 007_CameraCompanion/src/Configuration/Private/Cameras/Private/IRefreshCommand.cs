namespace CameraCompanion.Configuration.Private.Cameras.Private
{
    /// <summary>
    /// Implemented by RefreshCommand.
    /// </summary>
    internal interface IRefreshCommand
    {
    }
}
