/*
 * Holds an overall success flag and the serial numbers whose user configuration failed, both set
 * once in the constructor and the list exposed through a read-only interface.
 */
using System.Collections.Generic;
using Common;

namespace CameraCompanion.OfflineMode
{
    public class SynchronizationResult
    {
        public SynchronizationResult(bool success, IReadOnlyList<SerialNumber> userConfigurationFailed)
        {
            Success = success;
            UserConfigurationFailed = userConfigurationFailed;
        }

        public bool Success { get; }
        public IReadOnlyList<SerialNumber> UserConfigurationFailed { get; }
    }
}
