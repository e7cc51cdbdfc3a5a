/*
 * Wraps the recordings restart as a configuration operation whose description comes from a
 * resource string. Running it passes the camera and token straight to the injected restarter and
 * returns that task without awaiting, so its exceptions and cancellation reach the caller
 * unchanged.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Properties;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Recordings.ActionRules.Private
{
    internal class RestartRecordingsOperation : IRestartRecordingsOperation
    {
        private readonly IRecordingsRestarter recordingsRestarter;

        public RestartRecordingsOperation(IRecordingsRestarter recordingsRestarter)
        {
            this.recordingsRestarter = recordingsRestarter;
        }

        /// <inheritdoc />
        public string Description => Resources.ConfigurationProgress_RestartingRecordings;

        /// <inheritdoc />
        public Task RunAsync(Camera subject, CancellationToken ct)
            => recordingsRestarter.RestartRecordingsAsync(subject, ct);
    }
}
