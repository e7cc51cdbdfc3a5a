/*
 * Camera cache lifecycle: Initialize is synchronous, while refresh and removal are asynchronous.
 * Refresh takes one serial number or a set of cameras, plus a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.Configuration.Caching.Private
{
    /// <summary>
    /// Implemented by CameraCacheService.
    /// </summary>
    internal interface ICameraCacheService
    {
        Task RefreshAsync(SerialNumber serialNumber, bool includeManualCaches, CancellationToken ct);

        /// <summary>
        /// includeManualCaches has no default here, unlike in the public refresh service.
        /// </summary>
        Task RefreshAsync( IEnumerable<Camera> cameras, bool includeManualCaches, CancellationToken ct);

        void Initialize(IEnumerable<Camera> cameras);

        Task RemoveAsync(IEnumerable<Camera> cameras);
    }
}
