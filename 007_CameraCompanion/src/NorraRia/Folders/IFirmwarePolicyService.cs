/*
 * Sets the firmware policy on the folder with the given id and returns a bool result.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.NorraRia.Folders
{
    /// <summary>
    /// Implemented by FirmwarePolicyService.
    /// </summary>
    internal interface IFirmwarePolicyService
    {
        Task<bool> SetFirmwarePolicyAsync(string folderId, CancellationToken ct);
    }
}
