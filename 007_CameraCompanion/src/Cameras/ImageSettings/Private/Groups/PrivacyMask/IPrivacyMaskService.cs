/*
 * Adds one mask window from its settings or deletes any number of them by index, each returning a
 * bool.
 */
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal interface IPrivacyMaskService
    {
        Task<bool> DeleteMaskWindowsAsync(params MaskIndex[] maskIndexes);
        Task<bool> AddMaskWindowAsync(PrivacyMaskSettings maskWindowSettings);
    }
}
