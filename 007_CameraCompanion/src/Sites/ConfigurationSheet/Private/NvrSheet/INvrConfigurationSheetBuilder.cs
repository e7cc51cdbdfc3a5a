/*
 * Builds DeviceSheetData from NvrConfigurationData synchronously; NVRs share the DeviceSheetData
 * type.
 */
using System.Collections.Immutable;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.NvrSheet
{
    interface INvrConfigurationSheetBuilder
    {
        DeviceSheetData BuildNvrSheetData(NvrConfigurationData configurationData);
    }
}
