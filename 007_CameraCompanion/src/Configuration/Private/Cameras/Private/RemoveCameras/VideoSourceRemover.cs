/*
 * Remove-camera step that deletes the camera's video sources from the current site's resource
 * group. It runs only when the video source inventory setting is on. Every path of ExecuteAsync
 * returns Continue, so a missing device, a missing site or a failed delete is only logged and
 * camera removal goes on.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras;

using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.Sites;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Connect.VideoSource;

internal class VideoSourceRemover : IRemoveCameraOperation
{
    private readonly IVideoSourceClientWrapper videoSourceClientWrapper;
    private readonly ISiteService siteService;
    private readonly IDeviceService deviceService;
    private readonly IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting;

    public VideoSourceRemover(
        IVideoSourceClientWrapper videoSourceClientWrapper,
        ISiteService siteService,
        IDeviceService deviceService,
        IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting)
    {
        this.videoSourceClientWrapper = videoSourceClientWrapper;
        this.siteService = siteService;
        this.deviceService = deviceService;
        this.videoSourceInventoryEnabledSetting = videoSourceInventoryEnabledSetting;
    }

    /// <summary>
    /// Fixes where this step runs among the remove-camera operations.
    /// </summary>
    public OperationOrder OperationOrder => OperationOrder.RemoveVideoSources;

    /// <summary>
    /// Decided only by the setting; the camera and options are not examined.
    /// </summary>
    public Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
    {
        if (!this.videoSourceInventoryEnabledSetting.Value)
        {
            Log.Debug("Feature toggle not enabled. Set VideoSourceInventoryEnabledSetting " +
                      "to true in settings to enable it.");
            return Task.FromResult(false);
        }

        return Task.FromResult(true);
    }

    public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
    {
        // The device is looked up by the camera's serial number; its Id, not the serial number,
        // identifies the video sources to delete.
        if (!this.deviceService.TryGetDevice(camera.SerialNumber, out var device))
        {
            Log.Warn($"Couldn't get the device for camera {camera}. No video source will be deleted!");
            return RemoveCameraFlow.Continue;
        }

        if (!this.siteService.TryGetCurrentSite(out var currentSite))
        {
            Log.Warn($"Couldn't get the current site for camera {camera}. No video source will be deleted!");
            return RemoveCameraFlow.Continue;
        }

        // The site is converted to a resource group ARN, and the token lets removal cancel the
        // delete call.
        var result = await this.videoSourceClientWrapper.DeleteVideoSourcesAsync(
            currentSite.ToResourceGroupArn(),
            device.Id,
            ct);

        // Failure is only logged, and the result is Continue as on every other path.
        if (!result)
        {
            Log.Warn("Error when removing the camera video sources.");
        }

        return RemoveCameraFlow.Continue;
    }
}
