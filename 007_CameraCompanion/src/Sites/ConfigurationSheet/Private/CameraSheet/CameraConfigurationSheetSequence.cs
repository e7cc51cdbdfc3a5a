/*
 * Collects the data shown on a camera's configuration sheet. It first checks connectivity. If the
 * camera cannot be reached, rejects the credentials, or reports an unknown state, it builds a
 * placeholder record that holds only local storage and NVR details. Otherwise it reads, one after
 * another, the camera's date and time, a fixed parameter set, its record configurations, storage,
 * IPv6 details, a snapshot and its audio status, and BuildCameraConfigurationDataAsync combines
 * them with SD slot, video source and name lookups. Most camera reads go through
 * TryRetrieveValueAsync, so a single failed VAPIX call leaves a default value instead of aborting
 * the sheet.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Firmware;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Cameras.VideoSourceProvider;
using CameraCompanion.Common.Service;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Devices.TimeSettings;
using CameraCompanion.Media.Audio.Configuration;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.RecordedVideoProvider;
using CameraCompanion.Wrappers.Vapix.Param;
using Common;
using Common.Extensions;
using JetBrains.Annotations;
using NetworkParameters = Telvonex.Vapix.Parameters.Network;
using BrandParameters = Telvonex.Vapix.Parameters.Brand;
using PropertiesParameters = Telvonex.Vapix.Parameters.Properties;
using ImageSourceParameters = Telvonex.Vapix.Parameters.ImageSource;
using ImageParameters = Telvonex.Vapix.Parameters.Image;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.CameraSheet
{
    internal class CameraConfigurationSheetSequence : ICameraConfigurationSheetSequence
    {
        /// <summary>
        /// Compared case-sensitively against the BootProto parameter value to decide whether IPv4
        /// uses DHCP.
        /// </summary>
        private const string Dhcp = "dhcp";

        /// <summary>
        /// Requested in one call by GetParameterDataAsync. The resulting collection is passed on to
        /// GetGeneralCameraData, which reads the boot protocol, product short name and firmware
        /// version from it.
        /// </summary>
        private static readonly List<string> RequestParameters = new List<string>
        {
            NetworkParameters.BootProto,
            BrandParameters.ProdShortName,
            PropertiesParameters.Image.I(0).Resolution,
            PropertiesParameters.Firmware.Version,
            ImageSourceParameters.I(0).CameraTiltOrientation,
            ImageParameters.I_All.Enabled,
            PropertiesParameters.Image.NbrOfViews,
            ImageSourceParameters.NbrOfSources,
            BrandParameters.ProdType,
            PropertiesParameters.VideoOutputControl.OutputType,
            PropertiesParameters.VideoOutputControl.VideoOutputControl,
            PropertiesParameters.System.Architecture,
            PropertiesParameters.System.Soc
        };

        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IRecordConfigurationService recordConfigurationService;
        private readonly ISnapshotService snapshotService;
        private readonly IAudioConfigurationService audioConfigurationService;
        private readonly IIpAddressDeviceClient ipAddressDeviceClient;
        private readonly IConnectivityService connectivityService;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly ICacheRefreshService cacheRefreshService;
        private readonly INvrIpv6Cache nvrIpv6Cache;
        private readonly IDiskCache diskCache;
        private readonly IVideoSourceProviderService videoSourceProviderService;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly INameService nameService;
        private readonly INvrInfoCacheService nvrInfoCacheService;
        private readonly IDateTimeService dateTimeService;
        /// <summary>
        /// Size requested from the snapshot service for the sheet's preview image.
        /// </summary>
        private readonly Resolution snapshotResolution = new Resolution(320, 240);

        public CameraConfigurationSheetSequence(
            IParamClientWrapper paramClientWrapper,
            IRecordConfigurationService recordConfigurationService,
            ISnapshotService snapshotService,
            IAudioConfigurationService audioConfigurationService,
            IIpAddressDeviceClient ipAddressDeviceClient,
            IConnectivityService connectivityService,
            ISelectedStorageService selectedStorageService,
            ICacheRefreshService cacheRefreshService,
            INvrIpv6Cache nvrIpv6Cache,
            IDiskCache diskCache,
            IVideoSourceProviderService videoSourceProviderService,
            [NotNull] IRecordedVideoProviderService recordedVideoProviderService,
            INameService nameService,
            INvrInfoCacheService nvrInfoCacheService,
            IDateTimeService dateTimeService)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.recordConfigurationService = recordConfigurationService;
            this.snapshotService = snapshotService;
            this.audioConfigurationService = audioConfigurationService;
            this.ipAddressDeviceClient = ipAddressDeviceClient;
            this.connectivityService = connectivityService;
            this.selectedStorageService = selectedStorageService;
            this.cacheRefreshService = cacheRefreshService;
            this.nvrIpv6Cache = nvrIpv6Cache;
            this.diskCache = diskCache;
            this.videoSourceProviderService = videoSourceProviderService;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.nameService = nameService;
            this.nvrInfoCacheService = nvrInfoCacheService;
            this.dateTimeService = dateTimeService;
        }

        /// <summary>
        /// Entry point. The connectivity result decides between the placeholder record and the full
        /// read. Any exception from the full read is caught and turned into a placeholder that
        /// keeps the status reached here, so a partially read camera still gets a sheet entry.
        /// </summary>
        public async Task<CameraConfigurationData> GetConfigurationDataAsync(Camera camera, CancellationToken ct)
        {
            ConnectionStatus connectionStatus = (await connectivityService.CheckConnectivityAsync(ProductType.Camera, camera.Device, ct)).ToConnectionStatus();
            // Statuses not listed fall through to the full read.
            switch (connectionStatus)
            {
                case ConnectionStatus.NoContact:
                case ConnectionStatus.InvalidCredentials:
                case ConnectionStatus.Unknown:
                    return await BuildEmptyCameraConfigurationDataAsync(camera, connectionStatus);
            }

            try
            {
                return await GetCameraConfigurationDataAsync(camera, connectionStatus, ct);
            }
            catch (Exception e)
            {
                // The status here is one the switch above let through, so the placeholder records
                // that the camera was reachable even though reading it failed.
                return await BuildEmptyCameraConfigurationDataAsync(camera, connectionStatus, e);
            }
        }

        /// <summary>
        /// Logs a warning for the three failure statuses and, for any other status, logs nothing.
        /// Storage and NVR details come from local services, so they are still fetched. The other
        /// values are neutral: null parameters give a null DHCP flag and empty product strings, the
        /// empty record list yields no continuous or motion configuration, and there is no snapshot
        /// or date and time.
        /// </summary>
        private async Task<CameraConfigurationData> BuildEmptyCameraConfigurationDataAsync(Camera camera, ConnectionStatus connectionStatus, Exception exception = null)
        {
            switch (connectionStatus)
            {
                case ConnectionStatus.NoContact:
                    Log.Warn($"Unable to contact camera when saving configuration sheet: {camera} {exception}");
                    break;
                case ConnectionStatus.InvalidCredentials:
                    Log.Warn($"Invalid credentials for camera when saving configuration sheet: {camera} {exception}");
                    break;
                case ConnectionStatus.Unknown:
                    Log.Warn($"Problem to contact camera when saving configuration sheet: {camera}, {exception}");
                    break;
            }

            CameraStorageData nvrInfo = await GetNvrInfoAsync(camera);
            return await BuildCameraConfigurationDataAsync(camera, connectionStatus, null, new List<CameraRecordConfiguration>(), nvrInfo, null, CameraAudioStatus.Unknown,
                Ipv6Status.Unknown, string.Empty, null);
        }
        /// <summary>
        /// The steps run in order with each awaited, so total time is the sum of all calls. A
        /// RepairableConfigurationException raised while reading record configurations does not
        /// abort the read. It marks the sheet as a configuration error and suppresses the snapshot.
        /// </summary>
        private async Task<CameraConfigurationData> GetCameraConfigurationDataAsync(Camera camera, ConnectionStatus connectionStatus, CancellationToken ct)
        {
            // Returns default(DateTime) rather than failing when the camera gives no time.
            DateTime dateTime = await GetDateAndTimeAsync(camera, ct); 
            // Null when the parameter request fails with a non-no-contact VAPIX error.
            // GetGeneralCameraData handles that case.
            NameValueCollection parameterData = await GetParameterDataAsync(camera, ct);
            var status = ConfigurationStatus.Ok;

            IEnumerable<CameraRecordConfiguration> recordConfig;
            try
            {
                recordConfig = await GetCameraRecordConfigurationAsync(camera);
            }
            catch (RepairableConfigurationException e)
            {
                // An empty list makes both the continuous and motion lookups in
                // BuildCameraConfigurationDataAsync return null.
                recordConfig = new List<CameraRecordConfiguration>();
                Log.Warn($"Stream profile(s) is missing on camera {camera} {e}");
                status = ConfigurationStatus.ConfigurationError;
            }

            CameraStorageData cameraStorageData = await GetNvrInfoAsync(camera);
            Ipv6Status ipv6Status = await GetIpv6StatusAsync(camera, ct);
            string ipv6Address = await GetIpv6AddressAsync(camera, ct);

            Stream snapshot = null;
            // A snapshot is taken only when the record configuration was read without a repairable
            // error.
            if (status == ConfigurationStatus.Ok)
            {
                snapshot = await GetSnapshotAsync(camera, ct);
            }

            CameraAudioStatus audioStatus = await GetAudioStatusAsync(camera, ct);

            Log.Info("Finished getting camera configuration data from camera: {0}" , camera);

            // The cast always yields a non-null value on this path. When the date read failed, the
            // sheet therefore carries default(DateTime) rather than null, and null appears only in
            // placeholder records.
            return await BuildCameraConfigurationDataAsync(camera, connectionStatus, 
                parameterData,
                recordConfig.ToList(),
                cameraStorageData,
                snapshot, 
                audioStatus, 
                ipv6Status, 
                ipv6Address, 
                (DateTime?)dateTime);
        }

        /// <summary>
        /// Shared by the full and placeholder paths. Camera-derived values come in as arguments. SD
        /// slot count, video sources and display name are looked up here by serial number or id.
        /// None of these lookups is wrapped in TryRetrieveValueAsync, so their exceptions reach the
        /// caller.
        /// </summary>
        [ItemCanBeNull]
        private async Task<CameraConfigurationData> BuildCameraConfigurationDataAsync(
            Camera camera,
            ConnectionStatus connectionStatus,
            NameValueCollection parameters,
            IList<CameraRecordConfiguration> recordConfigurations,
            CameraStorageData cameraStorageData,
            Stream snapshotStream,
            CameraAudioStatus audioStatus,
            Ipv6Status ipv6Status,
            string ipv6Address,
            DateTime? dateTime)
        {
            var generalData = GetGeneralCameraData(parameters, audioStatus, ipv6Status, ipv6Address, dateTime);
            CameraRecordConfiguration continuousConfiguration = GetContinuousRecordConfiguration(recordConfigurations);
            CameraRecordConfiguration motionConfiguration = GetMotionRecordConfiguration(recordConfigurations);
            int sdCardSlotsOnDevice = await GetNumberOfSDSlotsOnDeviceAsync(camera.SerialNumber);
            string nvrName;
            // Uses CancellationToken.None, so cancelling the sheet's token does not stop these two
            // lookups.
            var videoSource = (string)await videoSourceProviderService.GetAsync(camera.SerialNumber, CancellationToken.None);
            string recordedVideoSource = (string)await recordedVideoProviderService.GetAsync(camera.SerialNumber, CancellationToken.None);

            // Falls back to the camera's serial number as the display name when the name service
            // has none.
            return new CameraConfigurationData(camera, nameService.TryGetName(camera.Id, out nvrName) ? nvrName : (string)camera.SerialNumber, 
                generalData, 
                continuousConfiguration, motionConfiguration, connectionStatus, cameraStorageData, sdCardSlotsOnDevice, 
                snapshotStream, videoSource, recordedVideoSource);
        }

        /// <summary>
        /// Default is the enum's zero value if the audio read fails with a non-no-contact VAPIX
        /// error.
        /// </summary>
        private Task<CameraAudioStatus> GetAudioStatusAsync(Camera camera, CancellationToken ct)
        {
            Task<CameraAudioStatus> audioStatus = audioConfigurationService.GetAudioStatusAsync(camera.Id, ct);
            return TryRetrieveValueAsync(audioStatus, "audio status");
        }

        /// <summary>
        /// Null stream on a non-no-contact VAPIX failure. The sheet then has no preview image.
        /// </summary>
        private Task<Stream> GetSnapshotAsync(Camera camera, CancellationToken ct)
        {
            Task<Stream> snapshotStream = snapshotService.GetSnapshotAsync(camera, ct, snapshotResolution);
            return TryRetrieveValueAsync(snapshotStream, "snapshot");
        }

        /// <summary>
        /// Like the other Get wrappers, the service call starts before the wrapper awaits it, so
        /// failures surface inside TryRetrieveValueAsync.
        /// </summary>
        private Task<Ipv6Status> GetIpv6StatusAsync(Camera camera, CancellationToken ct)
        {
            Task<Ipv6Status> ipv6Status = ipAddressDeviceClient.GetIpv6StatusAsync(camera.Device, ct);
            return TryRetrieveValueAsync(ipv6Status, "Ipv6 Status");
        }

        /// <summary>
        /// Null, not empty, on a handled VAPIX failure.
        /// </summary>
        private Task<string> GetIpv6AddressAsync(Camera camera, CancellationToken ct)
        {
            Task<string> ipv6Address = ipAddressDeviceClient.GetIpv6AddressAsync(camera.Device, ct);
            return TryRetrieveValueAsync(ipv6Address, "Ipv6 address");
        }
        
        /// <summary>
        /// The VAPIX failure path returns null, which is replaced by an empty sequence so later
        /// FirstOrDefault calls never see null. Exceptions that are not VAPIX exceptions, such as
        /// the repairable configuration error, still propagate.
        /// </summary>
        private async Task<IEnumerable<CameraRecordConfiguration>> GetCameraRecordConfigurationAsync(Camera camera)
        {
            Task<IList<CameraRecordConfiguration>> videoConfigs = recordConfigurationService.GetCameraRecordConfigurationsAsync(camera);
            IList<CameraRecordConfiguration> configuration = await TryRetrieveValueAsync(videoConfigs, "camera record configuration");
            return configuration ?? Enumerable.Empty<CameraRecordConfiguration>();
        }
        
        private Task<NameValueCollection> GetParameterDataAsync(Camera camera, CancellationToken ct)
        {
            Task<NameValueCollection> parameterTask = paramClientWrapper.GetParametersAsync(camera.Device, RequestParameters, ct);
            return TryRetrieveValueAsync(parameterTask, "parameter info");
        }

        /// <summary>
        /// Does not throw on an unsuccessful response. It logs and returns DateTime's default
        /// value, the year 1 at midnight.
        /// </summary>
        private async Task<DateTime> GetDateAndTimeAsync(Camera camera, CancellationToken ct)
        {
            var serviceResponse = await dateTimeService.GetDateTimeAsync(camera.Device, ProductType.Camera, ct);
            if (serviceResponse.TryGetResult(out var dateTime))
            {
                return dateTime;
            }
            Log.Info($"Failed to get date and time from camera.");
            return default;
        }

        [CanBeNull]
        private static CameraRecordConfiguration GetContinuousRecordConfiguration(IEnumerable<CameraRecordConfiguration> recordConfigurations)
        {
            // If several continuous configurations exist, the first in list order wins. Null if
            // there are none.
            return recordConfigurations.FirstOrDefault(c => c.RecordingType == RecordingType.Continuous);
        }

        [CanBeNull]
        private static CameraRecordConfiguration GetMotionRecordConfiguration(IEnumerable<CameraRecordConfiguration> recordConfigurations)
        {
            // Takes the first configuration whose type counts as motion or custom, by the same
            // first-match rule.
            return recordConfigurations.FirstOrDefault(c => c.RecordingType.IsMotionOrCustomType());
        }

        /// <summary>
        /// The selected storage is null when its lookup failed with a handled VAPIX error. Null and
        /// unrecognised storage types both fail TryGetNvrSerialNumber, producing empty name and
        /// address and no disk CGI.
        /// </summary>
        private async Task<CameraStorageData> GetNvrInfoAsync(Camera camera)
        {
            IStorage cameraStorage = await TryRetrieveValueAsync(selectedStorageService.GetSelectedStorageAsync(camera.Id), "NVR address");

            if (!TryGetNvrSerialNumber(cameraStorage, out var nvrSerial))
            {
                return new CameraStorageData(cameraStorage, string.Empty, string.Empty, false);
            }

            string ipv6Address = await GetNvrIpv6AddressOrEmptyAsync(cameraStorage);
            string nvrName = nameService.GetNameOrSerialNumber(nvrSerial);
            BasicAccessibleNvrInfo cachedBasicNvrInfo = await nvrInfoCacheService.TryGetBasicNvrInfoAsync(nvrSerial);
            // Without cached NVR info the disk CGI capability is reported as absent.
            bool hasDiskCgi = cachedBasicNvrInfo?.NvrCapabilitiesInfo.SupportsDiskCgi ?? false;
            return new CameraStorageData(cameraStorage, nvrName, ipv6Address, hasDiskCgi);
        }

        /// <summary>
        /// A type switch never matches null, so a null storage reaches the default branch and
        /// returns false.
        /// </summary>
        private static bool TryGetNvrSerialNumber(IStorage cameraStorage, out SerialNumber nvrSerial)
        {
            switch (cameraStorage)
            {
                case NetworkShareStorage networkShareStorage:
                    // A network share only yields a serial when the storage itself can resolve
                    // one, so it may still return false.
                    return networkShareStorage.TryGetNvrSerialNumber(out nvrSerial);
                case StreamStorage streamStorage:
                    nvrSerial = streamStorage.NvrSerial;
                    return true;
                default:
                    nvrSerial = string.Empty;
                    return false;
            }
        }

        /// <summary>
        /// A network share returns its configured Address directly. A stream storage looks up the
        /// NVR's IPv6 in the cache and gives empty when there is no entry. A VapixException is
        /// logged and swallowed, then falls through to the empty result, as do other storage types.
        /// </summary>
        private async Task<string> GetNvrIpv6AddressOrEmptyAsync(IStorage cameraStorage)
        {
            switch (cameraStorage)
            {
                case NetworkShareStorage networkShareStorage:
                    return networkShareStorage.Address;
                case StreamStorage streamStorage:
                    try
                    {
                        Ipv6Info cachedNvrIpv6 = await nvrIpv6Cache.TryGetAsync(streamStorage.NvrSerial);
                        return cachedNvrIpv6?.Ipv6Address ?? string.Empty;
                    }
                    catch (VapixException ex)
                    {
                        Log.Warn($"Could not get IPv6 for device {streamStorage.NvrSerial}. {ex}.");
                    }
                    break;
            }
            return string.Empty;
        }

        private async Task<int> GetNumberOfSDSlotsOnDeviceAsync(SerialNumber serialNumber)
        {
            DiskCapabilitiesInfo diskInfo = await diskCache.GetDiskInfoAsync(serialNumber);
            // Counts only disks flagged as SD cards. For example, a device reporting one SD card
            // and one other disk gives 1.
            return diskInfo.Disks.Count(d => d.IsSDCard);
        }

        /// <summary>
        /// Without parameters the DHCP flag stays null, meaning unknown rather than false.
        /// </summary>
        private static CameraGeneralData GetGeneralCameraData(NameValueCollection parameters, CameraAudioStatus audioStatus, Ipv6Status ipv6Status, string ipv6Address, DateTime? dateTime)
        {
            if (parameters == null)
            {
                return new CameraGeneralData(null, string.Empty, string.Empty, audioStatus, ipv6Status, ipv6Address, dateTime);
            }

            // NameValueCollection returns null for a missing key, so a missing boot protocol gives
            // false, as does any value other than exactly "dhcp".
            bool ipv4Dhcp = parameters[NetworkParameters.BootProto] == Dhcp;
            return new CameraGeneralData(ipv4Dhcp,
                parameters[BrandParameters.ProdShortName],
                parameters[PropertiesParameters.Firmware.Version],
                audioStatus,
                ipv6Status,
                ipv6Address,
                dateTime);
        }
        
        // If the camera returns an error other than no contact, return the default value
        private static async Task<T> TryRetrieveValueAsync<T>(Task<T> task, string valueDescriptor)
        {
            // Only VAPIX errors other than NoContactException are absorbed. No-contact errors and
            // non-VAPIX exceptions propagate, and on the full read path they end in the catch-all
            // of GetConfigurationDataAsync.
            try
            {
                return await task;
            }
            catch (VapixException vex) when (vex.IsNot<NoContactException>())
            {
                Log.Info($"Failed to get {valueDescriptor} from camera. Error: {vex.Message}");
                // default(T) is null for reference results such as streams, strings and
                // collections, and the zero value for enums and DateTime.
                return default;
            }
        }
    }
}
