/*
 * Shared parameter value strings: a negative flag and two time sync source names.
 */
namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    static class VapixParameters
    {
        internal const string NoParameter = "no";
        internal const string SyncSourceNtp = "NTP";
        internal const string SyncSourceNone = "None";
    }
}
