/*
 * Per-user directory for system reports. It is seeded with the user's Personal special folder
 * itself, with no subfolder added.
 */
using System;
using CameraCompanion.ApplicationWindow.SystemReport.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class SystemReportDirectorySetting : UserSetting<string>, ISystemReportDirectorySetting
    {
        public SystemReportDirectorySetting() : base(Environment.GetFolderPath(Environment.SpecialFolder.Personal))
        {
        }
    }
}
