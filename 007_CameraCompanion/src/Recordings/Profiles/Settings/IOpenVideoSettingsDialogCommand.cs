using System;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal interface IOpenVideoSettingsDialogCommand : IDisposable
    {
    }
}
