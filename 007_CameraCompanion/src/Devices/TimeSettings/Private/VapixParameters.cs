/*
 * Time-related device parameter strings: the sync sources, the yes and no values, and a default
 * NTP address.
 */
namespace CameraCompanion.Devices.TimeSettings.Private
{
    static class VapixParameters
    {
        internal const string SyncSourceNtp = "NTP";
        internal const string SyncSourceNone = "None";
        internal const string YesParameter = "yes";
        internal const string NoParameter = "no";
        internal const string DefaultNtpAddress = "0.0.0.0";
    }
}
