/*
 * Reads and writes an NVR's time zone. For each call it asks whether the "time-service" API is
 * available; if so it uses the time client, otherwise it falls back to the date-time client.
 * Device values are converted to the form both clients take. Cancellation is always rethrown,
 * while other exceptions that IsNotFatal accepts are logged and turned into a failure result,
 * false or FailedResponse, instead of being thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.DateAndTime;
using Telvonex.Vapix.Nvr.DateAndTime;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.Api;

namespace CameraCompanion.Devices.TimeSettings.Private.Installation
{
    internal sealed class NvrTimeZoneAndDayLightService : INvrTimeZoneAndDayLightService
    {
        private readonly IToVapixDeviceConverter converter;
        private readonly IApiService apiService;
        private readonly ITimeClient timeClient;
        private readonly IDateTimeClient dateTimeClient;

        public NvrTimeZoneAndDayLightService(IToVapixDeviceConverter converter,
                                             IApiService apiService,
                                             ITimeClient timeClient,
                                             IDateTimeClient dateTimeClient)
        {
            this.converter = converter;
            this.apiService = apiService;
            this.timeClient = timeClient;
            this.dateTimeClient = dateTimeClient;
        }

        /// <summary>
        /// Returns true once either client finishes the write; the DST flag is passed through
        /// unchanged to whichever client is used.
        /// </summary>
        public async Task<bool> SetTimeZoneAndDayLightSavingAsync(Device device, string timeZone, bool isDaylightSavingsEnabled, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(timeZone);

            using (Log.CreateDisposableContext(null))
            {
                Log.Debug($"Setting time zone on {device}");

                try
                {
                    // The availability check sits inside the try, so its non-fatal exceptions also
                    // produce false.
                    var isTimeCgiAvailable = await this.apiService.IsApiAvailableAsync(device, "time-service", ct);
                    var vapixDevice = this.converter.ToVapixDevice(device);
                    if (isTimeCgiAvailable)
                    {
                        Log.Debug("Setting time zone using time.cgi.");
                        await this.timeClient.SetPosixTimeZoneAsync(vapixDevice, timeZone, isDaylightSavingsEnabled, ct);
                        // The fallback client is used only when the time service is unavailable,
                        // never after a failed time-service write.
                        return true;
                    }

                    Log.Debug("Setting time zone using setdatetime.cgi.");
                    await this.dateTimeClient.SetTimeZoneAndDaylightSavingAsync(vapixDevice, timeZone, isDaylightSavingsEnabled, ct);
                    return true;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Error when setting time zone on device {device}. Exception {ex}");
                    return false;
                }
            }
        }

        /// <summary>
        /// Wraps the device's POSIX zone string in a ServiceResponse; callers read it through
        /// TryGetResult and treat a failure as a zone that needs setting.
        /// </summary>
        public async Task<ServiceResponse<string>> GetTimeZoneAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            using (Log.CreateDisposableContext(null))
            {
                Log.Debug($"Retrieving time zone from {device}");
                // Here the availability check sits outside the try, so its exceptions reach the
                // caller instead of becoming FailedResponse.
                var isTimeCgiAvailable = await this.apiService.IsApiAvailableAsync(device, "time-service", ct);

                try
                {
                    var vapixDevice = this.converter.ToVapixDevice(device);
                    if (isTimeCgiAvailable)
                    {
                        Log.Debug("Retrieving time zone using time.cgi.");
                        var result = await this.timeClient.GetDateTimeInfoAsync(vapixDevice, ct);
                        // The time service reports the zone as PosixTimeZone, and the fallback
                        // reports it as TimeZone; both end up in the same response type.
                        return new ServiceResponse<string>(result.PosixTimeZone);
                    }

                    Log.Debug("Retrieving time zone using getdatetime.cgi.");
                    var dateTimeResult = await this.dateTimeClient.GetDateTimeAsync(vapixDevice, ct);
                    return new ServiceResponse<string>(dateTimeResult.TimeZone);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Error when retrieving time zone from device {device}. Exception {ex}");

                    // A shared failure response is returned for any non-fatal error, so a read
                    // error and a missing zone lead the caller down the same path.
                    return ServiceResponse<string>.FailedResponse;
                }
            }
        }
    }
}
