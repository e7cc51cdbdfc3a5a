/*
 * Restarts recordings for one camera asynchronously, and the token lets callers cancel the
 * operation.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.ActionRules
{
    interface IRecordingsRestarter
    {
        Task RestartRecordingsAsync(Camera camera, CancellationToken ct);
    }
}
