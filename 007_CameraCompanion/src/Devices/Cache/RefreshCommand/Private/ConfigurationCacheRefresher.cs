/*
 * Refreshes device configuration by running the refresh-device operation through the configuration
 * service for each known device. Devices whose current configuration status is Loading are
 * skipped, and a device with no status counts as Undefined and so is refreshed.
 * HasDevicesToRefresh answers whether any known device passes that check, and
 * RefreshDevicesCommand uses it to decide whether it can run.
 */
namespace CameraCompanion.Devices.Cache.RefreshCommand.Private;

using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Cameras.Status;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Configuration.ConfigurationTasks;
using global::Common;
using Configuration;
using Devices.Refresh;

[SingleInstance]
internal class ConfigurationCacheRefresher : IConfigurationCacheRefresher
{
    private readonly IConfigurationService configurationService;
    private readonly IRefreshDeviceOperation refreshDeviceOperation;
    private readonly IConfigurationStatusService configurationStatusService;
    private readonly IDeviceService deviceService;

    public ConfigurationCacheRefresher(
        IConfigurationService configurationService,
        IRefreshDeviceOperation refreshDeviceOperation,
        IConfigurationStatusService configurationStatusService,
        IDeviceService deviceService)
    {
        this.configurationService = configurationService;
        this.refreshDeviceOperation = refreshDeviceOperation;
        this.configurationStatusService = configurationStatusService;
        this.deviceService = deviceService;
    }

    public bool HasDevicesToRefresh()
    {
        // False when there are no known devices or every one is Loading.
        return deviceService.GetSerialNumbers().Where(HasValidConfigurationStatus).Any();
    }

    public Task RefreshValidDevicesAsync(IImmutableList<SerialNumber>? ignoreList = null)
    {
        // A null ignore list is treated as empty, so every known device is a candidate.
        ignoreList ??= ImmutableList<SerialNumber>.Empty;
        // Except also drops duplicate serial numbers, and ToList starts every refresh before
        // WhenAll waits on them; an empty list completes at once, and the combined task faults if
        // any refresh fails.
        return Task.WhenAll(deviceService.GetSerialNumbers()
                                         .Except(ignoreList)
                                         .Where(HasValidConfigurationStatus)
                                         .Select(serialNumber => RefreshAsync(serialNumber))
                                         .ToList());
    }

    public Task RefreshAsync(SerialNumber serialNumber)
    {
        // The serial number is checked again against the current devices, so an unknown or removed
        // device gets a completed task and is not configured.
        if (deviceService.GetSerialNumbers().Any(sn => sn == serialNumber))
        {
            return configurationService.ConfigureDeviceAsync(serialNumber,
                                                             Actions.DoNothing,
                                                             refreshDeviceOperation);
        }

        return Task.CompletedTask;
    }

    private bool HasValidConfigurationStatus(SerialNumber serialNumber)
    {
        // When no current status is found, Undefined is used, so the device still counts as
        // refreshable.
        var currentConfigurationStatus =
            (ConfigurationStatus)(configurationStatusService.TryGetCurrentStatus(serialNumber,
                out var status) ? status.Status : ConfigurationStatus.Undefined);
        Log.Debug($"Status is {currentConfigurationStatus}.");

        // Only Loading blocks a refresh; any other status, including Undefined, passes.
        return currentConfigurationStatus is not ConfigurationStatus.Loading;
    }
}
