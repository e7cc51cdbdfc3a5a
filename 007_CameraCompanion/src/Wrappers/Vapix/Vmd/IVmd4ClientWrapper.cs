/*
 * Declares configuration access for two variants, and each variant has its own interface and
 * configuration type. The Vmd4 variant adds starting and stopping a visual confirmation, which
 * takes a profile number and an integer transformation matrix.
 */
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Vmd;

namespace CameraCompanion.Wrappers.Vapix.Vmd
{
    public interface IVmd4ClientWrapper
    {
        Task<Vmd4Configuration> GetConfigurationAsync(Device device, CancellationToken ct);
        Task SetConfigurationAsync(Device device, Vmd4Configuration configuration, CancellationToken ct);
        Task StartVisualConfirmationAsync(Device device, int profile, int[] transformationMatrix, CancellationToken ct);
        Task StopVisualConfirmationAsync(Device device, CancellationToken ct);
    }

    /// <summary>
    /// Has the same get and set shape as IVmd4ClientWrapper, but uses VmdLiteConfiguration and has
    /// no visual confirmation calls.
    /// </summary>
    public interface IVmdLiteClientWrapper
    {
        Task<VmdLiteConfiguration> GetConfigurationAsync(Device device, CancellationToken ct);
        Task SetConfigurationAsync(Device device, VmdLiteConfiguration configuration, CancellationToken ct);
    }
}
