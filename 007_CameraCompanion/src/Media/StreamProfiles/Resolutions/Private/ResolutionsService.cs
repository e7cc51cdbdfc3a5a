/*
 * Reads a device's resolution parameters and resolution enumeration definitions over VAPIX, parses
 * them into Resolution values, and filters them for the active video output. Both requests are
 * cached as tasks under an address:port key, so callers share one request per device. Faulted or
 * canceled tasks are replaced on the next call. A per-key async lock serializes retrieval for each
 * device, and one monitor lock guards both dictionaries, which ClearCache and ClearCacheExcept
 * evict from. The Camera overloads convert to a video source and delegate to the VapixVideoSource
 * overload.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Vapix;
using Telvonex.Vapix.Param;
using Telvonex.Vapix.Param.ParameterDefinitions;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Chipset;
using CameraCompanion.Wrappers.Vapix.Param;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Media.StreamProfiles.Resolutions.Private
{
    [SingleInstance]
    internal sealed class ResolutionsService : IResolutionsService
    {
        private const char ResolutionSeparator = ',';
        private const string HDMIOutput        = "HDMI";
        private const string Yes               = "yes";

        /// <summary>
        /// Both caches hold tasks rather than results, so a request still in flight is shared.
        /// Entries are added and removed under the same key in both dictionaries.
        /// </summary>
        private readonly Dictionary<string, Task<NameValueCollection>>         _cachedParameters           = new Dictionary<string, Task<NameValueCollection>>();
        private readonly Dictionary<string, Task<ParameterTree>>               _cachedParameterDefinitions = new Dictionary<string, Task<ParameterTree>>();
        private readonly IParamClientWrapper                                   _paramClientWrapper;
        private readonly IToVapixDeviceConverter                               _toVapixDeviceConverter;
        private readonly IImmutableList<string>                                _parameters;
        private readonly IResolutionFilter                                     _resolutionFilter;

        /// <summary>
        /// One AsyncLock per device key, created on first use. Clearing the caches does not remove
        /// these locks.
        /// </summary>
        private readonly ConcurrentDictionary<string, AsyncLock> _asyncLocks = new ConcurrentDictionary<string, AsyncLock>();

        // To ensure thread-safe caching.
        private readonly object _cacheLock = new object();

        public ResolutionsService(
            IParamClientWrapper      paramClientWrapper,
            IToVapixDeviceConverter  toVapixDeviceConverter,
            IResolutionFilter        resolutionFilter)
        {
            _paramClientWrapper     = paramClientWrapper;
            _toVapixDeviceConverter = toVapixDeviceConverter;
            _resolutionFilter       = resolutionFilter;
            // The parameter list is fixed, so one request per device returns the global and
            // per-source resolution lists, sensor aspect ratio, video output settings, dewarp,
            // system architecture and SoC values, and detected video types.
            _parameters             = ImmutableList.Create(
                new[]
                {
                    Telvonex.Vapix.Parameters.Properties.Image.Resolution,
                    ImageSource.I(0).Sensor.AspectRatio, // Native aspect ratio
                    Telvonex.Vapix.Parameters.Properties.VideoOutputControl.VideoOutputControl,
                    Telvonex.Vapix.Parameters.Properties.VideoOutputControl.OutputType,
                    Telvonex.Vapix.Parameters.Properties.Image.Dewarp,
                    Telvonex.Vapix.Parameters.Properties.System.Architecture,
                    Telvonex.Vapix.Parameters.Properties.System.Soc,
                    ImageSource.I_All.Video.DetectedType,
                    Telvonex.Vapix.Parameters.Properties.Image.I_All.Resolution
                }
            );
        }

        /// <summary>
        /// Converting to a video source means caching and locking use that device's address and
        /// port.
        /// </summary>
        public async Task<IImmutableList<Resolution>> GetResolutionsAsync(Camera camera, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(camera);
            
            var device = _toVapixDeviceConverter.ToVapixVideoSource(camera);
            return await GetResolutionsAsync(device, ct);
        }

        public async Task<bool> HasHighEnoughResolutionForMultiStreamAsync(Camera camera, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(camera);

            var resolutions = await GetResolutionsAsync(camera, ct);
            // An empty filtered list gives false.
            return resolutions.Any(resolution => resolution.IsHighEnoughForMultiStream);
        }

        public async Task<IImmutableList<Resolution>> GetResolutionsAsync(VapixVideoSource device, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);

            try
            {
                return await RetrieveAndFilterResolutionsAsync(device, ct);
            }
            catch (VapixException vapixException)
            {
                // VAPIX failures are logged with the device address and port and then rethrown.
                // Other exception types pass through without logging.
                Log.Warn("Error when acquiring resolutions for: {0}:{1}, {2}", device.Address, device.Port, vapixException);
                throw;
            }
        }

        public void ClearCacheExcept(IEnumerable<Device> exclusions = null)
        {
            var devices = exclusions != null ? exclusions.ToImmutableArray() : ImmutableArray<Device>.Empty;
            // A null or empty exclusion list clears every cached entry for every device.
            if (devices.IsEmpty)
            {
                Log.Info("Clearing the resolution cache.");

                lock (_cacheLock)
                {
                    _cachedParameters.Clear();
                    _cachedParameterDefinitions.Clear();
                }
            }
            else
            {
                // Exclusions are matched by the same address:port key used for caching, so any
                // device converting to the same address and port is kept.
                var deviceExclusions = devices.Select(device => _toVapixDeviceConverter.ToVapixDevice(device))
                                              .Select(GetDeviceKey)
                                              .ToList();

                lock (_cacheLock)
                {
                    // Keys are copied to a list first so the dictionary is not modified while
                    // being enumerated. Each removed key is dropped from both caches to keep them
                    // in step.
                    foreach (var key in _cachedParameters.Keys.Where(key => !deviceExclusions.Contains(key)).ToList())
                    {
                        _cachedParameters.Remove(key);
                        _cachedParameterDefinitions.Remove(key);
                    }
                }
            }
        }

        public void ClearCache(Device device)
        {
            // Removing a key that is not cached is a no-op. The next request for this device
            // fetches fresh data.
            string key = GetDeviceKey(_toVapixDeviceConverter.ToVapixDevice(device));
            lock (_cacheLock)
            {
                _cachedParameters.Remove(key);
                _cachedParameterDefinitions.Remove(key);
            }
        }

        private async Task<IImmutableList<Resolution>> RetrieveAndFilterResolutionsAsync(VapixVideoSource device, CancellationToken ct)
        {
            try
            {
                var (parameters, definitions) = await RetrieveResolutionsAsync(device, ct);

                var nativeAspectRatio = GetNativeAspectRatio(parameters);

                // Analog output is assumed when HDMI output is enabled, except when
                // ArtPecIdentifier.IsArtPec6 reports true for these parameters.
                bool isUsingAnalogOutput = IsHDMIActive(parameters) && !ArtPecIdentifier.IsArtPec6(parameters);

                // The video source index selects which per-source parameters are parsed, while the
                // native aspect ratio always comes from source 0.
                var resolutions = ParseResolutions(parameters, definitions, device.VideoSourceIndex, nativeAspectRatio);
                return _resolutionFilter.FilterResolutions(resolutions, isUsingAnalogOutput).ToImmutableArray();
            }
            catch (VapixException vapixException)
            {
                Log.Warn("Error when acquiring resolutions for: {0}:{1}, {2}", device.Address, device.Port, vapixException);
                throw;
            }
        }

        private static bool IsHDMIActive(NameValueCollection responseParameters)
        {
            string outputType      = responseParameters[Telvonex.Vapix.Parameters.Properties.VideoOutputControl.OutputType];
            string videoControlOut = responseParameters[Telvonex.Vapix.Parameters.Properties.VideoOutputControl.VideoOutputControl];
            // Both are exact, case-sensitive comparisons, so a missing parameter (null) means HDMI
            // counts as inactive.
            return outputType == HDMIOutput && videoControlOut == Yes;
        }

        private async Task<(NameValueCollection parameters, ParameterTree definitions)> RetrieveResolutionsAsync(VapixDevice vapixDevice, CancellationToken ct)
        {
            string key = GetDeviceKey(vapixDevice);
            // The lock is held across the whole retrieval, including the awaits, so callers for
            // the same device go one at a time and reuse whatever task the first one cached. Other
            // devices use their own locks.
            using (await _asyncLocks.GetOrAdd(key, _ => new AsyncLock()).LockAsync())
            {
                Task<NameValueCollection> paramTask;
                Task<ParameterTree> definitionTask;

                lock (_cacheLock)
                {
                    // A cached task is reused while it is running or after it has succeeded. Only
                    // a missing, faulted or canceled task starts a new request, so a failure is
                    // retried on the next call instead of staying cached.
                    if (!_cachedParameters.TryGetValue(key, out paramTask) || paramTask.IsFaulted || paramTask.IsCanceled)
                    {
                        Log.Info("Retrieving resolutions for: {0}:{1}", vapixDevice.Address, vapixDevice.Port);
                        // Removing first lets Add succeed when a failed task is being replaced,
                        // since Add throws on an existing key.
                        _cachedParameters.Remove(key);

                        // The token passed here belongs to whichever caller starts the request.
                        // Later callers sharing the cached task do not pass their own tokens to
                        // it.
                        paramTask = _paramClientWrapper.GetParametersAsync(vapixDevice, _parameters, ct);
                        _cachedParameters.Add(key, paramTask);
                    }

                    if (!_cachedParameterDefinitions.TryGetValue(key, out definitionTask) || definitionTask.IsFaulted || definitionTask.IsCanceled)
                    {
                        Log.Info("Retrieving resolution parameter definitions for: {0}:{1}", vapixDevice.Address, vapixDevice.Port);

                        _cachedParameterDefinitions.Remove(key);

                        definitionTask = _paramClientWrapper.GetParameterDefinitionsAsync(
                                vapixDevice, 
                                ImmutableArray.Create(Telvonex.Vapix.Parameters.Image.I_All.Appearance.Resolution), 
                                ct);
                        _cachedParameterDefinitions.Add(key, definitionTask);
                    }
                }

                // If either task faulted or was canceled, this await throws and both entries stay
                // cached until the next call replaces the failed one. Otherwise the two following
                // awaits just unwrap completed results.
                await Task.WhenAll(paramTask, definitionTask);
                var parameters = await paramTask;
                var definitions = await definitionTask;

                return (parameters, definitions);
            }
        }

        private static IImmutableList<Resolution> ParseResolutions(NameValueCollection parameters, ParameterTree definitions, int videoSourceIndex, AspectRatio nativeAspectRatio)
        {
            // The TryParse result is ignored, so a missing or unparsable detected type leaves
            // videoType at the enum's default value.
            Enum.TryParse(parameters[ImageSource.I(videoSourceIndex).Video.DetectedType], true, out VideoResolutionConverter.VideoType videoType);
            // The per-source resolution list takes precedence. The global resolution parameter is
            // used only when the source-specific one is absent.
            string resolutionString = parameters[Telvonex.Vapix.Parameters.Properties.Image.I(videoSourceIndex).Resolution] ?? parameters[Telvonex.Vapix.Parameters.Properties.Image.Resolution];

            // Without any resolution list the result is empty, and the filter still receives that
            // empty list.
            if (string.IsNullOrWhiteSpace(resolutionString))
            {
                return ImmutableArray<Resolution>.Empty;
            }

            // If a definition exists for this source's resolution parameter and it is an
            // EnumParameter, it becomes a key-to-value lookup. Otherwise the lookup is null, and
            // ParseResolution receives null.
            var definitionDictionary = (definitions
                                        .Parameters(Telvonex.Vapix.Parameters.Image.I(videoSourceIndex)
                                                                             .Appearance.Resolution)
                                        .SingleOrDefault() as EnumParameter)?
                                       .ValueList.ToImmutableDictionary(
                                            pair => pair.Key,
                                            pair => pair.Value);

            // Each comma-separated entry becomes one Resolution, in order. Entries are not trimmed
            // here, and empty entries are not removed.
            return resolutionString.Split(ResolutionSeparator)
                                   .Select(resolution => VideoResolutionConverter.ParseResolution(resolution, nativeAspectRatio, definitionDictionary, videoType))
                                   .ToImmutableArray();
        }

        private static string GetDeviceKey(VapixDevice device)
        {
            // Formatting with the invariant culture keeps keys identical regardless of the current
            // thread's culture. For example, address A and port 443 give A:443.
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", device.Address, device.Port);
        }

        private static AspectRatio GetNativeAspectRatio(NameValueCollection parameters)
        {
            // This reads image source 0's sensor ratio whatever video source index is being
            // parsed.
            return AspectRatio.Parse(parameters[ImageSource.I(0).Sensor.AspectRatio]);
        }
    }
}
