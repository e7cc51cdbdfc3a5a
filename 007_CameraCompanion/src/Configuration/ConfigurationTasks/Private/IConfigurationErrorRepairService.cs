/*
 * Repairs a camera's configuration errors asynchronously; the token lets the caller cancel the
 * repair.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.ConfigurationTasks.Private
{
    internal interface IConfigurationErrorRepairService
    {
        Task RepairAsync(Camera camera, CancellationToken ct);
    }
}
