using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Recordings.RecordedVideoProvider.Private
{
    /// <summary>
    /// Looks for unconfigured recorded video providers on the network.
    /// </summary>
    internal interface IRecordedVideoProviderFinder
    {
        /// <summary>
        /// Tries to find an unconfigured recorded video provider.
        /// </summary>
        /// <param name="serialNumber">Serial number of omindirectional device needing an RVP.</param>
        /// <returns>Ip for any found unconfigured recorded video provider, or <c>null</c>.</returns>
        Task<string> TryFindAsync(SerialNumber serialNumber);
    }
}
