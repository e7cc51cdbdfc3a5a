/*
 * Gathers CameraConfigurationData from a Camera asynchronously and cancellably, for later sheet
 * building.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.CameraSheet
{
    interface ICameraConfigurationSheetSequence
    {
        Task<CameraConfigurationData> GetConfigurationDataAsync(Camera camera, CancellationToken ct);
    }
}
