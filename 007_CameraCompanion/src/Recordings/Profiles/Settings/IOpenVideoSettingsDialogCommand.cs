/*
 * Declares an empty internal interface that adds no members to its implementers.
 */
namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal interface IOpenVideoSettingsDialogCommand
    {
    }
}
