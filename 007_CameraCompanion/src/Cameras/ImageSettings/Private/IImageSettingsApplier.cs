/*
 * Applies a batch of image settings and offers a separate wait for them to take effect.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal interface IImageSettingsApplier<T>
    {
        Task ApplyImageSettingsAsync(NameValueCollection imageSettings);
        Task WaitForSettingsToBeAppliedAsync();
    }
}
