/*
 * Builds DeviceSheetData from OtherDeviceConfigurationData, the same output type as the NVR
 * builder.
 */
using CameraCompanion.Devices;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.OtherDevicesSheet
{
    interface IOtherDeviceConfigurationSheetBuilder
    {
        DeviceSheetData BuildOtherDeviceSheetData(OtherDeviceConfigurationData configurationData);
    }
}
