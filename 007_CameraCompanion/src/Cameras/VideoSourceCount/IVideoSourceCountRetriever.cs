/*
 * Tries to read a device's video source count, wrapping the number in a ServiceResponse.
 */
using CameraCompanion.Common.Service;
using Common;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.VideoSourceCount
{
    internal interface IVideoSourceCountRetriever
    {
        Task<ServiceResponse<int>> TryGetAsync(SerialNumber serialNumber, CancellationToken ct);
    }
}
