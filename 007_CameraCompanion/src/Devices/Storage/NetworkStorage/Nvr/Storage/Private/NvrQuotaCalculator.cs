/*
 * Works out one recording quota per storage segment. A fixed reserve is subtracted from the
 * recorder's capacity, the rest is divided evenly among the segments, and each share is capped at
 * MaxQuotaSizeMB.
 */
using ByteSizeLib;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Private
{
    internal static class NvrQuotaCalculator
    {
        public static readonly int MaxQuotaSizeMB = (int)ByteSize.FromTeraBytes(2).MegaBytes;
        public static readonly int MinimumNvrReservedSpaceMB = (int)ByteSize.FromGigaBytes(10).MegaBytes;

        public static bool GetQuotaInMB(int storageSegmentCount, int storageCapacityInMB, out int quotaInMB)
        {
            // Capacity equal to the reserve also fails, because nothing would be left to divide.
            if (storageCapacityInMB <= MinimumNvrReservedSpaceMB)
            {
                Telvonex.Core.Logging.Log.Warn($"Storage capacity on recorder was less than the minimum required capacity." +
                    $" Storage capacity: {storageCapacityInMB} MB, minimum required capacity: {MinimumNvrReservedSpaceMB} MB");
                quotaInMB = 0;

                return false;
            }

            // Zero segments counts as success with a quota of 0, and it avoids dividing by zero
            // below.
            if (storageSegmentCount == 0)
            {
                quotaInMB = 0;

                return true;
            }

            var availableStorageSpace = storageCapacityInMB - MinimumNvrReservedSpaceMB;
            // Integer division drops the remainder. For example, 4 segments split the space above
            // the reserve into four equal whole-MB parts, and each part is cut down to
            // MaxQuotaSizeMB if larger.
            quotaInMB = System.Math.Min(availableStorageSpace / storageSegmentCount, MaxQuotaSizeMB);

            return true;
        }
    }
}
