/*
 * UI command that refreshes every device not currently loading, delegating both the availability
 * check and the work to IConfigurationCacheRefresher. The constructor subscribes to
 * DeviceStatusChanged and asks the command manager to requery on each change, so CanExecute is
 * re-evaluated whenever a device's status changes.
 */
#nullable enable
namespace CameraCompanion.Devices.Cache.RefreshCommand.Private;

using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Cameras.Status;
using global::Common.Commands;

[SingleInstance]
internal class RefreshDevicesCommand : AsyncCommandBase, IRefreshDevicesCommand
{
    public override string TrackName { get; } = "Refresh devices command";

    private readonly IConfigurationCacheRefresher configurationCacheRefresher;

    public RefreshDevicesCommand(
        IConfigurationCacheRefresher configurationCacheRefresher,
        IConfigurationStatusService configurationStatusService,
        ICommandManagerService commandManagerService)
    {
        this.configurationCacheRefresher = configurationCacheRefresher;
        
        configurationStatusService.DeviceStatusChanged.Subscribe(n => commandManagerService.InvalidateRequerySuggested());
    }

    public override bool CanExecute(object? parameter = default)
    {
        return configurationCacheRefresher.HasDevicesToRefresh();
    }

    public override Task ExecuteAsync(object? parameter = default)
    {
        // Called without an ignore list, so every known device that is not Loading is refreshed.
        return configurationCacheRefresher.RefreshValidDevicesAsync();
    }
}
