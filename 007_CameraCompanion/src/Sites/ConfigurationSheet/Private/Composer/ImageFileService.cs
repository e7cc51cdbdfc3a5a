/*
 * Writes images as numbered PNG files into a temporary folder owned by this instance, and deletes
 * that folder on request. SaveImagesAsync runs SaveImages off the calling thread. SaveImages
 * creates the folder the first time it is needed, named from a prefix plus a GUID fixed for the
 * instance, and numbers files with a counter that keeps growing across calls, so a later batch
 * never reuses an earlier file name. RemoveTempFolder deletes the folder with its contents and
 * clears the stored path, so the next save creates it again under the same name.
 */
using Telvonex.Core;
using Telvonex.Core.Threading;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.Composer
{
    internal class ImageFileService : IImageFileService
    {
        private const string FolderPrefix = "ACC_";
        private const string PngExtension = ".png";
        /// <summary>
        /// Chosen once per instance, so the folder is recreated under the same name after
        /// RemoveTempFolder.
        /// </summary>
        private readonly Guid uniqueFolderSuffix = Guid.NewGuid();
        private string tempFolder;
        /// <summary>
        /// Never reset, not even by RemoveTempFolder, so numbering carries on across batches and
        /// folder removals.
        /// </summary>
        private int fileCount;

        public void RemoveTempFolder()
        {
            try
            {
                if (!string.IsNullOrEmpty(tempFolder))
                {
                    Telvonex.Core.Logging.Log.Info("Removing temp folder {0}", tempFolder);
                    Directory.Delete(tempFolder, true);
                    // Clearing the path makes the next SaveImages create the folder again; if
                    // Delete throws, the path stays set and only a warning is logged.
                    tempFolder = null;
                }
            }
            catch (IOException ex)
            {
                Telvonex.Core.Logging.Log.Warn("Could not delete temp files: {0}", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Telvonex.Core.Logging.Log.Warn("Could not delete temp files: {0}", ex);
            }
        }

        public Task<IList<string>> SaveImagesAsync(IList<Image> images)
        {
            // The returned paths are in the same order as the input images, one per image.
            return LongRunningTask.Run(() => SaveImages(images));
        }

        private IList<string> SaveImages(IEnumerable<Image> images)
        {
            if (string.IsNullOrEmpty(tempFolder))
            {
                tempFolder = Path.Combine(Path.GetTempPath(), FolderPrefix + uniqueFolderSuffix);
                try
                {
                    Directory.CreateDirectory(tempFolder);
                }
                catch (IOException ex)
                {
                    throw new ConfigurationSheetException("Could not create directory", ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new ConfigurationSheetException("Could not create directory", ex);
                }
            }

            var imageFilePaths = new List<string>();

            foreach (var image in images)
            {
                // Pre-increment makes the first file "1.png"; after a batch of two, a later single
                // image becomes "3.png".
                var sourceFileName = Path.Combine(tempFolder, (++fileCount).ToString(CultureInfo.InvariantCulture) + PngExtension);
                try
                {
                    image.Save(sourceFileName, ImageFormat.Png);
                    imageFilePaths.Add(sourceFileName);
                }
                catch (ExternalException ex)
                {
                    // Deletes the whole folder, including files saved by earlier batches, before
                    // wrapping the error.
                    RemoveTempFolder();
                    throw new ConfigurationSheetException("Could not save image", ex);
                }
            }

            return imageFilePaths;
        }
    }
}
