using System.Collections.Generic;
using System.Linq;

namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog
{
    /// <summary>
    /// The devices on which setting the NTP server failed; successful when there are none.
    /// </summary>
    internal class NtpOperationResult
    {
        public NtpOperationResult(IEnumerable<Device> devicesWithError)
        {
            DevicesWithError = devicesWithError.ToList();
        }

        public IReadOnlyList<Device> DevicesWithError { get; }

        public bool Successful => DevicesWithError.Count == 0;
    }
}
