using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.ActionRules
{
    internal interface IRestartRecordingsOperation
    {
        string Description { get; }

        Task RunAsync(Camera subject, CancellationToken ct) => recordingsRestarter.RestartRecordingsAsync(subject, ct);
    }
}
