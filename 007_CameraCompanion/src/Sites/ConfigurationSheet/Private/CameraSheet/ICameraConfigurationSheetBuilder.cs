/*
 * Synchronously turns one camera's CameraConfigurationData into CameraSheetData.
 */
namespace CameraCompanion.Sites.ConfigurationSheet.Private.CameraSheet
{
    interface ICameraConfigurationSheetBuilder
    {
        CameraSheetData BuildCameraSheetData(CameraConfigurationData configurationData);
    }
}
