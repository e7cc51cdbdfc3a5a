/*
 * Pairs a device installation status with an optional list of extra strings; additionalData
 * defaults to null, so readers must handle null as well as an empty list.
 */
using System.Collections.Immutable;
using CameraCompanion.SetupWizard.Finish;

namespace CameraCompanion.Installation.Private
{
    internal class DeviceInstallStatusResult
    {
        public DeviceInstallStatusResult(DeviceInstallationStatus status, IImmutableList<string>? additionalData = null)
        {
            Status = status;
            AdditionalData = additionalData;
        }

        public DeviceInstallationStatus Status { get; }

        public IImmutableList<string>? AdditionalData { get; }
    }
}
