namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog
{
    /// <summary>
    /// Implemented by TimeSettingsCommand.
    /// </summary>
    internal interface ITimeSettingsCommand
    {
    }
}
