using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using Telvonex.Vapix.Applications;

namespace CameraCompanion.Devices.Applications.Acaps
{
    /// <summary>
    /// The applications installed on each device, kept until the device's cache is refreshed.
    /// </summary>
    internal interface IInstalledApplicationsCache
    {
        Task<IReadOnlyCollection<CameraApplicationV2>> GetInstalledApplicationsAsync(SerialNumber serialNumber);
    }
}
