/*
 * Single entry point that runs the cloud bridge asynchronously under an outer cancellation token
 * supplied by the caller.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.NorraRia.CloudBridge.Private.Startup
{
    /// <summary>
    /// Implemented by CloudBridgeRunner.
    /// </summary>
    internal interface ICloudBridgeRunner
    {
        Task RunAsync(CancellationToken outerToken);
    }
}
