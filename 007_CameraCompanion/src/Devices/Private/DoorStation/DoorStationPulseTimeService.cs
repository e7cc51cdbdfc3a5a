/*
 * Changes the output pulse time of a door station's IO port. It finds the port and compares the
 * requested time with the current one in whole seconds. Only when they differ does it write the
 * new value in milliseconds through the parameter client and then refresh the device caches. The
 * result is true only when a write happened.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Devices.IOPorts;
using CameraCompanion.LiveView.DoorStation;
using CameraCompanion.Wrappers.Vapix.Param;

namespace CameraCompanion.Devices.Private.DoorStation
{
    internal class DoorStationPulseTimeService : IDoorStationPulseTimeService
    {
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IDoorStationPortFinder portFinder;
        private readonly ICacheRefreshService cacheRefreshService;

        public DoorStationPulseTimeService(IParamClientWrapper paramClientWrapper, IDoorStationPortFinder portFinder, ICacheRefreshService cacheRefreshService)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.portFinder = portFinder;
            this.cacheRefreshService = cacheRefreshService;
        }

        public async Task<bool> SetPulseTimeParameterAsync(Device device, TimeSpan pulseTime, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.Requires(pulseTime.TotalSeconds >= 0);

            var ioPort = await portFinder.TryGetDoorStationPortAsync(device.SerialNumber);

            if(ioPort == null)
            {
                Log.Warn($"Could not find IO Port for {device}");
                return false;
            }

            var oldPulseTimeInSeconds = ioPort.PulseTimeInSeconds;
            // Math.Round uses its default round-to-even rule: 2.4 s becomes 2, 2.6 s becomes 3 and
            // 2.5 s becomes 2. A request equal to the current value after rounding writes nothing.
            var newPulseTimeInSeconds = (uint) Math.Round(pulseTime.TotalSeconds, 0);
            if (oldPulseTimeInSeconds == newPulseTimeInSeconds)
            {
                Log.Debug($"No change to pulse time value for {device}");
                return false;
            }

            var pulseTimeParameter = GeneratePulseTimeParameter(ioPort, pulseTime);
            await paramClientWrapper.SetParametersAsync(device, pulseTimeParameter, ct);
            // Runs only after the write has completed, so the refresh sees the device after the
            // change.
            await cacheRefreshService.RefreshCachesAsync(device.SerialNumber, true);
            Log.Info("Successfully updated door station pulse time setting from " +
                     $"{oldPulseTimeInSeconds} to {newPulseTimeInSeconds}");

            return true;
        }

        private static NameValueCollection GeneratePulseTimeParameter(IOPort ioPort, TimeSpan pulseTime)
        {
            // The written value keeps millisecond precision: 2.6 s is written as 2600 even though
            // the comparison above treated it as 3 seconds.
            var pulseMilliseconds = (int)Math.Round(pulseTime.TotalMilliseconds, 0);
            var pulseMillisecondsParameterValue = pulseMilliseconds.ToString(CultureInfo.CurrentCulture);
            return new NameValueCollection
            {{Telvonex.Vapix.Parameters.IOPort.I(ioPort.PortIndex-1).Output.PulseTime, pulseMillisecondsParameterValue}};
        }
    }
}
