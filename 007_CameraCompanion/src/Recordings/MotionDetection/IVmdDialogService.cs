/*
 * Shows the Vmd configuration dialog for one camera asynchronously, and the call can be cancelled
 * by token.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.MotionDetection
{
    public interface IVmdDialogService
    {
        Task DisplayVmdConfigurationDialogAsync(Camera camera, CancellationToken ct);
    }
}
