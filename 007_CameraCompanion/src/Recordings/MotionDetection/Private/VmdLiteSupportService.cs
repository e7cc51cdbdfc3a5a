/*
 * Answers whether a device supports VMD Lite by reading one camera parameter, and caches the
 * answer per serial number for the life of the single instance. Each lookup reads the cache
 * without a lock, then takes a per-serial lock from the configuration locker, reads the cache
 * again, and only then queries the camera. As a result, concurrent callers for the same device
 * query it once. A second entry point wraps the call and turns non-fatal exceptions into a failed
 * response.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Parameters.Properties;
using CameraCompanion.Configuration;
using CameraCompanion.Devices;
using CameraCompanion.Common.Service;
using CameraCompanion.Wrappers.Vapix.Param;

namespace CameraCompanion.Recordings.MotionDetection.Private
{
    [SingleInstance]
    internal class VmdLiteSupportService : IVmdLiteSupportService
    {
        /// <summary>
        /// Compared case-insensitively with the parameter value, so "Yes" or "YES" also count as
        /// supported.
        /// </summary>
        private const string Yes = "yes";

        private static readonly IImmutableList<string> RecordingTypeParameters = ImmutableArray.Create(
            Motion.VMDLite
        );

        /// <summary>
        /// Both true and false answers are cached; only a query that throws leaves no entry, so the
        /// next call for that device queries the camera again.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> cachedSuccessfulResponses = new ConcurrentDictionary<string, bool>();

        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IConfigurationLocker<string> configurationLocker;

        public VmdLiteSupportService(IParamClientWrapper paramClientWrapper, IConfigurationLocker<string> configurationLocker)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.configurationLocker = configurationLocker;
        }

        public async Task<bool> IsVmdLiteSupportedAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            if (cachedSuccessfulResponses.TryGetValue(device.SerialNumber, out bool result))
            {
                return result;
            }

            using (await configurationLocker.LockAsync(device.SerialNumber, ct))
            {
                // A caller that waited on the lock finds the entry added by the caller before it
                // and returns without a second query.
                if (cachedSuccessfulResponses.TryGetValue(device.SerialNumber, out result))
                {
                    return result;
                }

                var isVmdLiteSupported = await InternalGetSupportAsync(device, ct);
                // The per-serial lock is held and entries are only added here, so no other call
                // can have added this serial in the meantime.
                cachedSuccessfulResponses.TryAdd(device.SerialNumber, isVmdLiteSupported);
                return isVmdLiteSupported;
            }
        }

        public async Task<ServiceResponse<bool>> SafeIsVmdLiteSupportedAsync(Device device, CancellationToken ct)
        {
            try
            {
                var isVmdLiteSupported = await IsVmdLiteSupportedAsync(device, ct).ConfigureAwait(false);
                return new ServiceResponse<bool>(isVmdLiteSupported);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to retrieve vmd lite support for {device}. {ex}");
                return ServiceResponse<bool>.FailedResponse;
            }
        }

        private async Task<bool> InternalGetSupportAsync(Device device, CancellationToken ct)
        {
            using (Log.CreateDisposableContext())
            {
                Log.Info($"Retrieving VMD Lite support for {device}.");
                var recordingTypeParameters = await paramClientWrapper.GetParametersAsync(device, RecordingTypeParameters.ToList(), ct);

                string isVmdLiteSupported = recordingTypeParameters[Motion.VMDLite];
                // A null value counts as not supported; for example "no" or null give false, and
                // "YES" gives true.
                var result = isVmdLiteSupported != null && isVmdLiteSupported.EqualsIgnoreCase(Yes);
                Log.Info($"VMD Lite support for {device}: {result}.");
                return result;
            }
        }
    }
}
