/*
 * Reads identity and configuration parameters from one device at the address cached for its serial
 * number and turns them into an AddDeviceInfo. The parameter response is validated field by field
 * first. Those fields then feed four concurrent lookups: restore need, ACA info, firmware
 * deployments and SD card support. After that the result is built by one of two paths. Cameras
 * also get video source count, action rules, network shares and disks through a
 * WizardCameraBuilder, while other devices get a WizardOtherDeviceBuilder. Unreadable or
 * mismatching devices yield null, and product types neither path accepts raise an
 * ArgumentException.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Firmware;
using Telvonex.Vapix.TelvonexCameraAssistant;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Cameras.AddCameras.Private.WizardDeviceBuilders;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Cameras.TiltOrientations.Private;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.Parameters;
using CameraCompanion.Devices.ProductInfo;
using Common;
using CameraCompanion.Wrappers.Connect.Firmware;
using CameraCompanion.Wrappers.Vapix.ActionRules;
using CameraCompanion.Wrappers.Vapix.Aca;
using CameraCompanion.Wrappers.Vapix.Disks;
using CameraCompanion.Wrappers.Vapix.Param;
using CameraCompanion.Wrappers.Vapix.Shares;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.Disks;
using Telvonex.Vapix.Param;
using Telvonex.Vapix.Shares;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.Storage.SDCard;
using HardwareId = Telvonex.Firmware.FirmwareInfo.HardwareId;

namespace CameraCompanion.Cameras.AddCameras.Private
{
	using Properties = Telvonex.Vapix.Parameters.Properties;
	using NetworkShare = Telvonex.Vapix.Shares.NetworkShare;

	/// <summary>
	/// Holds no mutable state of its own, only the readonly collaborators injected through the
	/// constructor.
	/// </summary>
	internal class DeviceConfigurationService : IDeviceConfigurationService
	{
		/// <summary>
		/// Stores each collaborator as given; no argument is checked here.
		/// </summary>
		public DeviceConfigurationService(
			IDeviceFactory deviceFactory,
			IParamClientWrapper paramClientWrapper,
			IVapixParametersParser parametersParser,
			IDeviceParameterParser<DeviceCapabilities> deviceCapabilitiesParser,
			IShareClientWrapper shareClient,
			IActionRuleClientWrapper actionRuleClient,
			IDiskClientWrapper diskClient,
			IIpAddressCache ipAddressCache,
			IRestoreDeviceInfoService restoreDeviceInfoService,
			IAcaClientWrapper acaClientWrapper,
			IFirmwareClientWrapper firmwareClientWrapper,
			ISupportedSdCardService supportedSdCardService)
		{
			this.deviceFactory = deviceFactory;
			this.paramClientWrapper = paramClientWrapper;
			this.parametersParser = parametersParser;
			this.deviceCapabilitiesParser = deviceCapabilitiesParser;
			this.shareClient = shareClient;
			this.actionRuleClient = actionRuleClient;
			this.diskClient = diskClient;
			this.ipAddressCache = ipAddressCache;
			this.restoreDeviceInfoService = restoreDeviceInfoService;
			this.acaClientWrapper = acaClientWrapper;
			this.firmwareClientWrapper = firmwareClientWrapper;
			this.supportedSdCardService = supportedSdCardService;
		}

		/// <summary>
		/// Returns null when the parameter response fails validation or a camera reports no video
		/// source count. It throws only for an unsupported product type or when a fetch throws.
		/// </summary>
		public async Task<AddDeviceInfo> TryGetDeviceConfigurationAsync(SerialNumber serialNumber, NetworkCredential credentials, CancellationToken ct)
		{
			Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

			var device = deviceFactory.Create(serialNumber);

			// The connection info built from the cached entry is used for the parameter fetch and
			// is also handed on into the result.
			var info = ipAddressCache.Get(serialNumber);
			var connectionInfo = info.ToConnectionInfo();

			var parameters = await GetParametersAsync(credentials, connectionInfo, ct);

			string modelName;
			string firmwareVersion;
			HardwareId hardwareId;
			ProductType productType;
			TiltOrientation tiltOrientation;
			DeviceCapabilities deviceCapabilities;

			// On failure the out values are left at defaults or partly set, and none of them is
			// used, since the method returns at once.
			if (!TryParseParamResponse(device, parameters, out modelName, out firmwareVersion, out hardwareId, out productType, out tiltOrientation, out deviceCapabilities))
				return null;

			// These four calls need the hardware id, firmware version and capabilities parsed
			// above, so they come after the parse. All are started before any await, so they run
			// concurrently.
			var isRestoreNeededTask = restoreDeviceInfoService.IsRestoreNeededAsync(device, hardwareId, ct);
			var acaInfoTask = acaClientWrapper.SafeGetAcaInfoAsync(device, ct);
			var firmwareDeploymentsTask = firmwareClientWrapper.GetFirmwareDeploymentsAsync(firmwareVersion, hardwareId, ct);
			var supportedSdCardsTask = supportedSdCardService.ContainsOnlySupportedSdCardsAsync(device, deviceCapabilities, hardwareId, ct);

			// If any task faults, this await throws and the method ends there. Otherwise the
			// awaits below only read results of completed tasks.
			await Task.WhenAll(isRestoreNeededTask, acaInfoTask, firmwareDeploymentsTask, supportedSdCardsTask);

			var isRestoreNeeded = await isRestoreNeededTask;
			var supportedSdCardsResponse = await supportedSdCardsTask;

			//The if no result could be fetched we assume that all SD cards are supported by the camera.
			if (!supportedSdCardsResponse.TryGetResult(out var containsOnlySupportedSdCards))
				containsOnlySupportedSdCards = true;

			var acaInfo = await acaInfoTask;
			var firmwareDeployments = await firmwareDeploymentsTask;

			// The camera check is made first, so a product type accepted by both checks takes the
			// camera path.
			if (productType.IsCamera())
			{
				return await CreateCameraAddDeviceInfoAsync(device, credentials, parameters, deviceCapabilities, connectionInfo, modelName, firmwareVersion, hardwareId, productType, tiltOrientation, firmwareDeployments, isRestoreNeeded, acaInfo, containsOnlySupportedSdCards, ct);
			}

			if (productType.IsOtherDevice())
			{
				return CreateOtherDeviceAddDeviceInfo(device, serialNumber, credentials, connectionInfo, modelName, firmwareVersion, hardwareId, productType, firmwareDeployments, isRestoreNeeded, acaInfo);
			}

			// Any product type for which both checks are false ends here with an exception rather
			// than a null result.
			throw new ArgumentException(Txt.I($"Unsupported product type {productType}."));
		}

		/// <summary>
		/// Requests one combined name list, so a single parameter call covers identity, capability
		/// and tilt data.
		/// </summary>
		private async Task<NameValueCollection> GetParametersAsync(NetworkCredential networkCredential, ConnectionInfo connectionInfo, CancellationToken ct)
		{
			// Distinct drops names requested by more than one source, so each parameter is asked
			// for once.
			var parametersToFetch = ParameterList
				.Concat(deviceCapabilitiesParser.RequestParameters)
				.Concat(TiltOrientationHelper.RequiredParameters)
				.Distinct();

			var parameterResponse = await paramClientWrapper.GetParametersAsync(connectionInfo, networkCredential, parametersToFetch, ct);
			return parameterResponse;
		}

		/// <summary>
		/// Checks stop at the first missing field, in this order: serial number, model name,
		/// firmware version, hardware id, product type. Example: if the firmware version is blank,
		/// only that field is logged and false is returned, even though the serial number and model
		/// name were already read.
		/// </summary>
		private bool TryParseParamResponse(Device device, NameValueCollection parameters, out string modelName, out string firmwareVersion, out HardwareId hardwareId, out ProductType productType, out TiltOrientation tiltOrientation, out DeviceCapabilities deviceCapabilities)
		{
			// The out values are reset first, so every early return leaves them defined.
			modelName = null;
			firmwareVersion = null;
			hardwareId = null;
			productType = ProductType.Unknown;
			tiltOrientation = TiltOrientation.NotApplicable;
			deviceCapabilities = null;

			// The indexer yields null for an absent name, so reading before the count check is
			// harmless. An empty response is logged as a missing serial number.
			SerialNumber serialNumber = parameters[Properties.System.SerialNumber];
			if (parameters.Count == 0 || string.IsNullOrWhiteSpace(serialNumber))
			{
				LogMissingParameter(Properties.System.SerialNumber, device.SerialNumber);
				return false;
			}

			// The address came from a cache, so the device answering there may not be the one
			// requested. A different serial number logs a warning and fails the parse.
			if (serialNumber != device.SerialNumber)
			{
				Log.Warn($"Serial number mismatch: {device} vs {serialNumber}.");
				return false;
			}

			modelName = parameters[Brand.ProdShortName];
			if (string.IsNullOrWhiteSpace(modelName))
			{
				LogMissingParameter(Brand.ProdShortName, device.SerialNumber);
				return false;
			}

			firmwareVersion = parameters[Properties.Firmware.Version];
			if (string.IsNullOrWhiteSpace(firmwareVersion))
			{
				LogMissingParameter(Properties.Firmware.Version, device.SerialNumber);
				return false;
			}

			var hardwareIdStr = parameters[Properties.System.HardwareID];
			if (string.IsNullOrWhiteSpace(hardwareIdStr))
			{
				LogMissingParameter(Properties.System.HardwareID, device.SerialNumber);
				return false;
			}

			// Assigned before the product type check, so a later failure can leave hardwareId set
			// even though false is returned.
			hardwareId = new HardwareId(hardwareIdStr);

			var productTypeStr = parameters[Brand.ProdType];
			if (string.IsNullOrWhiteSpace(productTypeStr))
			{
				LogMissingParameter(Brand.ProdType, device.SerialNumber);
				return false;
			}

			// These three values are taken as parsed with no emptiness check. Once the product
			// type string is present, the method returns true.
			productType = ProductTypeParser.Parse(productTypeStr);
			tiltOrientation = TiltOrientationParser.ParseValue(parameters);
			deviceCapabilities = deviceCapabilitiesParser.ParseValue(parameters);

			return true;
		}

		/// <summary>
		/// Builds the camera result from the already fetched parameters plus storage-related lists
		/// fetched here.
		/// </summary>
		private async Task<AddDeviceInfo> CreateCameraAddDeviceInfoAsync(Device device,
			NetworkCredential credentials,
			NameValueCollection parameters,
			DeviceCapabilities deviceCapabilities,
			ConnectionInfo connection,
			string modelName,
			string firmwareVersion,
			HardwareId hardwareId,
			ProductType productType,
			TiltOrientation tiltOrientation,
			IImmutableList<FirmwareDeployment> firmwareDeployments,
			bool isRestoreNeeded,
			AcaInfo acaInfo,
			bool containsOnlySupportedSdCards,
			CancellationToken ct)
		{
			// Without a video source count no camera builder can be made, so the failure is logged
			// and null returned, the same as a parse failure.
			int? noViews = parametersParser.GetVideoSourceCount(parameters);
			if (!noViews.HasValue)
			{
				Log.Error($"Error determining source count from device: {device}");
				return null;
			}

			// Devices without local storage get an already completed empty task instead of a call,
			// so the WhenAll below treats every case the same way.
			var actionRulesTask = deviceCapabilities.HasLocalStorageSupport
				? actionRuleClient.ListActionRulesAsync(device, ct)
				: Task.FromResult<IImmutableList<ActionRule>>(ImmutableArray<ActionRule>.Empty);

			var sharesTask = deviceCapabilities.HasNetworkStorageSupport
				? shareClient.ListNetworkSharesAsync(device, ct)
				: Task.FromResult<IImmutableList<NetworkShare>>(ImmutableArray<NetworkShare>.Empty);
			
			// Disks are listed when either local or network storage is supported, and skipped only
			// when both are absent.
			var diisksTask = deviceCapabilities.HasLocalStorageSupport || deviceCapabilities.HasNetworkStorageSupport
				? diskClient.ListDisksAsync(device, productType, ct)
				: Task.FromResult(Enumerable.Empty<Disk>());

			await Task.WhenAll(actionRulesTask, sharesTask, diisksTask);

			var actionRules = await actionRulesTask;
			var shares = await sharesTask;
			var disks = await diisksTask;

			var builder = new WizardCameraBuilder(connection,
				device,
				modelName,
				firmwareVersion,
				hardwareId,
				noViews.Value,
				productType,
				deviceCapabilities,
				parameters,
				actionRules.ToImmutableArray(),
				shares.ToImmutableArray(),
				disks.ToImmutableArray(),
				tiltOrientation,
				firmwareDeployments,
				containsOnlySupportedSdCards);

			// The suggested version is the version of the last entry in firmwareDeployments. It is
			// null when that list is empty.
			return new AddDeviceInfo(connection, credentials, device.SerialNumber, firmwareVersion, hardwareId, modelName, productType, builder, isRestoreNeeded, acaInfo, firmwareDeployments.LastOrDefault()?.Version);
		}

		/// <summary>
		/// Other devices carry no parameters, storage lists, tilt orientation or SD card result.
		/// Their builder is made from identity data and firmware deployments only.
		/// </summary>
		private static AddDeviceInfo CreateOtherDeviceAddDeviceInfo(Device device,
			SerialNumber serialNumber,
			NetworkCredential credentials,
			ConnectionInfo connectionInfo,
			string modelName,
			string firmwareVersion,
			HardwareId hardwareId, ProductType productType,
			IImmutableList<FirmwareDeployment> firmwareDeployments,
			bool isRestoreNeeded,
			AcaInfo acaInfo)
		{
			// Unlike the camera path, this path makes no further device calls and cannot return
			// null.
			var builder = new WizardOtherDeviceBuilder(device,
				modelName,
				firmwareVersion,
				productType,
				hardwareId,
				firmwareDeployments);

			return new AddDeviceInfo(connectionInfo, credentials, serialNumber, firmwareVersion, hardwareId, modelName,
				productType, builder, isRestoreNeeded, acaInfo, firmwareDeployments.LastOrDefault()?.Version);
		}

		/// <summary>
		/// Shared by the parse checks so every missing-field failure is logged in the same format
		/// with the requested serial number.
		/// </summary>
		private static void LogMissingParameter(string parameter, SerialNumber serialNumber)
		{
			Log.Error($"Could not read parameter: {parameter} from device {serialNumber}.");
		}

		/// <summary>
		/// A fixed set of names requested on every fetch, merged in GetParametersAsync with the
		/// capability parser's and tilt helper's lists. The entries built with I(0) name the first
		/// image or source only, while the I_All entries cover every image.
		/// </summary>
		private static readonly IImmutableList<string> ParameterList = ImmutableList.Create(
			Properties.System.SerialNumber,
			ImageSource.NbrOfSources,
			Properties.Image.NbrOfViews,
			Properties.Firmware.Version,
			Brand.ProdShortName,
			Properties.Image.I(0).Resolution,
			ImageSource.I(0).CameraTiltOrientation,
			Properties.Image.Dewarp,
			Image.I_All.Enabled,
			Image.I_All.Name,
			Brand.ProdType,
			Properties.VideoOutputControl.OutputType,
			Properties.VideoOutputControl.VideoOutputControl,
			Network.IPv6.IPAddress,
			Properties.System.Architecture,
			Properties.System.Soc,
			Properties.System.HardwareID,
			PTZ.ResponseEncoding
		);

		/// <summary>
		/// All fields are set once in the constructor and only read afterwards.
		/// </summary>
		private readonly IDeviceFactory deviceFactory;
		private readonly IParamClientWrapper paramClientWrapper;
		private readonly IVapixParametersParser parametersParser;
		private readonly IDeviceParameterParser<DeviceCapabilities> deviceCapabilitiesParser;
		private readonly IShareClientWrapper shareClient;
		private readonly IActionRuleClientWrapper actionRuleClient;
		private readonly IDiskClientWrapper diskClient;
		private readonly IIpAddressCache ipAddressCache;
		private readonly IRestoreDeviceInfoService restoreDeviceInfoService;
		private readonly IAcaClientWrapper acaClientWrapper;
		private readonly IFirmwareClientWrapper firmwareClientWrapper;
		private readonly ISupportedSdCardService supportedSdCardService;
	}
}
