namespace CameraCompanion.Configuration.Notifications.Schedules.Private.ViewModels
{
    /// <summary>
    /// Where saving the notification schedule stands, and why it failed.
    /// </summary>
    internal enum SaveState
    {
        Saved,
        Saving,
        SavedFailed,
        InvalidDataError,
        MaxSlotsError
    }
}
