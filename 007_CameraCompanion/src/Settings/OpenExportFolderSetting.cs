/*
 * Application-wide flag for opening the export folder, starting as true.
 */
using CameraCompanion.Recordings.Export;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class OpenExportFolderSetting : ApplicationSetting<bool>, IOpenExportFolderSetting
    {
        public OpenExportFolderSetting() : base(true)
        {
        }
    }
}
