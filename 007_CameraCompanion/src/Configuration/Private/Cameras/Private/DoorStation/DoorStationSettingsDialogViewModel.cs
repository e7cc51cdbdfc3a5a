/*
 * Backs a dialog that edits how many seconds a door station's IO port pulses. On load it looks up
 * the camera, asks the port finder for the door station port by the camera's serial number, and
 * shows that port's pulse time. If the camera is found but no port is, it falls back to 7 seconds.
 * The allowed range comes from an injected limit setting. On OK the chosen value is handed to the
 * configuration service as a device operation that is not awaited, and the dialog is allowed to
 * close whether or not a device was found.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.DoorStation;
using global::Common;
using global::Common.Settings;
using global::Common.Help;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using System;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using System.Xml.Serialization;
using CameraCompanion.Devices;
using CameraCompanion.Devices.IOPorts;
using CameraCompanion.LiveView.DoorStation;

/// <summary>
/// Pulse-time bounds in seconds; a new instance carries 1 as the minimum and 60 as the maximum
/// until something overwrites them.
/// </summary>
[Serializable()]
[XmlRoot("PulseTimeLimit")]
public class PulseTimeLimitSerializable
{
    public int Max { get; set; } = 60;
    public int Min { get; set; } = 1;
}

internal class DoorStationSettingsDialogViewModel : HelpEnabledDialogViewModelBase, IDoorStationSettingsDialogViewModel
{
    private readonly CameraId cameraId;

    private readonly ICameraService cameraService;

    private readonly IConfigurationService configurationService;

    private readonly IDoorStationPulseTimeService pulseTimeService;

    private readonly IDoorStationPortFinder portFinder;

    public DoorStationSettingsDialogViewModel(
        CameraId cameraId,
        ICameraService cameraService,
        IHelpService helpService,
        IConfigurationService configurationService,
        IDoorStationPulseTimeService pulseTimeService,
        IDoorStationPortFinder portFinder,
        IDoorStationPulseTimeLimitSetting doorStationPulseTimeSettingLimit) : base(HelpId.DoorStationSettings, helpService)
    {
        this.cameraId = cameraId;
        this.cameraService = cameraService;
        this.configurationService = configurationService;
        this.pulseTimeService = pulseTimeService;
        this.portFinder = portFinder;
        // The limits are copied once at construction, so this dialog instance does not see later
        // changes to the setting.
        MaxAllowedPulseTimeSeconds = doorStationPulseTimeSettingLimit.Value.Max;
        MinAllowedPulseTimeSeconds = doorStationPulseTimeSettingLimit.Value.Min;       
    }

    public uint PulseTimeInSeconds
    {
        get => Get<uint>();
        set => Set(value);
    }

    public int MaxAllowedPulseTimeSeconds { get; }

    public int MinAllowedPulseTimeSeconds { get; }

    public override async Task OnLoadedAsync()
    {
        await base.OnLoadedAsync();

        Camera? camera = cameraService.TryGetCamera(cameraId);

        // With no camera the method returns early and PulseTimeInSeconds is not assigned here.
        if (camera == default)
        {
            return; 
        }

        IOPort? doorStationIOPort = await portFinder.TryGetDoorStationPortAsync(camera.SerialNumber);

        // Example: if the finder returns a port with 12, the dialog shows 12; if it returns null,
        // the dialog shows 7.
        PulseTimeInSeconds = doorStationIOPort?.PulseTimeInSeconds ?? 7u;
    }

    protected override bool OnOk()
    {
        // If no device is found nothing is written, yet OK still returns true and the dialog
        // closes.
        if (cameraService.TryGetDevice(cameraId, out Device device))
        {
            // The write is started but not awaited, so OnOk returns before the device is updated.
            SetPulseTimeValueAsync(device, PulseTimeInSeconds).FailOnFaulted();
        }

        return true;
    }

    private Task SetPulseTimeValueAsync(Device device, uint pulseTimeInSeconds)
    {
        // The value is converted with TimeSpan.FromSeconds, so 7 becomes a seven-second span. The
        // lambda ignores its first argument and passes the cancellation token through to the pulse
        // time service.
        return configurationService.ConfigureDeviceAsync(device.SerialNumber,
            new DeviceOperation((_, ct) => pulseTimeService.SetPulseTimeParameterAsync(device, TimeSpan.FromSeconds(pulseTimeInSeconds), ct),
                string.Empty));
    }
}
