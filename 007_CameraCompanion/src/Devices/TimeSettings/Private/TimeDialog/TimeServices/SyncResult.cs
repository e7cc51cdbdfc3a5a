/*
 * Outcome of a sync; Ok is first and so the default value.
 */
namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog.TimeServices
{
    enum SyncResult
    {
        Ok,
        Failed,
        Canceled
    }
}
