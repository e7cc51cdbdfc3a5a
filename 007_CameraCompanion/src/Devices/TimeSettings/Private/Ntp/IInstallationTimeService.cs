/*
 * Gets the starting date and time for an installation; the serial number may be null.
 */
using Common;
using System;
using System.Threading.Tasks;
using System.Threading;
using Common.Logging;

namespace CameraCompanion.Devices.TimeSettings.Private.Ntp
{
    interface IInstallationTimeService
    {
        Task<DateTime> GetInitialDateTimeAsync(SerialNumber? serialNumber, CancellationToken ct);
    }
}
