namespace CameraCompanion.Cameras.ImageSettings.Private
{
    /// <summary>
    /// Handles image setting changes for the param client; all behaviour comes from the generic base.
    /// </summary>
    internal interface IParamImageSettingsChangedHandler
    {
    }
}
