/*
 * Reads and writes a device's clock, picking the protocol per device. If the device reports the
 * "time-service" API, the time client (time.cgi) is used whatever the product type. Otherwise
 * cameras and similar products use the date client (date.cgi), and PritaRo products use the NVR
 * date-time client. Reading without time-service is allowed only for administrators, while writing
 * has no such check. Cancellation always reaches the caller; other non-fatal exceptions are logged
 * and turned into a failed result.
 */
using Telvonex.Core.Logging;
using Telvonex.Vapix.DateAndTime;
using Telvonex.Vapix.Nvr.DateAndTime;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Sites.Access.User;
using System;
using System.Threading;
using System.Threading.Tasks;

using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Devices.TimeSettings.Private
{
    internal sealed class DateTimeService : IDateTimeService
    {
        public DateTimeService(
            IToVapixDeviceConverter converter,
            IDateClient dateClient,
            IDateTimeClient dateTimeClient,
            ITimeClient timeClient,
            IApiService apiService,
            ICurrentUserAccessLevelService currentUserAccessLevelService)
        {
            this.converter = converter;
            this.dateClient = dateClient;
            this.dateTimeClient = dateTimeClient;
            this.timeClient = timeClient;
            this.apiService = apiService;
            this.currentUserAccessLevelService = currentUserAccessLevelService;
        }

        public async Task<ServiceResponse<DateTime>> GetDateTimeAsync(Device device, ProductType productType, CancellationToken ct)
        {
            RequiresNotNull(device, nameof(device));
            // Holding the disposable in a using declaration keeps the context from
            // Log.CreateDisposableContext open until the method returns, so every log line below
            // falls inside it.
            using var _ = Log.CreateDisposableContext();

            Log.Debug($"Getting date and time from {device}, {productType}. AccessLevel: {currentUserAccessLevelService.CurrentUserAccessLevel}");
            try
            {
                // This check must run before the access check, because the two decide access
                // together: time-service lets any user read, and every other path requires an
                // administrator.
                var isTimeServiceAvailable = await apiService.IsApiAvailableAsync(device, "time-service", ct);
                // For example, a non-administrator on a device without time-service gets
                // FailedResponse after only the availability call, and no conversion or clock read
                // is attempted.
                if (!isTimeServiceAvailable && currentUserAccessLevelService.CurrentUserAccessLevel != UserAccessLevel.Administrator)
                {
                    Log.Info($"Current user is not authorized to retrieve date and time from device {device}");
                    return ServiceResponse<DateTime>.FailedResponse;
                }

                var vapixDevice = converter.ToVapixDevice(device);
                if (isTimeServiceAvailable)
                {
                    Log.Debug("Getting date and time using time.cgi.");
                    var info = await timeClient.GetDateTimeInfoAsync(vapixDevice, ct);
                    // The local time from the time-service info is returned, not a UTC value.
                    return new ServiceResponse<DateTime>(info.LocalDateTime);
                }

                // Only these five product types are handled; Unknown and any other value fall out
                // of the switch to the warning below.
                switch (productType)
                {
                    case ProductType.Camera:
                    case ProductType.Device:
                    case ProductType.Multisensor:
                    case ProductType.IoGateway:
                        Log.Debug("Getting date and time using date.cgi.");
                        var dateTime = await dateClient.GetDateAndTimeAsync(vapixDevice, ct);
                        return new ServiceResponse<DateTime>(dateTime);

                    case ProductType.PritaRo:
                        Log.Debug("Getting date and time using getdatetime.cgi.");
                        var nvrDateAndTime = await dateTimeClient.GetDateTimeAsync(vapixDevice, ct);
                        return new ServiceResponse<DateTime>(nvrDateAndTime.DateTime);
                }

                Log.Warn($"Error when getting date and time from device {device}. Unsupported product type {productType}");
                return ServiceResponse<DateTime>.FailedResponse;
            }
            catch (OperationCanceledException)
            {
                // Rethrown so that cancellation propagates to the caller instead of being turned
                // into a failed response by the general catch below.
                throw;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                // Only exceptions for which IsNotFatal is true reach here; the rest are not caught
                // and propagate.
                Log.Warn($"Error when getting date and time from device {device}. Exception {exception}");
                return ServiceResponse<DateTime>.FailedResponse;
            }
        }

        public async Task<bool> SetDateTimeAsync(Device device, ProductType productType, DateTime dateTime, CancellationToken ct, bool setLocalDateTime = false)
        {
            RequiresNotNull(device, nameof(device));
            // Unknown is rejected up front, whereas GetDateTimeAsync only reports failure for
            // product types it does not handle.
            Requires(productType != ProductType.Unknown, $"{nameof(productType)} must not be '{ProductType.Unknown}'");
            using var _ = Log.CreateDisposableContext();

            Log.Debug($"Setting date and time '{dateTime}' on {device}, {productType}");
            try
            {
                // Unlike the read path, no access level is checked before writing.
                var isTimeServiceAvailable = await apiService.IsApiAvailableAsync(device, "time-service", ct);
                var vapixDevice = converter.ToVapixDevice(device);

                if (isTimeServiceAvailable)
                {
                    // The time-service path sends UTC. A value of Kind Local or Unspecified is
                    // converted from the machine's local zone, so 12:00 local at UTC+2 becomes
                    // 10:00 UTC, while a Utc value passes through unchanged.
                    var dateTimeInUtc = dateTime.ToUniversalTime();
                    Log.Debug("Setting date and time using time.cgi.");
                    await timeClient.SetDateTimeAsync(vapixDevice, dateTimeInUtc, ct);
                    return true;
                }

                if (productType == ProductType.PritaRo)
                {
                    Log.Debug("Setting date and time using setdatetime.cgi.");
                    // The NVR path passes the value as given, with no UTC conversion.
                    await dateTimeClient.SetDateTimeAsync(vapixDevice, dateTime, ct);
                    return true;
                }

                // Every other product type, including types that GetDateTimeAsync does not handle,
                // is written through the date client. setLocalDateTime is read only on this path
                // and is ignored by the two paths above.
                Log.Debug("Setting date and time using date.cgi.");
                if (setLocalDateTime)
                {
                    await dateClient.SetLocalDateAndTimeAsync(vapixDevice, dateTime, ct);
                }
                else
                {
                    await dateClient.SetDateAndTimeAsync(vapixDevice, dateTime, ct);
                }
                return true;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                // Failures return false with no detail, so the cause is visible only in the log.
                Log.Warn($"Error when setting date and time on device {device}. Exception {exception}");
                return false;
            }
        }

        /// <summary>
        /// All dependencies are assigned once in the constructor and never replaced.
        /// </summary>
        private readonly IToVapixDeviceConverter converter;
        private readonly IDateClient dateClient;
        private readonly IDateTimeClient dateTimeClient;
        private readonly ITimeClient timeClient;
        private readonly IApiService apiService;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
    }
}
