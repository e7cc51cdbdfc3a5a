/*
 * Per-user directory for recordings export. It is seeded by joining the user's Personal special
 * folder with the folder name from the ExportViewModel_DefaultExportFolderName resource.
 */
using System;
using System.IO;
using CameraCompanion.Recordings.Export.Private;
using CameraCompanion.Properties;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class RecordingsDirectorySetting : UserSetting<string>, IRecordingsDirectorySetting
    {
        public RecordingsDirectorySetting() : base(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.Personal),
            Resources.ExportViewModel_DefaultExportFolderName))
        {
        }
    }
}
