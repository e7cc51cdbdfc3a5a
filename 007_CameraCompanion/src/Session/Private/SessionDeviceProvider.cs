/*
 * Builds the start-session device list for the current site. With no current site it returns
 * success and no list. Otherwise it starts three requests together: a device refresh, the site's
 * communication agents and, when the inventory setting is on, the site's video sources. It gives
 * up with failure if any of them fails or the refresh synced nothing. Each device is then joined
 * with its agent's network status and its own video sources, and all devices become
 * StartSessionDevice objects concurrently. The video source count comes from the fetched list when
 * the setting is on, and otherwise from the device info or a count service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using NorraRia.Common;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.NorraRia.Communication;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Cameras.VideoSourceCount;
using CameraCompanion.Common.Constants;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Connect.VideoSource;
using System.Collections.Generic;
using System.Collections.Immutable;
using CameraCompanion.Configuration;
using CameraCompanion.Devices.VideoSources;
using CameraCompanion.Sites;
using Common;

namespace CameraCompanion.Session.Private;

internal class SessionDeviceProvider : ISessionDeviceProvider
{
    private readonly IRefreshCloudBridgeConfigurationService refreshCloudBridgeConfigurationService;
    private readonly IVideoSourceCountService videoSourceCountService;
    private readonly IVideoSourceClientWrapper videoSourceClientWrapper;
    private readonly ICommunicationAgentService communicationAgentService;
    private readonly ISiteService siteService;
    private readonly IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting;

    public SessionDeviceProvider(
        IRefreshCloudBridgeConfigurationService refreshCloudBridgeConfigurationService,
        IVideoSourceCountService videoSourceCountService,
        IVideoSourceClientWrapper videoSourceClientWrapper,
        ICommunicationAgentService communicationAgentService,
        ISiteService siteService, 
        IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting)
    {
        this.refreshCloudBridgeConfigurationService = refreshCloudBridgeConfigurationService;
        this.videoSourceCountService = videoSourceCountService;
        this.videoSourceClientWrapper = videoSourceClientWrapper;
        this.communicationAgentService = communicationAgentService;
        this.siteService = siteService;
        this.videoSourceInventoryEnabledSetting = videoSourceInventoryEnabledSetting;
    }

    public async Task<(bool success, IImmutableList<StartSessionDevice>? sessionDevices)> CreateSessionDeviceListAsync(CancellationToken ct)
    {
        if (!siteService.TryGetCurrentSite(out var site))
        {
            Log.Debug("Current site is null.");
            
            // A missing site counts as success with a null list, so callers can tell "nothing to
            // load" apart from a failed load.
            return (success: true, sessionDevices: default);
        }
        var devicesResponseTask = refreshCloudBridgeConfigurationService.RefreshDevicesAsync(ct);
        var agentsResponseTask = GetAgentsAsync(site.Id, ct);
        var videoSourcesResponseTask = GetVideoSourcesAsync(site, ct);
        // Awaiting WhenAll first lets all three requests run in parallel. The later awaits only
        // read finished results, and an exception from any request surfaces here.
        await Task.WhenAll(agentsResponseTask, videoSourcesResponseTask, devicesResponseTask);
        var devicesResponse = await devicesResponseTask;
        var agentsResponse = await agentsResponseTask;
        
        var videoSourcesResponse = await videoSourcesResponseTask;
        // One failed source discards everything, so no partial list is ever returned.
        if (devicesResponse.nothingSynced || !agentsResponse.success || !videoSourcesResponse.success)
        {
            return (success: false, sessionDevices: default);
        }

        // For each device, this looks up the agent with the matching AgentId: no match gives the
        // default status, and two matches make SingleOrDefault throw. It keeps only the video
        // sources whose DeviceId equals the device Id, and with the setting off that list is
        // empty.
        IEnumerable<Task<StartSessionDevice>> createStartSessionDeviceTasks = devicesResponse
            .devices
            .Select(i => (connectDevice: i, agentNetworkStatus: agentsResponse.agents
                .SingleOrDefault(a => a.Id == i.AgentId)?.NetworkStatus ?? default, videoSources: videoSourcesResponse.videoSources.Where(v => v.DeviceId == i.Id).ToImmutableArray()))
            .Select(p => CreateSessionDeviceAsync(p.connectDevice, p.agentNetworkStatus, p.videoSources, ct));

        // WhenAll enumerates the lazy query once, so all device creations start together, and the
        // result array keeps the device order.
        var sessionDevices = await Task.WhenAll(createStartSessionDeviceTasks);
        return (success: true, sessionDevices: sessionDevices.ToImmutableArray());
    }
    
    private async Task<(bool success, IImmutableList<CommunicationAgent>? agents)> 
        GetAgentsAsync(string siteId, CancellationToken ct)
    {
        var agents = await communicationAgentService.GetAllAgentsInFolderAsync(siteId, ct);
        if (agents is null)
        {
            Log.Warn("Unable to crate session devices due to error while retrieving agents.");
            return (success: false, agents: null);
        }

        return (success: true, agents);
    }
    
    private async Task<(bool success, IImmutableList<VideoSourceModel> videoSources)> 
        GetVideoSourcesAsync(Site site, CancellationToken ct)
    {
        IImmutableList<VideoSourceModel> videoSources;

        // The inventory setting decides the source. With it off, no request is made and an empty
        // list still counts as success.
        if (videoSourceInventoryEnabledSetting.Value)
        {
            var videoSourcesResponse = await videoSourceClientWrapper.GetVideoSourcesForResourceGroupAsync(site.ToResourceGroupArn(), ct);
            // If the response yields no result, the whole load fails and is reported with a null
            // list.
            if (!videoSourcesResponse.TryGetResult(out videoSources))
            {
                Log.Warn("Unable to get video sources.");
                return (success: false, null);
            }
        }
        else
        {
            Log.Debug("Feature toggle off - Returning no video sources from VMS.");
            videoSources = ImmutableList<VideoSourceModel>.Empty;
        }

        return (success: true, videoSources);
    }

    private async Task<StartSessionDevice> CreateSessionDeviceAsync(NorraRiaDeviceInfo connectDeviceInfo, NetworkStatus agentNetworkStatus, IImmutableList<VideoSourceModel> videoSources, CancellationToken ct)
    {
        // The count follows the same setting as the list fetch, so each device gets either the
        // size of its matched list or the legacy count.
        int videoSourceCount;
        if (videoSourceInventoryEnabledSetting.Value)
        {
            Log.Debug("Video Source Inventory feature toggle on - getting video sources from VMS API");
            // Counts only the sources already matched to this device; for example, three matching
            // sources give a count of 3.
            videoSourceCount = ((IReadOnlyCollection<VideoSourceModel>)videoSources).Count;
        }
        else
        {
            videoSourceCount = await GetLegacyVideosourceCountAsync(connectDeviceInfo, ct);
        }
        
        // Port 80 and HTTP are fixed for every device rather than taken from the device info.
        return new StartSessionDevice(
            new DeviceId(connectDeviceInfo.Id),
            connectDeviceInfo.SerialNumber,
            connectDeviceInfo.AgentId,
            connectDeviceInfo.Name,
            connectDeviceInfo.Model,
            connectDeviceInfo.Address,
            connectDeviceInfo.FirmwareVersion,
            80u,
            ProtocolScheme.Http,
            connectDeviceInfo.ProductType,
            agentNetworkStatus,
            connectDeviceInfo.InitialNetworkStatus,
            videoSources,
            videoSourceCount,
            connectDeviceInfo.MaintenanceOperationStatus,
            videoSourceInventoryEnabledSetting: videoSourceInventoryEnabledSetting.Value);
    }

    private async Task<int> GetLegacyVideosourceCountAsync(NorraRiaDeviceInfo connectDeviceInfo, CancellationToken ct)
    {
        Log.Debug("Video Source Inventory feature toggle off");
        var videoSourceCount = connectDeviceInfo.VideoSourceCount;
        // A count reported in the device info wins and avoids a service call: a value of 4 returns
        // 4 directly. Only a null count queries the count service by serial number and product
        // type.
        if (videoSourceCount is not null)
        {
            return videoSourceCount.GetValueOrDefault();
        }

        return await videoSourceCountService.GetAsync(connectDeviceInfo.SerialNumber, connectDeviceInfo.ProductType, ct);
    }
}
