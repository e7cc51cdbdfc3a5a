using System.Threading.Tasks;
using Telvonex.Vapix.Disks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage
{
    public interface ISelectedDiskService
    {
        /// <summary>
        /// Retrieves info on the selected storage for the passed camera. 
        /// </summary>
        /// <returns>The selected disk or Null if non is selected or the selected storage could not be determined.</returns>
        Task<Disk> TryGetSelectedDiskAsync(Camera camera);
    }
}
