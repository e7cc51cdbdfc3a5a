using Common;
using System.Threading.Tasks;

namespace CameraCompanion.Metadata.Nvr.RecordingStatus
{
    /// <summary>
    /// Keeps the latest recording status for each camera serial number.
    /// </summary>
    public interface IRecordingStatusCache
    {
        /// <summary>
        /// Checks whether the latest recording status for a serial number is <see cref="StorageRecordingStatus.Error"/>.
        /// </summary>
        /// <param name="serialNumber">The camera serial number.</param>
        /// <returns><value>True</value> when the latest recording status equals <see cref="StorageRecordingStatus.Error"/>.</returns>
        Task<bool> HasErrorAsync(SerialNumber serialNumber);
    }
}
