/*
 * An empty interface; it adds no members for implementers to provide.
 */
namespace CameraCompanion.Configuration.GeneralSettings.Private
{
    internal interface IOpenGeneralSettingsDialogCommand
    {
    }
}
