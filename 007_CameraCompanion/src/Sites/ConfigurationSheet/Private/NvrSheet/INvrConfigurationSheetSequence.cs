/*
 * Reads NvrConfigurationData from a Device asynchronously; the read can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.NvrSheet
{
    interface INvrConfigurationSheetSequence
    {
        Task<NvrConfigurationData> GetConfigurationDataAsync(Device device, CancellationToken ct);
    }
}
