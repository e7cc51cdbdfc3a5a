/*
 * Parameter names and values for the device Storage group's cleanup policy, including an upper
 * bound of 7000 for the maximum age.
 */
namespace CameraCompanion.Devices.Storage.Private
{
    static class VapixParameters
    {
        internal const string StorageGroup = "Storage";
        internal const string CleanupPolicyActive = "CleanupPolicyActive";
        internal const string CleanupMaxAge = "CleanupMaxAge";
        internal const string CleanupPolicyFifo = "fifo";
        internal const int CleanupMaxAgeMaxValue = 7000;
    }
}
