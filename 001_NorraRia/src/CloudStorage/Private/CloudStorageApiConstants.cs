/*
 * Composite-format path templates where {0} is the device id and {1} the action rule name, in the
 * same order as the builder's parameters.
 */
namespace NorraRia.CloudStorage.Private
{
    internal static class CloudStorageApiConstants
    {
        internal const string GetStatusPath = "/cloudstorage/{0}";
        internal const string ActivateCloudStoragePath = "/cloudstorage/{0}/{1}";
        /// <summary>
        /// Identical to the activation template.
        /// </summary>
        internal const string DeactivateCloudStoragePath = "/cloudstorage/{0}/{1}";
        internal const string GetRecordingsCountPath = "/cloudstorage/{0}/{1}/count";
        internal const string GetEarliestRecordingPath = "/cloudstorage/{0}/{1}/earliesttime";
    }
}
