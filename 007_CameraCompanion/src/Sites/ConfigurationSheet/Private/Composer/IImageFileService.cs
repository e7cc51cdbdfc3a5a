/*
 * Saves a list of Image objects asynchronously, returning a string list, and removes a temporary
 * folder.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.Composer
{
    interface IImageFileService
    {
        Task<IList<string>> SaveImagesAsync(IList<Image> images);
        void RemoveTempFolder();
    }
}
